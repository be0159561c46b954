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

    /// <summary>
    /// Invincible for that many seconds.
    /// </summary>
    public virtual void WuDi(float time)
    {
        throw new NotImplementedException();
    }

    public virtual void AddHp(int hp)
    {
        throw new NotImplementedException();
    }

    public virtual void UsePackWeapon()
    {
        throw new NotImplementedException();
    }

    public virtual void InputJump()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// True when the skill was cast.
    /// </summary>
    public virtual bool InputSkill()
    {
        throw new NotImplementedException();
    }

    public virtual void InputSlide()
    {
        throw new NotImplementedException();
    }

    public virtual void InputNormalAttack()
    {
        throw new NotImplementedException();
    }

    public virtual void InputNormalAttackCancel()
    {
        throw new NotImplementedException();
    }

    public virtual void InputConAttack()
    {
        throw new NotImplementedException();
    }

    public virtual void InputJoystick(Vector2 position)
    {
        throw new NotImplementedException();
    }

    public virtual void ChangeWeapon(int weaponId)
    {
        throw new NotImplementedException();
    }
}
