/*
 * Drives events, sign-up, missions, ranks, the PVP lobby and the menu's reminders against a local
 * HTTP server that Program.StartServer runs on a free loopback port. Menu points WebService.url at
 * that server before the menu starts, or at a port where nothing listens so that requests fail.
 * Run clicks, then Settle pumps frames until the network mask is gone, so each assertion sees the
 * answered state. Saved reads the stored PlayerInfo, and Complete writes mission progress straight
 * into the store.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>Events, ranks, the PVP lobby and the menu's reminders, with the web server's stand-in on a free port.</summary>
public class EventRankTests
{
    /// <summary>
    /// Initialised once, when the class is first used, so every test here shares the one server.
    /// </summary>
    internal static readonly string Url = StartServer();

    static string StartServer()
    {
        string url = "http://127.0.0.1:" + FreePort() + "/";
        Program.StartServer(url);
        return url;
    }

    /// <summary>
    /// Port 0 lets the OS pick a free port; the listener is stopped at once, which frees the port
    /// for StartServer or leaves it empty so that requests to it are refused.
    /// </summary>
    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static string Text(string name) { return World.Find(name).GetComponent<UILabel>().text; }
    static string Sprite(string name) { return World.Find(name).GetComponent<UISprite>().spriteName; }
    static bool Live(string name) { return World.Find(name) != null; }
    static PlayerInfo Saved() { return LocalDataService.GetPlayerInfo(); }

    static void Menu(Action<PlayerInfo> setup = null, string url = null)
    {
        World.StartMenu(i => { WebService.url = url ?? Url; i.guidestep = 100; if (setup != null) setup(i); });
        Settle();
    }

    /// <summary>Runs frames until no request waits (the server answers in real time).</summary>
    static void Settle()
    {
        // At most 150 rounds of 20 ms, about 3 s; the sleep gives the server's answer time to
        // arrive between frames, and the last frame applies what the final answer brought.
        for (int i = 0; i < 150 && Live("NetworkRequestMask(Clone)"); i++) { Thread.Sleep(20); Host.Frame(); }
        Host.Frame();
    }

    static void Run(string command) { World.Run(command); Settle(); }

    /// <summary>
    /// Marks the first missions of the eight as done by setting num to 100 and resets the rest to
    /// 0, so Complete(0) clears them all.
    /// </summary>
    static void Complete(int missions)
    {
        for (int i = 1; i <= 8; i++)
        {
            DyMission m = LocalDataService.GetDyMissionById(i);
            m.num = i <= missions ? 100 : 0;
            LocalDataService.UpdateDyMission(m);
        }
    }

    [Fact]
    public void EventTabsOpenAndAReachedRechargeTierIsClaimedOnce()
    {
        // 50 recharged reaches tiers 1 to 3 but not tier 4; claiming tier 2 pays the coins,
        // diamonds and 50 of material 2 checked below, and only that tier's button turns into its
        // claimed mark.
        Menu(i => i.recharge = 50);
        Run("click Btn_Mission");
        Assert.True(Live("mission"));
        Run("click tab1");
        Assert.True(Live("reward") && !Live("mission"));
        Assert.Equal("充值金额:[FFAE00FF]50[-]元", Text("rechargeNum"));
        Assert.True(Live("rewardBtn1") && Live("rewardBtn3") && !Live("rewardBtn4") && !Live("rewardGain2"));
        Run("click rewardBtn2");
        Assert.Equal(7000, Saved().coin);
        Assert.Equal(120, Saved().diamond);
        Assert.Equal(50, LocalDataService.GetDyMaterialByStId(2).num);
        Assert.True(Live("rewardGain2") && !Live("rewardBtn2") && Live("rewardBtn1"));
        Run("click tab4");
        Assert.True(Live("notice") && !Live("reward"));
        Run("click back");
        Assert.True(Live("MainMenuPanel") && !Live("EventPanel"));
        Assert.Equal("120", World.Find("CommonPanel").transform.Find("diamond").GetComponent<UILabel>().text);
    }

    [Fact]
    public void SignUpTabShowsTheWeekAndClaimsTodayOnce()
    {
        // Nine days are claimed, so the week shows days 8 to 14: slot 2 (day 9) is claimed and
        // slot 3 (day 10) is due, and its 40 diamonds take 100 to 140.
        Menu(i => i.signUpDay = 9);
        Run("click Btn_Signup");
        Assert.True(Live("signupGain2") && !Live("signupBtn2") && Live("signupBtn3") && Live("signupEffect3") && !Live("signedup"));
        Assert.Equal("钻石x40", Text("signupInfo3"));
        Assert.Equal("diamond", Sprite("signupIcon3"));
        Run("click signupBtn3");
        Assert.Equal(140, Saved().diamond);
        Assert.Equal(10, Saved().signUpDay);
        Assert.True(Live("signupGain3") && Live("signedup") && !Live("signupEffect3") && !Live("signupEffect4"));
        Run("click signupBtn4");
        Assert.Equal(10, Saved().signUpDay);
        Assert.Equal(140, Saved().diamond);

        // A later slot's button claims the next due day, day 10, not the tapped day 13.
        Menu(i => i.signUpDay = 9);
        Run("click Btn_Signup");
        Run("click signupBtn6");
        Assert.Equal(new[] { 10, 140, 0 }, new[] { Saved().signUpDay, Saved().diamond, LocalDataService.GetDyMaterialByStId(2).num });

        // The 28th day: the week stays on days 22-28, all claimed, and a second claim is refused.
        Menu(i => { i.signUpDay = 27; i.lastSignUpDay = DateTime.Now.Day % 28 + 1; });
        Run("click Btn_Signup");
        Run("click signupBtn7");
        Run("click back");
        Run("click Btn_Signup");
        World.Find("EventPanel").GetComponent<EventUIManager>().GainSignUpReward("7");
        Assert.Empty(Host.Errors);
        Assert.Equal(new[] { 28, 4 }, new[] { Saved().signUpDay, Saved().key });
        Assert.True(Live("signupGain7") && !Live("signupBtn7") && Live("signedup"));
        Assert.Equal("钥匙x4", Text("signupInfo7"));
    }

    [Fact]
    public void SignUpRulesRestartTheCycleOnANewDayAndKeepOneClaimADay()
    {
        // Day 28 fully claimed, with a claim open, restarts the cycle at 0, so slot 1 offers day
        // 1's reward again.
        Menu(i => { i.signUpDay = 28; i.lastSignUpDay = DateTime.Now.Day % 28 + 1; });
        Run("click Btn_Signup");
        Assert.Equal(0, Saved().signUpDay);
        Assert.Equal("金币x2000", Text("signupInfo1"));
        Assert.True(Live("signupBtn1") && Live("signupEffect1") && !Live("signupGain1"));

        // The server has no claim today, but the saved day refuses a second one.
        Menu(i => { i.signUpDay = 3; i.lastSignUpDay = DateTime.Now.Day; });
        Run("click Btn_Signup");
        Assert.True(Live("signupEffect4"));
        Run("click signupBtn4");
        Assert.Equal(3, Saved().signUpDay);
        Assert.Equal(0, Saved().key);
    }

    [Fact]
    public void MissionTabTakesTheDaysMissionsAndClaimsEachTierOnce()
    {
        // The first open goes to an empty port, so the day's missions are not taken and
        // isRefreshMission stays false; the next open against the server fetches eight mission ids
        // and writes each into DyMission i as its st_id.
        Menu(null, "http://127.0.0.1:" + FreePort() + "/");
        Run("click Btn_Mission");
        Assert.False(Saved().isRefreshMission);
        WebService.url = Url;
        Run("click back");
        Run("click Btn_Mission");
        Assert.Equal(8, EventUIManager.missionIds.Count);
        for (int i = 1; i <= 8; i++)
        {
            StMission st = LocalDataService.GetStMissionById(EventUIManager.missionIds[i - 1]);
            Assert.Equal(st.id, LocalDataService.GetDyMissionById(i).st_id);
            Assert.Equal(st.content + "    (0/" + st.num + ")", Text("missionInfo" + i));
            Assert.Equal("进行中", Text("missionTitle" + i));
        }
        Assert.True(Saved().isRefreshMission);
        // Five done missions give 50 points, 10 each, which open tiers 1 and 2 at 20 and 40;
        // claiming tier 1 is saved as gained.
        Complete(5);
        Run("click tab3");
        Assert.Equal("已完成", Text("missionTitle5"));
        Assert.Equal("50", Text("missionPoint"));
        Assert.True(Live("missionRewardBtn1") && Live("missionRewardBtn2") && !Live("missionRewardBtn3"));
        Run("click missionRewardBtn1");
        Assert.Equal(5500, Saved().coin);
        Assert.True(Saved().isMission1RewardGained);
        Assert.True(Live("missionRewardGain1") && !Live("missionRewardBtn1"));
    }

    [Fact]
    public void MissionPointsSetTheBarAndUnlockTiersAtEachTwenty()
    {
        Menu(i => { i.isRefreshMission = true; i.isMission4RewardGained = true; });
        Run("click Btn_Mission");
        // Each case is {missions done, bar width, open tiers}: 2 missions are 20 points and one
        // tier, 4 are 40 and two, 8 are 80 and four. Setup marked tier 4 as gained, so only tiers
        // 1 to 3 are checked for a button.
        foreach (int[] c in new[] { new[] { 1, 118, 0 }, new[] { 2, 300, 1 }, new[] { 3, 495, 1 }, new[] { 4, 680, 2 }, new[] { 8, 1733, 4 } })
        {
            Complete(c[0]);
            Run("click tab3");
            Assert.Equal(c[1], World.Find("missionCompletion").GetComponent<UISprite>().width);
            for (int t = 1; t <= 3; t++) Assert.Equal(t <= c[2], Live("missionRewardBtn" + t));
        }
        Assert.True(Live("missionRewardGain4") && !Live("missionRewardBtn4"));
        Assert.Equal(570f, World.Find("curMissionPoint").transform.localPosition.x);
    }

    [Fact]
    public void RanksListTheServersRankingWithThePlayersOwnRow()
    {
        Menu();
        // The default tab ranks by fight point; the grid holds one row per rankData entry, and the
        // first row carries the no1 badge.
        Run("click Btn_Rank");
        Assert.Equal("战斗力", Text("tag3label"));
        Transform grid = World.Find("rankGrid").transform;
        Assert.True(grid.childCount > 12 && grid.childCount == RankUIManager.rankData.Count);
        Assert.True(grid.GetChild(0).Find("no1").gameObject.activeSelf);
        RankData me = RankUIManager.rankData.Single(r => r.userId == Saved().userid);
        // rankNum counts from 1, so the player's row is child rankNum - 1.
        Transform row = grid.GetChild(int.Parse(me.rankNum) - 1);
        Assert.Equal("Tester", row.Find("name").GetComponent<UILabel>().text);
        Assert.Equal("nurse01", row.GetComponentsInChildren<UISprite>().Single(s => s.name == "char1head").spriteName);
        Assert.Equal(me.rankNum, Text("myrank"));
        Assert.Equal(Saved().totalFightPoint.ToString(), Text("mydata"));
        Assert.Equal("Tester", Text("myname"));
        Run("click tag3");
        Assert.Equal("最高层数", Text("tag3label"));
        Assert.Equal("1", Text("mydata"));
        Run("click tag1");
        Assert.Equal(10, World.Find("rankGrid").transform.childCount);
        Assert.True(World.Find("btn_gain").GetComponent<UIButton>().isEnabled);

        // The server drops: the list comes back empty, so the own row shows no rank and PVP no rows.
        WebService.url = "http://127.0.0.1:" + FreePort() + "/";
        Run("click tag2");
        Assert.Equal("-", Text("myrank"));
        Run("click tag1");
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void MenuRemindersLightForABetterRankAnUnclaimedTierOrAnOpenSignUp()
    {
        // The server's rank beats the saved 100, which lights the rank reminder and is saved. A
        // new player has not signed up today, so the sign-up reminder is lit.
        Menu(i => i.fightPointRank = 100);
        Assert.True(Live("rankReminder"));
        Assert.True(Saved().fightPointRank < 100 && Saved().endlessRank == 0);
        Assert.True(Live("signupReminder") && !Live("missionReminder"));

        Menu(i => i.isRefreshMission = true);
        // Two missions make 20 points, which leaves one tier unclaimed and lights the mission
        // reminder once the menu is back.
        Complete(2);
        Run("click Btn_Mission");
        Run("click back");
        Assert.True(Live("missionReminder") && !Live("signupReminder") && !Live("rankReminder"));

        // The server drops after the first rank list: the endless rank keeps its saved value.
        Menu(i => i.bestNormalFloor = 30);
        int endless = Saved().endlessRank;
        Run("click Btn_Rank");
        UICamera.Click(World.Find("back"));
        WebService.url = "http://127.0.0.1:" + FreePort() + "/";
        Settle();
        Assert.Equal(endless, Saved().endlessRank);
    }

    [Fact]
    public void PVPLobbyShowsTheTeamAndChallengersAndOpensSupportRulesRecordsAndRanking()
    {
        Menu();
        // The main menu is closed first and the lobby is opened through ChangePanel, not by a
        // button.
        World.Find("MainMenuPanel").GetComponent<MainMenuUIManager>().Close();
        UIManager.ChangePanel(PVPUIManager.OpenPVPUI(UIManager.uiRoot, null), true);
        Host.Frame();
        // The team's first member is role 2 at level 1, so the lobby's fight point is role 2's
        // alone until a support joins.
        Assert.Equal("nurse01", Sprite("char1head"));
        Assert.Equal("1", Text("char1level"));
        int fp2 = LocalDataService.GetDyRoleByStId(2).fightpoint, fp3 = LocalDataService.GetDyRoleByStId(3).fightpoint;
        Assert.Equal(fp2.ToString(), Text("fightpoint"));
        Assert.Equal(4, World.Find("challengerGrid").transform.childCount);
        Assert.True(World.Find("support1").GetComponent<UIButton>().isEnabled && !Live("lock1"));
        Assert.False(World.Find("support2").GetComponent<UIButton>().isEnabled);
        // Support k fills character(k + 1)id: unlocking lock2 turns character3id from -1 (locked)
        // to 0 (open), which enables support2 and leaves lock3 in place.
        Run("click lock2");
        Run("click OkBtn");
        Assert.Equal(0, Saved().character3id);
        Assert.True(World.Find("support2").GetComponent<UIButton>().isEnabled && !Live("lock2") && Live("lock3"));
        Run("click support1");
        // The chosen role, 3, is stored as character2id, and its fight point is added to role 2's.
        Run("click char2button");
        Assert.Equal(3, Saved().character2id);
        Assert.Equal("lilith_6", Sprite("char2head"));
        Assert.Equal((fp2 + fp3).ToString(), Text("fightpoint"));
        Run("click ruleBtn");
        Assert.True(Live("rule") && Live("mask"));
        Run("click ruleClose");
        Run("click recordBtn");
        Assert.True(!Live("rule") && Live("Record4"));
        Run("click recordClose");
        Assert.False(Live("record") || Live("mask"));
        Run("click rankBtn");
        Assert.True(Live("RankPanel") && !Live("PVPPanel"));
        Run("click back");
        Assert.True(Live("PVPPanel") && !Live("RankPanel"));
    }

    [Fact]
    public void WithTheServerDownTheSignUpTabSaysSoAndCloses()
    {
        Menu(null, "http://127.0.0.1:" + FreePort() + "/");
        UICamera.Click(World.Find("Btn_Signup"));
        // The mask is up at once, before any answer; once the request fails, the message label
        // shows the error text and the event panel closes back to the menu.
        Assert.True(Live("NetworkRequestMask(Clone)"));
        Settle();
        Assert.Equal("网络异常", Text("messagelb"));
        Assert.True(!Live("EventPanel") && !Live("NetworkRequestMask(Clone)") && Live("MainMenuPanel"));
    }
}
