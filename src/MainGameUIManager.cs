/*
 * Drives the in-game HUD. OpenMainGamePanel instantiates the panel prefab and calls Init, which
 * records the static instance, binds the operate buttons to handlers and fills the portraits,
 * skill icons, HP bar and clock. The handlers forward input to PlayerControllerBase.curPlayer only
 * while LevelManager reports a running game that accepts input. Each frame, Update refreshes the
 * portrait highlight, the skill cooldown mask, the pack-weapon timer and the off-screen enemy
 * warnings, while other game code calls the public methods to push HP, boss, round, buff and
 * weapon changes into the UI. Purchase paths set Time.timeScale to 0 and restore it to 1 in each
 * of their callbacks, and a chain of coroutines runs the tutorial when guidestep is 4.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 主游戏界面UI管理
/// </summary>
public class MainGameUIManager : GameCtrlBase
{
    /// <summary>
    /// Indexed by role id minus one, so a character id of 1 selects "spy01" and 4 selects
    /// "dryad01"; every portrait lookup in this class relies on ids staying within 1 to 4.
    /// </summary>
    private string[] roleSpriteNames = { "spy01", "nurse01", "lilith_6", "dryad01" };

    /// <summary>
    /// Holds the role record from the most recent lookup of the lead slot; ShowCharacterHead,
    /// ShowSkillAndAttackUI and ChangePeople each overwrite it before reading it.
    /// </summary>
    private DyRole dyRole;

    /// <summary>
    /// 是否长按
    /// </summary>
    private bool isPress = false;

    /// <summary>
    /// 是否暂停
    /// </summary>
    private bool isPause = false;

    /// <summary>
    /// 当前倒计时时间
    /// </summary>
    private float curTime;

    /// <summary>
    /// 游戏时间
    /// </summary>
    private int gameTime;

    /// <summary>
    /// 技能攻击倒计时
    /// </summary>
    private float curSkill;

    /// <summary>
    /// 技能总时间
    /// </summary>
    private float skillAll = 30f;

    /// <summary>
    /// 技能图标
    /// </summary>
    private UISprite skillSprite;

    /// <summary>
    /// 倒计时时间文本
    /// </summary>
    private UILabel timeLabel;

    /// <summary>
    /// 是否需要购买枪无限携带
    /// </summary>
    private bool needBuy;

    /// <summary>
    /// 实例
    /// </summary>
    private static MainGameUIManager _instance = null;

    /// <summary>
    /// 实 例
    /// </summary>
    public static MainGameUIManager Instance
    {
        get
        {
            return _instance;
        }
    }

    /// <summary>
    /// 打开主游戏界面
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static GameObject OpenMainGamePanel(GameObject parent)
    {
        // Loads the prefab from Resources and parents it under the given object; the new panel
        // must carry a MainGameUIManager component, because Init is called on it straight away.
        GameObject panel = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainGame/MainGamePanel"));
        panel.name = "MainGamePanel";
        MainGameUIManager controller = panel.GetComponent<MainGameUIManager>();
        controller.Init();
        return panel;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    protected override void Init()
    {
        // The base initialisation runs before anything here reads the this["..."] entries.
        base.Init();
        // Publishing the instance before building the UI lets other code reach the HUD as soon as
        // any of the following steps run.
        _instance = this;
        InitOperateButtons();
        InitUI();
        // Guide step 4 means the tutorial is due: the action buttons are hidden and ShowGuideStep5
        // begins a chain that re-enables them one per step.
        if (LevelManager.Instance.playerInfo.guidestep == 4)
        {
            DisableOperateButtons();
            StartCoroutine(ShowGuideStep5());
        }
    }

    /// <summary>
    /// 初始化操作按钮响应事件
    /// </summary>
    public void InitOperateButtons()
    {
        // Wires callbacks by the child's object name, so renaming a button in the prefab silently
        // leaves it without a handler; items with other names are skipped.
        UI_Container controller = this["operate"].target.gameObject.GetComponent<UI_Container>();
        for (int i = 0; i < controller.items.Length; i++)
        {
            UI_GameBase uiItem = controller.items[i];
            if (uiItem.name.Equals("BtnJump"))
            {
                uiItem.m_click = JumpClick;
            }
            else if (uiItem.name.Equals("BtnSkill2"))
            {
                uiItem.m_click = SkillClick;
            }
            else if (uiItem.name.Equals("BtnDash"))
            {
                uiItem.m_click = SlideClick;
            }
            else if (uiItem.name.Equals("BtnAttack"))
            {
                // The attack button uses press, hover and slide rather than click, so holding or
                // dragging onto it keeps issuing normal attacks.
                uiItem.m_press = AttackNormalPress;
                uiItem.m_hover = AttackNormalHover;
                uiItem.m_slide = AttackNormalSlide;
            }
            else if (uiItem.name.Equals("BtnSkill1"))
            {
                uiItem.m_press = AttackConPress;
            }
            else if (uiItem.name.Equals("BtnJoystick"))
            {
                // Joystick press, hover and slide all forward the pointer position, so dragging
                // steers the player continuously.
                uiItem.m_press = JoystickPress;
                uiItem.m_hover = JoystickHover;
                uiItem.m_slide = JoystickSlide;
            }
            else if (uiItem.name.Equals("BtnWeapon"))
            {
                uiItem.m_click = ChangeWeaponClick;
            }
            else if (uiItem.name.Equals("BtnWudi"))
            {
                uiItem.m_click = ClickWuDi;
            }
            else if (uiItem.name.Equals("BtnHp"))
            {
                uiItem.m_click = ClickHp;
            }
        }
        // Starts with no weapon-change hint; ChangeWeaponIcon fills it in later for the current
        // player type.
        this["changeweapon"].target.gameObject.GetComponent<UISprite>().spriteName = string.Empty;
    }

    /// <summary>
    /// 无敌
    /// </summary>
    /// <param name="localPosition"></param>
    private void ClickWuDi(Vector2 localPosition)
    {
        // With 20 or more diamonds the cost is paid straight away; if no current player exists,
        // nothing is charged and nothing happens.
        if (LevelManager.Instance.playerInfo.diamond >= 20)
        {
            if (PlayerControllerBase.curPlayer != null)
            {
                // The deduction is saved before the effect is applied, so the balance on disk
                // matches what was spent.
                LevelManager.Instance.playerInfo.diamond -= 20;
                LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                PlayerControllerBase.curPlayer.WuDi(5f);
            }
        }
        else
        {
            // Freezes the game while the message box is open; confirm leads to the purchase, whose
            // success and failure callbacks both restore the time scale, and cancel restores it as
            // well.
            Time.timeScale = 0;
            MessageBoxCtrl.ShowUp("钻石不足，是否花费20.00元购买300钻石送200钻石?", () =>
                {
                    PurchaseManager.Purchase(7, () =>
                    {
                        // A successful purchase only credits 500 diamonds; the player must press
                        // the button again to spend 20 of them.
                        LevelManager.Instance.playerInfo.diamond += 500;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                        Time.timeScale = 1;
                    }, () =>
                        {
                            Time.timeScale = 1;
                        });
                }, () =>
                    {
                        Time.timeScale = 1;
                    });
        }
    }

    /// <summary>
    /// 添加血量
    /// </summary>
    /// <param name="localPosition"></param>
    private void ClickHp(Vector2 localPosition)
    {
        // Same flow as ClickWuDi, but a paid press adds 100 HP instead.
        if (LevelManager.Instance.playerInfo.diamond >= 20)
        {
            if (PlayerControllerBase.curPlayer != null)
            {
                LevelManager.Instance.playerInfo.diamond -= 20;
                LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                PlayerControllerBase.curPlayer.AddHp(100);
            }
        }
        else
        {
            Time.timeScale = 0;
            MessageBoxCtrl.ShowUp("钻石不足，是否花费20.00元购买300钻石送200钻石?", () =>
            {
                PurchaseManager.Purchase(7, () =>
                {
                    LevelManager.Instance.playerInfo.diamond += 500;
                    LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                    Time.timeScale = 1;
                }, () =>
                {
                    Time.timeScale = 1;
                });
            }, () =>
            {
                Time.timeScale = 1;
            });
        }
    }

    /// <summary>
    /// 更换枪械
    /// </summary>
    /// <param name="localPosition"></param>
    private void ChangeWeaponClick(Vector2 localPosition)
    {
        // Like the other input handlers, this ignores presses unless the game is running and
        // LevelManager accepts input.
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        if (PlayerControllerBase.curPlayer != null)
        {
            // needBuy is raised by ClearWeaponIcon(Player_Type_Enum); until then the button just
            // switches to the pack weapon.
            if (!needBuy)
            {
                PlayerControllerBase.curPlayer.UsePackWeapon();
            }
            else
            {
                // Time stops for the purchase and resumes in both the success and failure
                // callbacks.
                Time.timeScale = 0;
                PurchaseManager.Purchase(8, () =>
                    {
                        LevelManager.Instance.playerInfo.coin += 30000;
                        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
                        // Looks up the pack weapon of the current player type and records the gun
                        // one id above its WeaponId; e.g. WeaponId 30 stores a DyGun with stgun_id
                        // 31.
                        WeaponData weapon = LevelManager.Instance.MWeaponBackpack.GetPackWeaponId(LevelManager.Instance.MPlayerType);
                        DyGun gun = LocalDataService.GetDyGunByStId(weapon.WeaponId + 1);
                        // A row is inserted only when none exists for that id, so a repeat
                        // purchase adds coins without creating a duplicate gun row.
                        if (gun == null)
                        {
                            gun = new DyGun();
                            gun.stgun_id = weapon.WeaponId + 1;
                            LocalDataService.InsertDyGun(gun);
                        }
                        Time.timeScale = 1;
                    }, () =>
                        {
                            Time.timeScale = 1;
                        });
            }
        }
    }

    /// <summary>
    /// 点击跳跃
    /// </summary>
    /// <param name="localPosition"></param>
    private void JumpClick(Vector2 localPosition)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        if (PlayerControllerBase.curPlayer != null)
            PlayerControllerBase.curPlayer.InputJump();
    }

    /// <summary>
    /// 点击技能
    /// </summary>
    /// <param name="localPosition"></param>
    private void SkillClick(Vector2 localPosition)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        // A skill can only be used once the cooldown has run out; presses during cooldown are
        // ignored.
        if (curSkill <= 0)
        {
            // The cooldown restarts only when InputSkill returns true, so a skill the player
            // refuses does not start the 30-second timer.
            if (PlayerControllerBase.curPlayer != null && PlayerControllerBase.curPlayer.InputSkill())
            {
                curSkill = skillAll;
            }
        }
        else
        {
        }
    }

    /// <summary>
    /// 点击滑铲
    /// </summary>
    /// <param name="localPosition"></param>
    private void SlideClick(Vector2 localPosition)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        if (PlayerControllerBase.curPlayer != null)
            PlayerControllerBase.curPlayer.InputSlide();
    }

    /// <summary>
    /// 点击攻击键
    /// </summary>
    /// <param name="localPosition"></param>
    private void AttackNormalPress(Vector2 localPosition, int type)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        // Type 0 or 2 starts the normal attack and any other type cancels it; the tutorial
        // coroutines pass 0 to start and 1 to release.
        if (type == 0 || type == 2)
        {
            if (PlayerControllerBase.curPlayer != null)
                PlayerControllerBase.curPlayer.InputNormalAttack();
        }
        else
        {
            if (PlayerControllerBase.curPlayer != null)
                PlayerControllerBase.curPlayer.InputNormalAttackCancel();
        }
    }

    /// <summary>
    /// 滑动到攻击键
    /// </summary>
    /// <param name="localPosition"></param>
    private void AttackNormalSlide(Vector2 localPosition, float weight)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        if (PlayerControllerBase.curPlayer != null)
            PlayerControllerBase.curPlayer.InputNormalAttack();
    }

    /// <summary>
    /// 悬停在攻击键
    /// </summary>
    /// <param name="localPosition"></param>
    private void AttackNormalHover(Vector2 localPosition, float weight)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        if (PlayerControllerBase.curPlayer != null)
            PlayerControllerBase.curPlayer.InputNormalAttack();
    }

    /// <summary>
    /// 点击攻击键
    /// </summary>
    /// <param name="localPosition"></param>
    private void AttackConPress(Vector2 localPosition, int type)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        // Types 0 and 2 trigger the combo attack; other types do nothing.
        if (type == 0 || type == 2)
        {
            PlayerControllerBase.curPlayer.InputConAttack();
        }
        else
        {
        }
    }

    /// <summary>
    /// 点击摇杆
    /// </summary>
    /// <param name="position"></param>
    private void JoystickPress(Vector2 position, int type)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        // A start press (type 0 or 2) sends the pointer position; any other type sends
        // Vector2.zero, which stops joystick input.
        if (type == 0 || type == 2)
        {
            if (PlayerControllerBase.curPlayer != null)
                PlayerControllerBase.curPlayer.InputJoystick(position);
        }
        else
        {
            PlayerControllerBase.curPlayer.InputJoystick(Vector2.zero);
        }
    }

    /// <summary>
    /// 悬停在摇杆
    /// </summary>
    /// <param name="position"></param>
    private void JoystickHover(Vector2 position, float weight)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        PlayerControllerBase.curPlayer.InputJoystick(position);
    }

    /// <summary>
    /// 滑动到摇杆
    /// </summary>
    /// <param name="position"></param>
    private void JoystickSlide(Vector2 position, float weight)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running)
            return;
        if (!LevelManager.Instance.CanInput)
            return;
        PlayerControllerBase.curPlayer.InputJoystick(position);
    }

    /// <summary>
    /// 初始化UI界面
    /// </summary>
    private void InitUI()
    {
        // Seeds the clock reference before UpdateGameTime starts, so the first second counts from
        // this moment.
        curTime = Time.time;
        ShowCharacterHead();
        ShowSkillAndAttackUI();
        UpdateHp();
        UpdateEnergy();
        // The clock coroutine runs for the lifetime of this component and ticks on scaled
        // Time.time, so it does not advance while timeScale is 0.
        StartCoroutine(UpdateGameTime());
    }

    /// <summary>
    /// 显示角色头像
    /// </summary>
    private void ShowCharacterHead()
    {
        // An id of -1 or 0 marks an empty slot; the lead slot's portrait is left as it is when
        // empty, while slots 2 to 4 hide their whole head object.
        if (LevelManager.Instance.playerInfo.character1id != -1 && LevelManager.Instance.playerInfo.character1id != 0)
        {
            // E.g. character1id 3 picks roleSpriteNames[2], "lilith_6".
            this["head1icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character1id - 1]);
            dyRole = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id);
            this["level1"].Set(dyRole.level);
            this["name"].Set(LocalDataService.GetStRoleById(LevelManager.Instance.playerInfo.character1id).name);
        }
        if (LevelManager.Instance.playerInfo.character2id != -1 && LevelManager.Instance.playerInfo.character2id != 0)
        {
            this["head2icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character2id - 1]);
        }
        else
            this["head2"].target.gameObject.SetActive(false);
        if (LevelManager.Instance.playerInfo.character3id != -1 && LevelManager.Instance.playerInfo.character3id != 0)
        {
            this["head3icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character3id - 1]);
        }
        else
            this["head3"].target.gameObject.SetActive(false);
        if (LevelManager.Instance.playerInfo.character4id != -1 && LevelManager.Instance.playerInfo.character4id != 0)
        {
            this["head4icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character4id - 1]);
        }
        else
            this["head4"].target.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示技能和攻击按钮ICON
    /// </summary>
    private void ShowSkillAndAttackUI()
    {
        // Sprite names are built from the role's st_id; st_id 2 gives "skill2_1" and "skill2_2",
        // and the attack icon uses the role's enname.
        dyRole = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id);
        this["skill1"].Set("skill" + dyRole.st_id + "_1");
        this["skill2"].Set("skill" + dyRole.st_id + "_2");
        this["attack"].Set("attack_" + LocalDataService.GetStRoleById(dyRole.st_id).enname);
        // Resizes the attack sprite to its source size, since icons for different roles may differ
        // in size.
        this["attack"].target.GetComponent<UISprite>().MakePixelPerfect();
    }

    /// <summary>
    /// 更新血量
    /// </summary>
    public void UpdateHp()
    {
        // HP is shown in both running and paused states; other states leave the bar untouched.
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running && LevelManager.Instance.GameState != Game_State_Enum.S_Pause)
            return;
        // Negative HP is clamped to 0 for display.
        int curHp = PlayerControllerBase.curPlayer.DataHp <= 0 ? 0 : PlayerControllerBase.curPlayer.DataHp;
        this["curhp"].Set(curHp);
        this["maxhp"].Set("/" + PlayerControllerBase.curPlayer.DataMaxHp);
        // The bar's position runs from 221 at full HP to 648 at zero HP; e.g. 50 of 100 HP gives
        // 221 + 427 × 0.5 = 434.5.
        this["hp"].Set(new Vector2(221 + 427 * (1 - curHp / (float)PlayerControllerBase.curPlayer.DataMaxHp), 0));
    }

    /// <summary>
    /// 切换Boss血量条显示
    /// </summary>
    /// <param name="state">true:显示 false:隐藏</param>
    public void SwitchBossHp(bool state)
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running && LevelManager.Instance.GameState != Game_State_Enum.S_Pause)
            return;
        this["boss"].target.gameObject.SetActive(state);
    }

    /// <summary>
    /// 更新Boss血量
    /// </summary>
    public void UpdateBossHp()
    {
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running && LevelManager.Instance.GameState != Game_State_Enum.S_Pause)
            return;
        int curHp = LevelManager.Instance.BossData.DataHp <= 0 ? 0 : LevelManager.Instance.BossData.DataHp;
        // The percentage is rounded to a whole number; e.g. 333 of 1000 gives 33.3, which is shown
        // as "33%".
        this["bosshprate"].Set(Mathf.Round((curHp / (float)LevelManager.Instance.BossData.DataMaxHp) * 100) + "%");
        this["bosshp"].Set(new Vector2(221 + 427 * (1 - curHp / (float)LevelManager.Instance.BossData.DataMaxHp), 0));
        // When the boss's HP reaches zero the bar hides itself through SwitchBossHp.
        if (curHp <= 0)
        {
            SwitchBossHp(false);
        }
    }

    /// <summary>
    /// 更新体力
    /// </summary>
    public void UpdateEnergy()
    {
        // Always sets the same position (220, 0); the value does not depend on any game data.
        this["energy"].Set(new Vector2(220, 0));
    }

    /// <summary>
    /// 更新游戏时间
    /// </summary>
    private IEnumerator UpdateGameTime()
    {
        while (true)
        {
            // Polls every frame and counts one second each time at least one has passed; resetting
            // curTime to the current time discards any fraction beyond the second.
            if (Time.time - curTime >= 1)
            {
                curTime = Time.time;
                gameTime++;
                this["time"].Set(Tools.FormatSecondsToTimeString(gameTime));
            }
            // Waits until the end of each frame, so the label updates at most once per frame.
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// 开始选择头像
    /// </summary>
    public void SelectCharacterPressStart()
    {
        // A press only arms selection during running or paused states; SelectCharacterPressEnd
        // clears the flag whatever the state.
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running && LevelManager.Instance.GameState != Game_State_Enum.S_Pause)
            return;
        isPress = true;
    }

    /// <summary>
    /// 结束选择头像
    /// </summary>
    public void SelectCharacterPressEnd()
    {
        // On release, the collider under the pointer names the target slot; names other than head2
        // to head4 fall through the switch in ChangePeople, which then just refreshes the lead
        // slot.
        if (isPress && UICamera.lastHit.collider != null)
        {
            ChangePeople(UICamera.lastHit.collider.name);
        }
        isPress = false;
    }

	public void ChangePeople(Player_Type_Enum playerType)
	{
		string head = string.Empty;
		// Maps a player type to the portrait slot holding that id; if no slot matches, head stays
		// empty and the overload below only refreshes the current lead.
		if ((int)playerType == LevelManager.Instance.playerInfo.character2id)
			head = "head2";
		else if ((int)playerType == LevelManager.Instance.playerInfo.character3id)
			head = "head3";
		else if ((int)playerType == LevelManager.Instance.playerInfo.character4id)
			head = "head4";
		ChangePeople(head);
	}
		
    /// <summary>
    /// 切换角色
    /// </summary>
    /// <param name="head"></param>
    public void ChangePeople(string head)
    {
        // Keeps the old lead id so it can be moved into the slot the new lead came from.
        int oldLeadId = LevelManager.Instance.playerInfo.character1id;
        switch (head)
        {
            case "head2":
                // The ids are swapped only if LevelManager accepts the change; e.g. with lead 1
                // and slot 2 holding 3, success leaves lead 3 and slot 2 holding 1, with head2icon
                // redrawn for id 1.
                if (LevelManager.Instance.ChangePeople((Player_Type_Enum)LevelManager.Instance.playerInfo.character2id))
                {
                    LevelManager.Instance.playerInfo.character1id = LevelManager.Instance.playerInfo.character2id;
                    LevelManager.Instance.playerInfo.character2id = oldLeadId;
                    this["head2icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character2id - 1]);
                }
                else
                { 
                }
                break;
            case "head3":
                if (LevelManager.Instance.ChangePeople((Player_Type_Enum)LevelManager.Instance.playerInfo.character3id))
                {
                    LevelManager.Instance.playerInfo.character1id = LevelManager.Instance.playerInfo.character3id;
                    LevelManager.Instance.playerInfo.character3id = oldLeadId;
                    this["head3icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character3id - 1]);
                }
                else
                {
                }
                break;
            case "head4":
                if (LevelManager.Instance.ChangePeople((Player_Type_Enum)LevelManager.Instance.playerInfo.character4id))
                {
                    LevelManager.Instance.playerInfo.character1id = LevelManager.Instance.playerInfo.character4id;
                    LevelManager.Instance.playerInfo.character4id = oldLeadId;
                    this["head4icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character4id - 1]);
                }
                else
                {
                }
                break;
        }
        // Runs on every path, including a rejected change, so the lead portrait, level and name
        // always reflect character1id.
        this["head1icon"].Set(roleSpriteNames[LevelManager.Instance.playerInfo.character1id - 1]);
        dyRole = LocalDataService.GetDyRoleByStId(LevelManager.Instance.playerInfo.character1id);
        this["level1"].Set(dyRole.level);
        this["name"].Set(LocalDataService.GetStRoleById(LevelManager.Instance.playerInfo.character1id).name);
        //切换枪械
        PlayerControllerBase.curPlayer.ChangeWeapon((dyRole.gun_id - 1) % 8 + 1);
        // The skill icons and HP are refreshed after the switch so they show the new lead's data.
        ShowSkillAndAttackUI();
        UpdateHp();
    }

    /// <summary>
    /// Called each frame from Update; head1 (the lead) is never highlighted.
    /// </summary>
    private void OnSelectCharacter()
    {
        if (isPress)
        {
            if (UICamera.lastHit.collider != null && UICamera.lastHit.collider.name.StartsWith("head") && !UICamera.lastHit.collider.name.Equals("head1"))
            {
                // The hovered slot is enlarged to 1.2 and set to alpha 0.75, and the switch below
                // resets the other two slots to scale 1 and alpha 0.5.
                this[UICamera.lastHit.collider.name].target.transform.localScale = Vector3.one * 1.2f;
                this[UICamera.lastHit.collider.name].target.GetComponent<UIPanel>().alpha = 0.75f;
                switch (UICamera.lastHit.collider.name)
                {
                    case "head2":
                        this["head3"].target.transform.localScale = Vector3.one;
                        this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
                        this["head4"].target.transform.localScale = Vector3.one;
                        this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
                        break;
                    case "head3":
                        this["head2"].target.transform.localScale = Vector3.one;
                        this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
                        this["head4"].target.transform.localScale = Vector3.one;
                        this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
                        break;
                    case "head4":
                        this["head2"].target.transform.localScale = Vector3.one;
                        this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
                        this["head3"].target.transform.localScale = Vector3.one;
                        this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
                        break;
                }
            }
            else
            {
                // When the pointer is not over a selectable slot, all three slots return to their
                // resting scale and alpha.
                this["head2"].target.transform.localScale = Vector3.one;
                this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
                this["head3"].target.transform.localScale = Vector3.one;
                this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
                this["head4"].target.transform.localScale = Vector3.one;
                this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
            }
        }
        else
        {
            this["head2"].target.transform.localScale = Vector3.one;
            this["head2"].target.GetComponent<UIPanel>().alpha = 0.5f;
            this["head3"].target.transform.localScale = Vector3.one;
            this["head3"].target.GetComponent<UIPanel>().alpha = 0.5f;
            this["head4"].target.transform.localScale = Vector3.one;
            this["head4"].target.GetComponent<UIPanel>().alpha = 0.5f;
        }
    }

    /// <summary>
    /// Runs every frame; apart from OnSelectCharacter, all of this work happens regardless of game
    /// state.
    /// </summary>
    private void Update()
    {
        OnSelectCharacter();
        UpdateSkill();
		
		ShowWeaponLeftTime ();
        ShowWarning();
    }

    /// <summary>
    /// 更新技能圈
    /// </summary>
    private void UpdateSkill()
    {
        // The mask and label are looked up once, on first use, and cached in fields.
        if (skillSprite == null)
        {
            skillSprite = this["mask"].target.gameObject.GetComponent<UISprite>();
        }
        if (timeLabel == null)
        {
            timeLabel = this["timelabel"].target.gameObject.GetComponent<UILabel>();
        }
        if (curSkill > 0)
        {
            // Counts down in scaled time; e.g. 15 s left fills the mask to 15 / 30 = 0.5, and 14.7
            // s shows "14" because the cast truncates.
            curSkill -= Time.deltaTime;
            skillSprite.fillAmount = curSkill / skillAll;
            timeLabel.text = ((int)curSkill).ToString();
        }
        else
        {
            // Once the cooldown is over, the countdown text is cleared.
            timeLabel.text = string.Empty;
        }
    }

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        // The click sound plays before the state check, so it is heard even when the pause is
        // refused.
        GameAudioManager.PlayBGM("ui_click");
        if (LevelManager.Instance.GameState != Game_State_Enum.S_Running && LevelManager.Instance.GameState != Game_State_Enum.S_Pause)
            return;
        // An empty name matches neither case in SwitchMusicOrSound, so the call only saves
        // settings and positions the music and sound toggles for the pause panel.
        SwitchMusicOrSound("");
        isPause = !isPause;
        this["pause"].target.gameObject.SetActive(isPause);
        // The tween is rewound on every toggle, so each time the game is paused the panel plays
        // its opening scale from the start.
        this["pause"].target.GetComponent<TweenScale>().ResetToBeginning();
        if (isPause)
        {
            this["pause"].target.GetComponent<TweenScale>().PlayForward();
            LevelManager.Instance.PauseGame();
            // On Android, also calls a "Pause" method on the current Unity activity through JNI;
            // both handles are disposed by the using blocks.
            using (AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject js = jo.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    js.Call("Pause");
                }
            }
        }
        else
        {
            LevelManager.Instance.ResumeGame();
        }
    }

    /// <summary>
    /// 退回关卡选择界面
    /// </summary>
    public void BackToMenu()
    {
        GameAudioManager.PlayBGM("ui_click");
        // The time scale is restored because the menu can be reached from the paused state, where
        // it was set to 0.
        Time.timeScale = 1;//防止暂停后直接back
        Loading.NextScene = "UI";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// 重来
    /// </summary>
    public void Restart()
    {
        GameAudioManager.PlayBGM("ui_click");
        // VIP players restart without spending stamina.
        if (!UIManager.playerInfo.vip && LevelManager.Instance.playerInfo.sp < 9)
        {
            MessageBoxCtrl.ShowUp("体力不足!", null);
            return;
        }
        // Stamina is deducted and saved before the scene reloads; the save happens for VIP players
        // too, just without the cost.
        if (!UIManager.playerInfo.vip) LevelManager.Instance.playerInfo.sp -= 9;
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        Time.timeScale = 1;
        // Restarting reloads the "Shooting2D" scene through the loading scene.
        Loading.NextScene = "Shooting2D";
        Loading.EnterLoadingScene();
    }

    /// <summary>
    /// 切换背景音乐、音效
    /// </summary>
    /// <param name="name">Music:背景音乐  Sound:音效</param>
    public void SwitchMusicOrSound(string name)
    {
        GameAudioManager.PlayBGM("ui_click");
        // "Music" and "Sound" each flip their setting; any other name changes nothing but still
        // saves and refreshes the display.
        switch (name)
        {
            case "Music":
                LevelManager.Instance.playerInfo.music = !LevelManager.Instance.playerInfo.music;
                break;
            case "Sound":
                LevelManager.Instance.playerInfo.sound = !LevelManager.Instance.playerInfo.sound;
                break;
        }
        LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
        // The sound lock mirrors the saved sound flag, so turning sound off locks sound effects.
        GameAudioManager.SoundLock = !LevelManager.Instance.playerInfo.sound;
        GameAudioManager.UpdateBGMVolume();
        // Each toggle knob sits at x 115 when its setting is on and at x -3 when it is off.
        this["music"].Set(!LevelManager.Instance.playerInfo.music ? new Vector3(-3, 0, 0) : new Vector3(115, 0, 0));
        this["sound"].Set(!LevelManager.Instance.playerInfo.sound ? new Vector3(-3, 0, 0) : new Vector3(115, 0, 0));
    }

    /// <summary>
    /// 更改枪口提示
    /// </summary>
    /// <param name="type"></param>
    public void ChangeWeaponIcon(Player_Type_Enum type)
    {
        // Only the player type currently in control changes the hint; calls for other types are
        // ignored.
        if (LevelManager.Instance.MPlayerType == type)
        {
			string icon = string.Empty;
			// The four player types each have a fixed icon; any other type results in an empty
			// sprite name, which hides the hint.
			if (type ==	Player_Type_Enum.player_type_Kelly)
				icon = "weapon31";
			else if (type == Player_Type_Enum.player_type_Lilith)
				icon = "weapon7";
			else if (type == Player_Type_Enum.player_type_Nana)
				icon = "weapon23";
			else if (type == Player_Type_Enum.player_type_Hanano)
				icon = "weapon15";
            if (this["changeweapon"].target != null)
            {
                this["changeweapon"].target.gameObject.GetComponent<UISprite>().spriteName = icon;
            }
        }
    }

    /// <summary>
    /// 清除枪口提示
    /// </summary>
    /// <param name="type"></param>
    public void ClearWeaponIcon(Player_Type_Enum type)
    {
        if (LevelManager.Instance.MPlayerType == type)
        {
            // Despite its name, this arms the purchase path: the next weapon-button press buys
            // instead of equipping, and the buy marker is shown.
            needBuy = true;
            this["buy"].target.gameObject.SetActive(needBuy);
        }
    }

    /// <summary>
    /// 清除枪口提示
    /// </summary>
    public void ClearWeaponIcon()
    {
        // Resets the hint and purchase state that ChangeWeaponIcon and
        // ClearWeaponIcon(Player_Type_Enum) set.
        this["changeweapon"].target.gameObject.GetComponent<UISprite>().spriteName = string.Empty;
        needBuy = false;
        this["buy"].target.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示枪械剩余时间
    /// </summary>
    public void ShowWeaponLeftTime()
    {
        // Skipped during the first campaign level while guidestep is 20 or less, so the tutorial
        // keeps its own control of these widgets.
        if(LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs && 
			LevelManager.Instance.MCurrentLevel == 1 && LevelManager.Instance.playerInfo.guidestep <= 20)
            return;
        // Because Update calls this every frame, the "buy" visibility chosen here replaces
        // whatever other methods set, except while the early return above is taken.
        WeaponData data = LevelManager.Instance.MWeaponBackpack.GetPackWeaponId(LevelManager.Instance.MPlayerType);
        if (data.NeedCheck)
        {
            this["equipTime"].target.gameObject.SetActive(true);
            // NowWhere 1 shows the equipped state and counts PackTime; otherwise the buy state is
            // shown and UseTime is counted.
            if (data.NowWhere == 1)
            {
                this["equip"].target.gameObject.SetActive(true);
                this["buy"].target.gameObject.SetActive(false);
                this["effect"].target.gameObject.SetActive(true);
                // Seconds are truncated and padded to two digits; e.g. 7.9 shows "00:07" and 12.3
                // shows "00:12".
                this["equipTime"].Set(data.PackTime >= 10 ? "00:" + (int)data.PackTime : "00:0" + (int)data.PackTime);
            }
            else
            {
                this["equip"].target.gameObject.SetActive(false);
                this["buy"].target.gameObject.SetActive(true);
                this["effect"].target.gameObject.SetActive(false);
                this["equipTime"].Set(data.UseTime >= 10 ? "00:" + (int)data.UseTime : "00:0" + (int)data.UseTime);
            }
        }
        else
        {
            this["equip"].target.gameObject.SetActive(false);
            this["buy"].target.gameObject.SetActive(false);
            this["equipTime"].target.gameObject.SetActive(false);
            this["effect"].target.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 更新关卡标签
    /// </summary>
    public void UpdateLevelLabel(int level, PLAY_MODE_ENUM type)
    {
        // Endless mode labels the number as a wave and other modes label it as a level.
        if (type == PLAY_MODE_ENUM.play_mode_endless)
        {
            this["levellabel"].target.gameObject.GetComponent<UILabel>().text = "第" + level + "波";
        }
        else
        {
            this["levellabel"].target.gameObject.GetComponent<UILabel>().text = "第" + level + "关";
        }
    }

    /// <summary>
    /// 显示回合信息
    /// </summary>
    public void ShowRoundInfo()
    {
        // Every wave but the last shows the numbered round banner; the last wave shows the final
        // banner instead.
        if (LevelManager.Instance.currentBoCount != LevelManager.Instance.allBoCount)
        {
            this["round"].target.gameObject.SetActive(true);
            // The round number comes from a sprite named "com_" plus the current wave count, e.g.
            // "com_3" for wave 3.
            this["round"].target.transform.FindChild("RoundNum").GetComponent<UISprite>().spriteName = "com_" + LevelManager.Instance.currentBoCount;
            TweenPosition[] tp = this["round"].target.GetComponentsInChildren<TweenPosition>();
            foreach (TweenPosition t in tp)
            {
                t.PlayForward();
                t.GetComponent<TweenColor>().PlayForward();
            }
        }
        else
        {
			this["final"].target.gameObject.SetActive(true);
			// Reaching the final wave of campaign level 2 while guidestep is 23 advances the
			// tutorial to 24 and saves it.
			if (LevelManager.Instance.playerInfo.guidestep == 23 &&LevelManager.Instance.GameState == Game_State_Enum.S_Running &&
				LevelManager.Instance.MPlayMode == PLAY_MODE_ENUM.play_mode_customs && LevelManager.Instance.MCurrentLevel == 2)
			{
				LevelManager.Instance.playerInfo.guidestep = 24;
				LocalDataService.UpdatePlayerInfo(LevelManager.Instance.playerInfo);
			}
        }
    }

    /// <summary>
    /// 当回合动画完成
    /// </summary>
    public void OnRoundAnimationFinished()
    {
        // Started as a coroutine so the banner stays up for two seconds before being reset.
        StartCoroutine(OnRoundAnimationFinishedYield());
    }

    /// <summary>
    /// 当回合动画完成(带延时)
    /// </summary>
    public IEnumerator OnRoundAnimationFinishedYield()
    {
        yield return new WaitForSeconds(2f);
        // The round banner is checked first, so when both banners are active only the round banner
        // is reset on this call.
        if (this["round"].target.gameObject.activeSelf)
        {
            TweenPosition[] tp = this["round"].target.GetComponentsInChildren<TweenPosition>();
            foreach (TweenPosition t in tp)
            {
                t.ResetToBeginning();
                t.GetComponent<TweenColor>().ResetToBeginning();
                // The round sprites' alpha is set back to 1 so the next banner starts fully
                // visible.
                t.GetComponent<UISprite>().alpha = 1;
            }
            this["round"].target.gameObject.SetActive(false);
        }
        else if (this["final"].target.gameObject.activeSelf)
        {
            TweenPosition[] tp = this["final"].target.GetComponentsInChildren<TweenPosition>();
            foreach (TweenPosition t in tp)
            {
                t.ResetToBeginning();
                t.GetComponent<TweenColor>().ResetToBeginning();
            }
            this["final"].target.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 改变Boss名称
    /// </summary>
    /// <param name="name"></param>
    public void ChangeBossName(string name)
    {
        this["namelabel"].target.gameObject.GetComponent<UILabel>().text = name;
    }

    /// <summary>
    /// 显示增益效果
    /// </summary>
    public void ShowBuffIcon()
    {
        int activeCount = 0;
        // Walks buff types 0 to 9 and maps each to its icon by enum name, regardless of the enum's
        // numeric order.
        for (int i = 0; i < 10; i++)
        {
            Buff_Type_Enum type = (Buff_Type_Enum)i;
            // A buff counts as active when the backpack's time for it is above zero.
            float allTime = LevelManager.Instance.MWeaponBackpack[type];
            // Active buffs fill the slots from b1 in turn; an inactive one's name is overwritten or
            // hidden.
            UISprite sprite = this["buffs"].target.gameObject.transform.Find("b" + (activeCount + 1)).gameObject.GetComponent<UISprite>();
            string spriteName = string.Empty;
            if (type == Buff_Type_Enum.E_Accuracy)
            {
                spriteName = "buff4";
            }
            else if (type == Buff_Type_Enum.E_ChrisLee)
            {
                spriteName = "buff2";
            }
            else if (type == Buff_Type_Enum.E_Coin)
            {
                spriteName = "buff3";
            }
            else if (type == Buff_Type_Enum.E_Crazy)
            {
                spriteName = "buff8";
            }
            else if (type == Buff_Type_Enum.E_DecreaseHp)
            {
                spriteName = "buff1";
            }
            else if (type == Buff_Type_Enum.E_Exp)
            {
                spriteName = "buff10";
            }
            else if (type == Buff_Type_Enum.E_HP)
            {
                spriteName = "buff5";
            }
            else if (type == Buff_Type_Enum.E_LuckStar)
            {
                spriteName = "buff7";
            }
            else if (type == Buff_Type_Enum.E_Oppose)
            {
                spriteName = "buff6";
            }
            else if (type == Buff_Type_Enum.E_Vulnerability)
            {
                spriteName = "buff9";
            }
            // E.g. if only types 2 and 5 are active: types 0 and 1 write into b1, type 2 then
            // takes b1 and raises the count to 1, type 5 takes b2, and types 6 to 9 write into b3,
            // which the next loop hides.
            sprite.spriteName = spriteName;
            if (allTime > 0)
            {
                activeCount++;
            }
        }

        // Slot b(i+1) is shown when i < activeCount, so with activeCount active buffs, b1 through
        // b(activeCount) are visible.
        for (int i = 0; i <= 9; i++)
        {
            UISprite sprite = this["buffs"].target.gameObject.transform.Find("b" + (i + 1)).gameObject.GetComponent<UISprite>();
            if (i < activeCount)
            {
                sprite.gameObject.SetActive(true);
            }
            else
            {
                sprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 显示警告字样
    /// </summary>
    public void ShowWarning()
    {
        // Both flags can be true at once when enemies lie off screen on both sides.
        bool left = false;
        bool right = false;
        foreach (EnemyAIData data in LevelManager.Instance.enemys)
        {
            // A camera-minus-enemy x gap of 6.5 or more places the enemy to the left; e.g. camera
            // x 10 and enemy x 3 gives 7, which turns on the left warning.
            if (Camera.main.transform.position.x - data.transform.position.x >= 6.5f)
            {
                left = true;
            }
            if (Camera.main.transform.position.x - data.transform.position.x <= -6.5f)
            {
                right = true;
            }
        }
        this["leftWarning"].target.gameObject.SetActive(left);
        this["rightWarning"].target.gameObject.SetActive(right);
    }

    /// <summary>
    /// 禁用操作按钮
    /// </summary>
    private void DisableOperateButtons()
    {
        // Hides the action buttons for the tutorial; the guide steps that follow turn attack,
        // special attack, dash and skill back on one at a time.
        this["attackBtn"].target.gameObject.SetActive(false);
        this["spattackBtn"].target.gameObject.SetActive(false);
        this["dashBtn"].target.gameObject.SetActive(false);
        this["skillBtn"].target.gameObject.SetActive(false);
        this["weaponBtn"].target.gameObject.SetActive(false);
    }

    /// <summary>
    /// 显示步骤5的的引导
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowGuideStep5()
    {
        // Each guide step follows the same pattern: wait, pause the game, open the guide panel,
        // then on close resume, simulate the taught input and start the next step.
        yield return new WaitForSeconds(0.5f);
        LevelManager.Instance.PauseGame();
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () =>
        {
            LevelManager.Instance.ResumeGame();
			// Simulates a joystick start press with direction (1, 0).
			JoystickPress(new Vector2(1f,0f),0);
            StartCoroutine(ShowGuideStep6());
        });
    }

    /// <summary>
    /// 显示步骤6的的引导
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowGuideStep6()
    {
        yield return new WaitForSeconds(.5f);
		// A release (type 1) sends Vector2.zero to the player, ending the simulated movement from
		// step 5; the position passed here is not used on that path.
		JoystickPress(new Vector2(-546f,-376f),1);
		yield return new WaitForSeconds(.25f);
        this["attackBtn"].target.gameObject.SetActive(true);
        LevelManager.Instance.PauseGame();
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () =>
        {
            LevelManager.Instance.ResumeGame();
			// Starts a normal attack as if the button were held; ShowGuideStep7 releases it 1.5
			// seconds later with type 1.
			AttackNormalPress(new Vector2(1710f,155.9f),0);
            StartCoroutine(ShowGuideStep7());
        });
    }

    /// <summary>
    /// 显示步骤7的的引导
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowGuideStep7()
    {
        yield return new WaitForSeconds(1.5f);

		AttackNormalPress(new Vector2(0f,0f),1);

        this["spattackBtn"].target.gameObject.SetActive(true);
        LevelManager.Instance.PauseGame();
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () =>
        {
            LevelManager.Instance.ResumeGame();
			// Starts a combo attack; ShowGuideStep8 sends type 1 after 2.5 seconds, which the
			// combo handler ignores.
			AttackConPress(new Vector2(523f,-376f),0);
            StartCoroutine(ShowGuideStep8());
        });
    }

    /// <summary>
    /// 显示步骤8的的引导
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowGuideStep8()
    {
        yield return new WaitForSeconds(2.5f);

		AttackConPress(new Vector2(523f, -376f),1);

        this["dashBtn"].target.gameObject.SetActive(true);
        LevelManager.Instance.PauseGame();
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () =>
        {
            LevelManager.Instance.ResumeGame();
            SlideClick(new Vector2(854f, -193f));
            StartCoroutine(ShowGuideStep9());
        });
    }

    /// <summary>
    /// 显示步骤9的的引导
    /// </summary>
    /// <returns></returns>
    public IEnumerator ShowGuideStep9()
    {
        yield return new WaitForSeconds(1.5f);
        LevelManager.Instance.PauseGame();
        this["skillBtn"].target.gameObject.SetActive(true);
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), () =>
        {
            LevelManager.Instance.ResumeGame();
            // Uses the skill through the normal click path, so the 30-second cooldown starts if
            // InputSkill accepts it; this is the last step of the chain.
            SkillClick(new Vector2(854f, -193f));
        });
    }

    /// <summary>
    /// 显示步骤24的的引导
    /// </summary>
    /// <returns></returns>
    public  void ShowGuideStep24()
    {
        LevelManager.Instance.PauseGame();
        // Opens the guide without a close callback; resuming the game is left to GuideStep24Event.
        GuideManager.OpenGuidePanel(GameObject.Find("UI Root"), null);
    }

    public void GuideStep24Event()
    {
        LevelManager.Instance.ResumeGame();
        // Resumes play and then swaps the lead with the role in slot 2 through the usual
        // ChangePeople path.
        ChangePeople("head2");
    }
}
