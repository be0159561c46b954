/*
 * Builds the pre-battle setup panel. It shows the four party slots, the support buffs that the
 * party and any purchases grant, and the stage or endless floor with its difficulty, and then it
 * starts a run. OpenConfigurePanel fills the map, floor and difficulty fields before Init, and
 * UpdateUI reads them together with the shared UIManager.playerInfo to draw the panel. Each slot
 * id in playerInfo uses -1 for a locked slot, 0 for an unlocked empty slot and 1–4 for a role.
 * Buying buffs, unlocking slots and choosing characters change playerInfo, save it through
 * LocalDataService and redraw; StartGameAndUpdatePlayerInfo copies the setup into
 * UIManager.gameData and loads the battle scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfigureUIManager : GameCtrlBase {
    private StMap stMap;
    private StRole stRole;
    private DyRole dyRole;
    private int floor;
    private Difficulty_Type_Enum difficult;
    private StMaterial stMaterial;
    /// <summary>
    /// Indexed by role id minus one, so only ids 1–4 have a head sprite; for example, id 3 shows
    /// "lilith_6".
    /// </summary>
    private string[] roleSpriteNames = new string[] { "spy01", "nurse01", "lilith_6", "dryad01" };
    /// <summary>
    /// The slot chosen in UnlockSupportUnit, which OnUnlockSupportUnit reads once the player
    /// confirms the price.
    /// </summary>
    private int curUnlockIndex;
    /// <summary>
    /// Number of filled slots, meaning ids that are neither -1 nor 0; set in ShowCharacterNum.
    /// </summary>
    private int curCharacterNum;
    /// <summary>
    /// Number of unlocked slots (id not -1). ShowCharacterNum sets it and UnlockSupportUnit prices
    /// the next unlock from it.
    /// </summary>
    private int totleCharacterNum;

    /// <summary>
    /// Maps each buff id to its strength. UpdateBuffIcon rebuilds it from scratch, and it is handed
    /// to UIManager.gameData.Buffs when a run starts.
    /// </summary>
    private Dictionary<int, float> buffs = new Dictionary<int, float>();
    private static Action js;

    /// <summary>
    /// The fields must be set before Init because Init draws the panel from them. A non-null _stMap
    /// selects a campaign stage; a null one selects the endless floor and difficulty.
    /// </summary>
    public static GameObject OpenConfigurePanel(GameObject parent, StMap _stMap, int _floor, Difficulty_Type_Enum _difficult, Action _onClose) {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Map/ConfigurePanel"));
        go.name = "ConfigurePanel";
        ConfigureUIManager _target = go.GetComponent<ConfigureUIManager>();
        _target.stMap = _stMap;
        _target.floor = _floor;
        _target.difficult = _difficult;
        _target.onClose = _onClose;
        _target.Init();
        return go;
    }

    /// <summary>
    /// At guide step 3 the guide panel gets a callback that starts the run. At step 20 it gets one
    /// that opens character selection for index 1, the same index OnUnlockSupportUnit maps to the
    /// second slot.
    /// </summary>
    protected override void Init() {
        UpdateUI();
        if (UIManager.playerInfo.guidestep == 3) {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () => {
                StartGame();
            });
        }
        if (UIManager.playerInfo.guidestep == 20) {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () => {
                this["char2label"].Set("请选择");
                ShowSelectCharacterPanel("1");
            });
        }
        base.Init();
    }

    /// <summary>
    /// Each of slots 2–4 follows the same rule: -1 shows the lock and disables the button, 0 shows
    /// the prompt label with no head or level, and a role id shows its head sprite and saved level.
    /// </summary>
    private void UpdateUI() {
        // The first slot skips the -1/0 checks that the others get, so character1id must be a role
        // id from 1 to 4 here.
        this["char1head"].Set(roleSpriteNames[UIManager.playerInfo.character1id - 1]);
        this["char1level"].Set(LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level);
        this["char2head"].Set((UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0) ? roleSpriteNames[UIManager.playerInfo.character2id - 1] : string.Empty);
        this["char2level"].Set((UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0) ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level.ToString() : string.Empty);
        this["char2button"].Set((UIManager.playerInfo.character2id == -1) ? false : true);
        this["char2lock"].target.gameObject.SetActive(UIManager.playerInfo.character2id == -1 ? true : false);
        this["char2label"].target.gameObject.SetActive(UIManager.playerInfo.character2id == 0 ? true : false);
        // During guide step 20 the second slot's label carries the free-unlock text instead of the
        // usual prompt.
        this["char2label"].Set(UIManager.playerInfo.guidestep == 20 ? "免费解锁" : "请选择");
        this["char3head"].Set((UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0) ? roleSpriteNames[UIManager.playerInfo.character3id - 1] : string.Empty);
        this["char3level"].Set((UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0) ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level.ToString() : string.Empty);
        this["char3button"].Set((UIManager.playerInfo.character3id == -1) ? false : true);
        this["char3lock"].target.gameObject.SetActive(UIManager.playerInfo.character3id == -1 ? true : false);
        this["char3label"].target.gameObject.SetActive(UIManager.playerInfo.character3id == 0 ? true : false);
        this["char4head"].Set((UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0) ? roleSpriteNames[UIManager.playerInfo.character4id - 1] : string.Empty);
        this["char4level"].Set((UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0) ? LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level.ToString() : string.Empty);
        this["char4button"].Set((UIManager.playerInfo.character4id == -1) ? false : true);
        this["char4lock"].target.gameObject.SetActive(UIManager.playerInfo.character4id == -1 ? true : false);
        this["char4label"].target.gameObject.SetActive(UIManager.playerInfo.character4id == 0 ? true : false);
        ShowCharacterNum();

        // A campaign stage always shows the normal label in green, whatever value difficult holds.
        if (stMap != null) {
            this["levelinfo"].Set("当前关卡");
            this["levelinfoLabel"].Set("关卡" + stMap.id);
            this["diffcultLabel"].Set("普通");
            this["difficultcolor"].Set(Color.green);
        } else {
            this["levelinfo"].Set("挑战层数");
            this["levelinfoLabel"].Set("层数" + floor);
            // Any value other than normal or hard falls through to the hell label; the colours
            // below match the ones SelectDifficult sets.
            this["diffcultLabel"].Set(difficult == Difficulty_Type_Enum.E_Normal ? "普通" : (difficult == Difficulty_Type_Enum.E_Hard ? "困难" : "地狱"));
            switch (difficult) {
                case Difficulty_Type_Enum.E_Normal:
                    this["difficultcolor"].Set(Color.green);
                    break;

                case Difficulty_Type_Enum.E_Hard:
                    this["difficultcolor"].Set(Color.white);
                    break;

                case Difficulty_Type_Enum.E_Hell:
                    this["difficultcolor"].Set(Color.red);
                    break;
            }
        }
        UpdateBuffIcon();
    }

    /// <summary>
    /// Example: ids 2, 0, -1, -1 give 2 unlocked slots and 1 filled slot, shown as "1/2".
    /// </summary>
    private void ShowCharacterNum() {
        totleCharacterNum = 0;
        curCharacterNum = 0;
        if (UIManager.playerInfo.character1id != -1) {
            totleCharacterNum++;
        }
        if (UIManager.playerInfo.character2id != -1) {
            totleCharacterNum++;
        }
        if (UIManager.playerInfo.character3id != -1) {
            totleCharacterNum++;
        }
        if (UIManager.playerInfo.character4id != -1) {
            totleCharacterNum++;
        }
        if (UIManager.playerInfo.character1id != -1 && UIManager.playerInfo.character1id != 0) {
            curCharacterNum++;
        }
        if (UIManager.playerInfo.character2id != -1 && UIManager.playerInfo.character2id != 0) {
            curCharacterNum++;
        }
        if (UIManager.playerInfo.character3id != -1 && UIManager.playerInfo.character3id != 0) {
            curCharacterNum++;
        }
        if (UIManager.playerInfo.character4id != -1 && UIManager.playerInfo.character4id != 0) {
            curCharacterNum++;
        }
        this["characterNum"].Set(curCharacterNum + "/" + totleCharacterNum);
        this["unlockAll"].target.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any name other than "difficult" is read as a four-character prefix followed by the buff id,
    /// so "buff7" looks up buff 7.
    /// </summary>
    public void ShowBuffTooltip(string name) {
        if (!name.Equals("difficult")) {
            int id = int.Parse(name.Substring(4, name.Length - 4));
            StBuff buffConfigure = LocalDataService.GetStBuffById(id);
            UITooltip.Show(buffConfigure.description);
        } else {
            UITooltip.Show("普通：怪物强度 x1 , 掉落数量 x1\n" + "困难：怪物强度 x2 , 掉落数量 x2\n" + "地狱：怪物强度 x4 , 掉落数量 x4");
        }
    }

    /// <summary>
    /// Each purchase costs 10 diamonds. With fewer than 10, no buff is bought; instead the diamond
    /// pop-up's callback adds 500, saves and refreshes the shared panel. Indexes "7" to "10" map to
    /// the playerInfo flags with the same number.
    /// </summary>
    public void BuyBuff(string index) {
        if (UIManager.playerInfo.diamond < 10) {
            DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () => {
                UIManager.playerInfo.diamond += 500;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
            }, null);
        } else {
            switch (index) {
                case "7":
                    // A flag that is already set returns before the charge, so a buff is never
                    // paid for twice.
                    if (UIManager.playerInfo.buff7) {
                        GameAudioManager.PlayBGM("ui_error");
                        MessageBoxCtrl.ShowUp("已经购买过该BUFF！", null);
                        return;
                    } else {
                        GameAudioManager.PlayBGM("ui_compose");
                        UIManager.playerInfo.buff7 = true;
                    }
                    break;

                case "8":
                    if (UIManager.playerInfo.buff8) {
                        GameAudioManager.PlayBGM("ui_error");
                        MessageBoxCtrl.ShowUp("已经购买过该BUFF！", null);
                        return;
                    } else {
                        GameAudioManager.PlayBGM("ui_compose");
                        UIManager.playerInfo.buff8 = true;
                    }
                    break;

                case "9":
                    if (UIManager.playerInfo.buff9) {
                        GameAudioManager.PlayBGM("ui_error");
                        MessageBoxCtrl.ShowUp("已经购买过该BUFF！", null);
                        return;
                    } else {
                        GameAudioManager.PlayBGM("ui_compose");
                        UIManager.playerInfo.buff9 = true;
                    }
                    break;

                case "10":
                    if (UIManager.playerInfo.buff10) {
                        GameAudioManager.PlayBGM("ui_error");
                        MessageBoxCtrl.ShowUp("已经购买过该BUFF！", null);
                        return;
                    } else {
                        GameAudioManager.PlayBGM("ui_compose");
                        UIManager.playerInfo.buff10 = true;
                    }
                    break;
            }
            // The charge is taken after the flag is set, and both are saved in the same call.
            UIManager.playerInfo.diamond -= 10;
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            UpdateBuffIcon();
            UIManager.currentCommonPanel.UpdateUI();
        }
    }

    /// <summary>
    /// Each filled slot adds its role's supportbuff at strength 20, except id 3 at 40 and id 4 at
    /// 10. Three filled slots also add buff 2 at 20; four add buff 2 and buff 6 at 10. Bought flags
    /// add 7 at 30, 8 and 9 at 10, and 10 at 50. Example: three roles with supportbuff 1, 3 and 4
    /// give {1:20, 3:40, 4:10, 2:20}.
    /// </summary>
    private void UpdateBuffIcon() {
        buffs.Clear();
        int supportNum = 0;
        if (UIManager.playerInfo.character1id != 0 && UIManager.playerInfo.character1id != -1) {
            // stRole is overwritten by each slot and only used within that step.
            stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character1id);
            buffs.Add(stRole.supportbuff, stRole.supportbuff == 1 ? 20 : (stRole.supportbuff == 3 ? 40 : (stRole.supportbuff == 4 ? 10 : 20)));
            supportNum++;
        }
        if (UIManager.playerInfo.character2id != 0 && UIManager.playerInfo.character2id != -1) {
            stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character2id);
            buffs.Add(stRole.supportbuff, stRole.supportbuff == 1 ? 20 : (stRole.supportbuff == 3 ? 40 : (stRole.supportbuff == 4 ? 10 : 20)));
            supportNum++;
        }
        if (UIManager.playerInfo.character3id != 0 && UIManager.playerInfo.character3id != -1) {
            stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character3id);
            buffs.Add(stRole.supportbuff, stRole.supportbuff == 1 ? 20 : (stRole.supportbuff == 3 ? 40 : (stRole.supportbuff == 4 ? 10 : 20)));
            supportNum++;
        }
        if (UIManager.playerInfo.character4id != 0 && UIManager.playerInfo.character4id != -1) {
            stRole = LocalDataService.GetStRoleById(UIManager.playerInfo.character4id);
            buffs.Add(stRole.supportbuff, stRole.supportbuff == 1 ? 20 : (stRole.supportbuff == 3 ? 40 : (stRole.supportbuff == 4 ? 10 : 20)));
            supportNum++;
        }
        if (supportNum == 4) {
            buffs.Add(2, 20);
            buffs.Add(6, 10);
        } else if (supportNum == 3) {
            buffs.Add(2, 20);
        }
        if (UIManager.playerInfo.buff7) {
            buffs.Add(7, 30);
        }
        if (UIManager.playerInfo.buff8) {
            buffs.Add(8, 10);
        }
        if (UIManager.playerInfo.buff9) {
            buffs.Add(9, 10);
        }
        if (UIManager.playerInfo.buff10) {
            buffs.Add(10, 50);
        }

        // Icons "buff1color" to "buff10color" each need at least two child UISprites. Owned buffs
        // are lit white, with a light blue second sprite for the bought buffs 7–10; missing buffs
        // have both sprites greyed.
        for (int i = 1; i < 11; i++) {
            UISprite[] sprites = this["buff" + i + "color"].target.GetComponentsInChildren<UISprite>();
            if (buffs.ContainsKey(i)) {
                sprites[0].color = Color.white;

                if (i >= 7 && i <= 10) {
                    sprites[1].color = new Color(0.31764707f, 0.9254902f, 1);
                } else {
                    sprites[1].color = Color.white;
                }
            } else {
                sprites[0].color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
                sprites[1].color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
            }
        }
    }

    /// <summary>
    /// UpdateUI is passed as the callback so that this panel redraws the slots from playerInfo when
    /// the selection panel invokes it.
    /// </summary>
    public void ShowSelectCharacterPanel(string index) {
        GameAudioManager.PlayBGM("ui_click");
        SelectCharacterUIManager.OpenSelectCharacterPanel(UIManager.uiRoot, int.Parse(index), UpdateUI);
    }

    /// <summary>
    /// The fifth character of lockIndex, a single digit, picks the slot: 1, 2 and 3 mean the
    /// second, third and fourth. The price is 200 when exactly two slots are unlocked and 500
    /// otherwise. Diamonds are checked and deducted only inside the confirm callback, and the save
    /// happens in OnUnlockSupportUnit.
    /// </summary>
    public void UnlockSupportUnit(string lockIndex) {
        GameAudioManager.PlayBGM("ui_error");
        curUnlockIndex = int.Parse(lockIndex.Substring(4, 1));
        int price = (totleCharacterNum == 2 ? 200 : 500);
        MessageBoxCtrl.ShowUp("是否花费" + price + "钻石解锁该支援栏位？", () => {
            if (UIManager.playerInfo.diamond >= price) {
                UIManager.playerInfo.diamond -= price;
                OnUnlockSupportUnit();
            } else {
                DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () => {
                    UIManager.playerInfo.diamond += 500;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    UIManager.currentCommonPanel.UpdateUI();
                }, null);
            }
        }, null);
    }

    /// <summary>
    /// Setting the slot from -1 to 0 unlocks it empty and ready for a character. The save here also
    /// stores the diamonds deducted in the confirm callback.
    /// </summary>
    private void OnUnlockSupportUnit() {
        switch (curUnlockIndex) {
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

        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UpdateUI();
        UIManager.currentCommonPanel.UpdateUI();
    }

    /// <summary>
    /// The mask appears with the sliding difficulty panel, and CloseChooseDifficult hides it again.
    /// </summary>
    public void OpenChooseDifficult() {
        this["difficultpanel"].target.GetComponent<TweenPosition>().PlayForward();
        this["mask"].target.gameObject.SetActive(true);
    }

    public void CloseChooseDifficult() {
        this["difficultpanel"].target.GetComponent<TweenPosition>().PlayReverse();
        this["mask"].target.gameObject.SetActive(false);
    }

    /// <summary>
    /// "nightmare" maps to E_Hell. An unknown string leaves difficult and its colour unchanged, but
    /// the label is still rewritten from the current value.
    /// </summary>
    public void SelectDifficult(string difficultType) {
        switch (difficultType) {
            case "normal":
                difficult = Difficulty_Type_Enum.E_Normal;
                this["difficultcolor"].Set(Color.green);
                break;

            case "hard":
                difficult = Difficulty_Type_Enum.E_Hard;
                this["difficultcolor"].Set(Color.white);
                break;

            case "nightmare":
                difficult = Difficulty_Type_Enum.E_Hell;
                this["difficultcolor"].Set(Color.red);
                break;
        }

        this["diffcultLabel"].Set(difficult == Difficulty_Type_Enum.E_Normal ? "普通" : (difficult == Difficulty_Type_Enum.E_Hard ? "困难" : "地狱"));
    }

    /// <summary>
    /// The work runs as a coroutine so that the one-second pause before loading does not block the
    /// frame.
    /// </summary>
    public void StartGame() {
        GameAudioManager.PlayBGM("ui_start");
        StartCoroutine(StartGameAndUpdatePlayerInfo());
    }

    /// <summary>
    /// Without enough stamina, only a message is shown and nothing changes. Otherwise gameData is
    /// filled, stamina and bought buffs are spent, playerInfo is saved and the battle scene loads.
    /// </summary>
    public IEnumerator StartGameAndUpdatePlayerInfo() {
        GameAudioManager.PlayBGM("ui_click");
        // A run costs 9 stamina unless the player is VIP.
        if (!UIManager.playerInfo.vip && UIManager.playerInfo.sp < 9) {
            MessageBoxCtrl.ShowUp("体力不足!", null);
        } else {
            string heroLvs = string.Empty;
            if (UIManager.playerInfo.character1id != 0 && UIManager.playerInfo.character1id != -1) {
                heroLvs = LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character1id).level + ",";
            }
            if (UIManager.playerInfo.character2id != 0 && UIManager.playerInfo.character2id != -1) {
                heroLvs += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character2id).level + ",";
            } else {
                heroLvs += "0,";
            }
            if (UIManager.playerInfo.character3id != 0 && UIManager.playerInfo.character3id != -1) {
                heroLvs += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character3id).level + ",";
            } else {
                heroLvs += "0,";
            }
            if (UIManager.playerInfo.character4id != 0 && UIManager.playerInfo.character4id != -1) {
                heroLvs += LocalDataService.GetDyRoleByStId(UIManager.playerInfo.character4id).level + "";
            } else {
                heroLvs += "0";
            }
            // A campaign stage copies its own boss, waves and enemy list; endless mode has no
            // boss.
            if (stMap != null) {
                UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_customs;
                UIManager.gameData.Difficulty = difficult;
                UIManager.gameData.CurrentLevel = stMap.id;
                UIManager.gameData.BossId = stMap.boss;
                UIManager.gameData.Wave = stMap.wave;
                // Enemy ids stay as strings, one per comma-separated entry.
                UIManager.gameData.EnemyList = stMap.enemyIDs.Split(new char[] { ',' });
            } else {
                // Floors above 100 reuse map 100's waves and endless enemies, while CurrentLevel
                // keeps the real floor; for example, floor 137 loads map 100 and reports 137.
                int mapId = floor >= 100 ? 100 : floor;
                StMap curStMap = LocalDataService.GetStMapById(mapId);
                UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_endless;
                UIManager.gameData.Difficulty = difficult;
                UIManager.gameData.CurrentLevel = floor;
                UIManager.gameData.BossId = 0;
                UIManager.gameData.Wave = curStMap.wave;
                UIManager.gameData.EnemyList = curStMap.endlessEnemyIDs.Split(new char[] { ',' });
            }
            UIManager.gameData.Buffs.Clear();

            // Replaces the buffs in gameData with the set that UpdateBuffIcon last built from the
            // party and purchases.
            UIManager.gameData.Buffs = buffs;

            // Bought buff flags are cleared here, so each purchase applies to one run only; the
            // stamina restore time is reset to now.
            if (!UIManager.playerInfo.vip) UIManager.playerInfo.sp -= 9;
            UIManager.playerInfo.buff7 = false;
            UIManager.playerInfo.buff8 = false;
            UIManager.playerInfo.buff9 = false;
            UIManager.playerInfo.buff10 = false;
            UIManager.playerInfo.lastRestoreSpTime = DateTime.Now.ToString();

            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            // The sp and mask objects stay active through the one-second wait, until Loading takes
            // over with the battle scene.
            this["sp"].target.gameObject.SetActive(true);
            this["mask"].target.gameObject.SetActive(true);
            UIManager.currentCommonPanel.UpdateUI();
            yield return new WaitForSeconds(1);

            Loading.NextScene = "Shooting2D";
            Loading.EnterLoadingScene();
        }
    }
}
