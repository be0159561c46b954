// Stand-in for the NGUI plug-in (plain: only what the game calls), written from the game's
// calls and NGUI's documented behaviour. Global namespace, as the real plug-in is.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Copies the prefab under the parent: local position zero, rotation identity, scale one,
    /// the parent's layer; the copy is named as Instantiate names it ("Name(Clone)"). The copy is made in place
    /// under the parent, so it wakes (Awake, OnEnable) there, and only if the parent is active.
    /// Null when the prefab is null.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null) return null;
        GameObject go = parent != null
            ? UnityEngine.Object.Instantiate(prefab, parent.transform)
            : UnityEngine.Object.Instantiate(prefab);
        if (go == null) return null;
        if (parent != null)
        {
            Transform t = go.transform;
            t.localPosition = new Vector3(0f, 0f, 0f);
            t.localRotation = Quaternion.identity;
            t.localScale = new Vector3(1f, 1f, 1f);
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>A new empty child "GameObject" under the parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject("GameObject");
        if (parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = new Vector3(0f, 0f, 0f);
            t.localRotation = Quaternion.identity;
            t.localScale = new Vector3(1f, 1f, 1f);
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// Destroys every child. As in NGUI, each child leaves the hierarchy at once (its parent
    /// becomes null) and is destroyed at the end of the frame, so children added right after
    /// (and a grid's Reposition) see only the new ones. The child is deactivated before it is
    /// detached, so that leaving an inactive parent does not wake it.
    /// </summary>
    public static void DestroyChildren(this Transform t)
    {
        if (t == null) return;
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            GameObject go = child.gameObject;
            go.SetActive(false);
            child.SetParent(null, true);
            UnityEngine.Object.Destroy(go);
        }
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}
