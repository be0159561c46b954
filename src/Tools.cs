using System;
using UnityEngine;

/// <summary>
/// 公共计算：战斗力、升级经验、角色属性、时间格式
/// </summary>
public static class Tools
{
    /// <summary>
    /// Fight point of a set of properties (gun quality 1..4 for C..S, gun level).
    /// </summary>
    public static int CalcFightPoint(float atk, float atkRatio, float def, float hp, float cri, float hit, float evd, float quality, float level)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Exp that a role needs to go from level to the next.
    /// </summary>
    public static int CalcRoleLevelUpExp(int level)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Adds expPlus to the role's exp (from exp at level), raising its level as far as the exp
    /// reaches; true when the level went up.
    /// </summary>
    public static bool LevelUp(int exp, int expPlus, int level, DyRole dyRole)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Recomputes the role's properties and fight point from its level, gun and equipment.
    /// </summary>
    public static DyRole CalcRoleProperty(DyRole dyRole)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Seconds as "mm:ss", e.g. 75 gives "01:15".
    /// </summary>
    public static string FormatSecondsToTimeString(int seconds)
    {
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }
}
