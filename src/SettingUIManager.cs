/*
 * A settings panel that toggles the music and sound flags in playerInfo, saves them and applies
 * them to GameAudioManager. It closes with a reverse tween and can quit the app through the
 * Android activity.
 */
using System;
using UnityEngine;

public class SettingUIManager : GameCtrlBase {
    public static GameObject ShowSettingPanel(GameObject parent, Action _onClose) {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/SettingPanel"));
        go.name = "SettingPanel";
        SettingUIManager _target = go.GetComponent<SettingUIManager>();
        _target.onClose = _onClose;

        _target.Init();

        return go;
    }

    protected override void Init() {
        // An empty name matches no case, so this call only applies and displays the saved
        // settings.
        SwitchMusicOrSound(string.Empty);
        base.Init();
    }

    /// <summary>
    /// Every call saves and applies both flags, whether one changed or none.
    /// </summary>
    public void SwitchMusicOrSound(string name) {
        GameAudioManager.PlayBGM("ui_click");
        switch (name) {
            case "Music":
                UIManager.playerInfo.music = !UIManager.playerInfo.music;
                break;

            case "Sound":
                UIManager.playerInfo.sound = !UIManager.playerInfo.sound;
                break;
        }

        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        GameAudioManager.UpdateBGMVolume();
        GameAudioManager.SoundLock = !UIManager.playerInfo.sound;
        // A switch knob sits at x 18.5 when off and at x 136 when on.
        this["music"].Set(!UIManager.playerInfo.music ? new Vector3(18.5f, 0, 0) : new Vector3(136, 0, 0));
        this["sound"].Set(!UIManager.playerInfo.sound ? new Vector3(18.5f, 0, 0) : new Vector3(136, 0, 0));
    }

    public void CloseSettingPanel() {
        GameAudioManager.PlayBGM("ui_click");
        this["root"].target.GetComponent<TweenPosition>().PlayReverse();
        // Close runs only after the reverse tween finishes.
        this["root"].target.GetComponent<TweenPosition>().AddOnFinished(() => {
            Close();
        });
    }

    /// <summary>
    /// Calls Quit on UnityPlayer's currentActivity through the Android Java bridge; the using
    /// blocks release the Java references.
    /// </summary>
    public void ExitGame() {
        GameAudioManager.PlayBGM("ui_click");
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity")) {
                jo.Call("Quit");
            }
        }
    }
}
