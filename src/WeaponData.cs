using UnityEngine;

/// <summary>
/// 角色背包枪的状态：枪（StGun id - 1）、是否计时、当前位置（1 在手上，0 在背包）、
/// 在手上还能用的时间与留在背包里的时间
/// </summary>
public class WeaponData
{
    public int WeaponId { get; set; }
    public bool NeedCheck { get; set; }
    public int NowWhere { get; set; }
    public float PackTime { get; set; }
    public float UseTime { get; set; }
}
