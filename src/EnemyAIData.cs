using UnityEngine;

/// <summary>
/// 敌人AI数据与属性
/// </summary>
public class EnemyAIData : MonoBehaviour
{
    public float minIdleTime;
    public float maxIdleTime;
    public float minMoveTime;
    public float maxMoveTime;
    public float MSpeedX;
    /// <summary>
    /// Distance within which the enemy attacks.
    /// </summary>
    public float attackLength;
    /// <summary>
    /// Attacks per second.
    /// </summary>
    public float attackSpeed;
    /// <summary>
    /// Distance within which the enemy sees the player.
    /// </summary>
    public float warningLength;
    public Enemy_AttackType_Enum attackType;

    public int DataHp;
    public int DataMaxHp;
    public int DataAttack;
    public int DataAccuracy;
    public int DataCritical;
    public int DataDefense;
    public int DataDodge;

    /// <summary>
    /// Takes the damage; the boss's HP goes to the HUD's bar.
    /// </summary>
    public void Damage(int damage)
    {
        DataHp -= damage;
        if (LevelManager.Instance.BossData == this)
        {
            MainGameUIManager.Instance.UpdateBossHp();
        }
    }

    void OnDestroy()
    {
        // 离开本波
        LevelManager.Instance.enemys.Remove(this);
    }
}
