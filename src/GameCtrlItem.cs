using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// One binding of a panel (GameCtrlBase): a name, the component it points at and, where the
/// prefab gives one, the member that Set writes.
/// </summary>
[Serializable]
public class GameCtrlItem
{
    public string name;
    public Component target;
    public string member;

    /// <summary>
    /// Writes the value: into the named member when there is one, else by the target's type
    /// (label text or colour, sprite name or colour, 2D sprite, button state, collider state,
    /// panel clip offset, a bool shows or hides the node, a vector moves it).
    /// </summary>
    public void Set(object value)
    {
        if (target == null)
        {
            return;
        }
        if (!string.IsNullOrEmpty(member))
        {
            SetMember(value);
        }
        else if (target is UILabel)
        {
            if (value is Color) ((UILabel)target).color = (Color)value;
            else ((UILabel)target).text = Convert.ToString(value);
        }
        else if (target is UISprite && value is string)
        {
            ((UISprite)target).spriteName = (string)value;
        }
        else if (target is UIWidget && value is Color)
        {
            ((UIWidget)target).color = (Color)value;
        }
        else if (target is UI2DSprite && (value == null || value is Sprite))
        {
            ((UI2DSprite)target).sprite2D = (Sprite)value;
        }
        else if (target is UIButton && value is bool)
        {
            ((UIButton)target).isEnabled = (bool)value;
        }
        else if (target is Collider && value is bool)
        {
            ((Collider)target).enabled = (bool)value;
        }
        else if (target is UIPanel && value is Vector2)
        {
            ((UIPanel)target).clipOffset = (Vector2)value;
        }
        else if (value is bool)
        {
            target.gameObject.SetActive((bool)value);
        }
        else if (value is Vector3)
        {
            target.transform.localPosition = (Vector3)value;
        }
        else if (value is Vector2)
        {
            Vector2 v = (Vector2)value;
            target.transform.localPosition = new Vector3(v.x, v.y, 0f);
        }
    }

    /// <summary>
    /// Writes the named field or property of the target, or of its Transform when the target has
    /// no such member.
    /// </summary>
    private void SetMember(object value)
    {
        object owner = target;
        MemberInfo info = FindMember(target.GetType());
        if (info == null)
        {
            owner = target.transform;
            info = FindMember(typeof(Transform));
        }
        if (info is FieldInfo)
        {
            FieldInfo f = (FieldInfo)info;
            f.SetValue(owner, ConvertTo(value, f.FieldType));
        }
        else if (info is PropertyInfo)
        {
            PropertyInfo p = (PropertyInfo)info;
            p.SetValue(owner, ConvertTo(value, p.PropertyType), null);
        }
    }

    private MemberInfo FindMember(Type type)
    {
        foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (f.Name == member) return f;
        }
        foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (p.Name == member && p.CanWrite) return p;
        }
        return null;
    }

    /// <summary>
    /// Numbers convert between int and float (a float is cut to its whole part), a number becomes
    /// a uniform scale for a Vector3, and a Vector2 a Vector3 with z 0.
    /// </summary>
    private static object ConvertTo(object value, Type type)
    {
        if (value == null || type.IsInstanceOfType(value))
        {
            return value;
        }
        if (type == typeof(Vector3))
        {
            if (value is Vector2) return new Vector3(((Vector2)value).x, ((Vector2)value).y, 0f);
            return Vector3.one * Convert.ToSingle(value);
        }
        if (type == typeof(Vector2) && value is Vector3)
        {
            return new Vector2(((Vector3)value).x, ((Vector3)value).y);
        }
        if (type == typeof(string))
        {
            return value.ToString();
        }
        if (type == typeof(int) && (value is float || value is double))
        {
            return (int)Convert.ToDouble(value);
        }
        return Convert.ChangeType(value, type);
    }
}
