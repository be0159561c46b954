/// <summary>
/// 敌人攻击方式：近战、远程
/// </summary>
public enum Enemy_AttackType_Enum
{
    enemy_attacktype_melee,
    enemy_attacktype_remote
}
