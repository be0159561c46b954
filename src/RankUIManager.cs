/*
 * Shows a three-tab leaderboard panel. OpenRankUIPanel instantiates the panel and Init opens the
 * requested tab, or tab 2 by default; SelectSubPanel recolors the tab buttons and SwitchSubPanel
 * clears the row grid before refilling it. The PVP tab draws straight from the shared static
 * rankData list, while the other two tabs first run a WebService request coroutine and then build
 * rows from that same list, recording the player's own entry for the summary drawn by ShowMyData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankUIManager : GameCtrlBase
{
    /// <summary>
    /// Indexed by curPanelIndex - 1, so tab "1" is pvp, "2" fightpoint and "3" endless.
    /// </summary>
    private string[] subPanels = new string[] { "pvp", "fightpoint", "endless" };
    private string curPanel = string.Empty;
    /// <summary>
    /// 1-based tab number; 0 means no tab has been selected yet.
    /// </summary>
    private int curPanelIndex;
    public static List<RankData> rankData = new List<RankData>();
    private string outIndex = string.Empty;
    private RankData myRankData;

    protected override void Init()
    {
        if (!string.IsNullOrEmpty(outIndex))
        {
            SelectSubPanel(outIndex);
        }
        else
        {
            SelectSubPanel("2");
        }
        base.Init();
    }

    public static GameObject OpenRankUIPanel(GameObject parent, string _index, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Rank/RankPanel"));
        go.name = "RankPanel";
        RankUIManager rui = go.GetComponent<RankUIManager>();
        rui.outIndex = _index;
        rui.onClose = _onClose;
        rui.Init();
        return go;
    }

    public void SelectSubPanel(string index)
    {
        // On the first call nothing is highlighted yet, so there is no previous tab to gray out.
        if (curPanelIndex != 0)
        {
            this["tag" + curPanelIndex + "bg"].Set(Color.gray);
        }
        // A value outside 1 to 3 fails when indexing subPanels in SwitchSubPanel.
        curPanelIndex = int.Parse(index);
        this["tag" + curPanelIndex + "bg"].Set(new Color(1f, 174f / 255, 0f));
        SwitchSubPanel();
    }

    private void SwitchSubPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        // Stops the previous tab's request, so its rows do not join this tab's list.
        StopAllCoroutines();
        // Cleared so a player entry found on the previous tab is not shown on this one.
        myRankData = null;
        NGUITools.DestroyChildren(this["rankGrid"].target.transform);
        UIPanel pl = this["rankPanel"].target.GetComponent<UIPanel>();
		// Resetting both position and clip offset scrolls the list back to its start.
		pl.transform.localPosition = Vector3.zero;
        pl.clipOffset = Vector2.zero;
        curPanel = subPanels[curPanelIndex - 1];
        switch(curPanel)
        {
            case "pvp":
                ShowPVPList();
                break;
            case "fightpoint":
                StartCoroutine(ShowFightPointList());
                break;
            case "endless":
                StartCoroutine(ShowEndlessList());
                break;
        }

        // For the request tabs this runs before any rows exist, which is why their coroutines
        // reposition again after adding rows.
        this["rankGrid"].target.GetComponent<UIGrid>().Reposition();
        this["rankGrid"].target.GetComponent<UIGrid>().enabled = true;
    }

    private void ShowMyData()
    {
        this["myhead"].Set("head" + UIManager.playerInfo.head);
        this["myname"].Set(UIManager.playerInfo.teamname);
        // Rank and value show "-" when the player's userid was not found in the list.
        this["myrank"].Set(myRankData != null ? myRankData.rankNum : "-");
        this["myrankdelta"].Set("-");
        this["mydata"].Set(myRankData != null ? myRankData.maxWave : "-");
        this["btn_gain"].Set(false);
        this["diamond"].Set("x200");
    }

    private void ShowPVPList()
    {
        this["tag3label"].Set("PVP排名");
        // Reads the shared list as it stands, with no request, capped at 10 rows; the summary
        // fields below are fixed values.
        for (int i = 0; i < 10 && i < rankData.Count; i++)
        {
            RankItemCtrl.ShowRankItemCtrl(this["rankGrid"].target.gameObject, rankData[i]);
        }
        this["myrank"].Set(1);
        this["myrankdelta"].Set(4);
        this["mydata"].Set(1);
        this["btn_gain"].Set(true);
        this["diamond"].Set("x50");
    }

    private IEnumerator ShowFightPointList()
    {
        // Waits for the request coroutine to end before reading rankData, so the rows reflect the
        // list as it is at that point.
        yield return StartCoroutine(WebService.GetRankList(1));
        this["tag3label"].Set("战斗力");
        for (int i = 0; i < rankData.Count; i++)
        {
            RankItemCtrl.ShowRankItemCtrl(this["rankGrid"].target.gameObject, rankData[i]);
            // If several entries match the player's userid, the last one wins.
            if (rankData[i].userId.Equals(UIManager.playerInfo.userid))
            {
                myRankData = rankData[i];
            }
        }
        this["rankGrid"].target.GetComponent<UIGrid>().Reposition();
        ShowMyData();
    }

    private IEnumerator ShowEndlessList()
    {
        yield return StartCoroutine(WebService.GetRankList(2));
        this["tag3label"].Set("最高层数");
        for (int i = 0; i < rankData.Count; i++)
        {
            RankItemCtrl.ShowRankItemCtrl(this["rankGrid"].target.gameObject, rankData[i]);
            if (rankData[i].userId.Equals(UIManager.playerInfo.userid))
            {
                myRankData = rankData[i];
            }
        }
        this["rankGrid"].target.GetComponent<UIGrid>().Reposition();
        ShowMyData();
    }
}
