using UnityEngine;

public class PVPRecordCtrl : GameCtrlBase
{

    public static GameObject ShowPVPRecord(GameObject _parent, int _index)
    {
        GameObject ui = NGUITools.AddChild(_parent,
            Resources.Load<GameObject>("UIPrefabs/PVP/PVPRecordCtrl"));
        // _index only names the object; Init gives the entry no content.
        ui.name = "Record" + _index;
        PVPRecordCtrl gameUIManager = ui.GetComponent<PVPRecordCtrl>();
        gameUIManager.Init();
        return ui;
    }

    protected override void Init()
    {

    }

}
