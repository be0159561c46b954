using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 公共计算：战斗力、升级经验、角色属性、时间格式
/// </summary>
public static class Tools
{
    /// <summary>
    /// Fight point of a set of properties: cri and hit as fractions (0.05 is 5%), evd in percent,
    /// gun quality 1..4 for C..S and gun level (0 where no gun counts).
    /// </summary>
    public static int CalcFightPoint(float atk, float atkRatio, float def, float hp, float cri, float hit, float evd, float quality, float level)
    {
        return (int)(atk * atkRatio * (1 + cri) * 2 + def * 2 + hp * 0.2f + hit * 100 + evd * 5 + quality * 10 * (1 + level));
    }

    /// <summary>
    /// Exp that a role needs to go from level to the next: 100 at level 1, 50 more each level.
    /// </summary>
    public static int CalcRoleLevelUpExp(int level)
    {
        return 100 + 50 * (level - 1);
    }

    /// <summary>
    /// Adds expPlus to the role's exp (from exp at level), raising its level as far as the exp
    /// reaches (at most 99) and its properties with it; true when the level went up.
    /// </summary>
    public static bool LevelUp(int exp, int expPlus, int level, DyRole dyRole)
    {
        exp += expPlus;
        bool isLevelUp = false;
        while (level < 99 && exp >= CalcRoleLevelUpExp(level))
        {
            exp -= CalcRoleLevelUpExp(level);
            level++;
            isLevelUp = true;
        }
        dyRole.exp = exp;
        dyRole.level = level;
        CalcRoleProperty(dyRole);
        return isLevelUp;
    }

    /// <summary>
    /// Recomputes the role's properties and fight point from its level, gun and equipment:
    /// hp 400 + 100 per level, atk and def 5 + 5 per level, cri 1%, hit 5%, evd 5%, plus the gun's
    /// atk, cri and hit at its level and each piece's property at its stars
    /// ("base,growth,exponent" read as base + growth * x^exponent).
    /// </summary>
    public static DyRole CalcRoleProperty(DyRole dyRole)
    {
        StGun stGun = LocalDataService.GetStGunById(dyRole.gun_id);
        DyGun dyGun = LocalDataService.GetDyGunByStId(stGun.id);
        int gunLevel = dyGun == null ? 0 : dyGun.level;
        float atk = 5 + 5 * dyRole.level + Grow(stGun.atk, gunLevel);
        float def = 5 + 5 * dyRole.level;
        float hp = 400 + 100 * dyRole.level;
        float evd = 5;
        foreach (string equip in new string[] { dyRole.equip1, dyRole.equip2, dyRole.equip3, dyRole.equip4 })
        {
            if (equip.Equals("null"))
            {
                continue;
            }
            string[] temp = equip.Split('-');
            StEquipment stEquipment = LocalDataService.GetStEquipmentById(int.Parse(temp[0]));
            int value = (int)Grow(stEquipment.property, int.Parse(temp[1]));
            switch (stEquipment.propertyType)
            {
                case "hp": hp += value; break;
                case "atk": atk += value; break;
                case "def": def += value; break;
                case "evd": evd += value; break;
            }
        }
        dyRole.atk = (int)atk;
        dyRole.def = (int)def;
        dyRole.hp = (int)hp;
        dyRole.evd = (int)evd;
        dyRole.cri = 1 + (int)Math.Round(Grow(stGun.cri, gunLevel) * 100);
        dyRole.hit = 5 + (int)Math.Round(Grow(stGun.hit, gunLevel) * 100);
        // Attack ratio and quality as the weapon panel weighs them.
        float atkRatio = stGun.roleId == 1 ? 1.3f : stGun.roleId == 2 ? 1.9f : stGun.roleId == 3 ? 1.2f : 3.1f;
        int quality = stGun.quality.Equals("C") ? 1 : stGun.quality.Equals("B") ? 2 : stGun.quality.Equals("A") ? 3 : 4;
        dyRole.fightpoint = CalcFightPoint(dyRole.atk, atkRatio, dyRole.def, dyRole.hp, dyRole.cri / 100f, dyRole.hit / 100f, dyRole.evd, quality, gunLevel);
        return dyRole;
    }

    private static float Grow(string property, int x)
    {
        string[] p = property.Split(',');
        return float.Parse(p[0], CultureInfo.InvariantCulture) + float.Parse(p[1], CultureInfo.InvariantCulture) * Mathf.Pow(x, float.Parse(p[2], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Seconds as "mm:ss", e.g. 75 gives "01:15".
    /// </summary>
    public static string FormatSecondsToTimeString(int seconds)
    {
        return string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
    }
}
