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
        throw new NotImplementedException();
    }

    /// <summary>
    /// Loops skill 2's pose (the menu preview).
    /// </summary>
    public void ShowSkillLoop2()
    {
        throw new NotImplementedException();
    }

    public void HideTrail()
    {
        throw new NotImplementedException();
    }

    protected PlayerDirection getDir()
    {
        throw new NotImplementedException();
    }

    public void Damage(GameObject obj, int damage, int otherAccuracy, DAMAGE_TYPE_ENUM damageType, int critical)
    {
        throw new NotImplementedException();
    }
}
