/*
 * Shows one step of the tutorial overlay. OpenGuidePanel instantiates the prefab, stores the click
 * callback and calls Init, which runs GuideEvent. GuideEvent advances and saves the guide step,
 * shows that step's object and hooks its button to call onClick and then Close. Scene index 2 uses
 * UIManager's player data; other scenes use LevelManager's.
 */
using UnityEngine;
using System;
public class GuideManager : GameCtrlBase
{
    private Action onClick;

    public static GameObject OpenGuidePanel(GameObject parent, Action _onClick)
    {
        GameObject guidePanel = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Guide/Guide"));
        guidePanel.name = "GuidePanel";
        GuideManager  guidePanelCtrl = guidePanel.GetComponent<GuideManager>();
        guidePanelCtrl.onClick = _onClick;
        guidePanelCtrl.Init();
        return guidePanel;
    }

    protected override void Init()
    {
        GuideEvent();
        base.Init();
    }

    public void GuideEvent()
    {
        if (Application.loadedLevel == 2)
        {
            // The step is advanced before the lookup, so guidestep 3 on entry shows step4 and
            // binds step4event. onClick must be set, because the button calls it directly.
            UIManager.playerInfo.guidestep++;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

            this["step" + UIManager.playerInfo.guidestep].target.gameObject.SetActive(true);
            this["step" + UIManager.playerInfo.guidestep + "event"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                onClick();
                Close();
            }));
        }
        else
        {
            LevelManager.Instance.playerInfo.guidestep++;
            LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
            this["step" + LevelManager.Instance.playerInfo.guidestep].target.gameObject.SetActive(true);
            this["step" + LevelManager.Instance.playerInfo.guidestep + "event"].target.GetComponent<UIButton>().onClick.Add(new EventDelegate(() =>
            {
                onClick();
                Close();
            }));
            // Step 24 also closes when its head tween finishes, after calling MainGameUIManager's
            // step-24 handler.
            if (LevelManager.Instance.playerInfo.guidestep == 24)
            {
                this["step24head"].target.GetComponent<TweenScale>().AddOnFinished(new EventDelegate(() =>
                {
                    MainGameUIManager.Instance.GuideStep24Event();
                    Close();
                }));
            }
        }
    }
}
