/*
 * Floating combat text: each call adds a coloured UILabel under this object, placed at the
 * target's position plus an offset and destroyed after one second.
 */
using UnityEngine;

/// <summary>
/// 战斗中的飘字：伤害数字（暴击单独标出）与未命中，一秒后移除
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
        // A critical hit is named "crit" and shown yellow; any other damage type is named "number"
        // and shown white.
        if (damageType == DAMAGE_TYPE_ENUM.damage_type_critical)
        {
            Show("crit", number.ToString(), Color.yellow, target, offset);
        }
        else
        {
            Show("number", number.ToString(), Color.white, target, offset);
        }
    }

    public void ShowMiss(GameObject target)
    {
        // A miss always sits one unit above the target.
        Show("miss", "miss", Color.gray, target, Vector3.up);
    }

    private void Show(string kind, string text, Color color, GameObject target, Vector3 offset)
    {
        GameObject go = NGUITools.AddChild(gameObject);
        go.name = kind;
        UILabel label = go.AddComponent<UILabel>();
        label.text = text;
        label.color = color;
        go.transform.position = target.transform.position + offset;
        Destroy(go, 1f);
    }
}
