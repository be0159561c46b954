/*
 * Tests for the battle results screen. Each battle is started from a map's data row, then ended
 * either by clearing every wave or by downing the whole team, and the test reads the results panel
 * and the data saved for the settlement. Reopen destroys the panel and opens it again with another
 * difficulty, level or VIP flag, so one battle can be settled several times. Each reopen adds to
 * the saved totals, which is why tests compare material counts before and after.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ResultTests
{
    /// <summary>
    /// Short aliases for the two play modes.
    /// </summary>
    private static readonly PLAY_MODE_ENUM Stage = PLAY_MODE_ENUM.play_mode_customs, Endless = PLAY_MODE_ENUM.play_mode_endless;

    /// <summary>A battle as the team set-up starts it: Hanano leads, Lilith on the bench.</summary>
    private static void Battle(PLAY_MODE_ENUM mode, int level, Action<PlayerInfo> setup = null)
    {
        World.StartBattle(() =>
        {
            // Map ids stop at 100, so endless level 500 uses map 100's boss, waves and enemies.
            StMap map = LocalDataService.GetStMapById(Math.Min(level, 100));
            // Stage battles take the map's enemyIDs and endless battles take its endlessEnemyIDs,
            // each split on commas.
            return new GameData { GameMode = mode, CurrentLevel = level, BossId = map.boss, Wave = map.wave, EnemyList = (mode == Stage ? map.enemyIDs : map.endlessEnemyIDs).Split(',') };
        }, setup);
    }

    /// <summary>Every enemy in play dies, wave after wave, until done holds; then the results open.</summary>
    private static void ClearWaves(Func<bool> done)
    {
        // Destroys every live enemy each frame until done holds. The cap of 3000 frames ends the
        // loop if done never does. ToArray copies the list before any destruction, so the loop
        // does not walk a list that is changing.
        for (int i = 0; i < 3000 && !done(); i++)
        {
            foreach (EnemyAIData e in LevelManager.Instance.enemys.ToArray()) UnityEngine.Object.Destroy(e.gameObject);
            Host.Frame();
        }
    }

    private static void Win()
    {
        ClearWaves(() => LevelManager.Instance.GameState == Game_State_Enum.S_Win);
        // Leaves time for the results panel to open after the win.
        Host.Wait(1.6f);
    }

    /// <summary>The whole team down: the bench at 0 HP, then the lead falls.</summary>
    private static void TeamDown()
    {
        // The bench is set to 0 HP first, so the lead's fall leaves nobody to take over.
        foreach (string name in new[] { "Hanano", "Lilith" }) Host.Find(name, true).GetComponent<PlayerControllerBase>().DataHp = 0;
        LevelManager.Instance.PlayerDown();
        Host.Wait(1.6f);
    }

    /// <summary>The results opened again, as LevelManager opens them, for another difficulty, floor or VIP.</summary>
    private static void Reopen(Difficulty_Type_Enum diff, int level, bool vip = false)
    {
        // Destroy only takes effect at the end of the frame, so one frame passes before the panel
        // is opened again.
        UnityEngine.Object.Destroy(World.Find("MainGameResultPanel"));
        Host.Frame();
        LevelManager.Instance.MDiff = diff;
        LevelManager.Instance.MCurrentLevel = level;
        // VIP is set on the in-memory player, which the results panel reads when it opens.
        UIManager.playerInfo.vip = vip;
        MainGameResultUIManager.OpenMainGameResultPanel(GameObject.Find("UI Root"));
    }

    private static string Text(string name) { return World.Find(name).GetComponent<UILabel>().text; }
    private static int Material(int id) { return LocalDataService.GetDyMaterialByStId(id).num; }
    private static DyRole Role(int id) { return LocalDataService.GetDyRoleByStId(id); }
    /// <summary>
    /// A star counts as lit when its colour is exactly (255, 210, 146) / 255.
    /// </summary>
    private static bool Lit(int star) { return World.Find("star" + star).GetComponent<UISprite>().color == new Color(1f, 210f / 255f, 146f / 255f); }

    /// <summary>The shown drops as "name xN".</summary>
    private static string[] Drops()
    {
        Transform grid = World.Find("itemGrid").transform;
        // Only active children of the grid are read, each through the label on its first child.
        return Enumerable.Range(0, grid.childCount).Select(i => grid.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.GetChild(0).GetComponent<UILabel>().text).ToArray();
    }

    [Fact]
    public void StageWonShowsStarsCoinsDropsAndExperienceAndSavesTheSettlement()
    {
        // Role 3 starts with 60 experience before the battle.
        Battle(Stage, 30, info => { DyRole r = Role(3); r.exp = 60; LocalDataService.UpdateDyRole(r); });
        // Coins picked up in battle appear after the stage reward, as "700 + 15".
        LevelManager.Instance.MWeaponBackpack.Coin = 15;
        Win();

        Assert.Equal("VICTORY", Text("title1"));
        Assert.Equal("30", Text("level"));
        // Targets 1 and 2 are met and target 3 is not, so stars 1 and 2 are lit.
        Assert.True(World.Find("target1icon") != null && World.Find("target2icon") != null && World.Find("target3icon") == null);
        Assert.True(Lit(1) && Lit(2) && !Lit(3));
        Assert.Equal("700 + 15", Text("coinNum"));
        string[] drops = Drops();
        // Drop slot 1 is rolled, so it is only checked against the four possible results.
        Assert.Equal(new[] { "火药 x24", "聚能晶石 x5", "能量核心 x3" }, drops.Where((d, i) => i != 1));
        Assert.Contains(drops[1], new[] { "铁矿石 x20", "火药 x25", "合金碎片 x20", "引力药剂 x15" });
        // Back and restart stay hidden while the experience animation runs.
        Assert.Null(World.Find("back"));
        Assert.Null(World.Find("restart"));
        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        // The stage reward and the picked-up coins are both saved: 5000 + 700 + 15 = 5715.
        Assert.Equal(5000 + 700 + 15, saved.coin);
        Assert.True(Material(6) == 5 && Material(2) == 3 && Material(8) >= 24);
        // Stage 30 saves 2 stars, and stage 31 is saved with 0 stars.
        Assert.Equal(2, LocalDataService.GetDyMapById(30).star);
        Assert.Equal(0, LocalDataService.GetDyMapById(31).star);

        // Lilith: 60 + 200 exp fills level 1 (100), then level 2 (150): two level-ups, each with its effect.
        Transform lilith = World.Find("characterGrid").transform.GetChild(1);
        // Each level-up shows its effect and the new level after roughly 1.6 seconds.
        Host.Wait(1.6f);
        Assert.NotNull(World.Find("LevelUpEffect"));
        Assert.Equal("2", lilith.Find("level").GetComponent<UILabel>().text);
        Host.Wait(3);
        Assert.Equal("3", lilith.Find("level").GetComponent<UILabel>().text);
        // With 10 of 200 experience left at level 3, the bar sits at 217 - 428 × 0.95 = -189.6.
        Assert.Equal(217f - 428f * (1f - 10f / 200f), lilith.Find("expbar").localPosition.x, 2);
        Assert.True(Role(3).level == 3 && Role(3).exp == 10 && Role(2).level == 2 && Role(2).exp == 100);
        Assert.NotNull(World.Find("back"));
        Assert.NotNull(World.Find("restart"));
        Assert.Contains("GameFinish", AndroidActivity.Calls);
        Assert.Empty(Host.Errors);

        // Roles that reach the cap of 99 end their chain there, and the buttons come all the same.
        Battle(Stage, 30, info =>
        {
            // One experience point short of level 99, so the gain stops at the cap.
            foreach (int id in new[] { 2, 3 }) { DyRole r = Role(id); r.level = 98; r.exp = Tools.CalcRoleLevelUpExp(98) - 1; LocalDataService.UpdateDyRole(r); }
        });
        Win();
        Host.Wait(3);
        Assert.True(Role(2).level == 99 && Role(3).level == 99);
        Assert.NotNull(World.Find("back"));
    }

    [Fact]
    public void StarsFollowTheThreeTargetsAndTheBestIsKept()
    {
        // Stage 1: HP at least 30 %, at most 150 s, a combo of at least 10.
        Battle(Stage, 1);
        // WuDi keeps the player alive while time runs 30 times faster. 5.1 seconds at 30× is 153
        // seconds of battle, past the 150-second target.
        PlayerControllerBase.curPlayer.WuDi(1000);
        Time.timeScale = 30;
        Host.Wait(5.1f);
        Time.timeScale = 1;
        // Exactly 30% HP and exactly 10 combos both still meet their targets.
        PlayerControllerBase.curPlayer.DataHp = PlayerControllerBase.curPlayer.DataMaxHp * 30 / 100;
        for (int i = 0; i < 10; i++) LevelManager.Instance.AddCombo();
        Win();
        Assert.True(World.Find("target1icon") != null && World.Find("target2icon") == null && World.Find("target3icon") != null);
        Assert.True(Lit(1) && Lit(2) && !Lit(3));
        Assert.Equal(2, LocalDataService.GetDyMapById(1).star);

        // In time, HP and combo short; a better result saved before stays, and so does the next stage's.
        Battle(Stage, 1, info =>
        {
            // Three stars are saved for stage 1 before the battle, and stage 2 is inserted with
            // three stars.
            LocalDataService.UpdateDyMap(new DyMap { id = 1, star = 3 });
            LocalDataService.InsertDyMap(new DyMap { id = 2, star = 3 });
        });
        // 29% HP and 9 combos miss their targets. Only the time target is met in this run.
        PlayerControllerBase.curPlayer.DataHp = PlayerControllerBase.curPlayer.DataMaxHp * 29 / 100;
        for (int i = 0; i < 9; i++) LevelManager.Instance.AddCombo();
        Win();
        Assert.True(World.Find("target1icon") == null && World.Find("target2icon") != null && World.Find("target3icon") == null);
        Assert.True(Lit(1) && !Lit(2));
        Assert.Equal(new[] { "血量高于30%", "时间少于150秒", "连击数高于10" }, new[] { Text("target1"), Text("target2"), Text("target3") });
        // Missed targets are grey and met targets are green.
        Assert.Equal(Color.gray, World.Find("target1").GetComponent<UILabel>().color);
        Assert.Equal(Color.green, World.Find("target2").GetComponent<UILabel>().color);
        // A 1-star result does not lower the 3 stars already saved, and the next stage keeps its
        // own.
        Assert.True(LocalDataService.GetDyMapById(1).star == 3 && LocalDataService.GetDyMapById(2).star == 3);
    }

    [Fact]
    public void DropsFollowTheStageTutorialDifficultyAndVip()
    {
        // Stage 100 (the last: no next stage): drops 8-38, a roll, 5-5, 1-1.
        Battle(Stage, 100);
        Win();
        // Winning the last stage creates no map 101.
        Assert.Null(LocalDataService.GetDyMapById(101));
        // Expected amounts of material 1 per settlement: Normal, Hard, Hell, then Hell again with
        // VIP doubling it to 8.
        int[] factor = { 1, 2, 4, 4 };
        for (int c = 0; c < 4; c++)
        {
            // Material 1 is read before each reopen, so only that settlement's gain is compared.
            int before = c == 0 ? 0 : Material(1);
            // c above 2 stays on difficulty 2, and only c 3 adds VIP.
            if (c > 0) Reopen((Difficulty_Type_Enum)Math.Min(c, 2), 100, c == 3);
            string[] drops = Drops();
            Assert.Equal(c == 3 ? "生命药水 x1\n(vip x 2)" : "生命药水 x1", drops[3]);
            Assert.Equal(factor[c] * (c == 3 ? 2 : 1), Material(1) - before);
        }
        // The roll gives iron ore, gunpowder, alloy shards or gravity potion.
        UnityEngine.Random.InitState(7);
        var rolled = new System.Collections.Generic.HashSet<string>();
        for (int i = 0; i < 40; i++) { Reopen(Difficulty_Type_Enum.E_Normal, 100); rolled.Add(Drops()[1]); }
        Assert.True(rolled.SetEquals(new[] { "铁矿石 x20", "火药 x25", "合金碎片 x20", "引力药剂 x15" }));

        // Stage 1 in the tutorial: the second slot is always 20 iron ore.
        Battle(Stage, 1, info => info.guidestep = 10);
        Win();
        Assert.Equal(new[] { "合金碎片 x20", "铁矿石 x20" }, Drops().Take(2));
        // Material 9 goes from 20 to 40.
        Assert.Equal(40, Material(9));
    }

    [Fact]
    public void EndlessRunEndsInVictoryWithTheFloorsClearedAndSavesThem()
    {
        // Role 2 is raised to level 10 before the endless run.
        Battle(Endless, 1, info => { DyRole r = Role(2); r.level = 10; LocalDataService.UpdateDyRole(r); });
        // Stops once level 2 begins, which means floor 1 is cleared.
        ClearWaves(() => LevelManager.Instance.MCurrentLevel == 2);
        TeamDown();

        Assert.Equal("VICTORY", Text("title1"));
        Assert.Equal("1", Text("level"));
        // Clearing one floor settles at 166 coins and 72 experience.
        Assert.Equal("166", Text("coinNum"));
        Assert.Equal("72", Text("exp"));
        Assert.Null(World.Find("normallevelinfo"));
        Assert.Empty(Drops().Except(new[] { "铁矿石 x10", "火药 x10", "引力药剂 x5" }));
        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        // The next floor and best floor are both saved as 2, and the coins as 5000 + 166.
        Assert.True(saved.lastNormalFloor == 2 && saved.bestNormalFloor == 2 && saved.coin == 5166);

        World.Run("click back");
        // The back button loads another scene, so the test waits for it.
        Host.Wait(8);
        Assert.NotNull(World.Find("EndlessPanel"));
    }

    [Fact]
    public void EndlessFloorsSetCoinsExperienceDropsAndBestFloorByDifficulty()
    {
        // 499 floors cleared: every drop's rate passes 100 %; material 1 counts 5. A device that
        // writes decimals with a comma reads the data's rates and amounts all the same.
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma. The culture is restored in finally so later tests
        // are unaffected.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try { Battle(Endless, 500); TeamDown(); }
        finally { CultureInfo.CurrentCulture = culture; }
        Assert.Equal("499", Text("level"));
        // 499 floors cleared are shown, and their coin total is 400160.
        Assert.Equal("400160", Text("coinNum"));
        Assert.Equal(new[] { "生命药水 x5", "铁矿石 x259", "火药 x259", "引力药剂 x154" }, Drops());
        // VIP doubles what is saved, as the label says.
        int iron = Material(7);
        Reopen(Difficulty_Type_Enum.E_Normal, 500, true);
        Assert.Equal("铁矿石 x259\n(vip x 2)", Drops()[1]);
        // With VIP, each shown amount is saved twice: 259 iron becomes 518.
        Assert.Equal(iron + 2 * 259, Material(7));

        // 10 floors cleared: no material 1; Hard x1.5 and Hell x3 of coins and experience.
        string[] expected = { "353 109", "530 164", "1060 329" };
        // Reopens run from Hell (2) down to Normal (0) on level 11, with one expected pair per
        // difficulty.
        for (int d = 2; d >= 0; d--)
        {
            Reopen((Difficulty_Type_Enum)d, 11);
            Assert.Equal(expected[d], Text("coinNum") + " " + Text("exp"));
            Assert.DoesNotContain(Drops(), s => s.StartsWith("生命药水"));
        }
        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        // Normal's best floor keeps 500 from the earlier run, even though its last floor is now
        // 11.
        Assert.True(saved.lastNormalFloor == 11 && saved.bestNormalFloor == 500);
        Assert.True(saved.lastHardFloor == 11 && saved.bestHardFloor == 11 && saved.lastNightmareFloor == 11);
    }

    [Fact]
    public void StageLostShowsDefeatAndAdviceAndSetsTheTutorialBack()
    {
        // A tutorial loss at guidestep 10 sets the step back to 4 and grants nothing.
        Battle(Stage, 1, info => info.guidestep = 10);
        TeamDown();

        Assert.Equal("DEFEAT", Text("title1"));
        Assert.NotNull(World.Find("recommentinfo"));
        Assert.Null(World.Find("iteminfo"));
        Assert.Empty(Drops());
        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        Assert.True(saved.guidestep == 4 && saved.coin == 5000 && Material(9) == 20);

        World.Run("click back");
        Host.Wait(8);
        // After the loss, back leads to the map panel.
        Assert.NotNull(World.Find("MapPanel"));
    }

    [Fact]
    public void OfferIsOneOfTheEligibleAndGrantsNothingUnpaid()
    {
        Battle(Stage, 1);
        TeamDown();
        // The six kinds of offer pop-up that a result can open.
        string[] all = { "Coin", "Diamond", "Weapon", "Gift", "VIP", "UnlockRole" };
        var seen = new System.Collections.Generic.HashSet<string>();
        UnityEngine.Random.InitState(7);
        for (int i = 0; i < 40; i++)
        {
            // Any open offer is recorded and destroyed before the next reopen, so only the new
            // roll's pop-up is found.
            foreach (string p in all) if (World.Find(p + "PopUpPanel") != null) { seen.Add(p); UnityEngine.Object.Destroy(World.Find(p + "PopUpPanel")); }
            Reopen(Difficulty_Type_Enum.E_Normal, 1);
        }
        Assert.Equal(all.OrderBy(s => s), seen.OrderBy(s => s));

        // With gift, VIP, the four gift guns and both roles owned, only coins and diamonds remain.
        UIManager.playerInfo.gift = true;
        // Gift guns 8, 16, 24 and 32 and roles 1 and 4 are owned, which takes those offers out of
        // the draw.
        foreach (int id in new[] { 8, 16, 24, 32 }) LocalDataService.InsertDyGun(new DyGun { stgun_id = id });
        foreach (int id in new[] { 1, 4 }) { DyRole r = Role(id); r.unlock = true; LocalDataService.UpdateDyRole(r); }
        for (int i = 0; i < 10; i++)
        {
            foreach (string p in all) if (World.Find(p + "PopUpPanel") != null) UnityEngine.Object.Destroy(World.Find(p + "PopUpPanel"));
            Reopen(Difficulty_Type_Enum.E_Normal, 1, true);
            // Exactly one pop-up opens, and it is Coin or Diamond.
            Assert.Single(all.Where(p => World.Find(p + "PopUpPanel") != null), p => p == "Coin" || p == "Diamond");
            PlayerInfo before = LocalDataService.GetPlayerInfo();
            World.Run("click Btn_Buy");
            PlayerInfo after = LocalDataService.GetPlayerInfo();
            // Without a paid answer from billing, buying changes neither coins nor diamonds.
            Assert.True(before.coin == after.coin && before.diamond == after.diamond);
        }
    }

    [Fact]
    public void RestartCostsNineStaminaAndTheButtonsOpenTheirScreens()
    {
        // Restart costs 9 stamina, so 8 is refused with a message.
        Battle(Stage, 1, info => info.sp = 8);
        TeamDown();
        World.Run("click restart");
        Assert.Equal("体力不足!", Text("messagelb"));
        UIManager.playerInfo.sp = 9;
        World.Run("click restart");
        // 9 - 9 leaves 0 stamina, and the battle scene loads again.
        Assert.Equal(0, LocalDataService.GetPlayerInfo().sp);
        Host.Wait(8);
        Assert.Equal("Shooting2D", Application.loadedLevelName);

        foreach (string[] b in new[] { new[] { "character", "CharacterPanel" }, new[] { "weapon", "WeaponPanel" } })
        {
            Battle(Stage, 1);
            TeamDown();
            World.Run("click " + b[0]);
            Host.Wait(8);
            Assert.NotNull(World.Find(b[1]));
        }
    }

    [Fact]
    public void TutorialStep10AfterTheFirstWinReturnsToTheMenu()
    {
        // At guidestep 9, winning stage 1 shows step10.
        Battle(Stage, 1, info => info.guidestep = 9);
        Win();
        Assert.NotNull(World.Find("step10"));
        World.Run("click step10event");
        Host.Wait(8);
        Assert.Equal("UI", Application.loadedLevelName);
        World.Run("click step11event");
        Host.Frame();
        // Step 11 returns to the main menu without opening the map.
        Assert.Null(World.Find("MapPanel"));
        Assert.NotNull(World.Find("MainMenuPanel"));
    }
}
