/*
 * Declares the damage call that any object able to be hurt implements.
 */
using UnityEngine;

/// <summary>
/// 可受伤害的对象
/// </summary>
public interface ITakeDamage
{
    void Damage(GameObject obj, int damage, int otherAccuracy, DAMAGE_TYPE_ENUM damageType, int critical);
}
