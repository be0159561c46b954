using UnityEngine;

/// <summary>
/// 射线检测的结果：被击中的物体
/// </summary>
public class HitBox
{
    public GameObject value;
}
