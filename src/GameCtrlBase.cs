using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the panels: holds their bindings. this["key"] gives the binding named key, first among
/// the ones the prefab lists, then as the first node named key under the panel; a key found
/// nowhere gets an empty binding (target null), kept for the next call.
/// </summary>
public class GameCtrlBase : MonoBehaviour
{
    public List<GameCtrlItem> items = new List<GameCtrlItem>();
    protected Action onClose;

    public GameCtrlItem this[string key]
    {
        get
        {
            foreach (GameCtrlItem item in items)
            {
                if (item.name == key)
                {
                    return item;
                }
            }
            GameCtrlItem found = new GameCtrlItem();
            found.name = key;
            Transform node = FindNode(transform, key);
            if (node != null)
            {
                found.target = node;
                foreach (Component c in node.GetComponents<Component>())
                {
                    if (!(c is Transform))
                    {
                        found.target = c;
                        break;
                    }
                }
            }
            items.Add(found);
            return found;
        }
    }

    /// <summary>
    /// Depth first, inactive nodes included, the parent itself left out.
    /// </summary>
    private static Transform FindNode(Transform parent, string key)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            if (child.name == key)
            {
                return child;
            }
            Transform result = FindNode(child, key);
            if (result != null)
            {
                return result;
            }
        }
        return null;
    }

    /// <summary>
    /// The panels' shared start, called by each panel's Open method after its fields are set.
    /// </summary>
    protected virtual void Init()
    {
    }

    /// <summary>
    /// Calls onClose (when set) and destroys the panel.
    /// </summary>
    public virtual void Close()
    {
        if (onClose != null)
        {
            onClose();
        }
        Destroy(gameObject);
    }
}
