/*
 * Loads the challenger row prefab, adds it under the given parent, names it "Challenger" plus the
 * index (3 gives "Challenger3"), and returns it after calling its empty Init.
 */
using UnityEngine;

public class ChallengerCtrl : GameCtrlBase
{

    public static GameObject ShowChallenger(GameObject _parent, int _index)
    {
        GameObject ui = NGUITools.AddChild(_parent,
            Resources.Load<GameObject>("UIPrefabs/PVP/ChallengerCtrl"));
        ui.name = "Challenger" + _index;
        ChallengerCtrl challengerCtrl = ui.GetComponent<ChallengerCtrl>();
        challengerCtrl.Init();
        return ui;
    }

    protected override void Init()
    {

    }

}
