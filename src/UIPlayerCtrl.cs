/*
 * Instantiates a role model prefab by name, shows the weapon for the role's gun and moves the
 * whole model to the given layer.
 */
using UnityEngine;

public class UIPlayerCtrl : GameCtrlBase {
    private int curIndex;
    private DyRole dyRole;
    private string layer;

    public static GameObject ShowUIPlayer(GameObject parent, DyRole _dyRole, string name, string _layer) {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Roles/" + name));
        go.name = name;
        UIPlayerCtrl _target = go.GetComponent<UIPlayerCtrl>();
        _target.dyRole = _dyRole;
        _target.layer = _layer;
        _target.Init();
        return go;
    }

    protected override void Init() {
        // Gun ids wrap onto weapons 1–8; for example, gun_id 11 gives (10 % 8) + 1 = 3.
        ShowWeapon((dyRole.gun_id - 1) % 8 + 1);
        base.Init();
        GetComponent<Animator>().SetTrigger("Choose");
    }

    /// <summary>
    /// The new weapon is activated before the layer loop because GetComponentsInChildren skips
    /// inactive objects, so hidden weapons keep their old layer.
    /// </summary>
    public void ShowWeapon(int index) {
        if (curIndex != 0) {
            this["weapon" + curIndex].target.gameObject.SetActive(false);
        }
        curIndex = index;
        this["weapon" + curIndex].target.gameObject.SetActive(true);

        foreach (Transform t in GetComponentsInChildren<Transform>()) {
            t.gameObject.layer = LayerMask.NameToLayer(layer);
        }
    }
}
