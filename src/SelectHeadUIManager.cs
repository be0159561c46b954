/*
 * Lets the player pick an avatar head from those listed in playerInfo.availableHeads. Init hides
 * unavailable heads and highlights the saved one, SelectHead moves the highlight frame, and
 * Confirm saves the chosen index to playerInfo, runs the caller's onConfirm and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SelectHeadUIManager : GameCtrlBase {
    /// <summary>
    /// 0 means no head is highlighted yet, so Init's first SelectHead call always highlights the
    /// saved head.
    /// </summary>
    private int curHeadIndex;
    private Action onConfirm;

    public static GameObject OpenSelectHeadUI(GameObject _parent, Action _onConfirm, Action _onClose) {
        GameObject go = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/SelectHeadPanel"));
        go.name = "SelectHeadPanel";
        SelectHeadUIManager _target = go.GetComponent<SelectHeadUIManager>();
        _target.onConfirm = _onConfirm;
        _target.onClose = _onClose;
        _target.Init();
        return go;
    }

    protected override void Init() {
        ShowHeadList();
        SelectHead(UIManager.playerInfo.head.ToString());
        base.Init();
    }

    /// <summary>
    /// Grid children are matched by object name against the comma-separated list, so each child's
    /// name must be the head id exactly as written there. Children that are not listed are hidden
    /// before the grid is repositioned.
    /// </summary>
    private void ShowHeadList() {
        string[] headInfoSplit = UIManager.playerInfo.availableHeads.Split(',');
        List<string> availableHeadInfoSplit = new List<string>(headInfoSplit);

        for (int i = 0; i < this["headGrid"].target.transform.childCount; i++) {
            if (!availableHeadInfoSplit.Contains(this["headGrid"].target.transform.GetChild(i).name)) {
                this["headGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }

        this["headGrid"].target.GetComponent<UIGrid>().Reposition();
        this["headGrid"].target.GetComponent<UIGrid>().enabled = true;
    }

    /// <summary>
    /// The previously highlighted frame goes back to the blue sprite at 145x151, and the new one
    /// gets the white sprite at 128x134. Choosing the highlighted head again changes nothing but
    /// still plays the click.
    /// </summary>
    public void SelectHead(string index) {
        GameAudioManager.PlayBGM("ui_click");
        if (curHeadIndex != int.Parse(index)) {
            if (curHeadIndex != 0) {
                this["frame" + curHeadIndex].Set("六边形蓝光框");
                this["frame" + curHeadIndex].target.GetComponent<UISprite>().width = 145;
                this["frame" + curHeadIndex].target.GetComponent<UISprite>().height = 151;
            }

            curHeadIndex = int.Parse(index);
            this["frame" + curHeadIndex].Set("六边形白框");
            this["frame" + curHeadIndex].target.GetComponent<UISprite>().width = 128;
            this["frame" + curHeadIndex].target.GetComponent<UISprite>().height = 134;
        }
    }

    public void Confirm() {
        StartCoroutine(ConfirmToNetWork());
    }

    /// <summary>
    /// onConfirm is called without a null check, so OpenSelectHeadUI needs a non-null callback.
    /// </summary>
    public IEnumerator ConfirmToNetWork() {
        GameAudioManager.PlayBGM("ui_click");
        UIManager.playerInfo.head = curHeadIndex;

        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

        onConfirm();

        Close();

        yield return new WaitForEndOfFrame();
    }
}
