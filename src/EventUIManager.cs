/*
 * Drives the event window's four tabs: a recharge-reward tab, a daily sign-in tab, a mission tab
 * and a notice tab. OpenEventUI instantiates the prefab, stores the requested tab and calls Init,
 * which goes through SelectSubPanel into SwitchSubPanel; that hides the previous tab and fills the
 * new one. The sign-in and mission tabs run as coroutines that first wait for a WebService call
 * and then read the static pkId or missionIds. Each claim method edits the shared
 * UIManager.playerInfo, writes it and any material rows through LocalDataService, then redraws its
 * own tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class EventUIManager : GameCtrlBase
{

    /// <summary>
    /// Name of the tab now shown, taken from subPanels; it is empty until the first switch, so the
    /// first call has no previous tab to hide.
    /// </summary>
    private string curPanel = string.Empty;
    /// <summary>
    /// Zero-based index into subPanels, one less than the string index passed to SelectSubPanel.
    /// </summary>
    private int curPanelIndex;
    private int reachedMilestones;
    /// <summary>
    /// The array order fixes the public indexes: "1" is reward, "2" signup, "3" mission and "4"
    /// notice. The names are also the keys of the tab objects.
    /// </summary>
    private string[] subPanels = new string[] { "reward", "signup", "mission", "notice" };
    /// <summary>
    /// Tab requested by the caller of OpenEventUI; null or empty makes Init open the mission tab.
    /// </summary>
    private string outIndex = string.Empty;

    /// <summary>
    /// Mission ids read by RefreshMission right after WebService.GetMissionList completes; position
    /// i fills mission slot i + 1.
    /// </summary>
    public static List<int> missionIds = new List<int>();
    /// <summary>
    /// Sign-in status read after WebService.GetSignUpList. A second '|'-separated field equal to
    /// "1" is treated as today's reward already claimed. An empty value makes the sign-in tab close
    /// the window.
    /// </summary>
    public static string pkId = string.Empty;

    /// <summary>
    /// The fields are assigned before Init because Init reads outIndex to pick the first tab.
    /// </summary>
    public static GameObject OpenEventUI(GameObject parent,string _outIndex, Action _onClose)
    {
        GameObject eventPanel = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Event/EventPanel"));
        eventPanel.name = "EventPanel";
        EventUIManager eventPanelCtrl = eventPanel.GetComponent<EventUIManager>();
        eventPanelCtrl.outIndex = _outIndex;
        eventPanelCtrl.onClose = _onClose;
        eventPanelCtrl.Init();
        return eventPanel;
    }

    protected override void Init()
    {
        MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.none;

        if (!string.IsNullOrEmpty(outIndex))
        {
            SelectSubPanel(outIndex);
        }
        else
        {
            SelectSubPanel("3");
        }
        // Runs after the first tab has been selected, so that tab is already being filled when the
        // base initialisation runs.
        base.Init();
    }

    /// <summary>
    /// 选择对应的子界面
    /// </summary>
    public void SelectSubPanel(string index)
    {
        GameAudioManager.PlayBGM("ui_click");
        // The index is one-based, so "1" to "4" map to subPanels 0 to 3. A non-number makes
        // int.Parse throw, and a number outside 1 to 4 fails the array lookup in SwitchSubPanel.
        curPanelIndex = int.Parse(index) - 1;
        SwitchSubPanel();
    }

    /// <summary>
    /// 切换子界面
    /// </summary>
    private void SwitchSubPanel()
    {
        //取消之前的选择按钮
        if (!string.IsNullOrEmpty(curPanel))
        {
            // The old tab is hidden first. Leaving the reward tab also sets its rewardPanelPos and
            // rewardPanelOffset entries to zero, so the next visit starts from zero values.
            NGUITools.SetActive(this[curPanel].target.gameObject, false);
            if(curPanel.Equals("reward"))
            {
                this["rewardPanelPos"].Set(Vector3.zero);
                this["rewardPanelOffset"].Set(Vector2.zero);
            }
        }
        curPanel = subPanels[curPanelIndex];

        NGUITools.SetActive(this[curPanel].target.gameObject, true);
        // The TweenScale is rewound before it plays, so the open animation restarts on every
        // switch, including when the same tab is chosen again.
        this[curPanel].target.GetComponent<TweenScale>().ResetToBeginning();
        this[curPanel].target.GetComponent<TweenScale>().PlayForward();
        // Places the selection highlight under the chosen tab at x = 171 + (index + 1) * 218. The
        // reward tab (index 0) gets 389 and the notice tab (index 3) gets 1043.
        this["selectbg"].Set(new Vector3(171f + (curPanelIndex + 1) * 218f, -60f, 0f));

        // The reward tab is filled at once, the sign-in and mission tabs start coroutines that
        // wait for the server, and the notice tab needs no data.
        switch (curPanel)
        {
            case "reward":
                ShowRewardPanel();
                break;
            case "signup":
                StartCoroutine(ShowSignUpPanel());
                break;
            case "mission":
                StartCoroutine(ShowMissionPanel());
                break;
            case "notice":
                break;
        }
    }

    /// <summary>
    /// 充值礼包界面
    /// </summary>
    private void ShowRewardPanel()
    {
        // The total is wrapped in NGUI colour markup; the [-] ends the colour.
        this["rechargeNum"].Set("充值金额:[FFAE00FF]" + UIManager.playerInfo.recharge + "[-]元");

        // A tier is refreshed only once the recharge total reaches it: above 0, then 20, 50, 100,
        // 500 and 1000. With a total of 60, tiers 1 to 3 show either the claim button or the
        // claimed mark, and tiers 4 to 6 are left as they are.
        if (UIManager.playerInfo.recharge > 0)
        {
            if (UIManager.playerInfo.isRecharge1RewardGained)
            {
                this["rewardBtn1"].target.gameObject.SetActive(false);
                this["rewardGain1"].target.gameObject.SetActive(true);
            }
            else
            {
                this["rewardBtn1"].target.gameObject.SetActive(true);
                this["rewardGain1"].target.gameObject.SetActive(false);
            }
        }
        if (UIManager.playerInfo.recharge >= 20)
        {
            if (UIManager.playerInfo.isRecharge2RewardGained)
            {
                this["rewardBtn2"].target.gameObject.SetActive(false);
                this["rewardGain2"].target.gameObject.SetActive(true);
            }
            else
            {
                this["rewardBtn2"].target.gameObject.SetActive(true);
                this["rewardGain2"].target.gameObject.SetActive(false);
            }
        }
        if (UIManager.playerInfo.recharge >= 50)
        {
            if (UIManager.playerInfo.isRecharge3RewardGained)
            {
                this["rewardBtn3"].target.gameObject.SetActive(false);
                this["rewardGain3"].target.gameObject.SetActive(true);
            }
            else
            {
                this["rewardBtn3"].target.gameObject.SetActive(true);
                this["rewardGain3"].target.gameObject.SetActive(false);
            }
        }
        if (UIManager.playerInfo.recharge >= 100)
        {
            if (UIManager.playerInfo.isRecharge4RewardGained)
            {
                this["rewardBtn4"].target.gameObject.SetActive(false);
                this["rewardGain4"].target.gameObject.SetActive(true);
            }
            else
            {
                this["rewardBtn4"].target.gameObject.SetActive(true);
                this["rewardGain4"].target.gameObject.SetActive(false);
            }
        }
        if (UIManager.playerInfo.recharge >= 500)//钥匙*5+50000游戏币+500钻石
        {
            if (UIManager.playerInfo.isRecharge5RewardGained)
            {
                this["rewardBtn5"].target.gameObject.SetActive(false);
                this["rewardGain5"].target.gameObject.SetActive(true);
            }
            else
            {
                this["rewardBtn5"].target.gameObject.SetActive(true);
                this["rewardGain5"].target.gameObject.SetActive(false);
            }
        }
        if (UIManager.playerInfo.recharge >= 1000)//钥匙*10+100000游戏币+1000钻石
        {
            if (UIManager.playerInfo.isRecharge6RewardGained)
            {
                this["rewardBtn6"].target.gameObject.SetActive(false);
                this["rewardGain6"].target.gameObject.SetActive(true);
            }
            else
            {
                this["rewardBtn6"].target.gameObject.SetActive(true);
                this["rewardGain6"].target.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 领取充值礼包奖励
    /// </summary>
    public void GainRechargeReward(string index)
    {
        //播放音效
        GameAudioManager.PlayBGM("ui_reward");
        // Each index sets its claimed flag and grants fixed coins and diamonds. Tiers 1 and 2 add
        // material st_id 2, tiers 3 and 4 add material st_id 1, and tiers 5 and 6 add keys
        // instead. An unknown index grants nothing but still saves and redraws.
        switch (index)
        {
            case "1":
                {
                    UIManager.playerInfo.isRecharge1RewardGained = true;
                    UIManager.playerInfo.coin += 1000;
                    UIManager.playerInfo.diamond += 10;
                    // When the player has no row for this st_id, a new row is created holding the
                    // reward amount; otherwise the count is raised and the row is updated. The
                    // other material grants follow the same pattern.
                    DyMaterial dymaterial = LocalDataService.GetDyMaterialByStId(2);
                    if (dymaterial == null)
                    {
                        dymaterial = new DyMaterial { num = 10, st_id = 2 };
                        LocalDataService.InsertDyMaterial(dymaterial);
                    }
                    else
                    {
                        dymaterial.num += 10;
                        LocalDataService.UpdateDyMaterial(dymaterial);
                    }
                }
                break;
            case "2":
                {
                    UIManager.playerInfo.isRecharge2RewardGained = true;
                    UIManager.playerInfo.coin += 2000;
                    UIManager.playerInfo.diamond += 20;
                    DyMaterial dymaterial = LocalDataService.GetDyMaterialByStId(2);
                    if (dymaterial == null)
                    {
                        dymaterial = new DyMaterial { num = 50, st_id = 2 };
                        LocalDataService.InsertDyMaterial(dymaterial);
                    }
                    else
                    {
                        dymaterial.num += 50;
                        LocalDataService.UpdateDyMaterial(dymaterial);
                    }
                }
                break;
            case "3":
                {
                    UIManager.playerInfo.isRecharge3RewardGained = true;
                    UIManager.playerInfo.coin += 5000;
                    UIManager.playerInfo.diamond += 50;
                    DyMaterial dymaterial = LocalDataService.GetDyMaterialByStId(1);
                    if (dymaterial == null)
                    {
                        dymaterial = new DyMaterial { num = 10, st_id = 1 };
                        LocalDataService.InsertDyMaterial(dymaterial);
                    }
                    else
                    {
                        dymaterial.num += 10;
                        LocalDataService.UpdateDyMaterial(dymaterial);
                    }
                }
                break;
            case "4":
                {
                    UIManager.playerInfo.isRecharge4RewardGained = true;
                    UIManager.playerInfo.coin += 10000;
                    UIManager.playerInfo.diamond += 100;
                    DyMaterial dymaterial = LocalDataService.GetDyMaterialByStId(1);
                    if (dymaterial == null)
                    {
                        dymaterial = new DyMaterial { num = 20, st_id = 1 };
                        LocalDataService.InsertDyMaterial(dymaterial);
                    }
                    else
                    {
                        dymaterial.num += 20;
                        LocalDataService.UpdateDyMaterial(dymaterial);
                    }
                }
                break;
            case "5":
                {
                    UIManager.playerInfo.isRecharge5RewardGained = true;
                    UIManager.playerInfo.coin += 50000;
                    UIManager.playerInfo.diamond += 500;
                    UIManager.playerInfo.key += 5;
                }
                break;
            case "6":
                {
                    UIManager.playerInfo.isRecharge6RewardGained = true;
                    UIManager.playerInfo.coin += 100000;
                    UIManager.playerInfo.diamond += 1000;
                    UIManager.playerInfo.key += 10;
                }
                break;
        }
        // The player is saved once after any branch. The redraw then swaps the claimed tier's
        // button for its claimed mark.
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        ShowRewardPanel();
    }

    /// <summary>
    /// 签到界面
    /// </summary>
    private IEnumerator ShowSignUpPanel()
    {
        // Waits for the server's sign-in list before pkId is read.
        yield return StartCoroutine(WebService.GetSignUpList());
        // isSignUped is set as soon as the request returns, before pkId is checked.
        UIManager.playerInfo.isSignUped = true;
        // An empty pkId after the request shows a message box and closes the whole event window,
        // not just this tab.
        if (string.IsNullOrEmpty(pkId))
        {
            MessageBoxCtrl.ShowUp("网络异常", null);
            Close();
            yield break;
        }
        // The signed-up marker shows when pkId's second field is "1"; pkId must therefore contain
        // a '|'.
        this["signedup"].target.gameObject.SetActive(pkId.Split('|')[1].Equals("1"));

        // After all 28 days are claimed, the cycle restarts at day 0 on the first open on a
        // different day of the month. For example, with signUpDay 28 and lastSignUpDay 14, opening
        // on the 15th resets to 0 and shows ids 1 to 7.
        if (UIManager.playerInfo.lastSignUpDay != DateTime.Now.Day && UIManager.playerInfo.signUpDay == 28)
        {
            UIManager.playerInfo.signUpDay = 0;
        }
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        // Shows the 7-day week containing signUpDay, e.g. signUpDay 10 shows ids 8 to 14 in slots
        // 1 to 7; on the day the 28th is claimed it stays on the last week, ids 22 to 28.
        int week = Mathf.Min(UIManager.playerInfo.signUpDay, 27) / 7 * 7;
        // Slot numbers are i - week, so slots 1 to 7 always receive the week's seven ids.
        for (int i = 1 + week; i < 8 + week; i++)
        {
            StSignUp stSignUp = LocalDataService.GetStSignUpById(i);
            // st_id 997, 998 and 999 draw the coin, diamond and key sprites at fixed rectangles.
            // Any other st_id uses the sprite "material" plus the id, at its own pixel size.
            if (stSignUp.st_id == 997)
            {
                this["signupIcon" + (i - week)].Set("coin");
                this["signupIcon" + (i - week)].target.GetComponent<UISprite>().SetRect(-47, 0, 94, 94);
            }
            else if (stSignUp.st_id == 998)
            {
                this["signupIcon" + (i - week)].Set("diamond");
                this["signupIcon" + (i - week)].target.GetComponent<UISprite>().SetRect(-61, 0, 121, 105);
            }
            else if (stSignUp.st_id == 999)
            {
                this["signupIcon" + (i - week)].Set("key");
                this["signupIcon" + (i - week)].target.GetComponent<UISprite>().SetRect(-73, 0, 145, 145);
            }
            else
            {
                this["signupIcon" + (i - week)].Set("material" + stSignUp.st_id);
                this["signupIcon" + (i - week)].target.GetComponent<UISprite>().MakePixelPerfect();
            }
            this["signupInfo" + (i - week)].Set(stSignUp.name);
            // Ids up to signUpDay count as claimed and get a highlighted node with the claimed
            // mark. Later ids are grey and show a button.
            if (i <= UIManager.playerInfo.signUpDay)
            {
                this["signupNode" + (i - week)].Set(new Color(251f / 255f, 1f, 0));
                this["signupGain" + (i - week)].target.gameObject.SetActive(true);
                this["signupBtn" + (i - week)].target.gameObject.SetActive(false);
            }
            else
            {
                this["signupNode" + (i - week)].Set(Color.gray);
                this["signupGain" + (i - week)].target.gameObject.SetActive(false);
                this["signupBtn" + (i - week)].target.gameObject.SetActive(true);
            }
        }
        // When today is unclaimed, the effect marks the next due slot, 1 + signUpDay % 7.
        // signUpDay 10 lights slot 4, which holds id 11.
        if (!pkId.Split('|')[1].Equals("1"))
        {
            this["signupEffect" + (1 + UIManager.playerInfo.signUpDay % 7)].target.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 领取签到奖励
    /// </summary>
    public void GainSignUpReward(string index)
    {
        // The claim runs as a coroutine. index is passed on but does not choose the reward.
        StartCoroutine(GainSignUpRewardFromNetWork(index));
    }
    /// <summary>
    /// 领取签到奖励，这是从网络获取数据
    /// </summary>
    public IEnumerator GainSignUpRewardFromNetWork(string index)
    {
        // Nothing is claimed when pkId already marks today as claimed, or when lastSignUpDay
        // equals today's day of the month.
        if (pkId.Split('|')[1].Equals("1") || (UIManager.playerInfo.lastSignUpDay == DateTime.Now.Day))
        {
            yield break;
        }
        yield return StartCoroutine(WebService.GainSignUpReward());
        // pkId becomes "0|1" so that later checks in this window see today as claimed.
        pkId = "0|1";
        GameAudioManager.PlayBGM("ui_reward");//播放音效
        // Every unclaimed slot has a button, but the reward is the next due day's, whichever was
        // tapped.
        StSignUp stSignUp = LocalDataService.GetStSignUpById(UIManager.playerInfo.signUpDay + 1);
        // Uses the same st_id mapping as the sign-in icons: 997 adds coins, 998 diamonds and 999
        // keys, and any other id goes to that material's row.
        if (stSignUp.st_id == 997)
        {
            UIManager.playerInfo.coin += stSignUp.num;
        }
        else if (stSignUp.st_id == 998)
        {
            UIManager.playerInfo.diamond += stSignUp.num;
        }
        else if (stSignUp.st_id == 999)
        {
            UIManager.playerInfo.key += stSignUp.num;
        }
        else
        {
            DyMaterial dymaterial = LocalDataService.GetDyMaterialByStId(stSignUp.st_id);
            if (dymaterial == null)
            {
                dymaterial = new DyMaterial { num = stSignUp.num, st_id = stSignUp.st_id };
                LocalDataService.InsertDyMaterial(dymaterial);
            }
            else
            {
                dymaterial.num += stSignUp.num;
                LocalDataService.UpdateDyMaterial(dymaterial);
            }
        }

        // The effect is hidden using signUpDay before the increment, which is the slot
        // ShowSignUpPanel lit.
        this["signupEffect" + (1 + UIManager.playerInfo.signUpDay % 7)].target.gameObject.SetActive(false);
        // Advances the day and records today's day of the month before saving. The tab then
        // redraws, fetching the list again.
        UIManager.playerInfo.signUpDay++;
        UIManager.playerInfo.lastSignUpDay = DateTime.Now.Day;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        StartCoroutine(ShowSignUpPanel());
    }

    /// <summary>
    /// 任务界面
    /// </summary>
    private IEnumerator ShowMissionPanel()
    {
        // Missions are regenerated from the server only while isRefreshMission is false; this code
        // sets it to true only once the server's list arrived.
        if (!UIManager.playerInfo.isRefreshMission)
        {
            yield return StartCoroutine(RefreshMission());
        }
        // missionPoint is rebuilt from zero on every draw as the sum of points of the completed
        // missions.
        UIManager.playerInfo.missionPoint=0;
        // Eight fixed slots, read from mission rows 1 to 8.
        for (int i = 0; i < 8; i++)
        {
            DyMission dyMission = LocalDataService.GetDyMissionById(i + 1);
            StMission stMission = LocalDataService.GetStMissionById(dyMission.st_id);
            // A slot with st_id 0 has no mission assigned, and the whole window closes instead of
            // drawing the tab.
            if (dyMission.st_id == 0)
            {
                Close();
                yield break;
            }
            // A mission counts as done once its progress reaches the required num. The shown count
            // is then capped at num.
            if (dyMission.num >= stMission.num)
            {
                this["missionTitle" + (i + 1)].Set("已完成");
                this["missionTitle" + (i + 1)].target.GetComponent<UILabel>().color = new Color(45f / 255f, 218f / 255f, 45f / 255f);
                this["missionInfo" + (i + 1)].Set(stMission.content + "    (" + stMission.num + "/" + stMission.num + ")");
                UIManager.playerInfo.missionPoint += stMission.point;
            }
            else
            {
                this["missionTitle" + (i + 1)].Set("进行中");
                this["missionTitle" + (i + 1)].target.GetComponent<UILabel>().color = new Color(255f / 255f, 174f / 255f, 0);
                this["missionInfo" + (i + 1)].Set(stMission.content + "    (" + dyMission.num + "/" + stMission.num + ")");
            }
            this["missionPoint" + (i + 1)].Set(stMission.point);
        }

        // reachedMilestones counts the point milestones reached (20, 40, 60, 80), 0 to 4;
        // UpdateMissionRewardState uses it to unlock reward buttons.
        reachedMilestones = 0;

        // The bar is piecewise: each 20-point segment has its own start and scale, and exactly 20,
        // 40, 60, and 80 or more snap to fixed values. For missionPoint 30, missionCompletion is
        // 373 + 244 * 10 / 20 = 495, the marker x is -500 + 245 * 10 / 20 = -377.5, and one
        // milestone is reached.
        if (UIManager.playerInfo.missionPoint >= 0 && UIManager.playerInfo.missionPoint < 20)
        {
            this["missionCompletion"].Set(237f * UIManager.playerInfo.missionPoint / 20f);
            this["curMissionPoint"].Set(new Vector3(-875f + 237f * UIManager.playerInfo.missionPoint / 20f, 0f, 0f));
            reachedMilestones = 0;
        }
        else if (UIManager.playerInfo.missionPoint == 20)
        {
            this["missionCompletion"].Set(300f);
            this["curMissionPoint"].Set(new Vector3(-570f, 0f, 0f));
            reachedMilestones = 1;
        }
        else if (UIManager.playerInfo.missionPoint > 20 && UIManager.playerInfo.missionPoint < 40)
        {
            this["missionCompletion"].Set(373f + 244f * (UIManager.playerInfo.missionPoint - 20f) / 20f);
            this["curMissionPoint"].Set(new Vector3(-500f + 245f * (UIManager.playerInfo.missionPoint - 20f) / 20f, 0f, 0f));
            reachedMilestones = 1;
        }
        else if (UIManager.playerInfo.missionPoint == 40)
        {
            this["missionCompletion"].Set(680f);
            this["curMissionPoint"].Set(new Vector3(-190f, 0f, 0f));
            reachedMilestones = 2;
        }
        else if (UIManager.playerInfo.missionPoint > 40 && UIManager.playerInfo.missionPoint < 60)
        {
            this["missionCompletion"].Set(752f + 245f * (UIManager.playerInfo.missionPoint - 40f) / 20f);
            this["curMissionPoint"].Set(new Vector3(-122f + 244f * (UIManager.playerInfo.missionPoint - 40f) / 20f, 0f, 0f));
            reachedMilestones = 2;
        }
        else if (UIManager.playerInfo.missionPoint == 60)
        {
            this["missionCompletion"].Set(1060f);
            this["curMissionPoint"].Set(new Vector3(190f, 0f, 0f));
            reachedMilestones = 3;
        }
        else if (UIManager.playerInfo.missionPoint > 60 && UIManager.playerInfo.missionPoint < 80)
        {
            this["missionCompletion"].Set(1132f + 245f * (UIManager.playerInfo.missionPoint - 60f) / 20f);
            this["curMissionPoint"].Set(new Vector3(256f + 247f * (UIManager.playerInfo.missionPoint - 60f) / 20f, 0f, 0f));
            reachedMilestones = 3;
        }
        else if (UIManager.playerInfo.missionPoint >= 80)
        {
            this["missionCompletion"].Set(1733f);
            this["curMissionPoint"].Set(new Vector3(570f, 0f, 0f));
            reachedMilestones = 4;
        }
        // Saves the recomputed total, then refreshes the reward buttons from reachedMilestones.
        this["missionPoint"].Set(UIManager.playerInfo.missionPoint);
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UpdateMissionRewardState();
    }

    /// <summary>
    /// 刷新任务
    /// </summary>
    private IEnumerator RefreshMission()
    {
        // Waits for the server before missionIds is read.
        yield return StartCoroutine(WebService.GetMissionList());
        // missionIds comes from the server; slot i+1 gets mission missionIds[i] with progress and claim
        // state reset.
        for (int i = 0; i < missionIds.Count; i++)
        {
            StMission stMission = LocalDataService.GetStMissionById(missionIds[i]);
            DyMission dyMission = LocalDataService.GetDyMissionById(i + 1);
            // Slot rows are updated in place. Slots beyond missionIds.Count keep their previous
            // mission and progress.
            dyMission.st_id = stMission.id;
            dyMission.num = 0;
            dyMission.isGained = false;
            LocalDataService.UpdateDyMission(dyMission);
        }
        // A failed request leaves missionIds empty, so the next open asks again.
        UIManager.playerInfo.isRefreshMission = missionIds.Count > 0;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
    }

    /// <summary>
    /// 处理任务积分领取相关状态
    /// </summary>
    private void UpdateMissionRewardState()
    {
        // The flags are kept in milestone order, so isGained[i - 1] belongs to reward i.
        List<bool> isGained = new List<bool>();
        isGained.Add(UIManager.playerInfo.isMission1RewardGained);
        isGained.Add(UIManager.playerInfo.isMission2RewardGained);
        isGained.Add(UIManager.playerInfo.isMission3RewardGained);
        isGained.Add(UIManager.playerInfo.isMission4RewardGained);

        // Rewards 1 to 4 unlock in order. With reachedMilestones 2, rewards 1 and 2 are coloured
        // and show either the button or the claimed mark, while rewards 3 and 4 are grey with both
        // hidden.
        for (int i = 1; i < 5; i++)
        {
            if (i <= reachedMilestones)
            {
                this["missionRewardBg" + i].Set(new Color(251f / 255f, 1f, 0));
                this["missionRewardNum" + i].Set(new Color(255f / 255f, 174f / 255f, 0));
                if (isGained[i - 1])//已领取
                {
                    this["missionRewardGain" + i].target.gameObject.SetActive(true);
                    this["missionRewardBtn" + i].target.gameObject.SetActive(false);
                }
                else
                {//可以领取
                    this["missionRewardGain" + i].target.gameObject.SetActive(false);
                    this["missionRewardBtn" + i].target.gameObject.SetActive(true);
                }
            }
            else
            {
                this["missionRewardBg" + i].Set(Color.gray);
                this["missionRewardNum" + i].Set(Color.white);
                this["missionRewardGain" + i].target.gameObject.SetActive(false);
                this["missionRewardBtn" + i].target.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 领取任务积分奖励
    /// </summary>
    public void GainMissionReward(string index)
    {
        //播放音效
        GameAudioManager.PlayBGM("ui_reward");
        DyMaterial dymaterial = null;
        // Each index sets its claimed flag and grants its reward; indexes 3 and 4 add to the
        // material rows with st_id 10 and 1. An unknown index only saves and redraws.
        switch (index)
        {
            case "1"://领取500金币
                {
                    UIManager.playerInfo.isMission1RewardGained = true;
                    UIManager.playerInfo.coin += 500;
                }
                break;
            case "2"://领取10钻石
                {
                    UIManager.playerInfo.isMission2RewardGained = true;
                    UIManager.playerInfo.diamond += 10;
                }
                break;
            case "3"://领取引力药剂*5
                {
                    UIManager.playerInfo.isMission3RewardGained = true;
                    dymaterial = LocalDataService.GetDyMaterialByStId(10);
                    if (dymaterial == null)
                    {
                        dymaterial = new DyMaterial { num = 5, st_id = 10 };
                        LocalDataService.InsertDyMaterial(dymaterial);
                    }
                    else
                    {
                        dymaterial.num += 5;
                        LocalDataService.UpdateDyMaterial(dymaterial);
                    }
                }
                break;
            case "4"://领取生命药水*1
                {
                    UIManager.playerInfo.isMission4RewardGained = true;
                    dymaterial = LocalDataService.GetDyMaterialByStId(1);
                    if (dymaterial == null)
                    {
                        dymaterial = new DyMaterial { num = 1, st_id = 1 };
                        LocalDataService.InsertDyMaterial(dymaterial);
                    }
                    else
                    {
                        dymaterial.num += 1;
                        LocalDataService.UpdateDyMaterial(dymaterial);
                    }
                }
                break;
        }
        // UpdateMissionRewardState reads the same in-memory playerInfo, so the claimed reward
        // shows its mark straight away.
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UpdateMissionRewardState();
    }
}
