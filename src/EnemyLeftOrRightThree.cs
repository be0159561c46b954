/*
 * Controls a ground enemy that wanders left and right, detects the player with horizontal rays,
 * chases, and attacks in range, and also handles incoming hits and death. Update runs a state
 * machine stored in enemyAI with three states: normal (timed idle and walk phases plus wall
 * turning), target (face and push toward the player) and attack (trigger the attack animation on a
 * timer). Movement during patrol and chase is applied as a horizontal force without setting any
 * animator parameter. State changes go through the clearTo methods, which zero the attack timer,
 * except that CheckFindTarget sets target directly. Damage uses the animator snapshot taken in
 * Update and starts the Dead coroutine once HP is zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyLeftOrRightThree : MonoBehaviour, ITakeDamage
{
    /// <summary>
    /// Damage tests hurtCount &lt;= hurtMax, so with the default 6 the hurt trigger fires for
    /// counts 0 to 6, at most seven times over the enemy's life.
    /// </summary>
    [SerializeField]
    private int hurtMax = 6;
    int hurtCount;
    /// <summary>
    /// One countdown for both patrol phases, holding idle time or walk time depending on
    /// m_IdleType.
    /// </summary>
    protected float m_IdleTemp;
    /// <summary>
    /// Time gathered toward the next attack; each clearTo call zeroes it.
    /// </summary>
    protected float m_AttackTemp;
    /// <summary>
    /// Current AI state; left at the enum's default value by Start and read by Update every frame.
    /// </summary>
    protected Enemy_GROUND_AI enemyAI;
    protected EnemyControll m_EnemyControll;
    protected EnemyAIData m_EnemyAIData;
    /// <summary>
    /// Patrol phase flag: 0 idle, 1 walking.
    /// </summary>
    int m_IdleType;
    protected Vector2 m_Speed;
    /// <summary>
    /// Player found by the rays; null drives Update back to the normal state.
    /// </summary>
    PlayerController m_Player;
    EnemyShoot m_Shoot;
    /// <summary>
    /// Animator layer 0 state stored each Update and read later by Damage.
    /// </summary>
    AnimatorStateInfo stateInfo;

    void Start()
    {
        m_EnemyControll = GetComponent<EnemyControll>();
        m_EnemyAIData = GetComponent<EnemyAIData>();
        m_Shoot = GetComponent<EnemyShoot>();
        // Patrol begins with an idle phase of random length within the data's idle range.
        m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
        m_IdleType = 0;
        // Face left initially and apply the matching rotation.
        m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        RotateLookAtTarget();
    }
    void Update()
    {
        // The snapshot is taken before the null check below, so it uses m_EnemyControll directly.
        stateInfo = m_EnemyControll.MAnimator.GetCurrentAnimatorStateInfo(0);
        if (m_EnemyControll != null && m_EnemyAIData != null)
        {
            if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
            {
                // Patrol, wall turn, then scan; a sighting sets the target state for the next
                // frame.
                doNormal();
                CheckColliderWall();
                CheckFindTarget();
            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_target)
            {
                // Rescanning each frame means losing ray contact clears m_Player, and the null or
                // a dead player sends the enemy back to patrol.
                CheckFindTarget();
                if (m_Player == null || m_Player.DataHp <= 0)
                {
                    clearToNormal();
                }
                else
                {
                    doTarget();
                }
            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_attack)
            {
                // No scan here; attack ends on a missing or dead player, or in doAttack when the
                // player is beyond attack range.
                if (m_Player == null || m_Player.DataHp <= 0)
                {
                    clearToNormal();
                }
                else
                {
                    doAttack();
                }
            }
        }
    }

    /// <summary>
    /// Idle phase counts down, then switches to walking for a random move time; walking pushes in
    /// the facing direction and counts down back to a new random idle time. Leftover time beyond
    /// zero is dropped at each switch.
    /// </summary>
    protected void doNormal()//正常（默认）的AI走法
    {
        if (m_IdleType == 0)
        {
            m_IdleTemp -= Time.deltaTime;
            if (m_IdleTemp <= 0)
            {
                m_IdleType = 1;
                m_IdleTemp = Random.Range(m_EnemyAIData.minMoveTime, m_EnemyAIData.maxMoveTime);
            }
        }
        else if (m_IdleType == 1)
        {
            // Facing left gives -1 and right gives +1, turning MSpeedX into a signed push.
            int direction = 1;
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                direction = -1;
            }
            m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * direction);
            m_IdleTemp -= Time.deltaTime;
            if (m_IdleTemp <= 0)
            {
                m_IdleType = 0;
                m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
            }
        }

    }

    protected void doTarget()//追踪玩家
    {
        float playerPosX = m_Player.transform.position.x;
        float botPosX = transform.position.x;
        // Only turn when the player is behind; equal x is treated as the player being on the
        // right.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && playerPosX >= botPosX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && playerPosX < botPosX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();

        // Planar distance on x and y; depth is ignored.
        float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
        // Out of range, push toward the facing side whatever the current animator state.
        if (dis > m_EnemyAIData.attackLength)
        {
            int direction = 1;
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                direction = -1;
            }
            m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * direction);
        }
        else
        {
            // Within attackLength, switch to attack with a zeroed timer.
            clearToAttack();
        }

    }

    protected void doAttack()//攻击玩家
    {
        float playerPosX = m_Player.transform.position.x;
        float botPosX = transform.position.x;
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && playerPosX >= botPosX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && playerPosX < botPosX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();

        float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
        // Player out of reach: back to chasing.
        if (dis > m_EnemyAIData.attackLength)
        {
            clearToTarget();
        }
        else
        {
            // The timer counts frame time up to 1 / attackSpeed, then sets the attack trigger and
            // restarts from zero; the actual hit or shot comes from AttackCallBack.
            if (m_AttackTemp >= 1 / m_EnemyAIData.attackSpeed)
            {
                m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Attack);
                m_AttackTemp = 0;
            }
            else
            {
                m_AttackTemp += Time.deltaTime;
            }
        }
    }

    protected void CheckColliderWall()//碰撞墙壁时朝反方向走
    {
        // Turn back when the collider flag on the current facing side is set; the rotation is
        // refreshed in every case.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && m_EnemyControll.m_ColliderLeft)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && m_EnemyControll.m_ColliderRight)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();
    }

    protected void CheckFindTarget()//检测玩家
    {
        bool isFind = false;
        int playerLayer = LayerMask.NameToLayer("Player");
        // Bit mask selecting only the Player layer.
        LayerMask mask = 1 << playerLayer;


        Vector3 pos = m_EnemyControll.GetColliderCenter();
        // Rays start at the enemy's x but at the current player's height plus 0.5 and at the map
        // start point's depth, so they travel at the player's height.
        pos.y = PlayerControllerBase.curPlayer.transform.position.y + 0.5f;
        pos.z = LevelManager.Instance.MSelectMap.StartPoint.z;
        HitBox hitLeft = GeneralFunction.DrawDebugRay(pos, Vector3.left, m_EnemyAIData.warningLength, mask, true, Color.red);
        if (hitLeft != null && hitLeft.value.tag.Equals("Player"))
        {
            isFind = true;
            m_Player = hitLeft.value.GetComponent<PlayerController>();
            enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        }

        // Checked after the left ray, so a right-hand hit overrides a left-hand one.
        HitBox hitRight = GeneralFunction.DrawDebugRay(pos, Vector3.right, m_EnemyAIData.warningLength, mask, true, Color.red);
        if (hitRight != null && hitRight.value.tag.Equals("Player"))
        {
            isFind = true;
            m_Player = hitRight.value.GetComponent<PlayerController>();
            enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        }
        // Without a hit the target is cleared but the state is untouched; Update handles the null.
        if (!isFind)
        {
            m_Player = null;
        }
    }

    void clearToNormal()//AI从一般状态转为正常状态的操作
    {
        // Drop the target, restart the patrol in its idle phase with a new random duration, and
        // zero the attack timer.
        m_Player = null;
        m_IdleType = 0;
        m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
        enemyAI = Enemy_GROUND_AI.enemy_walk_normal;
        m_AttackTemp = 0;
    }

    void clearToAttack()//AI从一般状态转为攻击状态的操作
    {
        enemyAI = Enemy_GROUND_AI.enemy_walk_attack;
        m_AttackTemp = 0;
    }

    void clearToTarget()//AI从一般状态转为追踪状态的操作
    {
        enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        m_AttackTemp = 0;
    }

    public void AttackCallBack()//攻击判定
    {
        // Melee applies damage only if the player is still within attackLength; remote fires
        // through EnemyShoot; other types do nothing.
        if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_melee)
        {
            DamagePlayer();
        }
        else if (m_EnemyAIData.attackType == Enemy_AttackType_Enum.enemy_attacktype_remote)
        {
            m_Shoot.Shoot(m_EnemyControll);
        }
    }

    public void Damage(GameObject obj, int damage, int otherAccuracy, DAMAGE_TYPE_ENUM damageType, int critical)//常规伤害接口
    {
        // Once HP is zero or below further hits are ignored, so Dead cannot start a second time.
        if (m_EnemyAIData.DataHp <= 0)
        {
            return;
        }
        // Hit chance is the current player's accuracy set against this enemy's dodge.
        int realAccuracy = GeneralFunction.GetRealAccuracy(PlayerControllerBase.curPlayer.DataAccuracy, m_EnemyAIData.DataDodge);
        bool isHit = GeneralFunction.CheckHit(realAccuracy);
        if (isHit)
        {
            // The integer roll is 1 to 100, so critical is a percentage: 30 crits on rolls 1 to
            // 30. A crit doubles damage before defense reduces it.
            int critRoll = Random.Range(1, 101);
            if (critRoll <= critical)
            {
                damage *= 2;
                damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
            }
            int realDamage = GeneralFunction.GetRealAttack(damage, m_EnemyAIData.DataDefense);
            m_EnemyAIData.Damage(realDamage);
            // The hurt sound is selected from the GameObject's name; unmatched names play nothing.
            if (name.Equals("1") || name.Equals("7") || name.Equals("9"))
            {
                GameAudioManager.PlayBGM("enemy1_7_9_hurt");
            }
            else if (name.Equals("2"))
            {
                GameAudioManager.PlayBGM("enemy2_hurt");
            }
            else if (name.Equals("3") || name.Equals("4"))
            {
                GameAudioManager.PlayBGM("enemy3_4_hurt");
            }
            else if (name.Equals("5"))
            {
                GameAudioManager.PlayBGM("enemy5_hurt");
            }
            else if (name.Equals("6"))
            {
                GameAudioManager.PlayBGM("enemy6_hurt");
            }
            else if (name.Equals("8"))
            {
                GameAudioManager.PlayBGM("role_hurt");
            }
            else if (name.Equals("10"))
            {
                GameAudioManager.PlayBGM("enemy10_hurt");
            }
            // Show the dealt amount at 70% of the collider height.
            FontCreate.Instance.ShowNumber(realDamage, damageType, gameObject, new Vector3(0, m_EnemyControll.MCollider.bounds.size.y * 0.7f, 0));
            // A hurt reaction needs hurtCount within the cap and an idle, walk or hurt state, so
            // attacks play through.
            if (hurtCount <= hurtMax)
            {
                if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt"))
                {
                    if (!stateInfo.IsName("attack") && !stateInfo.IsName("attack1") && !stateInfo.IsName("attack2"))
                    {
                        m_EnemyControll.MAnimator.SetTrigger(m_EnemyControll.ani_Hurt); //受伤
                        hurtCount++;
                    }
                }
            }
            if (m_EnemyAIData.DataHp <= 0)
            {
                // Start the delayed removal once HP reaches zero or below.
                StartCoroutine(Dead());
            }
        }
        else
        {
            FontCreate.Instance.ShowMiss(gameObject);
        }
    }

    void DamagePlayer()//伤害玩家
    {
        // Checking range again means a player who stepped out after the trigger takes no damage.
        if (m_Player != null)
        {
            float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
            if (dis <= m_EnemyAIData.attackLength)
            {
                m_Player.Damage(gameObject, m_EnemyAIData.DataAttack, m_EnemyAIData.DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_normal, m_EnemyAIData.DataCritical);
            }
        }
    }

    void RotateLookAtTarget()//让敌人Transform的方向转向面对目标
    {
        // Patrol facing: yaw -90 degrees for left, 90 for right.
        if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
        {
            if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
            }
            else
            {
                m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
            }
        }
        else
        {
            if (m_Player != null)
            {
                // Chasing or attacking with a target: yaw is atan2(dx, dz) on the flattened
                // offset, so a player directly left at the same depth gives -90, the left-facing
                // value. This sets this object's own transform, not MTransform.
                Vector3 botPos = transform.position;
                botPos.y = 0;
                Vector3 playerPos = m_Player.transform.position;
                playerPos.y = 0;
                Vector3 dir = (playerPos) - (botPos);
                float angle = Mathf.Atan2(dir.x, dir.z) * Mathf.Rad2Deg;
                transform.localRotation = Quaternion.Euler(new Vector3(0, angle, 0));
            }
            else
            {
                if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
                {
                    m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
                }
                else
                {
                    m_EnemyControll.MTransform.localRotation = Quaternion.Euler(new Vector3(0, 90, 0));
                }
            }
        }
    }


    /// <summary>
    /// Stop the animator, apply the death material, disable this script (the coroutine keeps
    /// running), wait 0.1 s, re-enable EnemyControll to show its death effect, try a weapon drop
    /// one unit up, spawn the death effect and destroy the object.
    /// </summary>
    public IEnumerator Dead()//死亡
    {
        GetComponent<Animator>().enabled = false;
        GetComponentInChildren<SkinnedMeshRenderer>().material = Resources.Load<Material>("Effects/death");
        this.enabled = false;
        gameObject.layer = LayerMask.NameToLayer("Object");//设置layer为Object，防止尸体遮挡子弹
        yield return new WaitForSeconds(0.1f);
        m_EnemyControll.enabled = true;
        m_EnemyControll.ShowDeathEffect();
        LevelManager.Instance.TryDropWeapon(transform.position + Vector3.up);
        Instantiate(Resources.Load<GameObject>("Effects/Effect_EnemyDeath"), transform.position, Quaternion.identity);
        Destroy(gameObject);
    }
}
