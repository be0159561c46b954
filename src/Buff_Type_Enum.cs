/// <summary>
/// 增益类型，顺序与HUD的图标 buff1..buff10 相同
/// </summary>
public enum Buff_Type_Enum
{
    E_DecreaseHp,
    E_ChrisLee,
    E_Coin,
    E_Accuracy,
    E_HP,
    E_Oppose,
    E_LuckStar,
    E_Crazy,
    E_Vulnerability,
    E_Exp
}
