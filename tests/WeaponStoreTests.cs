/*
 * Drives the weapon and store screens through clicks and simulated time, then checks both visible
 * widgets and saved LocalDataService records. Each test begins with Menu, which rebuilds the world
 * with a fresh save and guidestep 31 unless setup changes it. Give and SetGun write records before
 * the screen opens, so the screen draws from them; Num and Level read them back after each action.
 * Billing purchases run inside a try/finally that turns the paid flag on and always back off, so
 * later tests start unpaid.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The weapon screen (tiles, stats, compose, upgrade, equip, tutorial) and the store.</summary>
public class WeaponStoreTests
{
    static string Text(string n) { return World.Find(n).GetComponent<UILabel>().text; }
    static bool Live(string n) { return World.Find(n) != null; }
    static GameObject Tile(int i) { return World.Find("gunsGrid").transform.GetChild(i).gameObject; }
    /// <summary>
    /// A mark's own activeSelf is read, so a hidden mark gives false; a missing child makes
    /// transform.Find return null and the access throws.
    /// </summary>
    static bool TileHas(int i, string mark) { return Tile(i).transform.Find(mark).gameObject.activeSelf; }
    /// <summary>
    /// Num and Level dereference the record, so they need it to exist; absence is checked with the
    /// getter directly.
    /// </summary>
    static int Num(int material) { return LocalDataService.GetDyMaterialByStId(material).num; }
    static int Level(int gun) { return LocalDataService.GetDyGunByStId(gun).level; }

    static void Menu(Action<PlayerInfo> setup)
    {
        // Guidestep is set before setup runs, so a test can override it, as the tutorial test does
        // with 15 and 25.
        World.StartMenu(i => { i.guidestep = 31; setup(i); });
    }

    static void Give(int material, int num)
    {
        LocalDataService.UpdateDyMaterial(new DyMaterial { st_id = material, num = num });
    }

    static void SetGun(int gun, int level)
    {
        DyGun g = LocalDataService.GetDyGunByStId(gun);
        // Inserts the gun when the save has none, otherwise changes only its level.
        if (g == null) LocalDataService.InsertDyGun(new DyGun { stgun_id = gun, level = level });
        else { g.level = level; LocalDataService.UpdateDyGun(g); }
    }

    static void OpenWeapon()
    {
        World.Run("click Btn_Weapon");
        // Advances simulated time 0.6 seconds so the panel's timed setup has run before anything
        // is read.
        Host.Wait(0.6f);
    }

    [Fact]
    public void WeaponButtonShowsTheHerosGunsAndSwitchingHeroRedrawsThem()
    {
        Menu(i => { });
        // Ten of material 7 makes the first material line read "10/10" with the count in green
        // markup.
        Give(7, 10);
        OpenWeapon();
        Assert.Equal(8, World.Find("gunsGrid").transform.childCount);
        Assert.Equal("圣光手枪", Tile(0).transform.Find("name").GetComponent<UILabel>().text);
        Assert.Equal(new Color(59 / 255f, 208 / 255f, 0), Tile(0).transform.Find("color1").GetComponent<UISprite>().color);
        Assert.Equal(new Color(1, 121 / 255f, 0), Tile(7).transform.Find("color4").GetComponent<UISprite>().color);
        Assert.True(TileHas(0, "select") && TileHas(0, "equiped") && TileHas(0, "reminder") && !TileHas(1, "reminder"));
        Assert.True(Live("char2reminder") && Live("char1lock") && !Live("char2lock"));
        Assert.Equal(150, World.Find("selectCharacterBg").transform.localPosition.y);
        Assert.Equal("圣光手枪", Text("name"));
        Assert.Equal("500", Text("upgradePrice"));
        Assert.Equal("material7", World.Find("material1Icon").GetComponent<UISprite>().spriteName);
        Assert.Equal("[32FF16FF]10[-]/10", Text("material1Num"));
        Assert.NotNull(World.Find("Weapon9(Clone)").GetComponent<TweenRotation>());
        Assert.True(World.Find("upgrade").GetComponent<TweenScale>().enabled && !Live("equip"));

        // Selecting the second tile moves the select mark and swaps upgrade for compose, since
        // that gun is not owned yet.
        UICamera.Click(Tile(1));
        Host.Wait(0.6f);
        Assert.Equal("圣光冲锋枪", Text("name"));
        Assert.Equal("1000", Text("composePrice"));
        Assert.True(Live("compose") && !Live("upgrade") && !TileHas(0, "select") && TileHas(1, "select"));
        Assert.NotNull(World.Find("Weapon10(Clone)"));

        // One right click scrolls the grid to x -440 with clip offset (885, -305).
        World.Run("click right");
        Assert.Equal(-440, World.Find("gunsParentPos").transform.localPosition.x);
        Assert.Equal(new Vector2(885, -305), World.Find("gunsParentPos").GetComponent<UIPanel>().clipOffset);

        // Switching hero redraws the tiles for that hero and resets the scroll to x 0.
        World.Run("click char3");
        Host.Wait(0.6f);
        Assert.Equal("暗影手枪", Text("name"));
        Assert.True(TileHas(0, "equiped") && !TileHas(1, "equiped"));
        Assert.Equal(0, World.Find("gunsParentPos").transform.localPosition.x);
    }

    [Fact]
    public void ComposeSpendsMaterialsAndCoinsOrOffersTheStore()
    {
        // 900 coins is below the 1000 compose price, so compose opens the coin popup and creates
        // no gun 10.
        Menu(i => i.coin = 900);
        Give(8, 20);
        Give(9, 10);
        OpenWeapon();
        UICamera.Click(Tile(1));
        World.Run("click compose");
        Assert.True(Live("CoinPopUpPanel"));
        Assert.Null(LocalDataService.GetDyGunByStId(10));
        World.Run("click exit");

        // With 5000 coins, compose uses up all 20 of material 8 and 10 of material 9 and takes
        // 1000 coins, leaving 4000 and gun 10 at level 0.
        UIManager.playerInfo.coin = 5000;
        World.Run("click compose");
        Assert.Equal(0, Num(8) + Num(9));
        Assert.Equal(4000, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(0, Level(10));
        Assert.True(Live("UIUpgradeEffect") && Live("mask"));
        // After 1.2 seconds the effect and its mask are gone and the tile offers upgrade and
        // equip.
        Host.Wait(1.2f);
        Assert.True(Live("upgrade") && Live("equip") && !Live("compose") && !Live("mask"));

        UICamera.Click(Tile(2));
        World.Run("click compose");
        // Composing the third gun without its materials opens the material popup instead.
        Assert.True(Live("MaterialPopUpPanel"));
        Assert.Null(LocalDataService.GetDyGunByStId(11));
        AndroidActivity.SetPaidForTest(true);
        try { World.Run("click Btn_Buy"); }
        finally { AndroidActivity.SetPaidForTest(false); }
        // The paid purchase leaves 50 of material 2, 14000 coins and 200 diamonds.
        Assert.Equal(new[] { 50, 14000, 200 }, new[] { Num(2), LocalDataService.GetPlayerInfo().coin, LocalDataService.GetPlayerInfo().diamond });
        Assert.False(Live("MaterialPopUpPanel"));

        UICamera.Click(Tile(1));
        // Equipping stores gun 10 on role 2, and the main menu then shows weapon2 on Hanano.
        World.Run("click equip");
        Assert.Equal(10, LocalDataService.GetDyRoleByStId(2).gun_id);
        Assert.True(World.Find("WeaponPanel").transform.Find("equiped").gameObject.activeSelf && TileHas(1, "equiped") && !TileHas(0, "equiped"));
        World.Run("click back");
        Assert.True(World.Find("Hanano").transform.Find("weapon2").gameObject.activeSelf);
    }

    [Fact]
    public void UpgradeFollowsRateDiamondGuaranteeAndVip()
    {
        Menu(i => { i.coin = 100000; i.diamond = 100; });
        SetGun(9, 3);
        Give(5, 100);
        Give(7, 1000);
        OpenWeapon();
        // At level 3 the guaranteed rate costs 80 diamonds; with that option on, the rate reads
        // 100%.
        Assert.Equal("80", Text("rate100Price"));
        Assert.True(Live("confirmBg"));
        Assert.Equal("当前成功率:100%", Text("rate"));
        World.Run("click upgrade");
        Host.Wait(1.2f);
        Assert.Equal(4, Level(9));
        PlayerInfo saved = LocalDataService.GetPlayerInfo();
        // The upgrade to level 4 spends 80 diamonds (100 to 20), 2000 coins, 5 of material 5 and
        // 40 of material 7.
        Assert.Equal(new[] { 20, 98000, 95, 960 }, new[] { saved.diamond, saved.coin, Num(5), Num(7) });
        Assert.Equal("当前成功率:80%", Text("rate"));

        int seed = 0;
        // Finds the first seed whose first Range(1, 101) roll exceeds 80, then reseeds with it so
        // the next upgrade roll misses the 80% rate.
        do { UnityEngine.Random.InitState(++seed); } while (UnityEngine.Random.Range(1, 101) <= 80);
        UnityEngine.Random.InitState(seed);
        World.Run("click upgrade");
        Assert.Equal(4, Level(9));
        // A failed upgrade still charges: 2500 coins (98000 to 95500) and 10 of material 5 (95 to
        // 85).
        Assert.Equal(95500, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(85, Num(5));
        Assert.Equal("[32FF16FF]85[-]/10", Text("material1Num"));

        // With only 20 diamonds, the guaranteed upgrade opens the diamond popup and charges
        // nothing; the second click switches the option back off.
        World.Run("click costDiamond");
        World.Run("click upgrade");
        Assert.True(Live("DiamondPopUpPanel"));
        Assert.Equal(4, Level(9));
        Assert.Equal(20, LocalDataService.GetPlayerInfo().diamond);
        World.Run("click costDiamond");

        // VIP is set only on the in-memory player, and the upgrade then reaches level 5 without a
        // reseeded roll.
        UIManager.playerInfo.vip = true;
        Assert.Equal(4, Level(9));
        World.Run("click upgrade");
        Host.Wait(1.2f);
        Assert.Equal(5, Level(9));
        Assert.Equal("强化等级:+5", Text("level"));

        // Hero 1 is locked, so upgrading opens the unlock popup and gun 25 stays at level 0.
        World.Run("click char1");
        Host.Wait(0.6f);
        World.Run("click upgrade");
        Assert.True(Live("UnlockRolePopUpPanel") && !Live("weaponBox"));
        Assert.Equal(0, Level(25));
    }

    [Fact]
    public void TutorialStepsSixteenAndTwentySixRunTheirGuides()
    {
        // Guide steps 16 to 18 open the weapon screen, upgrade gun 9 to level 1 and return to the
        // main menu.
        Menu(i => { i.guidestep = 15; i.coin = 5000; });
        Give(7, 10);
        World.Run("click step16event");
        Host.Wait(0.6f);
        World.Run("click step17event");
        Host.Wait(1.2f);
        Assert.Equal(1, Level(9));
        World.Run("click step18event");
        Assert.False(Live("WeaponPanel"));
        Assert.True(Live("MainMenuPanel"));

        // Menu rebuilds the world, so the second guide run starts from a clean save at step 25.
        Menu(i => { i.guidestep = 25; i.coin = 5000; });
        Give(8, 20);
        Give(9, 10);
        World.Run("click step26event");
        Host.Wait(0.6f);
        World.Run("click step27event");
        Host.Wait(0.3f);
        Assert.Equal("圣光冲锋枪", Text("name"));
        World.Run("click step28event");
        Assert.Equal(0, Level(10));
        World.Run("click step29event");
        Assert.Equal(10, LocalDataService.GetDyRoleByStId(2).gun_id);
        // Step 29 both equips gun 10 on role 2 and saves the guide step.
        Assert.Equal(29, LocalDataService.GetPlayerInfo().guidestep);
    }

    [Fact]
    public void StoreSellsMaterialsAndHeadsForDiamondsAndSlidesItsPages()
    {
        // Buying material 1 costs 100 of the 120 diamonds and uses the one allowed purchase, so
        // its counter goes from "1/1" to "0/1" and the button is disabled.
        Menu(i => i.diamond = 120);
        World.Run("click store");
        Transform grid = World.Find("materialGrid").transform;
        Assert.Equal("1/1", grid.Find("material1/lefttime").GetComponent<UILabel>().text);
        UICamera.Click(grid.Find("material1").gameObject);
        Host.Frame();
        Assert.Equal(1, Num(1));
        Assert.Equal(20, LocalDataService.GetPlayerInfo().diamond);
        Assert.Equal(0, LocalDataService.GetDyPurchaseById(1).count);
        Assert.Equal("0/1", grid.Find("material1/lefttime").GetComponent<UILabel>().text);
        Assert.True(Live("material1sellout") && Live("hotsell1sellout") && Live("UIPurchaseEffect"));
        Assert.False(grid.Find("material1").GetComponent<UIButton>().isEnabled);

        // With 20 diamonds left, material 2 opens the diamond popup, and an unpaid Btn_Buy changes
        // nothing.
        World.Run("click material2");
        Assert.True(Live("DiamondPopUpPanel"));
        World.Run("click Btn_Buy");
        Assert.Equal(0, Num(2));
        Assert.Equal(20, LocalDataService.GetPlayerInfo().diamond);

        // After one second the page slide has ended at x -950 with clip offset (300, 0), and its
        // mask is removed.
        World.Run("click pageright");
        Host.Wait(1);
        Assert.Equal(-950, World.Find("material").transform.localPosition.x);
        Assert.Equal(new Vector2(300, 0), World.Find("material").GetComponent<UIPanel>().clipOffset);
        Assert.False(Live("mask"));

        World.Run("click tab3");
        Assert.Equal(-650, World.Find("head").transform.localPosition.x);
        Assert.Equal(new Vector3(-276, 340, 0), World.Find("selectbg").transform.localPosition);
        // Head 2 is affordable with 50 diamonds; buying it appends 6 to the comma-separated
        // availableHeads.
        UIManager.playerInfo.diamond = 50;
        World.Run("click head2");
        Assert.EndsWith(",6", LocalDataService.GetPlayerInfo().availableHeads);
        Assert.True(Live("head2owned") && !Live("head2price"));
        // Switching sub-panels moves the head panel from -650 to -1550 while its clip offset goes
        // from 0 to 900, so the shift and the offset change by the same 900.
        World.Find("StorePanel").GetComponent<StoreUIManager>().ChangeSubPanel("1");
        Assert.Equal(new Vector2(900, 0), World.Find("head").GetComponent<UIPanel>().clipOffset);
        Assert.Equal(-1550, World.Find("head").transform.localPosition.x);
    }

    [Fact]
    public void MoneyIsBoughtWithDiamondsOrThroughBillingOnlyWhenPaid()
    {
        Menu(i => i.diamond = 100);
        World.Run("click store");
        World.Run("click tab2");
        // The fifth money pack trades 20 diamonds (100 to 80) for coins, bringing the total to
        // 15000.
        World.Run("click money5");
        Assert.Equal(15000, LocalDataService.GetPlayerInfo().coin);
        Assert.Equal(80, LocalDataService.GetPlayerInfo().diamond);
        // The first pack goes through billing, so it adds nothing while unpaid; once paid it adds
        // 100 diamonds and the label shows 180.
        World.Run("click money1");
        Assert.Equal(80, LocalDataService.GetPlayerInfo().diamond);
        AndroidActivity.SetPaidForTest(true);
        try { World.Run("click money1"); }
        finally { AndroidActivity.SetPaidForTest(false); }
        Assert.Equal(180, LocalDataService.GetPlayerInfo().diamond);
        Assert.Equal("180", Text("diamond"));
    }
}
