/*
 * Carries one battle's results as three settable integers, with no checks.
 */
using UnityEngine;

/// <summary>
/// 结算数据：剩余血量、最大连击数、游戏时间（秒）
/// </summary>
public class SettleData
{
    public int Hp { get; set; }
    public int ComboMax { get; set; }
    public int PlayTime { get; set; }
}
