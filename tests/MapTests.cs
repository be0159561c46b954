/*
 * Drives the chapter map, endless mode, the team set-up panel and support selection with clicks on
 * a started menu. The checks read nodes found by name under a panel, UIManager.playerInfo, saved
 * rows through the static import of LocalDataService, and UIManager.gameData. OpenMap seeds
 * reached stages inside StartMenu's setup, so the map sees them when it opens. OpenSetUp also
 * closes the gift pop-up and starts stage 1 to reach ConfigurePanel. RandomMap is checked on a
 * page instantiated outside any panel.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static LocalDataService;

/// <summary>The chapter map, endless mode, the team set-up and the support selection.</summary>
public class MapTests
{
    const string C = "ConfigurePanel", M = "MapPanel";
    static void Run(string command) => World.Run(command);
    static PlayerInfo P => UIManager.playerInfo;
    static bool Live(string name) => World.Find(name) != null;
    /// <summary>
    /// Includes inactive children, so hidden nodes can be read; First throws when the panel has no
    /// node of that name.
    /// </summary>
    static Transform Node(string panel, string name) => World.Find(panel).GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    static string Text(string panel, string name) => Node(panel, name).GetComponent<UILabel>().text;
    static string Cfg(string name) => Text(C, name);
    static string End(string name) => Text("EndlessPanel", name);
    static string Map(string name) => Text(M, name);
    static string Head(int i) => Node(C, "char" + i + "head").GetComponent<UISprite>().spriteName;
    /// <summary>
    /// The message box's first label holds its text.
    /// </summary>
    static string Msg() => MessageBoxCtrl.instance.GetComponentsInChildren<UILabel>()[0].text;
    static bool On(string panel, string name) => Node(panel, name).gameObject.activeSelf;
    static bool On(Transform t, string child) => t.Find(child).gameObject.activeSelf;
    static Transform Stage(int page, int slot) => Node(M, "Map" + page).Find("Level" + slot);
    /// <summary>
    /// One flag per star child, in order: a stage with two stars reads false, true, true.
    /// </summary>
    static bool[] Stars(Transform stage) => stage.Find("stars").Cast<Transform>().Select(s => s.gameObject.activeSelf).ToArray();
    static int Pops() => World.Find("UI Root").GetComponentsInChildren<PopUpManager>().Length;
    /// <summary>
    /// A buff counts as lit only when its color sprite is exactly white.
    /// </summary>
    static bool Lit(int buff) => Node(C, "buff" + buff + "color").GetComponent<UISprite>().color == Color.white;
    static void UnlockNana() { DyRole r = GetDyRoleByStId(4); r.unlock = true; UpdateDyRole(r); }
    static string BarDiamond() => World.Find("CommonPanel").transform.Find("diamond").GetComponent<UILabel>().text;

    /// <summary>Each stage's line, as wide as the gap and turned to it, joins it to the next.</summary>
    static void LinesJoin(Transform[] st)
    {
        // Ten stages give nine gaps. The truncated width must equal the truncated gap length, and
        // the line's z rotation, as cos and sin times the width, must land within 2 units of the
        // gap in x and y combined: a gap of (300, 400) needs width 500 at about 53 degrees.
        for (int i = 0; i < 9; i++)
        {
            Transform line = st[i].Find("line");
            Vector3 d = st[i + 1].localPosition - st[i].localPosition;
            float a = line.localEulerAngles.z * Mathf.Deg2Rad, w = line.GetComponent<UISprite>().width;
            Assert.Equal((int)d.magnitude, (int)w);
            Assert.InRange(Mathf.Abs(Mathf.Cos(a) * w - d.x) + Mathf.Abs(Mathf.Sin(a) * w - d.y), 0f, 2f);
        }
    }

    /// <summary>A player who reached stage last (stage n has n % 4 stars) opens the map.</summary>
    static void OpenMap(int last, Action<PlayerInfo> setup = null)
    {
        World.StartMenu(i =>
        {
            i.guidestep = 1;
            // Stage n gets n % 4 stars, so stage 22 gets 2 and stage 23 gets 3; with last 23,
            // stage 24 has no row.
            for (int id = 2; id <= last; id++) InsertDyMap(new DyMap { id = id, star = id % 4 });
            setup?.Invoke(i);
        });
        Run("click Btn_Map");
    }

    /// <summary>The map's gift pop-up closed, stage 1's team set-up.</summary>
    static void OpenSetUp(Action<PlayerInfo> setup)
    {
        OpenMap(1, setup);
        Run("click exit");
        Run("click startgame");
    }

    [Fact]
    public void MapOpensOnTheFurthestPageInTurn()
    {
        OpenMap(23);
        // Stage 23 is page 3, index 2, slot 3; each page is 1180 wide, so the scroll panel sits at
        // -2 × 1180 = -2360.
        Assert.Equal(2, MapUIManager.curMapIndex);
        Assert.Equal(new Vector3(-2360, -540, 0), Node(M, "mapPanel").localPosition);
        Assert.True(On(Stage(3, 3), "selected") && On(Stage(3, 3), "normal"));
        Assert.Equal(new[] { false, true, true }, Stars(Stage(3, 2)));
        // The first unreached stage shows its unlock frame instead of the normal one, with no
        // stars.
        Assert.True(On(Stage(3, 4), "unlock") && !On(Stage(3, 4), "normal"));
        Assert.Equal(new[] { false, false, false }, Stars(Stage(3, 4)));
        // Each name reads page-slot, and levelid shows the slot, not the stage id.
        for (int page = 1; page <= 10; page++)
            for (int k = 1; k <= 10; k++)
                Assert.Equal(page + "-" + k + " " + k, Stage(page, k).Find("levelname").GetComponent<UILabel>().text + " " + Stage(page, k).Find("levelid").GetComponent<UILabel>().text);
        LinesJoin(Enumerable.Range(1, 10).Select(k => Stage(3, k)).ToArray());

        StMap map = GetStMapById(23);
        Assert.Equal(GetStEnemyById(map.boss).name, Map("bossname"));
        // The third-star text is empty on open and is filled in after a second with the stage's
        // star3 count.
        Assert.Equal("", Map("star3"));
        Assert.StartsWith("UIEnemy" + map.boss, Node(M, "enemy").GetChild(0).name);
        Host.Wait(1);
        Assert.Equal("连击数高于" + map.star3, Map("star3"));
        Assert.True(On(M, "drop1") && !On(M, "drop2"));

        // No guide step applies: one of the gift pop-ups, with the boss hidden behind it.
        Assert.Equal(1, Pops());
        Assert.False(On(M, "3dui"));
    }

    [Fact]
    public void OnlyAReachedStageStartsTheTeamSetUp()
    {
        OpenMap(23);
        // Stage 24 can be selected, but its start button is disabled and clicking it opens
        // nothing.
        UICamera.Click(Stage(3, 4).gameObject);
        Assert.Equal(24, MapUIManager.curStMap.id);
        Assert.False(Node(M, "startgame").GetComponent<UIButton>().isEnabled);
        Assert.Equal("未解锁", Map("startgameLabel"));
        Assert.True(On(Stage(3, 4), "selected") && !On(Stage(3, 3), "selected"));
        Run("click startgame");
        Assert.False(Live("ConfigurePanel"));

        UICamera.Click(Stage(3, 2).gameObject);
        Assert.Equal("开始游戏", Map("startgameLabel"));
        Run("click startgame");
        Assert.Equal("关卡22", Cfg("levelinfoLabel"));
        Assert.False(Live(M));
        Run("click back");
        Assert.True(Live(M) && !Live("ConfigurePanel"));
    }

    [Fact]
    public void PagesTurnByArrowsAndDragging()
    {
        OpenMap(1);
        Transform panel = Node(M, "mapPanel");
        Run("click right");
        Host.Wait(1);
        Assert.Equal(1, MapUIManager.curMapIndex);
        // One page to the right moves the panel by -1180 and its clip offset by +1180, so the clip
        // window follows the page.
        Assert.Equal(-1180f, panel.localPosition.x);
        Assert.Equal(1180f, panel.GetComponent<UIPanel>().clipOffset.x);
        Assert.Equal("第2章", Map("chapter"));
        Run("click left");
        Host.Wait(1);
        Assert.Equal(0, MapUIManager.curMapIndex);
        Assert.False(On(M, "left"));

        GameObject page = Node(M, "Map1").gameObject;
        // A drag far beyond the last page stops at index 9, the tenth chapter, and isDrag is
        // cleared once the page settles.
        UICamera.Drag(page, new Vector2(-20000, 0));
        UICamera.Release(page);
        Host.Wait(2);
        Assert.Equal(9, MapUIManager.curMapIndex);
        Assert.Equal("第10章", Map("chapter"));
        Assert.False(On(M, "right") || MapUIManager.isDrag);

        Run("key space");
        Assert.True(!Live(M) && Live("MainMenuPanel"));
    }

    [Fact]
    public void RandomMapLaysOutAPageAndBindsIt()
    {
        World.Start();
        GameObject page = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIPrefabs/Map/Map1"));
        RandomMap random = page.GetComponent<RandomMap>();
        Transform[] st = Enumerable.Range(1, 10).Select(i => page.transform.Find("Level" + i)).ToArray();
        random.level = 3;
        random.RandomMapChildPos();
        // The first and last stages sit at fixed heights of -400 and -100; the middle ones are
        // random, with at least one off the whole numbers.
        Assert.True(st[0].localPosition.y == -400 && st[9].localPosition.y == -100);
        Assert.Contains(st, s => s.localPosition.y % 1 != 0);
        for (int i = 0; i < 10; i++)
        {
            float y = st[i].localPosition.y;
            Assert.InRange(y, -535f, 0f);
            // Middle stages put their info below the node when they sit in the upper half: y -100
            // gives -85, y -300 gives 115, with -267.5 as the split.
            if (i > 0 && i < 9) Assert.Equal(y >= -267.5f ? -85f : 115f, st[i].Find("mapinfo").localPosition.y);
            Assert.Equal("3-" + (i + 1) + " " + (i + 1), st[i].Find("levelname").GetComponent<UILabel>().text + " " + st[i].Find("levelid").GetComponent<UILabel>().text);
        }
        LinesJoin(st);

        // SetScript, with the slots shown as the editor shows them, binds what the page lists.
        MapCtrl ctrl = page.GetComponent<MapCtrl>();
        // The page's listed bindings are noted, the list is cleared and every slot child is shown;
        // SetScript must then rebuild the same 40 bindings, each to the same object by name.
        var listed = ctrl.items.ToDictionary(i => i.name, i => i.target.gameObject);
        ctrl.items.Clear();
        foreach (Transform t in page.GetComponentsInChildren<Transform>(true))
            if (t.name == "unlock" || t.name == "normal" || t.name == "selected") t.gameObject.SetActive(true);
        random.SetScript();
        Assert.Equal(40, ctrl.items.Count);
        Assert.All(ctrl.items, i => Assert.Same(listed[i.name], i.target.gameObject));
    }

    [Fact]
    public void EndlessChallengesTheBestOrFirstFloor()
    {
        World.StartMenu(i => { i.guidestep = 1; i.bestNormalFloor = 12; i.bestHardFloor = 7; i.lastHardFloor = 5; i.diamond = 150; UnlockNana(); });
        Run("click Btn_Endless");
        Assert.Equal("12层", End("historyBest1"));
        Assert.Equal("5层", End("yesterdayBset2"));
        Assert.EndsWith("名", End("yesterdayRank3"));
        Assert.Equal("12", End("best"));
        Run("click difficult2");
        Assert.Equal("7", End("best"));
        Assert.Equal(Vector3.zero, Node("EndlessPanel", "select").localPosition);

        // Challenging the best hard floor takes 100 of the 150 diamonds and opens set-up on floor
        // 7; the 50 left cannot pay again, so the diamond pop-up opens, while floor 1 costs
        // nothing.
        Run("click challengeBest");
        Assert.Equal(50, P.diamond);
        Assert.Equal("50", BarDiamond());
        Assert.Equal("层数7", Cfg("levelinfoLabel"));
        Assert.Equal("困难", Cfg("diffcultLabel"));
        Run("click back");
        Run("click challengeBest");
        Assert.True(Live("DiamondPopUpPanel") && !Live("ConfigurePanel"));
        Run("click challenge1st");
        Assert.Equal("层数1", Cfg("levelinfoLabel"));
        Assert.Equal(50, P.diamond);
        Run("click back");
        Run("click rank");
        Assert.True(Live("RankPanel"));
    }

    [Fact]
    public void EndlessTutorialStep()
    {
        World.StartMenu(i => { i.guidestep = 29; UnlockNana(); });
        Run("click step30event");
        Run("click step31event");
        Assert.Equal("层数1", Cfg("levelinfoLabel"));
    }

    [Fact]
    public void TeamSetUpShowsSlotsBuffsAndTooltips()
    {
        // Slot 1 holds role 3 and slot 2 holds role 2; slot 3 is open (0) and shows its label, and
        // slot 4 is locked (-1) with its button disabled, so 2 of 3 places are filled.
        OpenSetUp(i => { i.character1id = 3; i.character2id = 2; i.character3id = 0; i.buff8 = true; });
        Assert.Equal(new[] { "lilith_6", "nurse01" }, new[] { Head(1), Head(2) });
        Assert.True(On(C, "char3label") && !On(C, "char3lock") && On(C, "char4lock"));
        Assert.False(Node(C, "slot4").GetComponent<UIButton>().isEnabled);
        Assert.Equal("2/3", Cfg("characterNum"));
        // Lilith lends buff 1, Hanano buff 5; buff 8 was bought.
        Assert.Equal(new[] { 1, 5, 8 }, Enumerable.Range(1, 10).Where(Lit));
        // A bought buff lights its color sprite but not its icon.
        Assert.NotEqual(Color.white, Node(C, "buff8icon").GetComponent<UISprite>().color);

        // Pressing shows the buff's description as the tooltip; the difficulty tooltip contains
        // the label that picking nightmare shows.
        Run("press buff3color");
        Assert.Equal(GetStBuffById(3).description, UITooltip.shownText);
        Run("press difficultcolor");
        Assert.Contains("地狱", UITooltip.shownText);
        Run("click difficultcolor");
        Run("click nightmare");
        Assert.Equal("地狱", Cfg("diffcultLabel"));
    }

    [Fact]
    public void BuffTableAndBuyingABuffOnce()
    {
        // With all four roles, buffs 1 to 6 are lent. Buffs 7 and 9 cost 10 each from the 25
        // diamonds, a second purchase is refused, and the 5 left cannot buy buff 10.
        OpenSetUp(i => { i.character1id = 1; i.character2id = 2; i.character3id = 3; i.character4id = 4; i.diamond = 25; });
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, Enumerable.Range(1, 10).Where(Lit));
        Run("click buff7color");
        Assert.True(P.diamond == 15 && P.buff7 && Lit(7));
        Run("click buff7color");
        Assert.Equal(15, P.diamond);
        Assert.Equal("已经购买过该BUFF！", Msg());
        Run("click buff9color");
        Run("click buff10color");
        Assert.True(P.diamond == 5 && P.buff9 && !P.buff10 && Live("DiamondPopUpPanel"));

        OpenSetUp(i => { i.character1id = 1; i.character2id = 2; i.character3id = 3; i.character4id = 0; });
        // Dropping role 4 turns buff 6 off while buff 2 stays lit.
        Assert.True(Lit(2) && !Lit(6));
    }

    [Fact]
    public void SlotUnlockPrice()
    {
        OpenSetUp(i => i.diamond = 600);
        // Slot 3 costs 200 of the 600 diamonds and is saved as open (0); slot 4 costs more than
        // the 400 left, so it stays -1 and the diamond pop-up opens.
        Run("click char3lock");
        Assert.Equal("是否花费200钻石解锁该支援栏位？", Msg());
        Run("click OkBtn");
        Assert.Equal(400, P.diamond);
        Assert.Equal("400", BarDiamond());
        Assert.Equal(0, GetPlayerInfo().character3id);
        Assert.Equal("1/3", Cfg("characterNum"));
        Run("click char4lock");
        Run("click OkBtn");
        Assert.True(P.diamond == 400 && P.character4id == -1 && Live("DiamondPopUpPanel"));
    }

    [Fact]
    public void SupportSwapAndUnlockingARole()
    {
        OpenSetUp(i => { i.character1id = 3; i.character2id = 2; i.character3id = 0; });
        Run("click slot3");
        Assert.Equal("尚未解锁", Text("SelectCharacterPanel", "char1lock"));
        Run("click char2button");
        // Putting role 2 in slot 3 moves it out of slot 2, which becomes the open 0.
        Assert.Equal(new[] { 0, 2 }, new[] { P.character2id, P.character3id });
        Assert.Equal("nurse01", Head(3));
        Assert.False(Live("SelectCharacterPanel"));

        Run("click slot3");
        Assert.Equal("当前选择", Text("SelectCharacterPanel", "char2lock"));
        Run("click char1button");
        // The paid flag is reset in finally, so later tests buy unpaid; this purchase unlocks
        // roles 1 and 4 and raises guns 25 and 17, their first guns, to level 7.
        AndroidActivity.SetPaidForTest(true);
        try { Run("click Btn_Buy"); }
        finally { AndroidActivity.SetPaidForTest(false); }
        Assert.True(GetDyRoleByStId(1).unlock && GetDyRoleByStId(4).unlock);
        Assert.Equal(new[] { 7, 7 }, new[] { GetDyGunByStId(25).level, GetDyGunByStId(17).level });
        Assert.Equal("", Text("SelectCharacterPanel", "char1lock"));
        Run("click char1button");
        Assert.Equal(1, P.character3id);
    }

    [Fact]
    public void StartSetsTheStageAndLoadsTheBattle()
    {
        OpenSetUp(i => { i.sp = 20; i.buff7 = true; });
        Run("click hard");
        Run("click startgame");
        // Starting stage 1 spends 9 of the 20 stamina and uses up the bought buff 7, which
        // gameData holds together with buff 5.
        Assert.Equal(11, GetPlayerInfo().sp);
        Assert.False(P.buff7);
        StMap map = GetStMapById(1);
        GameData g = UIManager.gameData;
        Assert.Equal(PLAY_MODE_ENUM.play_mode_customs, g.GameMode);
        Assert.Equal(Difficulty_Type_Enum.E_Hard, g.Difficulty);
        Assert.Equal(new[] { 1, map.boss, map.wave }, new[] { g.CurrentLevel, g.BossId, g.Wave });
        Assert.Equal(map.enemyIDs.Split(','), g.EnemyList);
        Assert.Equal(new[] { 5, 7 }, g.Buffs.Keys.OrderBy(k => k));
        // The battle loads after about a second through the Loading scene, which names Shooting2D
        // as the next scene.
        Host.Wait(1.1f);
        Assert.Equal("Loading", Application.loadedLevelName);
        Assert.Equal("Shooting2D", Loading.NextScene);
    }

    [Fact]
    public void StaminaAndEndlessFloorsPastOneHundred()
    {
        OpenSetUp(i => i.sp = 8);
        Run("click startgame");
        // 8 stamina is below the 9 a stage takes, so only the message appears.
        Assert.Equal("体力不足!", Msg());
        Assert.Equal(8, P.sp);

        // With vip set, the endless start from floor 150 leaves stamina at 8; floors past 100
        // reuse stage 100's wave and endless enemies, with no boss.
        World.StartMenu(i => { i.guidestep = 1; i.sp = 8; i.vip = true; i.bestNormalFloor = 150; i.diamond = 100; UnlockNana(); });
        Run("click Btn_Endless");
        Run("click challengeBest");
        Run("click startgame");
        Assert.Equal(8, P.sp);
        StMap last = GetStMapById(100);
        GameData g = UIManager.gameData;
        Assert.Equal(PLAY_MODE_ENUM.play_mode_endless, g.GameMode);
        Assert.Equal(new[] { 150, 0, last.wave }, new[] { g.CurrentLevel, g.BossId, g.Wave });
        Assert.Equal(last.endlessEnemyIDs.Split(','), g.EnemyList);
    }

    [Fact]
    public void TutorialStepsOnTheMapAndTheTeamSetUp()
    {
        // At guide steps 10 and 24, the map's next event sends the player back to the menu.
        foreach (int step in new[] { 10, 24 })
        {
            World.StartMenu(i => i.guidestep = step);
            Run("click Btn_Map");
            Run("click step" + (step + 1) + "event");
            Assert.True(Live("MainMenuPanel") && !Live(M));
        }

        World.StartMenu(i => i.guidestep = 2);
        Run("click Btn_Map");
        Assert.Equal(0, Pops());
        Run("click step3event");
        Run("click step4event");
        Assert.Equal(51, P.sp);

        World.StartMenu(i => i.guidestep = 19);
        Run("click Btn_Map");
        Run("click step20event");
        // Step 20 offers slot 2 as a free unlock, and step 22 places role 3 in it.
        Assert.Equal("免费解锁", Cfg("char2label"));
        Run("click step21event");
        Assert.Equal("请选择", Cfg("char2label"));
        Run("click step22event");
        Assert.Equal(3, P.character2id);
        Run("click step23event");
        Assert.Equal(51, P.sp);
    }
}
