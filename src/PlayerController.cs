/*
 * Runs one role in battle. InitBattle sets the stats from the DyRole and the run's WeaponBackpack
 * buffs, loads the bullet prefabs and picks the gun through ChangeWeapon; it must run before
 * Update, which reads that gun's atkspeed. Each frame Update applies movement, normal and special
 * fire (both through Shoot) and the pack weapon's timers, using the input flags and timers kept in
 * PlayerControllerBase. Enemies hit the role through Damage, which hands a downed role over to
 * LevelManager.
 */
using System;
using UnityEngine;

/// <summary>
/// 角色控制：子弹、技能动作与受伤
/// </summary>
public class PlayerController : PlayerControllerBase
{
    public GameObject normalBulletPrefab;
    public GameObject finalBulletPrefab;

    protected Rigidbody MRigidbody
    {
        get { return GetComponent<Rigidbody>(); }
    }

    /// <summary>
    /// Loops skill 1's pose (the menu preview).
    /// </summary>
    public void ShowSkillLoop1()
    {
        GetComponent<Animator>().Play("SkillLoop1");
    }

    /// <summary>
    /// Loops skill 2's pose (the menu preview).
    /// </summary>
    public void ShowSkillLoop2()
    {
        GetComponent<Animator>().Play("SkillLoop2");
    }

    public void HideTrail()
    {
        transform.Find("trail").gameObject.SetActive(false);
    }

    protected PlayerDirection getDir()
    {
        return direction;
    }

    /// <summary>
    /// 进入战斗：角色的属性（加上本局增益的百分比）、子弹与枪，面朝右
    /// </summary>
    public void InitBattle(DyRole role, WeaponBackpack backpack)
    {
        string enname = LocalDataService.GetStRoleById(role.st_id).enname;
        // The gun's index among the role's eight: gun_id 11 gives (11 - 1) % 8 = 2, so the prefabs
        // end in 3 and node weapon3 is shown.
        int weaponId = (role.gun_id - 1) % 8;
        playerType = (Player_Type_Enum)role.st_id;
        // Buffs are percentages: hp 500 with an E_HP of 20 gives 500 * 1.2 = 600, then truncated.
        DataMaxHp = DataHp = (int)(role.hp * (1 + backpack[Buff_Type_Enum.E_HP] / 100));
        DataAttack = (int)(role.atk * (1 + backpack[Buff_Type_Enum.E_ChrisLee] / 100));
        DataAccuracy = role.hit + (int)backpack[Buff_Type_Enum.E_Accuracy];
        DataCritical = role.cri + (int)backpack[Buff_Type_Enum.E_LuckStar];
        DataDefense = role.def;
        DataDodge = role.evd;
        normalBulletPrefab = Resources.Load<GameObject>("Prefabs/" + enname + "/bullets/" + enname + "NormalBullet" + (weaponId + 1));
        finalBulletPrefab = Resources.Load<GameObject>("Prefabs/" + enname + "/bullets/" + enname + "FinalBullet" + (weaponId + 1));
        // Yaw 90 matches the default facing right; InputJoystick turns the model with 90 * moveX.
        transform.localEulerAngles = new Vector3(0, 90, 0);
        ChangeWeapon(weaponId + 1);
    }

    /// <summary>
    /// 战斗中的角色：移动（滑铲时沿朝向加速）、按住时按枪的攻速射击、特殊射击、无敌与背包枪的计时
    /// </summary>
    void Update()
    {
        // Only the role in play acts, and a downed role stops moving and firing.
        if (curPlayer != this || DataHp <= 0)
        {
            return;
        }
        WeaponBackpack backpack = LevelManager.Instance.MWeaponBackpack;
        wudiTime -= Time.deltaTime;
        slideTime -= Time.deltaTime;
        conAttackTime -= Time.deltaTime;
        fireTime += Time.deltaTime;
        // A slide overrides the stick with ±2, so the speed is 8 instead of 4.
        float x = slideTime > 0 ? (direction == PlayerDirection.left ? -2 : 2) : moveX;
        MRigidbody.velocity = new Vector3(x * 4, MRigidbody.velocity.y, 0);
        // The interval shortens with E_Crazy: atkspeed 2 with 50 gives 1 / 3 s between shots.
        if (isFiring && fireTime >= 1 / (gun.atkspeed * (1 + backpack[Buff_Type_Enum.E_Crazy] / 100)))
        {
            fireTime = 0;
            Shoot(normalBulletPrefab, DataAttack);
        }
        if (conAttack)
        {
            // The flag is cleared here, so each request fires exactly one shot.
            conAttack = false;
            Shoot(finalBulletPrefab, DataAttack * 2);
        }
        // 背包枪：战斗进行中才计时；在手上时用完 PackTime 换回自己的枪并提示购买；在背包里 UseTime 用完即消失
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
        {
            return;
        }
        WeaponData pack = backpack.GetPackWeaponId(playerType);
        // The && short-circuit means PackTime counts down only while the pack gun is in hand and
        // UseTime only while it sits in the pack. Going back through ChangeWeapon recomputes
        // NowWhere and gun.
        if (pack.NeedCheck && pack.NowWhere == 1 && (pack.PackTime -= Time.deltaTime) <= 0)
        {
            ChangeWeapon((LocalDataService.GetDyRoleByStId((int)playerType).gun_id - 1) % 8 + 1);
            MainGameUIManager.Instance.ClearWeaponIcon(playerType);
        }
        else if (pack.NeedCheck && pack.NowWhere == 0 && (pack.UseTime -= Time.deltaTime) <= 0)
        {
            // With NeedCheck false both timers stop, and UsePackWeapon no longer takes the gun.
            pack.NeedCheck = false;
            MainGameUIManager.Instance.ClearWeaponIcon();
        }
    }

