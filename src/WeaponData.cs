using UnityEngine;

/// <summary>
/// 角色背包枪的状态：枪 id、是否计时、当前位置（1 在手上）、剩余携带时间与使用时间
/// </summary>
public class WeaponData
{
    public int WeaponId { get; set; }
    public bool NeedCheck { get; set; }
    public int NowWhere { get; set; }
    public float PackTime { get; set; }
    public float UseTime { get; set; }
}
