using UnityEngine;

/// <summary>
/// 战斗公共函数：射线检测、命中与伤害
/// </summary>
public static class GeneralFunction
{
    /// <summary>
    /// Casts a ray from origin along direction over length against mask; the nearest object hit,
    /// or null.
    /// </summary>
    public static HitBox DrawDebugRay(Vector3 origin, Vector3 direction, float length, LayerMask mask, bool debug, Color color)
    {
        RaycastHit hit;
        if (debug)
        {
            Debug.DrawRay(origin, direction * length, color);
        }
        if (Physics.Raycast(origin, direction, out hit, length, mask.value))
        {
            HitBox hitBox = new HitBox();
            hitBox.value = hit.collider.gameObject;
            return hitBox;
        }
        return null;
    }

    /// <summary>
    /// Hit chance in percent of an attacker's accuracy against a target's dodge: accuracy - dodge.
    /// </summary>
    public static int GetRealAccuracy(int accuracy, int dodge)
    {
        return accuracy - dodge;
    }

    /// <summary>
    /// True with a chance of accuracy percent.
    /// </summary>
    public static bool CheckHit(int accuracy)
    {
        return UnityEngine.Random.Range(1, 101) <= accuracy;
    }

    /// <summary>
    /// Damage of an attack against a defense: attack * 100 / (100 + defense), at least 1.
    /// </summary>
    public static int GetRealAttack(int attack, int defense)
    {
        return Mathf.Max(1, attack * 100 / (100 + defense));
    }
}
