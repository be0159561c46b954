/*
 * Drives the PVP panel from the four character slots in UIManager.playerInfo. A slot value of -1
 * means locked, 0 means unlocked but empty, and 1 to 4 is a role id into roleSpriteNames. UpdateUI
 * fills the slots, then the total fight point, then rebuilds four challenger rows. A slot button
 * opens SelectCharacterUIManager, whose callback reruns UpdateUI. A lock button asks for
 * confirmation, then sets the slot to 0 and saves. The rule and record panels share one mask, and
 * opening the rank panel hides this one until the rank panel's close callback runs.
 */
using UnityEngine;
using System;

public class PVPUIManager : GameCtrlBase
{
    /// <summary>
    /// Carries the chosen lock (1 to 3, for slots 2 to 4) from UnlockSupportUnit to the
    /// confirmation callback OnUnlockSupportUnit.
    /// </summary>
    int curUnlockIndex;
    private string[] roleSpriteNames = new string[] { "spy01", "nurse01", "lilith_6", "dryad01" };
    public static GameObject OpenPVPUI(GameObject parent, Action _onClose)
    {
        GameObject ui = NGUITools.AddChild(parent,
            Resources.Load<GameObject>("UIPrefabs/PVP/PVPPanel"));
        ui.name = "PVPPanel";
        PVPUIManager pvpUIManager = ui.GetComponent<PVPUIManager>();
        pvpUIManager.onClose = _onClose;
        pvpUIManager.Init();

        return ui;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    void UpdateUI()
    {
        // Slot 1 is read with no -1 or 0 guard, so character1id must always be a valid role id
        // from 1 to 4.
        this["char1head"].Set(roleSpriteNames[UIManager.playerInfo.character1id - 1]);
        this["char1level"].Set(LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level);
        // Both -1 and 0 give an empty head and level. For example, character2id 3 shows
        // "lilith_6".
        this["char2head"].Set(UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0
            ? roleSpriteNames[UIManager.playerInfo.character2id - 1] : string.Empty);
        this["char2level"].Set(UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0
            ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level.ToString() : string.Empty);
        // The button is active for 0 as well as for role ids, so an unlocked empty slot can still
        // be clicked to pick a role.
        this["char2button"].Set(UIManager.playerInfo.character2id != -1 ? true : false);
        // The lock overlay shows only for -1, the opposite of the button test above.
        this["char2lock"].target.gameObject.SetActive(UIManager.playerInfo.character2id == -1 ? true : false);
        this["char3head"].Set(UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0
            ? roleSpriteNames[UIManager.playerInfo.character3id - 1] : string.Empty);
        this["char3level"].Set(UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0
            ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level.ToString() : string.Empty);
        this["char3button"].Set(UIManager.playerInfo.character3id != -1 ? true : false);
        this["char3lock"].target.gameObject.SetActive(UIManager.playerInfo.character3id == -1 ? true : false);
        this["char4head"].Set(UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0
            ? roleSpriteNames[UIManager.playerInfo.character4id - 1] : string.Empty);
        this["char4level"].Set(UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0
            ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level.ToString() : string.Empty);
        this["char4button"].Set(UIManager.playerInfo.character4id != -1 ? true : false);
        this["char4lock"].target.gameObject.SetActive(UIManager.playerInfo.character4id == -1 ? true : false);

        // ShowFightPoint runs after the slots are filled and reads the same playerInfo values.
        ShowFightPoint();

        // The challenger rows are rebuilt on every UpdateUI, including after each character
        // reselection.
        ShowChallengerList();
    }

    void ShowFightPoint()
    {
        // Counts slots that are not -1, including empty ones and slot 1. Once all four are
        // unlocked, the unlockAll object is hidden.
        int unlockedCount = 0;
        if (UIManager.playerInfo.character1id != -1)
            unlockedCount++;
        if (UIManager.playerInfo.character2id != -1)
            unlockedCount++;
        if (UIManager.playerInfo.character3id != -1)
            unlockedCount++;
        if (UIManager.playerInfo.character4id != -1)
            unlockedCount++;
        if (unlockedCount == 4)
            this["unlockAll"].target.gameObject.SetActive(false);

        // Sums fight points only for slots holding a role. For example, role 1 at 1200 plus role 3
        // at 800, with slots 3 and 4 locked, gives 2000.
        int fightpoint = 0;
        if (UIManager.playerInfo.character1id != -1 && UIManager.playerInfo.character1id != 0)
            fightpoint += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).fightpoint;
        if (UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0)
            fightpoint += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).fightpoint;
        if (UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0)
            fightpoint += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).fightpoint;
        if (UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0)
            fightpoint += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).fightpoint;

        this["fightpoint"].Set(fightpoint);
    }

    void ShowChallengerList()
    {
        // Destroys the existing children first so repeated refreshes do not pile up rows. The new
        // rows are named Challenger1 to Challenger4.
        NGUITools.DestroyChildren(this["challengerGrid"].target.transform);
        for (int i = 0; i < 4; i++)
        {
            ChallengerCtrl.ShowChallenger(this["challengerGrid"].target.gameObject, i + 1);
        }
        this["challengerGrid"].target.GetComponent<UIGrid>().Reposition();
    }

    public void ShowSelectCharacterPanel(string index)
    {
        GameAudioManager.PlayBGM("ui_click");
        // The parsed index becomes curRoleIndex in the select panel, where 1, 2 and 3 stand for
        // character2id, character3id and character4id.
        SelectCharacterUIManager.OpenSelectCharacterPanel(UIManager.uiRoot, int.Parse(index),
            () =>
            {
                UpdateUI();
            });
    }

    public void UnlockSupportUnit(string lockIndex)
    {
        GameAudioManager.PlayBGM("ui_error");
        // Takes only the fifth character of the argument. For example, "lock2" gives 2. A shorter
        // string or a non-digit there throws.
        curUnlockIndex = int.Parse(lockIndex.Substring(4, 1));
        MessageBoxCtrl.ShowUp("是否解锁该支援栏位？", OnUnlockSupportUnit, null);
    }

    void OnUnlockSupportUnit()
    {
        // Any index other than 1 to 3 changes no slot, but the player info is still saved and the
        // view refreshed.
        switch (curUnlockIndex)
        {
            case 1:
                UIManager.playerInfo.character2id = 0;
                break;
            case 2:
                UIManager.playerInfo.character3id = 0;
                break;
            case 3:
                UIManager.playerInfo.character4id = 0;
                break;
        }
        // The change is saved before the refresh, which reads the same UIManager.playerInfo
        // object.
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        // This refresh matches UpdateUI's slot code but leaves out ShowChallengerList, so the
        // challenger rows are not rebuilt.
        this["char1head"].Set(roleSpriteNames[UIManager.playerInfo.character1id - 1]);
        this["char1level"].Set(LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level);
        this["char2head"].Set(UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0
            ? roleSpriteNames[UIManager.playerInfo.character2id - 1] : string.Empty);
        this["char2level"].Set(UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0
            ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level.ToString() : string.Empty);
        this["char2button"].Set(UIManager.playerInfo.character2id != -1 ? true : false);
        this["char2lock"].target.gameObject.SetActive(UIManager.playerInfo.character2id == -1 ? true : false);
        this["char3head"].Set(UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0
            ? roleSpriteNames[UIManager.playerInfo.character3id - 1] : string.Empty);
        this["char3level"].Set(UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0
            ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level.ToString() : string.Empty);
        this["char3button"].Set(UIManager.playerInfo.character3id != -1 ? true : false);
        this["char3lock"].target.gameObject.SetActive(UIManager.playerInfo.character3id == -1 ? true : false);
        this["char4head"].Set(UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0
            ? roleSpriteNames[UIManager.playerInfo.character4id - 1] : string.Empty);
        this["char4level"].Set(UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0
            ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level.ToString() : string.Empty);
        this["char4button"].Set(UIManager.playerInfo.character4id != -1 ? true : false);
        this["char4lock"].target.gameObject.SetActive(UIManager.playerInfo.character4id == -1 ? true : false);

        ShowFightPoint();
    }

    public void ShowRulePanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(this["rule"].target.gameObject, true);
        NGUITools.SetActive(this["mask"].target.gameObject, true);
        // Resetting before PlayForward makes the scale tween replay from its start on every open.
        this["rule"].target.GetComponent<TweenScale>().ResetToBeginning();
        this["rule"].target.GetComponent<TweenScale>().PlayForward();
    }

    public void CloseRulePanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(this["rule"].target.gameObject, false);
        // The mask is shared with the record panel and is hidden here as well.
        NGUITools.SetActive(this["mask"].target.gameObject, false);
    }

    public void ShowRecordPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(this["record"].target.gameObject, true);
        NGUITools.SetActive(this["mask"].target.gameObject, true);
        this["record"].target.GetComponent<TweenScale>().ResetToBeginning();
        this["record"].target.GetComponent<TweenScale>().PlayForward();
        // The four record rows are destroyed and recreated on every open.
        ShowRecordList();
    }

    void ShowRecordList()
    {
        NGUITools.DestroyChildren(this["recordGrid"].target.transform);
        for (int i = 0; i < 4; i++)
        {
            PVPRecordCtrl.ShowPVPRecord(this["recordGrid"].target.gameObject, i + 1);
        }
        // Here the grid is enabled, whereas ShowChallengerList calls Reposition instead.
        this["recordGrid"].target.GetComponent<UIGrid>().enabled = true;
    }

    public void CloseRecordPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        NGUITools.SetActive(this["record"].target.gameObject, false);
        NGUITools.SetActive(this["mask"].target.gameObject, false);
    }

    public void ShowRankPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        // This panel is hidden while the rank panel is open. The close callback reactivates it and
        // makes it the current panel again.
        NGUITools.SetActive(gameObject, false);
        var ui = RankUIManager.OpenRankUIPanel(UIManager.uiRoot, string.Empty,
            () =>
            {
                NGUITools.SetActive(gameObject, true);
                UIManager.ChangePanel(gameObject, true);
            });
        // Registers the new rank panel with UIManager as the current panel.
        UIManager.ChangePanel(ui, true);
    }
}
