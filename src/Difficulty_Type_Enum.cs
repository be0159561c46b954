/// <summary>
/// 难度：普通、困难、地狱
/// </summary>
public enum Difficulty_Type_Enum
{
    E_Normal,
    E_Hard,
    E_Hell
}
