using System;
using UnityEngine;

/// <summary>
/// 战斗相机：跟随角色与震屏
/// </summary>
public class CameraFollowNew : MonoBehaviour
{
    public static CameraFollowNew Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Shake()
    {
        throw new NotImplementedException();
    }
}
