/*
 * Adds the logo screen under MainMenuUIParent and wires its enter button to play a sound and go
 * through the loading scene to "UI".
 */
using UnityEngine;

public class Logo : GameCtrlBase
{
    private void Start()
    {
        NGUITools.AddChild(GameObject.Find("MainMenuUIParent"), Resources.Load<GameObject>("UIPrefabs/Logo/Logo"));
        GameObject.Find("Btn_EnterGame").GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
        {
            EnterGame();
        }));
    }

    public void EnterGame()
    {
        GameAudioManager.PlayBGM("ui_choose");
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }
}
