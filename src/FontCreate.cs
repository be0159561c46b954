using System;
using UnityEngine;

/// <summary>
/// 战斗中的飘字：伤害数字与未命中
/// </summary>
public class FontCreate : MonoBehaviour
{
    public static FontCreate Instance;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Shows the number over target, offset from its position.
    /// </summary>
    public void ShowNumber(int number, DAMAGE_TYPE_ENUM damageType, GameObject target, Vector3 offset)
    {
        throw new NotImplementedException();
    }

    public void ShowMiss(GameObject target)
    {
        throw new NotImplementedException();
    }
}
