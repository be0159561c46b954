/*
 * Builds the end-of-run result panel, shows the outcome, and writes the rewards into saved player
 * data. OpenMainGameResultPanel creates the prefab and calls Init. Init registers the singleton,
 * runs UpdateUI, tells the Android activity the game finished, and then runs the base Init.
 * UpdateUI runs ShowLevelInfo and then opens either the guide or one reward popup picked at
 * random, whose callback saves its reward. On the stage-win and endless-over paths, ShowLevelInfo
 * fills the shared fields (drop lists, settlementData, starCount), and ShowDrop, ShowCharacterList
 * and LevelSettlement then read them in that order. The remaining public methods are button
 * handlers that leave the scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 主游戏结算界面管理器
/// </summary>
public class MainGameResultUIManager : GameCtrlBase
{
    /// <summary>
    /// Set in Init and returned by Instance. It is null until a panel has been opened, and nothing
    /// here clears it, so it keeps pointing at the last panel opened.
    /// </summary>
    private static MainGameResultUIManager _instance = null;
    /// <summary>
    /// Static row for the current stage. It is loaded only on the stage-mode win path, and
    /// SaveProgress reads its id, so ShowLevelInfo must have loaded it before SaveProgress runs.
    /// </summary>
    private StMap stMap;
    /// <summary>
    /// Static row for the chosen endless difficulty, looked up by the difficult key. It is loaded
    /// only on the endless path.
    /// </summary>
    private StEndless stEndless;
    /// <summary>
    /// The stage's four drop strings in slot order. Each is either the literal "null", meaning a
    /// random material, or an "id-num" pair that ShowDrop parses.
    /// </summary>
    private List<string> mapDropList = new List<string>();
    /// <summary>
    /// Material ids of the endless drop slots. This list and the rate and num lists below are read
    /// with the same index, so all three must keep the same length and order.
    /// </summary>
    private List<int> endlessDropList = new List<int>();
    /// <summary>
    /// Per-slot drop chance as an "a,b" pair. ShowDrop turns it into a percentage from the number
    /// of floors cleared.
    /// </summary>
    private List<string> endlessRateList = new List<string>();
    /// <summary>
    /// Per-slot drop amount as an "a,b" pair, scaled by floors cleared the same way as the rate.
    /// </summary>
    private List<string> endlessNumList = new List<string>();
    /// <summary>
    /// Number of star targets met on a stage win, from 0 to 3. It tints the star grid and is stored
    /// as the map's best star count.
    /// </summary>
    private int starCount;
    [HideInInspector]
    public int playerCount;
    [HideInInspector]
    public int minLevel;
    /// <summary>
    /// Difficulty key "normal", "hard" or "nightmare", used to fetch the endless row.
    /// </summary>
    private string difficult = string.Empty;
    
    /// <summary>
    /// 结算数据类
    /// </summary>
    public class SettlementData
    {
        /// <summary>
        /// Base coin reward, from the map row in stage mode or from the floor formula in endless
        /// mode. The backpack coins are added on top of it separately.
        /// </summary>
        public int coin { get; set; }
        public int exp { get; set; }
        /// <summary>
        /// Material ids paired by index with numList. Both are rebuilt by ShowDrop and consumed by
        /// LevelSettlement.
        /// </summary>
        public List<int> idList { get; set; }
        /// <summary>
        /// Final material amounts, with the difficulty multiplier and VIP doubling already applied,
        /// so they can exceed the amounts shown on the labels.
        /// </summary>
        public List<int> numList { get; set; }
    }
    /// <summary>
    /// One instance per panel, shared by ShowLevelInfo, ShowDrop and LevelSettlement.
    /// </summary>
    public SettlementData settlementData = new SettlementData();

    /// <summary>
    /// 获取单例
    /// </summary>
    public static MainGameResultUIManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// Loads the result prefab from Resources, adds it under parent with NGUITools.AddChild,
    /// renames it, and calls Init on its MainGameResultUIManager component. All reward calculation
    /// and saving therefore happens inside this call, before the new object is returned. The prefab
    /// must carry this component, because GetComponent's result is used without a check.
    /// </summary>
    public static GameObject OpenMainGameResultPanel(GameObject parent)
    {
        var Obj = NGUITools.AddChild(parent,
            UnityEngine.Resources.Load<GameObject>("UIPrefabs/MainGame/MainGameResultPanel"));
        Obj.name = "MainGameResultPanel";
        var ctrl = Obj.GetComponent<MainGameResultUIManager>();
        ctrl.Init();
        return Obj;
    }

    /// <summary>
    /// The singleton is set first, so code that reads Instance while UpdateUI runs finds this
    /// panel. The base Init runs last, after the UI is filled and the Android notification has been
    /// sent.
    /// </summary>
    protected override void Init()
    {
        _instance = this;
        UpdateUI();
        // Fetches the current Android activity through Unity's AndroidJavaClass and calls its
        // GameFinish method. The using blocks dispose both Java references after the call.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("GameFinish");
            }
        }
        base.Init();
    }

    /// <summary>
    /// 更新界面
    /// </summary>
    private void UpdateUI()
    {
        // 更改状态
        UIManager.IsGame = false;
        // 关闭MainGameUI
        if (MainGameUIManager.Instance != null)
            MainGameUIManager.Instance.Close();
        // 等级信息显示
        ShowLevelInfo();
        // When guidestep is 9, no reward popup is rolled. The guide panel opens instead, and
        // closing it returns to the menu.
        if (LevelManager.Instance.playerInfo.guidestep == 9)
        {
            ShowGuideStep10();
        }
        else
        {
            // 弹窗
        
            List<int> surpriseList = new List<int>();
            // Coin (1) and diamond (2) are always candidates. Entries 3 to 6 are added only while
            // that reward is still missing. For example, a VIP player who owns all four guns, has
            // taken the gift and has unlocked both roles gets the list {1, 2}, and each popup has
            // a 50% chance.
            surpriseList.Add(1);
            surpriseList.Add(2);
            // The weapon popup is a candidate while any of guns 8, 16, 24 or 32 has no saved row.
            if (LocalDataService.GetDyGunByStId(8) == null ||
                LocalDataService.GetDyGunByStId(16) == null ||
                LocalDataService.GetDyGunByStId(24) == null ||
                LocalDataService.GetDyGunByStId(32) == null)
            {
                surpriseList.Add(3);
            }
            if (!LevelManager.Instance.playerInfo.gift)
            {
                surpriseList.Add(4);
            }
            if (!LevelManager.Instance.playerInfo.vip)
            {
                surpriseList.Add(5);
            }
            // Roles 1 and 4 must have rows, because unlock is read from them without a null check.
            if (!LocalDataService.GetDyRoleByStId(1).unlock ||
                !LocalDataService.GetDyRoleByStId(4).unlock)
            {
                surpriseList.Add(6);
            }
            // The integer Range excludes its maximum, so num is always a valid index and every
            // candidate is equally likely. With 4 candidates, each has a 25% chance.
            int num = UnityEngine.Random.Range(0, surpriseList.Count);
            switch (surpriseList[num])
            {
                case 1:
                    // Each popup gets its reward as a delegate, so the reward is applied only if
                    // the popup invokes it. The delegate changes playerInfo in memory and then
                    // saves it.
                    CoinPopUpManager.OpenCoinPopUpPanel(GameObject.Find("UI Root"), delegate
                    {
                        LevelManager.Instance.playerInfo.coin += 30000;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                    }, null);
                    break;
                case 2:
                    DiamondPopUpManager.OpenDiamondPopUpPanel(GameObject.Find("UI Root"), delegate
                    {
                        LevelManager.Instance.playerInfo.diamond += 500;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                    }, null);
                    break;
                case 3:
                    WeaponPopUpManager.OpenWeaponPopUpPanel(GameObject.Find("UI Root"), delegate
                    {
                        // Puts guns 8, 16, 24 and 32 at level 9. A missing gun gets a new row and
                        // an owned gun is updated, so the reward works whether or not the gun was
                        // owned.
                        DyGun gun = LocalDataService.GetDyGunByStId(8);
                        if (gun == null)
                        {
                            gun = new DyGun();
                            gun.stgun_id = 8;
                            gun.level = 9;
                            LocalDataService.InsertDyGun(gun);
                        }
                        else
                        {
                            gun.level = 9;
                            LocalDataService.UpdateDyGun(gun);
                        }
                        DyGun gun1 = LocalDataService.GetDyGunByStId(16);
                        if (gun1 == null)
                        {
                            gun1 = new DyGun();
                            gun1.stgun_id = 16;
                            gun1.level = 9;
                            LocalDataService.InsertDyGun(gun1);
                        }
                        else
                        {
                            gun1.level = 9;
                            LocalDataService.UpdateDyGun(gun1);
                        }
                        DyGun gun2 = LocalDataService.GetDyGunByStId(24);
                        if (gun2 == null)
                        {
                            gun2 = new DyGun();
                            gun2.stgun_id = 24;
                            gun2.level = 9;
                            LocalDataService.InsertDyGun(gun2);
                        }
                        else
                        {
                            gun2.level = 9;
                            LocalDataService.UpdateDyGun(gun2);
                        }
                        DyGun gun3 = LocalDataService.GetDyGunByStId(32);
                        if (gun3 == null)
                        {
                            gun3 = new DyGun();
                            gun3.stgun_id = 32;
                            gun3.level = 9;
                            LocalDataService.InsertDyGun(gun3);
                        }
                        else
                        {
                            gun3.level = 9;
                            LocalDataService.UpdateDyGun(gun3);
                        }
                    }, null);
                    break;
                case 4:
                    GiftPopUpManager.OpenGiftPopUpPanel(GameObject.Find("UI Root"), delegate
                    {
                        // Setting gift removes popup 4 from the candidates on later results.
                        // Material 9 must already have a row because it is incremented without a
                        // check. Guns 5, 13, 21 and 29 are inserted at level 0 only if missing,
                        // and owned guns keep their level.
                        LevelManager.Instance.playerInfo.gift = true;
                        LevelManager.Instance.playerInfo.coin += 5000;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                        DyMaterial material = LocalDataService.GetDyMaterialByStId(9);
                        material.num += 30;
                        LocalDataService.UpdateDyMaterial(material);
                        DyGun gun = LocalDataService.GetDyGunByStId(5);
                        if (gun == null)
                        {
                            gun = new DyGun();
                            gun.stgun_id = 5;
                            gun.level = 0;
                            LocalDataService.InsertDyGun(gun);
                        }
                        DyGun gun1 = LocalDataService.GetDyGunByStId(13);
                        if (gun1 == null)
                        {
                            gun1 = new DyGun();
                            gun1.stgun_id = 13;
                            gun1.level = 0;
                            LocalDataService.InsertDyGun(gun1);
                        }

                        DyGun gun2 = LocalDataService.GetDyGunByStId(21);
                        if (gun2 == null)
                        {
                            gun2 = new DyGun();
                            gun2.stgun_id = 21;
                            gun2.level = 0;
                            LocalDataService.InsertDyGun(gun2);
                        }

                        DyGun gun3 = LocalDataService.GetDyGunByStId(29);
                        if (gun3 == null)
                        {
                            gun3 = new DyGun();
                            gun3.stgun_id = 29;
                            gun3.level = 0;
                            LocalDataService.InsertDyGun(gun3);
                        }
                    }, null);
                    break;
                case 5:
                    VIPPopUpManager.OpenVIPPopUpPanel(GameObject.Find("UI Root"), delegate
                    {
                        // Setting vip removes popup 5 from later rolls. It also replaces the
                        // available heads with ids 1 to 16 and resets the count of every head-type
                        // purchase row to 0.
                        LevelManager.Instance.playerInfo.vip = true;
                        LevelManager.Instance.playerInfo.availableHeads = "1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16";
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                        DyPurchase[] dyPurchases = LocalDataService.GetDyPurchasesByType("head");
                        for (int i = 0; i < dyPurchases.Length; i++)
                        {
                            dyPurchases[i].count = 0;
                            LocalDataService.UpdateDyPurchase(dyPurchases[i]);
                        }
                    }, null);
                    break;
                case 6:
                    UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(GameObject.Find("UI Root"), delegate
                    {
                        // Unlocks roles 1 and 4 and stamps their lastGainExpTime with the local
                        // time in the current culture's format. It then puts guns 25 and 17 at
                        // level 7. Those gun rows must exist, because they are changed without a
                        // null check.
                        DyRole role1 = LocalDataService.GetDyRoleByStId(1);
                        role1.unlock = true;
                        role1.lastGainExpTime = DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(role1);
                        DyGun gun25 = LocalDataService.GetDyGunByStId(25);
                        gun25.level = 7;
                        LocalDataService.UpdateDyGun(gun25);

                        DyRole role4 = LocalDataService.GetDyRoleByStId(4);
                        role4.unlock = true;
                        role4.lastGainExpTime = DateTime.Now.ToString();
                        LocalDataService.UpdateDyRole(role4);
                        DyGun gun17 = LocalDataService.GetDyGunByStId(17);
                        gun17.level = 7;
                        LocalDataService.UpdateDyGun(gun17);
                    }, null);
                    break;
            }
        }
    }

    /// <summary>
    /// 显示关卡信息
    /// </summary>
    private void ShowLevelInfo()
    {
        // Only S_Win and S_Over are handled. A win outside stage mode does nothing here beyond
        // hiding the buttons.
        if (LevelManager.Instance.GameState == Game_State_Enum.S_Win)
        {
            // Back and restart buttons are hidden on a win. Only SwitchBottomButton can turn them
            // back on.
            SwitchBottomButton(false);
            if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
            {
                GameAudioManager.PlayBGM("ui_vectory");
                this["title1"].Set("VICTORY");
                this["title1"].target.GetComponent<UILabel>().color = new Color(7f / 255f, 204f / 255f, 242f / 255f);
                this["title2"].Set("成功过关");
                this["title2"].target.GetComponent<UILabel>().color = new Color(252f / 255f, 176f / 255f, 46f / 255f);
                // The current level number is used directly as the map id.
                stMap = LocalDataService.GetStMapById(LevelManager.Instance.MCurrentLevel);

                // Slot order matters: in ShowDrop, slot index 1 holds the fixed tutorial drop.
                mapDropList.Add(stMap.drop1);
                mapDropList.Add(stMap.drop2);
                mapDropList.Add(stMap.drop3);
                mapDropList.Add(stMap.drop4);
                // Stage coins and exp come straight from the map row. Difficulty scales only the
                // material amounts, in ShowDrop.
                settlementData.coin = stMap.coin;
                settlementData.exp = stMap.exp;
                // 普通模式信息
                this["normallevelinfo"].target.gameObject.SetActive(true);
                this["levelinfo"].Set("恭喜您成功通过关卡");
                this["target1"].Set("血量高于" + stMap.star1 + "%");
                this["target2"].Set("时间少于" + stMap.star2 + "秒");
                this["target3"].Set("连击数高于" + stMap.star3);
                SettleData data = LevelManager.Instance.GetResultData();
                // The float cast keeps the HP ratio from truncating to 0. For example, 45 HP out
                // of 60 is 75%, which earns the star when star1 is 70. The time star needs
                // PlayTime at most star2, and the combo star needs ComboMax at least star3.
                if ((float)data.Hp / PlayerControllerBase.curPlayer.DataMaxHp * 100 >= stMap.star1)
                {
                    starCount++;
                }
                if (data.PlayTime <= stMap.star2)
                {
                    starCount++;
                }
                if (data.ComboMax >= stMap.star3)
                {
                    starCount++;
                }

                // The three conditions are evaluated again for the label colours and check icons.
                // They must stay identical to the ones that count starCount, or the display will
                // disagree with the saved stars.
                this["target1"].target.GetComponent<UILabel>().color = ((float)data.Hp / PlayerControllerBase.curPlayer.DataMaxHp * 100 >= stMap.star1) ? Color.green : Color.gray;
                this["target1icon"].target.gameObject.SetActive(((float)data.Hp / PlayerControllerBase.curPlayer.DataMaxHp * 100 >= stMap.star1));
                this["target2"].target.GetComponent<UILabel>().color = (data.PlayTime <= stMap.star2) ? Color.green : Color.gray;
                this["target2icon"].target.gameObject.SetActive((data.PlayTime <= stMap.star2));
                this["target3"].target.GetComponent<UILabel>().color = (data.ComboMax >= stMap.star3) ? Color.green : Color.gray;
                this["target3icon"].target.gameObject.SetActive((data.ComboMax >= stMap.star3));
                // Tints the first starCount children, so with starCount 2 children 0 and 1 change
                // colour. The others keep the prefab's colour.
                for (int i = 0; i < this["starGrid"].target.transform.childCount; i++)
                {
                    if (i <= starCount - 1)
                    {
                        this["starGrid"].target.transform.GetChild(i).GetComponent<UISprite>().color = new Color(255f / 255f, 210f / 255f, 146f / 255f);
                    }
                }
                
                // 关卡数
                this["level"].Set(LevelManager.Instance.MCurrentLevel);
                // 奖励金额
                this["coin"].target.gameObject.SetActive(true);
                // Coins collected in the run are shown as a separate addend. LevelSettlement adds
                // both amounts to the player.
                if (LevelManager.Instance.MWeaponBackpack.Coin > 0)
                {
                    this["coinNum"].Set(settlementData.coin + " + " + LevelManager.Instance.MWeaponBackpack.Coin);
                }
                else
                {
                    this["coinNum"].Set(settlementData.coin + "");
                }
                // 物品列表
                ShowDrop();
                // 角色列表
                ShowCharacterList();
                // 结算
                LevelSettlement();
            }

        }
        else if (LevelManager.Instance.GameState == Game_State_Enum.S_Over)
        {
            // In endless mode, S_Over is the normal end of a run, so it is shown as a victory with
            // rewards. The floors cleared equal the current level minus one.
            if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_endless)
            {
                GameAudioManager.PlayBGM("ui_vectory");
                this["title1"].Set("VICTORY");
                this["title1"].target.GetComponent<UILabel>().color = new Color(7f / 255f, 204f / 255f, 242f / 255f);
                this["title2"].Set("成功过关");
                this["title2"].target.GetComponent<UILabel>().color = new Color(252f / 255f, 176f / 255f, 46f / 255f);

                // Any difficulty other than Normal and Hard maps to "nightmare", which matches the
                // E_Hell case below.
                difficult = LevelManager.Instance.MDiff == Difficulty_Type_Enum.E_Normal ? "normal" : LevelManager.Instance.MDiff == Difficulty_Type_Enum.E_Hard ? "hard" : "nightmare";

                
                // With L as the current level, coin is 160 + 1.6·L² and exp is 0.7·L² − 5·L + 80.
                // Both are multiplied by 1, 1.5 or 3 for Normal, Hard or Hell and truncated by the
                // int cast. For L = 10 on Normal that gives coin 320 and exp 100; on Hard it gives
                // 480 and 150. Any other difficulty value leaves both unchanged.
                switch (LevelManager.Instance.MDiff)
                {
                    case Difficulty_Type_Enum.E_Normal:
                        settlementData.coin = (int)(160f + 1.6f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2));
                        settlementData.exp = (int)(0.7f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2) - 5 * LevelManager.Instance.MCurrentLevel + 80);
                        break;
                    case Difficulty_Type_Enum.E_Hard:
                        settlementData.coin = (int)((160f + 1.6f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2)) * 1.5f);
                        settlementData.exp = (int)((0.7f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2) - 5 * LevelManager.Instance.MCurrentLevel + 80) * 1.5f);
                        break;
                    case Difficulty_Type_Enum.E_Hell:
                        settlementData.coin = (int)((160f + 1.6f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2)) * 3);
                        settlementData.exp = (int)((0.7f * Mathf.Pow(LevelManager.Instance.MCurrentLevel, 2) - 5 * LevelManager.Instance.MCurrentLevel + 80) * 3);
                        break;
                }
                // Copies the row's four drops, rates and amounts into the parallel lists in slot
                // order.
                stEndless = LocalDataService.GetStEndlessByDifficult(difficult);
                endlessDropList.Add(stEndless.drop1);
                endlessDropList.Add(stEndless.drop2);
                endlessDropList.Add(stEndless.drop3);
                endlessDropList.Add(stEndless.drop4);
                endlessRateList.Add(stEndless.drop1rate);
                endlessRateList.Add(stEndless.drop2rate);
                endlessRateList.Add(stEndless.drop3rate);
                endlessRateList.Add(stEndless.drop4rate);
                endlessNumList.Add(stEndless.drop1num);
                endlessNumList.Add(stEndless.drop2num);
                endlessNumList.Add(stEndless.drop3num);
                endlessNumList.Add(stEndless.drop4num);

                this["levelinfo"].Set("恭喜您成功攻克层数");
                // 关卡数
                this["level"].Set((LevelManager.Instance.MCurrentLevel - 1));
                // 奖励金额
                this["coin"].target.gameObject.SetActive(true);
                if (LevelManager.Instance.MWeaponBackpack.Coin > 0)
                {
                    this["coinNum"].Set(settlementData.coin + " + " + LevelManager.Instance.MWeaponBackpack.Coin);
                }
                else
                {
                    this["coinNum"].Set(settlementData.coin + "");
                }
                // 物品列表
                ShowDrop();
                // 角色列表
                ShowCharacterList();
                // 结算
                LevelSettlement();
            }
            else
            {
                // The defeat path grants nothing: every item cell is hidden, the recommendation
                // text replaces the item info, and LevelSettlement is not called.
                GameAudioManager.PlayBGM("ui_defeat");
                this["title1"].Set("DEFEAT");
                this["title1"].target.GetComponent<UILabel>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
                this["title2"].Set("闯关失败");
                this["title2"].target.GetComponent<UILabel>().color = new Color(75f / 255f, 75f / 255f, 75f / 255f);
                // 奖励金额
                for (int i = 0; i < this["itemGrid"].target.transform.childCount; i++)
                {
                    this["itemGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
                }
                this["iteminfo"].target.gameObject.SetActive(false);
                this["recommentinfo"].target.gameObject.SetActive(true);
                // On level 1, a guidestep of 10 or less is set back to 4.
                if (LevelManager.Instance.MCurrentLevel == 1 && LevelManager.Instance.playerInfo.guidestep <= 10)
                {
                    LevelManager.Instance.playerInfo.guidestep = 4;
                }
            }
            // Runs after both S_Over branches. On the endless path, LevelSettlement has already
            // saved playerInfo once before this.
            LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        }
    }

    /// <summary>
    /// 显示物品列表
    /// </summary>
    private void ShowDrop()
    {
        // Counts the filled cells of itemGrid, and the cells from this index on are hidden at the
        // end. The grid needs at least as many children as there are drops (up to four), because
        // GetChild is called with itemCount.
        int itemCount = 0;
        // New lists on each call, so LevelSettlement sees only the drops from this call.
        settlementData.idList = new List<int>();
        settlementData.numList = new List<int>();
        if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
        {
            for (int i = 0; i < mapDropList.Count; i++)
            {
                int id = 0;
                int num = 0;
                // The literal text "null" marks a slot that rolls a random material.
                if (mapDropList[i].Equals("null"))
                {
                    // On level 1 during the tutorial, slot index 1 always gives material 7 ×20
                    // instead of a random roll.
                    if (i == 1 && LevelManager.Instance.MCurrentLevel == 1 && LevelManager.Instance.playerInfo.guidestep <= 10)
                    {
                        id = 7;
                        num = 20;
                    }
                    else
                    {
                        // A value in 1..100 picks a random material for a "null" drop slot. 1..55
                        // gives material 7, 56..80 material 8, 81..90 material 9 and 91..100
                        // material 10.
                        int value = UnityEngine.Random.Range(1, 101);
                        // That split gives chances of 55%, 25%, 10% and 10% for materials 7, 8, 9
                        // and 10.
                        if (value >= 1 && value <= 55)
                        {
                            id = 7;
                            num = 20;
                        }
                        else if (value >= 56 && value <= 80)
                        {
                            id = 8;
                            num = 25;
                        }
                        else if (value >= 81 && value <= 90)
                        {
                            id = 9;
                            num = 20;
                        }
                        else
                        {
                            id = 10;
                            num = 15;
                        }
                    }
                }
                else
                {
                    // Parses "id-num". For example, "12-30" gives material 12 ×30. int.Parse is
                    // not guarded, so the string must have exactly this shape.
                    string[] arrayStr = mapDropList[i].Split('-');
                    id = int.Parse(arrayStr[0]);
                    num = int.Parse(arrayStr[1]);
                }

                // The material row must exist, because its name and id are read without a check.
                StMaterial material = LocalDataService.GetStMaterialById(id);
                // 名字
                this["itemGrid"].target.transform.GetChild(itemCount).GetChild(0).GetComponent<UILabel>().text = UIManager.playerInfo.vip ? material.name + " x" + num + "\n(vip x 2)" : material.name + " x" + num;
                // 图片
                this["itemGrid"].target.transform.GetChild(itemCount).GetChild(1).GetComponent<UISprite>().spriteName = "material" + material.id;

                itemCount++;
                settlementData.idList.Add(material.id);
                // The label above shows the unscaled amount, and scaling happens only here. Normal
                // keeps it, Hard doubles it and any other difficulty multiplies by 4; VIP then
                // doubles the result. For example, 20 on Hell for a VIP player stores 160.
                num = LevelManager.Instance.MDiff == Difficulty_Type_Enum.E_Normal ? num : (LevelManager.Instance.MDiff == Difficulty_Type_Enum.E_Hard ? num * 2 : num * 4);
                num = UIManager.playerInfo.vip ? num * 2 : num;
                settlementData.numList.Add(num);
            }
        }
        else
        {
            // Each endless slot is filtered by level and then by a chance roll, so fewer than four
            // items may appear.
            for (int i = 0; i < endlessDropList.Count; i++)
            {
                // Material 1 is possible only once at least 20 floors have been cleared.
                if (endlessDropList[i] == 1 && LevelManager.Instance.MCurrentLevel - 1 < 20)
                    continue;
                StMaterial material = LocalDataService.GetStMaterialById(endlessDropList[i]);
                // The rate "a,b" gives a percentage of (int)(a·F + b), where F is the number of
                // floors cleared, and the 1 to 100 roll must not exceed it. For example, "0.5,10"
                // at F = 30 gives 25, so a 25% chance. A value of 100 or more always drops and a
                // value of 0 or less never does.
                string[] arrayRateStr = endlessRateList[i].Split(',');
                if (UnityEngine.Random.Range(1, 101) > (int)(float.Parse(arrayRateStr[0], CultureInfo.InvariantCulture) * (LevelManager.Instance.MCurrentLevel - 1) + int.Parse(arrayRateStr[1])))
                    continue;
                string[] arrayNumStr = endlessNumList[i].Split(',');
                // Material 1 always gives 5. Other materials give (int)(a·F + b); for example,
                // "1.2,5" at F = 10 gives 17. The float part uses the invariant culture, so "." is
                // the decimal point on any device locale.
                int num = endlessDropList[i] == 1 ? 5 : (int)(float.Parse(arrayNumStr[0], CultureInfo.InvariantCulture) * (LevelManager.Instance.MCurrentLevel - 1) + int.Parse(arrayNumStr[1]));

                // 名字
                this["itemGrid"].target.transform.GetChild(itemCount).GetChild(0).GetComponent<UILabel>().text = UIManager.playerInfo.vip ? material.name + " x" + num + "\n(vip x 2)" : material.name + " x" + num;
                // 图片
                this["itemGrid"].target.transform.GetChild(itemCount).GetChild(1).GetComponent<UISprite>().spriteName = "material" + material.id;

                itemCount++;
                settlementData.idList.Add(material.id);
                // Only VIP doubling applies here, because difficulty is already reflected in which
                // endless row was loaded.
                num = UIManager.playerInfo.vip ? num * 2 : num;
                settlementData.numList.Add(num);
            }
        }
        // Hides the unused cells left over from the prefab.
        for (int i = 0; i < this["itemGrid"].target.transform.childCount; i++)
        {
            if (i >= itemCount)
            {
                this["itemGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示角色列表
    /// </summary>
    private void ShowCharacterList()
    {
        // A character id of 0 or -1 marks an empty team slot. Each filled slot adds one entry to
        // characterGrid.
        if (LevelManager.Instance.playerInfo.character1id != 0 && LevelManager.Instance.playerInfo.character1id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject,
                LocalDataService.GetDyRoleByStId(
                    LevelManager.Instance.playerInfo.character1id));
            // Slot 1 sets minLevel outright. Later slots only compare against it.
            minLevel = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id).level;
        }
        if (LevelManager.Instance.playerInfo.character2id != 0 && LevelManager.Instance.playerInfo.character2id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject,
                LocalDataService.GetDyRoleByStId(
                    LevelManager.Instance.playerInfo.character2id));
            // Keeps the smaller level. For example, a minLevel of 12 and a role at level 8 give 8.
            minLevel = minLevel <= LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character2id).level
                ? minLevel
                : LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character2id).level;
        }
        if (LevelManager.Instance.playerInfo.character3id != 0 && LevelManager.Instance.playerInfo.character3id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject,
                LocalDataService.GetDyRoleByStId(
                    LevelManager.Instance.playerInfo.character3id));
            minLevel = minLevel <= LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character3id).level
                ? minLevel
                : LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character3id).level;
        }
        if (LevelManager.Instance.playerInfo.character4id != 0 && LevelManager.Instance.playerInfo.character4id != -1)
        {
            MainGameResultCharacterCtrl.OpenMainGameResultCharacterCtrl(this["characterGrid"].target.gameObject,
                LocalDataService.GetDyRoleByStId(
                    LevelManager.Instance.playerInfo.character4id));
            minLevel = minLevel <= LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character4id).level
                ? minLevel
                : LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character4id).level;
        }

        // Lays out the entries just added to the grid.
        this["characterGrid"].target.GetComponent<UIGrid>().Reposition();
    }
    /// <summary>
    /// 关卡结算数据统计
    /// </summary>
    private void LevelSettlement()
    {
        // Adds the base coin reward plus the coins collected during the run.
        LevelManager.Instance.playerInfo.coin += settlementData.coin;
        LevelManager.Instance.playerInfo.coin += LevelManager.Instance.MWeaponBackpack.Coin;
        // Uses the paired idList and numList: a material with no saved row is inserted with that
        // amount, and an existing one is incremented.
        for (int i = 0; i < settlementData.idList.Count; i++)
        {
            DyMaterial material = LocalDataService.GetDyMaterialByStId(settlementData.idList[i]);
            
            if (material == null)
            {
                material = new DyMaterial();
                material.num = settlementData.numList[i];
                material.st_id = settlementData.idList[i];
                LocalDataService.InsertDyMaterial(material);
            }
            else
            {
                material.num += settlementData.numList[i];
                LocalDataService.UpdateDyMaterial(material);
            }
        }
        //======不同模式进度记录======
        SaveProgress();

        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
    }

    private void SaveProgress()
    {
        if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
        {
            // The saved star count for a map is only ever raised, never lowered by a weaker
            // replay.
            DyMap map = LocalDataService.GetDyMapById(stMap.id);
            if (map == null)
            {
                map = new DyMap();
                map.id = stMap.id;
                map.star = starCount;
                LocalDataService.InsertDyMap(map);
            }
            else if (map.star < starCount)
            {
                map.star = starCount;
                LocalDataService.UpdateDyMap(map);
            }

            // Stages below 100 unlock the next stage by inserting its row with 0 stars. Stage 100
            // has no successor.
            if (stMap.id < 100)
            {
                DyMap mapNext = new DyMap();
                mapNext.id = stMap.id + 1;
                mapNext.star = 0;
                LocalDataService.InsertDyMap(mapNext);
            }
        }
        else
        {
            //无尽模式记录

            switch (LevelManager.Instance.MDiff)
            {
                case Difficulty_Type_Enum.E_Normal:
                    // Records the floor reached as MCurrentLevel itself, not the floors cleared.
                    // The best value is replaced only when it is exceeded.
                    LevelManager.Instance.playerInfo.lastNormalFloor = LevelManager.Instance.MCurrentLevel;
                    if (LevelManager.Instance.playerInfo.bestNormalFloor < LevelManager.Instance.MCurrentLevel)
                    {
                        LevelManager.Instance.playerInfo.bestNormalFloor = LevelManager.Instance.MCurrentLevel;
                    }
                    break;
                case Difficulty_Type_Enum.E_Hard:
                    LevelManager.Instance.playerInfo.lastHardFloor = LevelManager.Instance.MCurrentLevel;
                    if (LevelManager.Instance.playerInfo.bestHardFloor < LevelManager.Instance.MCurrentLevel)
                    {
                        LevelManager.Instance.playerInfo.bestHardFloor = LevelManager.Instance.MCurrentLevel;
                    }
                    break;
                case Difficulty_Type_Enum.E_Hell:
                    LevelManager.Instance.playerInfo.lastNightmareFloor = LevelManager.Instance.MCurrentLevel;
                    if (LevelManager.Instance.playerInfo.bestNightmareFloor < LevelManager.Instance.MCurrentLevel)
                    {
                        LevelManager.Instance.playerInfo.bestNightmareFloor = LevelManager.Instance.MCurrentLevel;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 选定完成后控制显示页面
    /// </summary>
    public void SwitchBottomButton(bool state)
    {
        // Both buttons always share the same visibility.
        this["back"].Set(state);
        this["restart"].Set(state);
    }

    /// <summary>
    /// 返回主界面
    /// </summary>
    public void BackToMenu()
    {
        // Chooses the menu page to open from the play mode. Other modes leave startUpType as it
        // was.
        GameAudioManager.PlayBGM("ui_click");
        if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs)
        {
            MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.map;
        }
        else if (LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_endless)
        {
            MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.endless;
        }
        // Restores normal time before the scene change, so the next scene does not inherit a
        // paused or slowed clock.
        Time.timeScale = 1;
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }
    /// <summary>
    /// 重来本关
    /// </summary>
    public void Restart()
    {
        // Without VIP, a restart costs 9 stamina. For example, 10 stamina leaves 1, while 8 shows
        // the not-enough-stamina message and stays on this panel. The VIP flag is read from
        // UIManager.playerInfo, but stamina is taken from LevelManager's playerInfo.
        GameAudioManager.PlayBGM("ui_click");
        // VIP players restart without spending stamina.
        if (UIManager.playerInfo.vip ||
            LevelManager.Instance.playerInfo.sp >= 9)
        {
            if (!UIManager.playerInfo.vip) LevelManager.Instance.playerInfo.sp -= 9;
            LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
            Time.timeScale = 1;
            Loading.NextScene = "Shooting2D";
            Loading.EnterLoadingScene();
        }
        else
        {
            MessageBoxCtrl.ShowUp("体力不足!", null);
        }
    }

    /// <summary>
    /// Returns to the UI scene with the character page preselected, whatever the play mode.
    /// </summary>
    public void GoToCharacterPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.character;
        Time.timeScale = 1;
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// Returns to the UI scene with the weapon page preselected, whatever the play mode.
    /// </summary>
    public void GoToWeaponPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        MainMenuUIManager.startUpType = MainMenuUIManager.StartUpType.weapon;
        Time.timeScale = 1;
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// Opens the guide under "UI Root". When the guide invokes its callback, the player goes back
    /// to the menu through BackToMenu.
    /// </summary>
    public void ShowGuideStep10()
    {
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), delegate
        {
            BackToMenu();
        });
    }
}
