/// <summary>
/// 伤害类型：普通、暴击
/// </summary>
public enum DAMAGE_TYPE_ENUM
{
    damage_type_normal,
    damage_type_critical
}
