using System;
using UnityEngine;

/// <summary>
/// 角色控制基类：当前角色、属性与输入
/// </summary>
public class PlayerControllerBase : MonoBehaviour
{
    /// <summary>
    /// The role in play.
    /// </summary>
    public static PlayerControllerBase curPlayer;
    /// <summary>
    /// Set by the menu previews (ShowSkill1OnUI/ShowSkill2OnUI).
    /// </summary>
    public static bool isShowByUI;

    public int DataHp;
    public int DataMaxHp;
    public int DataAccuracy;
    public int DataAttack;
    public int DataCritical;
    public int DataDefense;
    public int DataDodge;
    /// <summary>
    /// Battle: the role, the gun in hand, the stick's x (-1, 0 or 1), the facing, fire held,
    /// special fire asked for, and the time left of invincibility, slide and special fire's wait.
    /// </summary>
    public Player_Type_Enum playerType;
    protected StGun gun;
    protected float moveX;
    protected PlayerDirection direction = PlayerDirection.right;
    protected bool isFiring;
    protected bool conAttack;
    protected float fireTime;
    protected float wudiTime;
    protected float slideTime;
    protected float conAttackTime;

    /// <summary>
    /// Invincible for that many seconds.
    /// </summary>
    public virtual void WuDi(float time)
    {
        wudiTime = time;
    }

    /// <summary>
    /// Heals up to the full HP.
    /// </summary>
    public virtual void AddHp(int hp)
    {
        DataHp = Mathf.Min(DataHp + hp, DataMaxHp);
        MainGameUIManager.Instance.UpdateHp();
    }

    /// <summary>
    /// Takes the pack weapon in hand while it is in the pack with time left.
    /// </summary>
    public virtual void UsePackWeapon()
    {
        WeaponData pack = LevelManager.Instance.MWeaponBackpack.GetPackWeaponId(playerType);
        if (pack.NeedCheck && pack.NowWhere == 0 && pack.PackTime > 0)
        {
            ChangeWeapon(pack.WeaponId % 8 + 1);
        }
    }

    /// <summary>
    /// Jumps when standing on the ground.
    /// </summary>
    public virtual void InputJump()
    {
        Rigidbody body = GetComponent<Rigidbody>();
        if (Physics.Raycast(transform.position + Vector3.up * 0.1f, Vector3.down, 0.2f, 1 << LayerMask.NameToLayer("Ground")))
        {
            body.velocity = new Vector3(body.velocity.x, 7, 0);
            GetComponent<Animator>().Play("jump");
        }
    }

    /// <summary>
    /// True when the skill was cast.
    /// </summary>
    public virtual bool InputSkill()
    {
        if (DataHp <= 0)
        {
            return false;
        }
        // 技能动作；其特效由动作事件 SkillEvent1..4 生成
        GetComponent<Animator>().SetTrigger("skill");
        return true;
    }

    /// <summary>
    /// A dash along the facing for 0.4 s.
    /// </summary>
    public virtual void InputSlide()
    {
        if (slideTime <= 0)
        {
            slideTime = 0.4f;
            GetComponent<Animator>().Play("slide");
        }
    }

    public virtual void InputNormalAttack()
    {
        isFiring = true;
    }

    public virtual void InputNormalAttackCancel()
    {
        isFiring = false;
    }

    /// <summary>
    /// Special fire: one shot of double damage, at most once a second.
    /// </summary>
    public virtual void InputConAttack()
    {
        if (conAttackTime <= 0)
        {
            conAttackTime = 1;
            conAttack = true;
        }
    }

    /// <summary>
    /// Moves by the stick's side (x) and faces that way; zero stops.
    /// </summary>
    public virtual void InputJoystick(Vector2 position)
    {
        moveX = position.x > 0 ? 1 : (position.x < 0 ? -1 : 0);
        if (moveX != 0)
        {
            direction = moveX < 0 ? PlayerDirection.left : PlayerDirection.right;
            transform.localEulerAngles = new Vector3(0, 90 * moveX, 0);
        }
        GetComponent<Animator>().SetFloat("MoveSpeed", Mathf.Abs(moveX));
    }

    /// <summary>
    /// Shows the model's node "weapon" + weaponId and hides the other seven.
    /// </summary>
    public virtual void ChangeWeapon(int weaponId)
    {
        for (int i = 1; i <= 8; i++)
        {
            transform.Find("weapon" + i).gameObject.SetActive(i == weaponId);
        }
        if (UIManager.IsGame)
        {
            // 战斗：背包枪（weaponId 为其在角色八把枪中的序号，从 1 起）在手上时用它，否则用角色自己的枪
            WeaponData pack = LevelManager.Instance.MWeaponBackpack.GetPackWeaponId(playerType);
            pack.NowWhere = pack.NeedCheck && weaponId == pack.WeaponId % 8 + 1 ? 1 : 0;
            gun = LocalDataService.GetStGunById(pack.NowWhere == 1 ? pack.WeaponId + 1 : LocalDataService.GetDyRoleByStId((int)playerType).gun_id);
        }
    }
}
