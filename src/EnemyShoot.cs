using UnityEngine;

/// <summary>
/// 远程敌人的射击
/// </summary>
public class EnemyShoot : MonoBehaviour
{
    /// <summary>
    /// A shot from the enemy's centre along its facing: a bullet shown for a moment and a ray that
    /// hurts the hero it meets within the warning length.
    /// </summary>
    public void Shoot(EnemyControll enemy)
    {
        EnemyAIData data = GetComponent<EnemyAIData>();
        Vector3 direction = enemy.MDirection == Enemy_Direction.enemy_dir_left ? Vector3.left : Vector3.right;
        Destroy(Instantiate(Resources.Load<GameObject>("Prefabs/Enemy/EnemyBullet"), enemy.GetColliderCenter(), Quaternion.identity), 0.3f);
        HitBox hit = GeneralFunction.DrawDebugRay(enemy.GetColliderCenter(), direction, data.warningLength, 1 << LayerMask.NameToLayer("Player"), true, Color.red);
        if (hit != null)
        {
            hit.value.GetComponent<PlayerController>().Damage(gameObject, data.DataAttack, data.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_normal, data.DataCritical);
        }
    }
}
