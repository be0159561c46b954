/*
 * Shows one modal message box at a time, kept in the static instance. Each public ShowUp overload
 * first runs the private one, which closes any open box, adds the MessageBox prefab under the game
 * scene's "UI Root" or UIManager.uiRoot, and sets the text. The overload then stores callbacks,
 * hides or relabels buttons and re-lays the grid. The OK and close buttons run their callback, if
 * there is one, and then close the box.
 */
using System;
using UnityEngine;

public class MessageBoxCtrl : GameCtrlBase {
    /// <summary>
    /// Always the most recently shown box, since each new ShowUp closes the previous one first.
    /// </summary>
    public static MessageBoxCtrl instance = null;
    Action OnOkBtn;
    Action OnCloseBtn;
    public UIGrid _grid;

    private static void ShowUp(string msg) {
        if (instance) {
            instance.Close();
        }

        GameObject uiRoot = null;

        if (UIManager.IsGame) {
            uiRoot = GameObject.Find("UI Root");
        } else {
            uiRoot = UIManager.uiRoot;
        }

        GameObject go = NGUITools.AddChild(uiRoot, Resources.Load<GameObject>("UIPrefabs/MainMenu/MessageBox"));
        instance = go.GetComponent<MessageBoxCtrl>();
        instance.transform.localPosition = new Vector3(0, 0, -2000);
        instance["messagelb"].Set(msg);
    }

    public static void ShowUp(string msg, System.Action OnOk) {
        ShowUp(msg);
        instance["CloseBtn"].target.gameObject.SetActive(false);
        instance.OnOkBtn = OnOk;

        // Re-lays the grid after the close button is hidden, so the remaining button is positioned
        // on its own.
        instance._grid.Reposition();
    }

    public static void ShowUp(string msg, System.Action OnOk, System.Action OnClose) {
        ShowUp(msg);
        instance.OnOkBtn = OnOk;
        instance.OnCloseBtn = OnClose;

        instance._grid.Reposition();
    }

    public static void ShowUp(string msg, string OkBtn, System.Action OnOk) {
        ShowUp(msg);
        instance["CloseBtn"].Set(false);
        instance["OkBtnLabel"].Set(OkBtn);
        instance.OnOkBtn = OnOk;

        instance._grid.Reposition();
    }

    void Start() {
    }

    /// <summary>
    /// The click sound plays only when a callback exists, and the callback runs before the box
    /// closes.
    /// </summary>
    public void OkButton() {
        if (OnOkBtn != null) {
            GameAudioManager.PlayBGM("ui_click");
            OnOkBtn();
        }
        Close();
    }

    public void CloseButton() {
        if (OnCloseBtn != null) {
            GameAudioManager.PlayBGM("ui_click");
            OnCloseBtn();
        }
        Close();
    }

    protected override void Init() {
        base.Init();
    }

    public override void Close() {
        base.Close();
    }
}
