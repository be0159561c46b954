using UnityEngine;

/// <summary>
/// 当前地图信息：起点（其 z 为游戏平面）与敌人出生点
/// </summary>
public class SelectMapInfo
{
    public Vector3 StartPoint { get; set; }
    public Vector3[] EnemyPoints { get; set; }
}