    /// <summary>
    /// A shot along the facing: the bullet shown for a moment and a ray that damages the first
    /// enemy it meets (enemies take more with the vulnerability buff); a hit adds to the combo.
    /// </summary>
    private void Shoot(GameObject bullet, int damage)
    {
        Vector3 from = transform.position + Vector3.up;
        Vector3 facing = direction == PlayerDirection.left ? Vector3.left : Vector3.right;
        if (bullet != null)
        {
            // The bullet is only a visual, removed after 0.2 s; the damage comes from the ray.
            Destroy(Instantiate(bullet, from, transform.rotation), 0.2f);
        }
        // 射线从角色背后一个单位起，贴身（框里含着射击点）的敌人也能打到
        HitBox hit = GeneralFunction.DrawDebugRay(from - facing, facing, 11, 1 << LayerMask.NameToLayer("Enemy"), true, Color.yellow);
        if (hit == null)
        {
            return;
        }
        EnemyAIData enemy = hit.value.GetComponent<EnemyAIData>();
        // Comparing HP before and after means a miss or a zero-damage hit adds no combo.
        int hp = enemy.DataHp;
        damage = (int)(damage * (1 + LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Vulnerability] / 100));
        hit.value.GetComponent<ITakeDamage>().Damage(gameObject, damage, DataAccuracy, DAMAGE_TYPE_ENUM.damage_type_normal, DataCritical);
        if (enemy.DataHp < hp)
        {
            LevelManager.Instance.AddCombo();
        }
    }

    /// <summary>
    /// An enemy's attack: nothing while invincible or down; a hit roll of its accuracy against the
    /// dodge, a critical roll (double), the defence (and the defence buff); at zero HP the hero is
    /// down and LevelManager brings in the next one.
    /// </summary>
    public void Damage(GameObject obj, int damage, int otherAccuracy, DAMAGE_TYPE_ENUM damageType, int critical)
    {
        if (DataHp <= 0 || wudiTime > 0)
        {
            return;
        }
        if (!GeneralFunction.CheckHit(GeneralFunction.GetRealAccuracy(otherAccuracy, DataDodge)))
        {
            FontCreate.Instance.ShowMiss(gameObject);
            return;
        }
        // Range(1, 101) yields 1..100, so critical is a percent chance: 15 gives 15%.
        if (UnityEngine.Random.Range(1, 101) <= critical)
        {
            damage *= 2;
            damageType = DAMAGE_TYPE_ENUM.damage_type_critical;
        }
        // E_Oppose cuts the damage left after defence: 100 with 20 gives 80.
        int realDamage = (int)(GeneralFunction.GetRealAttack(damage, DataDefense) * (1 - LevelManager.Instance.MWeaponBackpack[Buff_Type_Enum.E_Oppose] / 100));
        DataHp -= realDamage;
        GameAudioManager.PlayBGM("role_hurt");
        FontCreate.Instance.ShowNumber(realDamage, damageType, gameObject, new Vector3(0, 2, 0));
        MainGameUIManager.Instance.UpdateHp();
        if (DataHp <= 0)
        {
            // From here on, the DataHp guard at the top ignores any further hits.
            GetComponent<Animator>().Play("die");
            LevelManager.Instance.PlayerDown();
        }
    }
}
