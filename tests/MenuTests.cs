/*
 * Tests for the menu scene, driven only through the World and Host test hosts: each test starts
 * the scene or the main menu with player data adjusted in a setup callback, clicks named objects,
 * then checks on-screen labels, sprites and colliders and the player data saved by
 * LocalDataService. The helpers read one widget each. On checks a main-menu button's collider, so
 * it tells whether a modal or a guide has made that button unclickable. Purchase tests switch
 * AndroidActivity's paid flag and reset it in a finally block.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>The UI scene's frame: login, top bar, main menu, tutorial, pop-ups, settings, heads, message box, effects.</summary>
public class MenuTests
{
    /// <summary>
    /// Reads a UILabel's current text. It throws if no object with that name is live, so call it
    /// only after checking with Live where the object may be gone.
    /// </summary>
    static string Text(string name) { return World.Find(name).GetComponent<UILabel>().text; }
    /// <summary>
    /// Reads a UISprite's sprite name. Tests use it to see which frame sprite marks the selected
    /// head or role.
    /// </summary>
    static string Sprite(string name) { return World.Find(name).GetComponent<UISprite>().spriteName; }
    /// <summary>
    /// True while an object with this name exists. Most checks that a panel opened or closed rest
    /// on this.
    /// </summary>
    static bool Live(string name) { return World.Find(name) != null; }
    /// <summary>
    /// A main-menu button counts as usable when its collider is enabled. Modals and tutorial guides
    /// switch the collider off and closing them switches it back on.
    /// </summary>
    static bool On(string button) { return World.Find("MainMenuPanel").transform.Find(button).GetComponent<Collider>().enabled; }
    /// <summary>
    /// Reads the player data as saved, not the in-memory copy, so asserts on it prove that the
    /// change was persisted.
    /// </summary>
    static PlayerInfo Saved() { return LocalDataService.GetPlayerInfo(); }

    /// <summary>The menu's call reached the screen: its panel is open.</summary>
    static void Reached(string panel, string open)
    {
        // The failure message names both the panel and the menu method that should have opened it.
        Assert.True(Live(panel), panel + " by " + open);
    }

    [Fact]
    public void FirstStartPicksAHeadAndANameThenOpensTheMenu()
    {
        // A fresh start has no saved player, so the login panel opens with head 1 selected.
        World.Start("UI");
        Assert.True(Live("LoginPanel"));
        Assert.Equal("六边形白框", Sprite("head1frame"));
        // Selecting head 3 moves the selected-frame sprite to head 3 and gives head 1 the
        // unselected sprite.
        World.Run("click head3");
        Assert.Equal("六边形白框", Sprite("head3frame"));
        Assert.Equal("六边形蓝光框", Sprite("head1frame"));
        string first = Text("name");
        // The random name can repeat, so this clicks up to three times until the label changes.
        for (int i = 0; i < 3 && Text("name") == first; i++) World.Run("click Btn_Random");
        Assert.NotEqual(first, Text("name"));

        // Writing the placeholder text into the name field counts as no name: confirming shows
        // that text in the message box and the login panel stays open.
        World.Find("name").GetComponent<UILabel>().text = "请输入战队名";
        World.Run("click Btn_Confirm");
        Assert.Equal("请输入战队名", Text("messagelb"));
        Assert.True(Live("LoginPanel"));
        // The message box has to be dismissed before the login buttons react again.
        World.Run("click OkBtn");

        World.Run("click Btn_Random");
        string name = Text("name");
        World.Run("click Btn_Confirm");
        // One frame lets the login panel be destroyed and the main menu be built.
        Host.Frame();
        Assert.False(Live("LoginPanel"));
        // A new player starts with the chosen head, the chosen name, 5000 coins and 60 stamina.
        Assert.Equal(3, Saved().head);
        Assert.Equal(name, Saved().teamname);
        Assert.Equal("5000", Text("coin"));
        Assert.Equal("60", Text("sp"));
        Assert.Equal(name, World.Find("MainMenuPanel").transform.Find("name").GetComponent<UILabel>().text);
    }

    [Fact]
    public void MainMenuShowsTheLeadAndOnlyAnUnlockedRoleBecomesLead()
    {
        // guidestep 1 keeps the tutorial guides from opening. Without it the menu starts at step1,
        // as the tutorial test shows.
        World.StartMenu(i => i.guidestep = 1);
        Assert.Equal("六边形白框", Sprite("char2bg"));
        // Slots 1 and 4 hold locked roles, and slots 2 and 3 hold unlocked ones.
        Assert.True(Live("char1lock") && Live("char4lock") && !Live("char2lock") && !Live("char3lock"));
        Assert.Equal("664", Text("fightpoint"));
        Assert.Equal("Tester", Text("name"));
        Assert.Equal("head1", Sprite("head"));
        Assert.NotNull(World.Find("Hanano").GetComponent<UIPlayerCtrl>());
        Assert.False(Live("unlock"));

        // Clicking the locked char1 shows Kelly and the unlock button, but the saved lead stays 2.
        // Only clicking the unlocked char3 saves 3 as the lead.
        World.Run("click char1");
        Assert.True(Live("Kelly") && Live("unlock"));
        Assert.Equal(2, Saved().character1id);
        World.Run("click char3");
        Assert.True(Live("Lilith") && !Live("unlock"));
        Assert.Equal(3, Saved().character1id);
    }

    [Fact]
    public void ChangingTheLeadEmptiesTheOtherOpenSlots()
    {
        // Slot 4 starts at -1 while slots 2 and 3 hold roles.
        World.StartMenu(i => { i.guidestep = 1; i.character2id = 3; i.character3id = 1; i.character4id = -1; });
        World.Run("click char3");
        PlayerInfo p = Saved();
        // A lead change clears slots 2 and 3 to 0 and leaves slot 4 at -1.
        Assert.Equal(new[] { 3, 0, 0, -1 }, new[] { p.character1id, p.character2id, p.character3id, p.character4id });
    }

    [Fact]
    public void RemindersLightOnlyWhenTheNextUpgradeIsAffordable()
    {
        // Equipment "null" -> 1-1 needs 10 of material 9 (the new player has 20) and 500 coins.
        World.StartMenu(i => i.guidestep = 1);
        // At 500 coins the character upgrade is affordable. At 499 it is one coin short and the
        // reminder goes out.
        Assert.True(Live("characterReminder"));
        Assert.False(Live("weaponReminder"));
        World.StartMenu(i => { i.guidestep = 1; i.coin = 499; });
        Assert.False(Live("characterReminder"));
        // Gun level 0 -> 0-1 needs 10 of material 7 and 500 coins.
        World.StartMenu(i => { i.guidestep = 1; LocalDataService.UpdateDyMaterial(new DyMaterial { st_id = 7, num = 10 }); });
        Assert.True(Live("weaponReminder"));
        World.StartMenu(i => { i.guidestep = 1; i.coin = 499; LocalDataService.UpdateDyMaterial(new DyMaterial { st_id = 7, num = 10 }); });
        Assert.False(Live("weaponReminder"));
    }

    [Fact]
    public void ThreeDButtonsAreHitThroughTheCameraRay()
    {
        World.StartMenu(i => i.guidestep = 1);
        // The PVP button only shows a message box. While the box is up, Btn_Map's collider is off,
        // so clicking it does nothing and raises no error.
        World.Run("click Btn_PVP");
        Assert.Equal("暂未开放，敬请期待！", Text("messagelb"));
        Assert.False(On("Btn_Map"));
        World.Run("click Btn_Map");
        Assert.True(Live("MainMenuPanel") && Host.Errors.Count == 0);
        // Dismissing the box turns the buttons back on. Endless then answers with its level-10
        // unlock message.
        World.Run("click OkBtn");
        Assert.True(On("Btn_Map") && On("Btn_Endless"));
        World.Run("click Btn_Endless");
        Assert.Equal("任意角色等级到达10级解锁!", Text("messagelb"));

        foreach (string[] b in new[] { new[] { "Btn_Map", "MapPanel", "OpenMapUI" }, new[] { "Btn_Character", "CharacterPanel", "OpenCharacterPanel" }, new[] { "Btn_Weapon", "WeaponPanel", "OpenWeaponPanel" } })
        {
            // Each button gets a fresh menu, so a panel left open by one button cannot hide
            // another.
            World.StartMenu(i => i.guidestep = 1);
            World.Run("click " + b[0]);
            Reached(b[1], b[2]);
            Assert.False(Live("MessageBox"));
        }
    }

    [Fact]
    public void TutorialStepsRunTheirGuidesThenOpenTheirScreens()
    {
        // No guidestep is set, so the tutorial runs from its first guide. The web service URL is
        // pointed at the one the event-rank tests use.
        World.StartMenu(i => WebService.url = EventRankTests.Url);
        // The guide appears after a delay, so the test waits one second.
        Host.Wait(1);
        Assert.True(Live("step1") && !Live("Btn_Endless"));
        Assert.False(On("Btn_Map"));
        // While a guide is shown the map button is disabled, and clicking it opens nothing.
        World.Run("click Btn_Map");
        Assert.False(Live("MapPanel"));
        // Step 1 makes role 3 the lead and moves the guide to step 2. Step 2 opens the map and
        // saves guidestep 3.
        World.Run("click step1event");
        Host.Frame();
        Assert.Equal("六边形白框", Sprite("char3bg"));
        Assert.Equal(3, Saved().character1id);
        Assert.True(Live("step2") && !Live("step1"));
        World.Run("click step2event");
        Reached("MapPanel", "OpenMapUI");
        Assert.Equal(3, Saved().guidestep);

        foreach (string[] s in new[] { new[] { "11", "CharacterPanel", "OpenCharacterPanel" }, new[] { "15", "WeaponPanel", "OpenWeaponPanel" },
            new[] { "18", "MapPanel", "OpenMapUI" }, new[] { "25", "WeaponPanel", "OpenWeaponPanel" }, new[] { "29", "EndlessPanel", "OpenEndlessUI" } })
        {
            int step = int.Parse(s[0]);
            World.StartMenu(i =>
            {
                // Each case starts at one saved step and expects the guide for the next step, step
                // + 1. For example, 11 shows step12, and its event opens the character panel.
                i.guidestep = step;
                WebService.url = EventRankTests.Url;
                DyRole nana = LocalDataService.GetDyRoleByStId(4);
                // Role 4 is unlocked in every case before the menu loads.
                nana.unlock = true;
                LocalDataService.UpdateDyRole(nana);
            });
            Host.Wait(1);
            Assert.True(Live("step" + (step + 1)) && !On("Btn_Map") && !On("Btn_PVP"), s[0]);
            World.Run("click step" + (step + 1) + "event");
            Reached(s[1], s[2]);
        }
    }

    [Fact]
    public void OffersOpenTheirPopUpsAndGrantNothingUnpaid()
    {
        foreach (string[] o in new[] { new[] { "Btn_Gift", "GiftPopUpPanel" }, new[] { "Btn_VIP", "VIPPopUpPanel" }, new[] { "unlock", "UnlockRolePopUpPanel" } })
        {
            World.StartMenu(i => i.guidestep = 1);
            // char1 is clicked first because the unlock button only appears while a locked role is
            // selected.
            World.Run("click char1");
            World.Run("click " + o[0]);
            Host.Frame();
            // Each pop-up opens with its buy label, a full-size price, a usable exit button, and
            // the main menu disabled behind it.
            Assert.Equal("购买", Text("btnlabel"));
            Assert.Equal(Vector3.one, World.Find("price").transform.localScale);
            Assert.True(World.Find("exit").GetComponent<UIButton>().isEnabled);
            Assert.Equal(1f, World.Find("exit").GetComponent<UISprite>().alpha);
            Assert.False(On("Btn_Map"));
            // Without a paid answer from billing, buying leaves the pop-up open.
            World.Run("click Btn_Buy");
            Assert.True(Live(o[1]));
            World.Run("click exit");
            // The pop-up is destroyed at the end of the frame, and the menu buttons come back on
            // after it closes.
            Host.Frame();
            Assert.False(Live(o[1]));
            Assert.True(On("Btn_Map"));
            PlayerInfo p = Saved();
            // No unpaid offer grants anything: no gift, no VIP, coins still 5000, role 1 still
            // locked.
            Assert.True(!p.gift && !p.vip && p.coin == 5000 && !LocalDataService.GetDyRoleByStId(1).unlock);
        }
    }

    [Fact]
    public void PurchasesGrantOnlyWhenTheBillingAnswersPaid()
    {
        bool ok = false, failed = false;
        // Without the paid flag the purchase only calls its failure callback.
        PurchaseManager.Purchase(3, () => ok = true, () => failed = true);
        Assert.True(!ok && failed);
        // The paid flag is global, so the finally block clears it even when an assert fails.
        AndroidActivity.SetPaidForTest(true);
        try
        {
            failed = false;
            PurchaseManager.Purchase(3, () => ok = true, () => failed = true);
            Assert.True(ok && !failed);

            World.StartMenu(i => i.guidestep = 1);
            World.Run("click Btn_Gift");
            World.Run("click Btn_Buy");
            Host.Frame();
            // The gift hides its button and pop-up. It adds 5000 coins, raises material 9 from 20
            // to 50, and adds gun 29.
            Assert.True(Saved().gift && !Live("Btn_Gift") && !Live("GiftPopUpPanel"));
            Assert.Equal("10000", Text("coin"));
            Assert.Equal(50, LocalDataService.GetDyMaterialByStId(9).num);
            Assert.NotNull(LocalDataService.GetDyGunByStId(29));
            // Unlocking from char4 unlocks roles 1 and 4, sets gun 17 to level 7, and makes role 4
            // the lead. Its lock icon goes away and the menu comes back on.
            World.Run("click char4");
            World.Run("click unlock");
            World.Run("click Btn_Buy");
            Assert.True(LocalDataService.GetDyRoleByStId(1).unlock && LocalDataService.GetDyRoleByStId(4).unlock);
            Assert.Equal(7, LocalDataService.GetDyGunByStId(17).level);
            Assert.Equal(4, Saved().character1id);
            Assert.True(On("Btn_Map") && !Live("char4lock"));
        }
        finally
        {
            AndroidActivity.SetPaidForTest(false);
        }
        Assert.Contains("Purchase(1)", AndroidActivity.Calls);
    }

    [Fact]
    public void SettingsSwitchSaveAndApplyMusicAndSound()
    {
        World.StartMenu(i => i.guidestep = 1);
        World.Run("click Btn_Setting");
        // The settings panel slides in for half a second before its switches react.
        Host.Wait(0.5f);
        Assert.False(On("Btn_Map"));
        // Each switch knob sits at x 136 when on and at 18.5 when off.
        Assert.Equal(136f, World.Find("music").transform.localPosition.x);
        World.Run("click Btn_Music");
        World.Run("click Btn_Sound");
        AudioSource[] audio = World.Find("GameAudio").GetComponents<AudioSource>();
        // Turning sound off sets GameAudioManager.SoundLock. The music switch drives the mute of
        // the second AudioSource on GameAudio.
        Assert.True(!Saved().music && !Saved().sound && audio[1].mute && GameAudioManager.SoundLock);
        Assert.Equal(18.5f, World.Find("music").transform.localPosition.x);
        Assert.Equal(18.5f, World.Find("sound").transform.localPosition.x);
        World.Run("click Btn_Music");
        Assert.True(Saved().music && !audio[1].mute);
        Assert.Equal(136f, World.Find("music").transform.localPosition.x);

        World.Run("click Btn_Close");
        Host.Frame();
        // Right after close the panel's root is moving up. Half a second later the panel is gone
        // and the menu is usable again.
        Assert.True(World.Find("root").transform.localPosition.y > 0);
        Host.Wait(0.5f);
        Assert.False(Live("SettingPanel"));
        Assert.True(On("Btn_Map"));
        World.Run("click Btn_Setting");
        World.Run("click Btn_Exit");
        Assert.Contains("Quit", AndroidActivity.Calls);
    }

    [Fact]
    public void SelectHeadListsTheAvailableHeadsAndSavesTheChoice()
    {
        // availableHeads is a comma-separated list of head ids. The panel builds one item per
        // listed id, named by that id.
        World.StartMenu(i => { i.guidestep = 1; i.availableHeads = "1,3,5"; });
        World.Run("click head");
        Assert.True(Live("1") && Live("3") && Live("5") && !Live("2") && !Live("16"));
        Assert.Equal("六边形白框", Sprite("frame1"));
        // Selecting 5 takes the selected frame sprite from 1. Confirming saves 5 and switches the
        // top bar's head sprite to head5.
        World.Run("click 5");
        Assert.Equal("六边形白框", Sprite("frame5"));
        Assert.Equal("六边形蓝光框", Sprite("frame1"));
        World.Run("click Btn_Confirm");
        Host.Frame();
        Assert.False(Live("SelectHeadPanel"));
        Assert.Equal(5, Saved().head);
        Assert.Equal("head5", Sprite("head"));
        Assert.True(On("Btn_Map"));
    }

    [Fact]
    public void MessageBoxFormsRunTheirCallbacksAndClose()
    {
        World.StartMenu(i => i.guidestep = 1);
        string ran = "";
        // The one-callback form shows no close button.
        MessageBoxCtrl.ShowUp("a", () => ran += "ok1");
        Assert.False(Live("CloseBtn"));
        World.Run("click OkBtn");
        // The two-callback form shows both buttons. Clicking close runs only the close callback.
        MessageBoxCtrl.ShowUp("b", () => ran += "ok2", () => ran += "close2");
        Assert.True(Live("OkBtn") && Live("CloseBtn"));
        World.Run("click CloseBtn");
        // The form with a label string puts that text on the OK button.
        MessageBoxCtrl.ShowUp("c", "领取", () => ran += "ok3");
        Assert.Equal("领取", Text("OkBtnLabel"));
        Assert.False(Live("CloseBtn"));
        World.Run("click OkBtn");
        Host.Frame();
        // The order in ran shows that each callback ran once, in the order its button was clicked.
        Assert.Equal("ok1close2ok3", ran);
        Assert.False(Live("MessageBox"));
    }

    [Fact]
    public void UIEffectsOpenAndRemoveThemselves()
    {
        World.StartMenu(i => i.guidestep = 1);
        GameObject p = World.Find("fightpoint");
        // The MainMenuUIManager component serves only as a MonoBehaviour to run the effect
        // coroutines.
        MonoBehaviour runner = World.Find("MainMenuPanel").GetComponent<MainMenuUIManager>();
        runner.StartCoroutine(UIEffectManager.ShowComposeEffect(p, Vector3.one));
        runner.StartCoroutine(UIEffectManager.ShowConsumeEffect(p));
        UIEffectManager.ShowSuccessEffect(p, "Compose", 1234);
        UIEffectManager.ShowPurchaseSuccessEffect(p, UIPurchaseEffect.ItemType.money, 2);
        UIEffectManager.ShowLevelUpEffect(p, 7);
        // A refresh effect aimed at x 100 with Middle alignment tweens its pos object to x -100.
        UIRefreshEffect.ShowUIRefreshEffect(p, new Vector3(100, 0, 0), UIRefreshEffect.Alignment.Middle, 60);
        LevelUpEffectCtrl.ShowLevelUpEffect(p);
        Host.Frame();
        Assert.True(Live("Effect_Compose(Clone)") && Live("Effect_Consume(Clone)") && Live("LevelUpEffect") && Live("UIUpgradeEffect") && Live("UIPurchaseEffect") && Live("UILevelUpEffect") && Live("UIRefreshEffect"));
        Assert.NotNull(World.Find("bg").GetComponent<UI2DSprite>().sprite2D);
        Transform digits = World.Find("fightpointGrid").transform;
        // 1234 fills four digit sprites. The fourth holds cri_4, and the fifth slot is hidden.
        Assert.Equal("cri_4", digits.GetChild(3).GetComponent<UISprite>().spriteName);
        Assert.False(digits.GetChild(4).gameObject.activeSelf);
        Assert.Equal("sp", Sprite("icon"));
        Assert.Equal(166, World.Find("icon").GetComponent<UISprite>().height);
        Assert.Equal("3hit_7", World.Find("levelGrid").transform.GetChild(0).GetComponent<UISprite>().spriteName);
        Assert.Equal(80, World.Find("light").GetComponent<UISprite>().height);
        Assert.Equal(-100f, World.Find("pos").GetComponent<TweenPosition>().to.x);
        // Every effect removes itself within 1.3 seconds and logs no error.
        Host.Wait(1.3f);
        foreach (string e in new[] { "Effect_Compose(Clone)", "Effect_Consume(Clone)", "UIUpgradeEffect", "UIPurchaseEffect", "UILevelUpEffect", "UIRefreshEffect", "LevelUpEffect" })
            Assert.False(Live(e), e);
        Assert.Empty(Host.Errors);
    }
}
