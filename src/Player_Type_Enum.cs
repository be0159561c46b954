/// <summary>
/// 角色类型，值即角色 id（StRole.id）
/// </summary>
public enum Player_Type_Enum
{
    player_type_Kelly = 1,
    player_type_Hanano = 2,
    player_type_Lilith = 3,
    player_type_Nana = 4
}
