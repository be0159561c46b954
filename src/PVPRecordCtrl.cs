/*
 * Loads the PVP record row prefab, adds it under the given parent, names it "Record" plus the
 * index, and returns it after calling its empty Init.
 */
using UnityEngine;

public class PVPRecordCtrl : GameCtrlBase
{

    public static GameObject ShowPVPRecord(GameObject _parent, int _index)
    {
        GameObject ui = NGUITools.AddChild(_parent,
            Resources.Load<GameObject>("UIPrefabs/PVP/PVPRecordCtrl"));
        ui.name = "Record" + _index;
        PVPRecordCtrl recordCtrl = ui.GetComponent<PVPRecordCtrl>();
        recordCtrl.Init();
        return ui;
    }

    protected override void Init()
    {

    }

}
