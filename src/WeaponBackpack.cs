using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗中的背包：拾取的金币、每个角色的背包枪、本局各增益的数值
/// </summary>
public class WeaponBackpack
{
    private Dictionary<Player_Type_Enum, WeaponData> packWeapons = new Dictionary<Player_Type_Enum, WeaponData>();
    private Dictionary<Buff_Type_Enum, float> buffTimes = new Dictionary<Buff_Type_Enum, float>();

    public int Coin { get; set; }

    public WeaponData GetPackWeaponId(Player_Type_Enum type)
    {
        WeaponData data;
        if (!packWeapons.TryGetValue(type, out data))
        {
            data = new WeaponData();
            packWeapons[type] = data;
        }
        return data;
    }

    /// <summary>
    /// A buff's value this run (its percent, as the configure panel gives it); 0 when it is not
    /// active.
    /// </summary>
    public float this[Buff_Type_Enum type]
    {
        get
        {
            float time;
            return buffTimes.TryGetValue(type, out time) ? time : 0f;
        }
        set
        {
            buffTimes[type] = value;
        }
    }
}
