/*
 * Runs a ground enemy that patrols along x, spots the player with horizontal rays, chases it and
 * attacks once it is within range. It also takes hits and dies. Update drives a three-state
 * machine held in enemyAI: normal alternates timed idle and walk phases and turns at walls; target
 * turns and pushes toward the player; attack fires the animator's attack trigger on a timer. The
 * clearTo methods switch state and zero the attack timer, while CheckFindTarget switches to target
 * directly. Damage is called from outside, reads the animator state cached by the latest Update,
 * and starts the Dead coroutine when HP reaches zero or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyLeftOrRightFind : MonoBehaviour, ITakeDamage
{
    /// <summary>
    /// Cap for hurt reactions: Damage tests hurtCount &lt;= hurtMax, so with the default 6 the hurt
    /// trigger can fire for counts 0 through 6, seven times in all, and hurtCount is never reset.
    /// </summary>
    [SerializeField]
    private int hurtMax = 6;
    int hurtCount;
    /// <summary>
    /// Countdown shared by both patrol phases: remaining idle time while m_IdleType is 0, remaining
    /// walk time while it is 1.
    /// </summary>
    protected float m_IdleTemp;
    /// <summary>
    /// Seconds accumulated toward the next attack trigger; zeroed on each clearTo transition, so
    /// every entry into attack waits a full interval.
    /// </summary>
    protected float m_AttackTemp;
    /// <summary>
    /// Current AI state; Start does not set it, so it begins at the enum's default value, and
    /// Update branches on it every frame.
    /// </summary>
    protected Enemy_GROUND_AI enemyAI;
    protected EnemyControll m_EnemyControll;
    protected EnemyAIData m_EnemyAIData;
    /// <summary>
    /// Patrol phase: 0 stands idle, 1 walks.
    /// </summary>
    int m_IdleType;
    protected Vector2 m_Speed;
    /// <summary>
    /// Target found by CheckFindTarget; null means no target, and Update then falls back to the
    /// normal state.
    /// </summary>
    PlayerController m_Player;
    /// <summary>
    /// Snapshot of animator layer 0 taken at the top of Update; doTarget and Damage read this
    /// instead of querying the animator again.
    /// </summary>
    AnimatorStateInfo stateInfo;
    EnemyShoot m_Shoot;

    void Start()
    {
        m_EnemyControll = GetComponent<EnemyControll>();
        m_EnemyAIData = GetComponent<EnemyAIData>();
        m_Shoot = GetComponent<EnemyShoot>();
        // The first patrol phase is an idle one of random length within the data's idle range.
        m_IdleTemp = Random.Range(m_EnemyAIData.minIdleTime, m_EnemyAIData.maxIdleTime);
        m_IdleType = 0;
        // Start facing left, then apply the facing rotation.
        m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        RotateLookAtTarget();
    }
    void Update()
    {
        // The null check skips all AI work if Start could not find either component.
        if (m_EnemyControll != null && m_EnemyAIData != null)
        {
            stateInfo = m_EnemyControll.MAnimator.GetCurrentAnimatorStateInfo(0);
            if (enemyAI == Enemy_GROUND_AI.enemy_walk_normal)
            {
                doNormal();
                // Normal state: patrol step, then turn at walls, then scan for the player; a hit
                // switches the state to target for the next frame.
                CheckColliderWall();
                CheckFindTarget();
            }
            else if (enemyAI == Enemy_GROUND_AI.enemy_walk_target)
            {
                // Target state rescans every frame, so a player who leaves ray range is dropped
                // (m_Player becomes null) and the enemy returns to patrol at once; a dead player
                // has the same effect.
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
                // Attack state does not rescan; it leaves only on a missing or dead player here,
                // or through doAttack when the player moves out of attack range.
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
    /// Patrol cycle: phase 0 stands still with move speed 0 until its timer runs out, then phase 1
    /// walks in the facing direction for a random move time, then idles again with a fresh idle
    /// time. A large frame time just ends the phase that frame; leftover time is not carried over.
    /// </summary>
    protected void doNormal()//正常（默认）的AI走法
    {
        if (m_IdleType == 0)
        {
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 0);
            m_IdleTemp -= Time.deltaTime;
            if (m_IdleTemp <= 0)
            {
                m_IdleType = 1;
                m_IdleTemp = Random.Range(m_EnemyAIData.minMoveTime, m_EnemyAIData.maxMoveTime);
            }
        }
        else if (m_IdleType == 1)
        {
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 1);
            // Sign of the push: -1 when facing left, +1 otherwise, so MSpeedX is used as a
            // magnitude.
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
        // Turn only when facing away from the player; a player at exactly the same x counts as
        // being to the right.
        if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left && playerPosX >= botPosX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_right;
        }
        else if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_right && playerPosX < botPosX)
        {
            m_EnemyControll.MDirectionNotRotate = Enemy_Direction.enemy_dir_left;
        }
        RotateLookAtTarget();

        // Distance uses x and y only, ignoring depth.
        float dis = Vector2.Distance(new Vector2(m_Player.transform.position.x, m_Player.transform.position.y), new Vector2(transform.position.x, transform.position.y));
        if (dis > m_EnemyAIData.attackLength)
        {
            // Movement is applied only in the idle, walk or hurt animator states, so the enemy
            // does not slide while another clip such as an attack is playing.
            if (stateInfo.IsName("idle") || stateInfo.IsName("walk") || stateInfo.IsName("hurt"))
            {
                m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 1);
                int direction = 1;
                if (m_EnemyControll.MDirection == Enemy_Direction.enemy_dir_left)
                {
                    direction = -1;
                }
                m_EnemyControll.HorizonalForce(m_EnemyAIData.MSpeedX * direction);
            }
        }
        else
        {
            // Within attackLength the enemy stops and switches to attack with the timer at zero.
            m_EnemyControll.MAnimator.SetFloat(m_EnemyControll.ani_MoveSpeed, 0);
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
        // If the player steps beyond attackLength, return to chasing.
        if (dis > m_EnemyAIData.attackLength)
        {
            clearToTarget();
        }
        else
        {
            // Attack pacing: the timer grows by frame time until it reaches 1 / attackSpeed, then
            // the attack trigger fires and the timer restarts; the firing frame adds no time. This
            // only sets the trigger; damage or shooting happens in AttackCallBack.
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
        // Reverse facing when the collider flag on the side being faced is set; the rotation is
        // reapplied either way.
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
        // Mask with only the Player layer bit set, so the rays ignore other layers.
        LayerMask mask = 1 << playerLayer;


        Vector3 pos = m_EnemyControll.GetColliderCenter();
        // The ray origin keeps the enemy's x but takes the current player's height plus 0.5 and
        // the map start point's depth, so the rays are cast at the player's height rather than the
        // enemy's.
        pos.y = PlayerControllerBase.curPlayer.transform.position.y + 0.5f;
        pos.z = LevelManager.Instance.MSelectMap.StartPoint.z;
        HitBox hitLeft = GeneralFunction.DrawDebugRay(pos, Vector3.left, m_EnemyAIData.warningLength, mask, true, Color.red);
        if (hitLeft != null && hitLeft.value.tag.Equals("Player"))
        {
            isFind = true;
            m_Player = hitLeft.value.GetComponent<PlayerController>();
            enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        }

        // The right ray is tested after the left, so when both hit, the right-hand hit becomes
        // m_Player.
        HitBox hitRight = GeneralFunction.DrawDebugRay(pos, Vector3.right, m_EnemyAIData.warningLength, mask, true, Color.red);
        if (hitRight != null && hitRight.value.tag.Equals("Player"))
        {
            isFind = true;
            m_Player = hitRight.value.GetComponent<PlayerController>();
            enemyAI = Enemy_GROUND_AI.enemy_walk_target;
        }
        // No hit clears m_Player but leaves enemyAI as it is; in the target state Update sees the
        // null and returns to normal.
        if (!isFind)
        {
            m_Player = null;
        }
    }

    void clearToNormal()//AI从一般状态转为正常状态的操作
    {
        // Full reset to patrol: forget the target, restart in the idle phase with a new random
        // duration, and zero the attack timer.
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
        // Melee goes through DamagePlayer, which re-checks range; remote hands off to EnemyShoot;
        // any other attack type does nothing.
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
        // Hits on an enemy already at zero HP or below are ignored, which also keeps Dead from
        // being started twice.
        if (m_EnemyAIData.DataHp <= 0)
        {
            return;
        }
        // The hit chance comes from the current player's accuracy against this enemy's dodge.
        int realAccuracy = GeneralFunction.GetRealAccuracy(PlayerControllerBase.curPlayer.DataAccuracy, m_EnemyAIData.DataDodge);
        bool isHit = GeneralFunction.CheckHit(realAccuracy);
        if (isHit)
        {
            // Integer Random.Range excludes the upper bound, so the roll is 1 to 100: critical 25
            // crits on rolls 1 to 25, a 25% chance; 0 never crits and 100 or more always does. A
            // crit doubles the raw damage before defense is applied.
            int critRoll = Random.Range(1, 101);
            if (critRoll <= critical)
            {
                damage *= 2;
                damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
            }
            int realDamage = GeneralFunction.GetRealAttack(damage, m_EnemyAIData.DataDefense);
            m_EnemyAIData.Damage(realDamage);
            // The hurt sound is chosen by the GameObject's name; a name matching none of these
            // branches plays no sound.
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
            // The damage number appears at 70% of the collider's height above the object.
            FontCreate.Instance.ShowNumber(realDamage, damageType, gameObject, new Vector3(0, m_EnemyControll.MCollider.bounds.size.y * 0.7f, 0));
            // Hurt reactions are limited by hurtCount and start only from idle, walk or hurt, so
            // an attack clip is not interrupted.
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
                // Death runs as a coroutine so removal can be delayed after the final hit.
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
        // Range is checked again at this moment, so a player who moved away after the attack
        // trigger is not hit.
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
        // In the normal state the facing flag alone sets the rotation: -90 degrees about y for
        // left, 90 for right.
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
                // With a target, face it directly: height is flattened and yaw is atan2(dx, dz),
                // so a player straight to the right at the same depth gives atan2(d, 0) = 90, the
                // right-facing value. This rotates this object's transform rather than MTransform.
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
    /// Death sequence: stop the animator, swap in the death material, and disable this script so
    /// Update stops while the coroutine keeps running. Then, after 0.1 s, re-enable EnemyControll
    /// for its death effect, try a weapon drop one unit above, spawn the death effect prefab and
    /// destroy the enemy.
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
