/*
 * Drives the character panel of a started menu with scripted clicks and waits, then checks labels,
 * scene objects, saved roles and Host.Errors. Open starts the menu with the guide past its steps
 * and lets a caller change the PlayerInfo before the menu is built. It then clicks the character
 * button and waits 1.5 s for the panel and its 3D preview. The tests cover the stat preview and
 * role switching, free experience that accrues over time, the compose branches of one equipment
 * piece, the guide's steps, and Tools' level, property and fight-point rules called directly.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CharacterTests
{
    static void Open(Action<PlayerInfo> setup = null)
    {
        World.StartMenu(i => { i.guidestep = 100; if (setup != null) setup(i); });
        World.Run("click Btn_Character");
        Host.Wait(1.5f);
    }

    static string Text(string name) { return World.Find(name).GetComponent<UILabel>().text; }
    static DyRole Role(int id) { return LocalDataService.GetDyRoleByStId(id); }
    static bool Shown(string name) { return World.Find(name) != null; }

    [Fact]
    public void ShowsHeroesPreviewsAndLockedOffer()
    {
        Open();
        // The panel opens on role 2, whose preview model is named Hanano; its eight stat labels
        // are read in this order and compared as one array.
        Assert.Equal(new[] { "花野", "354", "30", "80%", "10", "5%", "500", "5%" },
            new[] { "name", "fightpoint", "atk", "hit", "def", "cri", "hp", "evd" }.Select(Text).ToArray());
        Transform skill1 = World.Find("skill1").transform.GetChild(0);
        Assert.Equal("Hanano", skill1.name);
        Assert.True(skill1.Find("weapon1").gameObject.activeSelf);
        Assert.False(skill1.Find("trail").gameObject.activeSelf);
        Assert.Equal("SkillLoop1", skill1.GetComponent<Animator>().state);
        // The lock icons follow the saved unlock flags: roles 1 and 4 are locked, and roles 2 and
        // 3 are not.
        Assert.True(Shown("char1lock") && !Shown("char2lock") && !Shown("char3lock") && Shown("char4lock"));

        World.Run("click char3");
        Host.Wait(1);
        Assert.Equal("莉莉丝", Text("name"));
        Assert.Equal("Lilith", World.Find("characterGrid").transform.GetChild(0).name);
        Assert.Equal("Lilith", World.Find("skill2").transform.GetChild(0).name);
        Assert.Equal(UIManager.effectRoot.transform, World.Find("LilithSkillEffect1(Clone)").transform.parent);
        Assert.Equal(UIManager.effectRoot.transform, World.Find("LilithSkillEffect2(Clone)").transform.parent);
        Assert.Equal("Lilith", World.Find("LilithSkillEffect3(Clone)").transform.parent.name);
        World.Run("click char4");
        Host.Wait(1);
        Assert.NotNull(World.Find("NanaSkillEffect1(Clone)"));
        Assert.Equal(40, UIManager.effectRoot.transform.Cast<Transform>().Count(t => t.name == "arrow(Clone)"));

        World.Run("click char1");
        Host.Wait(1);
        Assert.True(Shown("unlock") && !Shown("equipbottom"));
        Assert.NotNull(World.Find("KellySkillEffect1(Clone)"));
        Assert.NotNull(World.Find("KellySkillEffect4(Clone)"));
        World.Run("click unlock");
        World.Run("click Btn_Buy");
        // Buying from here leaves role 1 locked; MapTests unlocks it only while
        // AndroidActivity.SetPaidForTest(true) is on.
        Assert.False(Role(1).unlock);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void FreeExpAccumulatesAndLevelsUp()
    {
        Open(i =>
        {
            DyRole r = Role(2);
            // Ten minutes since the last gain, at one exp a minute, give the 10 shown below; sixty
            // more seconds add the eleventh.
            r.lastGainExpTime = DateTime.Now.AddMinutes(-10).ToString();
            LocalDataService.UpdateDyRole(r);
        });
        Assert.Equal("10/50", Text("saveexp"));
        Host.Wait(60);
        Assert.Equal("11/50", Text("saveexp"));

        DyRole role = Role(2);
        role.exp = 95;
        LocalDataService.UpdateDyRole(role);
        Host.Wait(1);
        // Free claims the stored 11 exp: 95 + 11 = 106 passes level 1's 100, which leaves level 2
        // with 6, and the store restarts with a cap of 75.
        World.Run("click free");
        Assert.Equal(2, Role(2).level);
        Assert.Equal(6, Role(2).exp);
        Assert.Equal("2", Text("lv"));
        Assert.Equal("0/75", Text("saveexp"));
        Assert.Equal("50", Text("unfreePrice"));

        // The weapon panel and back: the count goes on.
        World.Run("click slot1");
        World.Run("click back");
        Host.Wait(61);
        Assert.Equal("1/75", Text("saveexp"));
        Assert.Empty(Host.Errors);
    }

    // Hanano's gloves at tier 4, 5 stars: the next step "5-1" needs material 1 and 2500 coins
    // at 60%, or 50 diamonds for a sure success.
    static void Gloves(int material1, Action<PlayerInfo> setup)
    {
        Open(i =>
        {
            DyRole r = Role(2);
            r.equip1 = "4-5";
            // CalcRoleProperty runs before the save, so the stored stats and fightpoint already
            // include the 4-5 gloves.
            LocalDataService.UpdateDyRole(Tools.CalcRoleProperty(r));
            LocalDataService.UpdateDyMaterial(new DyMaterial { st_id = 1, num = material1 });
            setup(i);
        });
        // slot1 opens the weapon panel, so slot2 opens the first equipment piece, equip1.
        World.Run("click slot2");
        Host.Wait(1);
    }

    [Fact]
    public void ComposeBranches()
    {
        // With 100 diamonds the 50-diamond route applies, so the rate reads 100%; the click then
        // takes 2500 of the 10000 coins, 50 of the 100 diamonds and the one material.
        Gloves(1, i => { i.coin = 10000; i.diamond = 100; });
        Assert.Equal("equipment4", World.Find("icon2").GetComponent<UISprite>().spriteName);
        Assert.Equal(5, World.Find("stars2").transform.childCount);
        Assert.Equal("当前成功率:100%", Text("rate"));
        int fightpoint = Role(2).fightpoint;
        World.Run("click compose");
        Assert.Equal("5-1", Role(2).equip1);
        Assert.True(Role(2).fightpoint > fightpoint);
        Assert.Equal(new[] { 7500, 50, 0 }, new[] { UIManager.playerInfo.coin, UIManager.playerInfo.diamond, LocalDataService.GetDyMaterialByStId(1).num });
        Assert.True(Shown("UIUpgradeEffect"));
        // The next step "5-2" is at 55% and its 100 diamonds are more than the 50 left.
        Assert.Equal("当前成功率:55%", Text("rate"));
        Assert.False(Shown("confirmBg"));

        Gloves(1, i => { i.coin = 10000; i.vip = true; i.diamond = 0; });
        World.Run("click compose");
        Assert.Equal("5-1", Role(2).equip1);

        Gloves(1, i => { i.coin = 10000; i.diamond = 0; });
        // Finds the first seed whose first Range(1, 101) draw, a value from 1 to 100, is above 60,
        // then reseeds, so the compose roll that follows misses the 60% rate.
        int seed = 0;
        while (true) { UnityEngine.Random.InitState(seed); if (UnityEngine.Random.Range(1, 101) > 60) break; seed++; }
        UnityEngine.Random.InitState(seed);
        World.Run("click compose");
        // A failure keeps 4-5 but still spends the 2500 coins and the material.
        Assert.Equal("4-5", Role(2).equip1);
        Assert.Equal(new[] { 7500, 0 }, new[] { UIManager.playerInfo.coin, LocalDataService.GetDyMaterialByStId(1).num });
        Assert.True(Shown("Effect_UpgradeFailed(Clone)"));
        Assert.False(Shown("reminder2"));

        Gloves(0, i => { i.coin = 10000; i.diamond = 0; });
        World.Run("click compose");
        Assert.True(Shown("MaterialPopUpPanel"));

        Gloves(1, i => { i.coin = 0; i.diamond = 0; });
        World.Run("click compose");
        Assert.True(Shown("CoinPopUpPanel"));
        Assert.Equal("4-5", Role(2).equip1);
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void GuideComposesFirstPieceThenWeaponPanelAndBack()
    {
        // guidestep 11 makes step 12 the next guide event; steps 12 to 15 open the panel, show the
        // equipment, compose it to 1-1 and return to the menu.
        World.StartMenu(i => i.guidestep = 11);
        World.Run("click step12event");
        Host.Wait(1.5f);
        World.Run("click step13event");
        Assert.True(Shown("Equip1"));
        World.Run("click step14event");
        Assert.Equal("1-1", Role(2).equip1);
        World.Run("click step15event");
        Host.Frame();
        Assert.True(Shown("MainMenuPanel") && !Shown("CharacterPanel"));

        Open();
        World.Run("click slot1");
        Assert.True(Shown("WeaponPanel") && !Shown("CharacterPanel"));
        World.Run("click back");
        Host.Wait(1);
        Assert.True(Shown("CharacterPanel") && Shown("3DUI"));
        World.Run("click back");
        Host.Frame();
        Assert.True(Shown("MainMenuPanel"));
        Assert.Empty(Host.Errors);
    }

    [Fact]
    public void ToolsRules()
    {
        World.Start();
        // The exp needed to leave a level is 50 × (level + 1): 100 at level 1, 150 at level 2,
        // 4950 at level 98.
        Assert.Equal(new[] { 100, 150, 4950 }, new[] { 1, 2, 98 }.Select(Tools.CalcRoleLevelUpExp).ToArray());
        Assert.Equal(139, Tools.CalcFightPoint(20, 1.3f, 0, 0, 0.04f, 0.75f, 0, 1, 0));
        Assert.Equal(10, Tools.CalcFightPoint(5, 1, 0, 0, 0, 0, 0, 0, 0));

        DyRole role = Role(2);
        // LevelUp starts from the exp and level passed in, not from the role's own: 0 + 99 stays
        // below 100, so it returns false.
        Assert.False(Tools.LevelUp(0, 99, 1, role));
        Assert.Equal(new[] { 1, 99 }, new[] { role.level, role.exp });
        // 0 + 1000 pays 100 + 150 + 200 + 250 + 300 exactly, so the role reaches level 6 with 0
        // left over and its stats are recomputed.
        Assert.True(Tools.LevelUp(0, 1000, 1, role));
        Assert.Equal(new[] { 6, 0, 1000, 55, 35 }, new[] { role.level, role.exp, role.hp, role.atk, role.def });
        Tools.LevelUp(0, 1000000, 90, role);
        Assert.Equal(99, role.level);

        role.level = 1;
        role.equip1 = "1-1"; role.equip2 = "21-2"; role.equip3 = "41-1"; role.equip4 = "61-2";
        DyGun gun = LocalDataService.GetDyGunByStId(9);
        gun.level = 4;
        LocalDataService.UpdateDyGun(gun);
        Tools.CalcRoleProperty(role);
        // Gun 9 at level 4: atk 20 + 2*4^1.5 = 36, hit 0.79, cri 0.06.
        Assert.Equal(new[] { 51, 16, 550, 6, 7, 84 }, new[] { role.atk, role.def, role.hp, role.evd, role.cri, role.hit });
        // The stored fightpoint is CalcFightPoint over the derived stats, with cri 7 and hit 84
        // passed as 0.07 and 0.84.
        Assert.Equal(Tools.CalcFightPoint(51, 1.9f, 16, 550, 0.07f, 0.84f, 6, 1, 4), role.fightpoint);
        Assert.Equal("01:15", Tools.FormatSecondsToTimeString(75));
    }
}

