/*
 * Drives the NGUI character screen for four roles. It shows the selected role's stats, skills, gun
 * and four equipment slots, and switches the right side between a skill view with posed 3D models
 * and an equipment view made of EquipmentCtrl pages. OpenCharacterPanel builds the panel and calls
 * Init, which settles offline free exp, starts a once-a-second coroutine that keeps accruing it,
 * and selects the player's first role. SelectCharacter loads the role, gun and saved records into
 * the cur fields that the other methods read. ShowEquipIcon and UpdateRoleReminderIcon work out
 * each slot's next upgrade step and light red dots when materials and coin are enough. Saved state
 * goes through LocalDataService and UIManager.playerInfo, while curIndex, curRole, equips and
 * instance are static and outlive a single panel.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterUIManager: GameCtrlBase
{
	/// <summary>
	/// Points at the most recently initialised panel; Init assigns it, so it is set only after
	/// OpenCharacterPanel has run.
	/// </summary>
	public static CharacterUIManager instance;

	/// <summary>
	/// True while the right side shows the skill view; ShowEquipmentInfo clears it, while
	/// CloseEquipmentInfo and SelectCharacter set it again.
	/// </summary>
	private bool isSkillPanel=true;
	/// <summary>
	/// Selected role id as text, "1" to "4", used to build widget keys such as
	/// "char"+curIndex+"bg"; empty means nothing is selected yet.
	/// </summary>
	public static string curIndex=string.Empty;
	/// <summary>
	/// The current role's four equipment strings in slot order, each "id-stars" or the literal
	/// "null"; ShowEquipIcon refills it and ShowEquipmentInfo hands the entries to the
	/// EquipmentCtrl objects one by one.
	/// </summary>
	List<string> equipInfos=new List<string>();
	string action=string.Empty;
	List<int> materials=new List<int>();
	/// <summary>
	/// Holds the four slot controllers created by ShowEquipmentInfo; the loops that destroy them
	/// count down from index 3 and rely on exactly four entries.
	/// </summary>
	public static List<GameObject> equips=new List<GameObject>();
	/// <summary>
	/// The 3D model of the selected role, destroyed and replaced on every change of role.
	/// </summary>
	public static UIPlayerCtrl curRole=null; 
	/// <summary>
	/// One array of star sprites per equipment slot; stars[0] belongs to widget "stars2" because UI
	/// slot 1 is the gun.
	/// </summary>
	List<UISprite[]> stars=new List<UISprite[]>();

	/// <summary>
	/// Two posed skill models, destroyed and recreated by each Show3DUI call.
	/// </summary>
	private GameObject skillPose1;
	private GameObject skillPose2;
	/// <summary>
	/// Selected equipment slot 1 to 4, or 0 for none; its widgets are numbered one higher, as in
	/// "bg"+(curEquipIndex+1), because widget 1 is the gun.
	/// </summary>
	private int curEquipIndex;
	private UICenterOnChild equipmentGridCenter;
	/// <summary>
	/// When false, DragScrollViewCallBack uses curEquipIndex instead of the centred grid child;
	/// SelectEquipment clears it and the callback sets it back.
	/// </summary>
	private bool isDrag=true;

	private DyRole curDyRole;
	private StRole curStRole;
	private StGun curStGun;
	private DyGun curDyGun;
	private string[] idAndStars;

	/// <summary>
	/// Both lists follow the order of the role array from LocalDataService.GetAllDyRoles: each
	/// role's last saved accrual time and its free-exp cap.
	/// </summary>
	private List<DateTime> lastGainExpTimes=new List<DateTime>();
	private List<int> maxGainExp=new List<int>();
	private DyRole[] AllRoles;
	
	private List<GameObject> uiComponents=new List<GameObject>();//UI刷新效果的组件
	/// <summary>
	/// Diamond cost of the next free-exp claim, worked out in ShowPropertyInfo and charged by
	/// GainSaveExp.
	/// </summary>
	private int gainExpPrice;

	
	/// <summary>
	/// Instantiates the prefab under parent and calls Init itself, so a panel created any other way
	/// is never initialised; _onClose is stored in the base class field.
	/// </summary>
	public static GameObject OpenCharacterPanel(GameObject parent,Action _onClose)
	{
		GameObject panel=NGUITools.AddChild(parent,Resources.Load<GameObject>("UIPrefabs/Character/CharacterPanel"));
		panel.name="CharacterPanel";
		CharacterUIManager instance=panel.GetComponent<CharacterUIManager>();
		instance.onClose=_onClose;
		instance.Init();
		return panel;
	}
	
	/// <summary>
	/// Order matters here. InitFreeExp must fill the per-role exp lists and start the ticking
	/// coroutine before anything reads them, and uiComponents must be filled before
	/// SelectCharacter, whose ShowPropertyInfo walks that list.
	/// </summary>
	protected override void Init()
	{
		instance=this;


		InitFreeExp();
		// curIndex is static and can still hold a previous panel's selection; clearing it makes
		// SelectCharacter skip restoring an old frame and destroying a model that no longer
		// exists.
		curIndex=string.Empty;
		equipmentGridCenter=this["equipmentGrid"].target.GetComponent<UICenterOnChild>();
		equipmentGridCenter.onFinished=new SpringPanel.OnFinished(DragScrollViewCallBack);
		
		// These eight labels are added in the same order as the switch cases in
		// ShowUIRefreshEffect, which writes the matching value into each one.
		uiComponents.Add(this["fightpoint"].target.gameObject);
		uiComponents.Add(this["name"].target.gameObject);
		uiComponents.Add(this["atk"].target.gameObject);
		uiComponents.Add(this["hit"].target.gameObject);
		uiComponents.Add(this["def"].target.gameObject);
		uiComponents.Add(this["cri"].target.gameObject);
		uiComponents.Add(this["hp"].target.gameObject);
		uiComponents.Add(this["evd"].target.gameObject);
		SelectCharacter(UIManager.playerInfo.character1id.ToString());
		StartCoroutine(UpdateUI());
		base.Init();
	}
	/// <summary>
	/// Keeps the role grid and both skill cameras off for one second behind the mask, then shows
	/// them; at guide step 12 it opens the guide, whose close callback jumps to equipment slot 1.
	/// </summary>
	IEnumerator UpdateUI()
	{
		SwitchSkillCamera(false);
		this["characterGrid"].target.gameObject.SetActive(false);
		yield return new WaitForSeconds(1);
		this["mask"].target.gameObject.SetActive(false);
		this["characterGrid"].target.gameObject.SetActive(true);
		SwitchSkillCamera(true);

		if (UIManager.playerInfo.guidestep==12)
		{
			GuideManager.OpenGuidePanel(UIManager.uiRoot,()=>
			{
				SelectEquipment("1");
			});
		}
	}
	
	
	/// <summary>
	/// Selecting the current role again does nothing. Otherwise it resets the old portrait frame,
	/// swaps the 3D model, loads static and saved data for the role, gun and gun level, and always
	/// lands on the skill view.
	/// </summary>
	public void SelectCharacter(string index)
	{
		if (!curIndex.Equals(index))
		{
			GameAudioManager.PlayBGM("ui_click");
			//还原上一个选中的头像UI
			if (!curIndex.Equals(string.Empty))
			{
				this["char"+curIndex+"bg"].Set("六边形蓝光框");
				Destroy(curRole.gameObject);
			}

			// Recomputes the red dots of all four roles, not only the selected one.
			UpdateRoleReminderIcon();

			//选中新UI
			curIndex=index;
			this["char"+curIndex+"bg"].Set("六边形白框");
			this["selectCharacterBg"].Set(new Vector3(221,this["char"+curIndex+"bg"].target.transform.parent.localPosition.y));

			//删除技能动效
			RemoveSkillEffects();

			//更新角色数据
			curStRole=LocalDataService.GetStRoleById(int.Parse(curIndex));
			// The records are read as a chain: role by id, saved role by that id, static gun by
			// the saved gun_id, saved gun by that gun's id. Everything later in this class reads
			// these fields.
			curDyRole=LocalDataService.GetDyRoleByStId(curStRole.id);
			curStGun=LocalDataService.GetStGunById(curDyRole.gun_id);
			curDyGun=LocalDataService.GetDyGunByStId(curStGun.id);
			curRole=UIPlayerCtrl.ShowUIPlayer(this["characterGrid"].target.gameObject,curDyRole,curStRole.enname+"_UI","UI").GetComponent<UIPlayerCtrl>();
			curRole.name=curStRole.enname;
			//修正ui3d角色的初始朝向
			if (curRole.name.Equals("Hanano"))
			{
				curRole.transform.Rotate(transform.up,-160f);
			}else if (curRole.name.Equals("Kelly"))
			{
				curRole.transform.Rotate(transform.up,180f);
			}else if (curRole.name.Equals("Lilith"))
			{
				curRole.transform.Rotate(transform.up,-150f);
			}else if (curRole.name.Equals("Nana"))
			{
				curRole.transform.Rotate(transform.up,-170f);
			}

			// Role ids are taken as 1 to 4 here; each portrait's lock icon follows its saved
			// unlock flag.
			for (int i=0;i<4;i++)
			{
				DyRole dyRole=LocalDataService.GetDyRoleByStId(i+1);
				if (dyRole.unlock)
				{
					this["char"+(i+1).ToString()+"lock"].target.gameObject.SetActive(false);
				}else
				{
					this["char"+(i+1).ToString()+"lock"].target.gameObject.SetActive(true);
				}
			}

			//解锁/未解锁
			if (curDyRole.unlock)
			{	
				ShowEquipIcon();
				this["propertymiddle"].target.gameObject.SetActive(true);
				this["equipbottom"].target.gameObject.SetActive(true);
				this["unlock"].target.gameObject.SetActive(false);
			}
			else
			{
				// A locked role shows only its name and the unlock widget; the stats row and
				// equipment row stay hidden.
				this["name"].Set(curStRole.name);
				this["propertymiddle"].target.gameObject.SetActive(false);
				this["equipbottom"].target.gameObject.SetActive(false);
				this["unlock"].target.gameObject.SetActive(true);
			}
			
			ShowPropertyInfo();

			// isSkillPanel is forced true, so the branch below always picks the skill view.
			isSkillPanel=true;
			this["right"].target.gameObject.SetActive(true);

			// Close3DUI shows exit and points, so it must run before the lines that hide them
			// again. Clearing onFinished keeps callbacks from earlier selections from piling up on
			// the tween.
			Close3DUI();
			this["right"].target.GetComponent<TweenPosition>().onFinished.Clear();
			if (isSkillPanel)
			{
				// Show3DUI runs only once the right-hand tween finishes, so the poses appear after
				// the slide-in.
				this["right"].target.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(()=>{
					Show3DUI();
				}));
				//删除装备UI
				//显示技能UI
				this["character"].target.gameObject.SetActive(true);
				this["equipment"].target.gameObject.SetActive(false);
				this["exit"].target.gameObject.SetActive(false);
				this["points"].target.gameObject.SetActive(false);
			}
			else
			{
				ShowEquipmentInfo();
				this["equipment"].target.gameObject.SetActive(true);
				this["character"].target.gameObject.SetActive(false);
				this["exit"].target.gameObject.SetActive(true);
				this["points"].target.gameObject.SetActive(true);
			}
			
			// Restarting the tween from its beginning replays the slide-in on every role change.
			this["right"].target.GetComponent<TweenPosition>().ResetToBeginning();
			this["right"].target.GetComponent<TweenPosition>().PlayForward();
		}
	}

	/// <summary>
	/// Fills the stats through the staggered refresh coroutine and sets the rest directly. Bar
	/// widths use integer maths, multiplying before dividing so small values do not truncate to
	/// zero.
	/// </summary>
	private void ShowPropertyInfo()
	{
		StartCoroutine(ShowUIRefreshEffect());
		this["skill1name"].Set(curStRole.skill1);
		this["skill2name"].Set(curStRole.skill2);
		this["skilldescription1"].Set(curStRole.skilldescription1);
		this["skilldescription2"].Set(curStRole.skilldescription2);
		this["lv"].Set(curDyRole.level);
		// Example with a level-up need of 200 and exp of 50: the bar width is 99+381*50/200 =
		// 99+95 = 194, and the label shows 100*50/200 = 25%.
		this["expBar"].Set(99+381*curDyRole.exp/Tools.CalcRoleLevelUpExp(curDyRole.level));
		this["exp"].Set(100*curDyRole.exp/Tools.CalcRoleLevelUpExp(curDyRole.level)+"%");
		// The free-exp cap is half the level-up need, as in InitFreeExp. With a need of 200 and 30
		// stored, the bar is 89+372*30/100 = 200 and the label reads 30/100.
		this["saveexpBar"].Set(89+372*curDyRole.freeGainExp/(Tools.CalcRoleLevelUpExp(curDyRole.level)/2));
		this["saveexp"].Set(curDyRole.freeGainExp+"/"+(Tools.CalcRoleLevelUpExp(curDyRole.level)/2));
		this["free"].target.gameObject.SetActive(curDyRole.gainExpTime==0?true:false);
		this["unfree"].target.gameObject.SetActive(curDyRole.gainExpTime==0?false:true);
		// The first claim is free; after that the price doubles from 50. A gainExpTime of 1 costs
		// 50, 2 costs 100, 3 costs 200 and 4 costs 400, and any higher count stays at 400.
		gainExpPrice=curDyRole.gainExpTime==0?0:curDyRole.gainExpTime<=4?(int)(50*Mathf.Pow(2,(curDyRole.gainExpTime-1))):400;
		this["unfreePrice"].Set(gainExpPrice);
		this["atkplus"].Set(curDyRole.atk);
		this["defplus"].Set(curDyRole.def);
		this["hpplus"].Set(curDyRole.hp);
		this["skillicon1"].Set("skill"+curStRole.id+"_1");
		this["skillicon2"].Set("skill"+curStRole.id+"_2");
	}

	/// <summary>
	/// Draws the gun slot (widget 1) and the four equipment slots (widgets 2 to 5). For each
	/// equipment slot it decides the red dot by working out the next upgrade step, finding its
	/// upgrade row and checking materials and coin.
	/// </summary>
	private void ShowEquipIcon()
	{
		equipInfos.Clear();
		equipInfos.Add(curDyRole.equip1);
		equipInfos.Add(curDyRole.equip2);
		equipInfos.Add(curDyRole.equip3);
		equipInfos.Add(curDyRole.equip4);

		// i is the widget slot minus one: i 0 is the gun, and i 1 to 4 read equipInfos[i-1].
		for (int i=0;i<5;i++)
		{
			if (i==0)
			{
				// gun_id 0 means no gun, shown with a fixed empty frame colour, the placeholder
				// icon "weapon9999" and its label.
				if (curDyRole.gun_id!=0)
				{
					// Each quality letter D, C, B, A or S has its own frame colour; the equipment
					// slots below use the same table.
					switch (curStGun.quality)
					{
					case "D":
						this["frame"+(i+1)].Set(Color.white);
						break;
					case "C":
						this["frame"+(i+1)].Set(new Color(59f/255,208f/255,0));
						break;
					case "B":
						this["frame"+(i+1)].Set(new Color(0,171f/255,1));
						break;
					case "A":
						this["frame"+(i+1)].Set(new Color(199f/255,0,231f/255));
						break;
					case "S":
						this["frame"+(i+1)].Set(new Color(1,121f/255,0));
						break;
					}
				}
				else
				{
					this["frame"+(i+1)].Set(new Color(1,0,111f/255));
				}
				this["icon"+(i+1)].Set(curDyRole.gun_id!=0?"weapon"+curDyRole.gun_id:"weapon9999");
				this["label"+(i+1)].target.gameObject.SetActive(curDyRole.gun_id!=0?false:true);
				this["gunlevel"].Set(curDyGun==null||curDyGun.level==0?string.Empty:"+"+curDyGun.level);
				// Maps gun_id onto a weapon model 1 to 8: gun_id 10 gives (9%8)+1 = 2, and gun_id
				// 17 gives 1.
				curRole.ShowWeapon((curDyRole.gun_id-1)%8+1);
			}
			else
			{
				// The star arrays are collected only on the first pass, which adds all four in
				// slot order; later passes reuse them.
				if (stars.Count!=4)
				{
					stars.Add(this["stars"+(i+1)].target.GetComponentsInChildren<UISprite>());
				}
				
				string equipmentInfo=equipInfos[i-1];
				string oldequipmentInfo=equipmentInfo;
				// An empty slot is checked as if it held the role's starting item with one star.
				// Role 1 uses ids 11, 31, 51 and 71; role 2 uses 1, 21, 41 and 61; role 3 uses 6,
				// 26, 46 and 66; role 4 uses 16, 36, 56 and 76.
				if (equipmentInfo.Equals("null"))
				{
					switch (curIndex)
					{
					case "1":
						equipmentInfo=(11+(i-1)*20)+"-1";
						break;
					case "2":
						equipmentInfo=(1+(i-1)*20+"-1");
						break;
					case "3":
						equipmentInfo=(6+(i-1)*20+"-1");
						break;
					case "4":
						equipmentInfo=(16+(i-1)*20+"-1");
						break;
					}
				}
				bool isUpgrade=false;
				idAndStars=equipmentInfo.Split('-');
				// The id modulo 5 is the tier inside a group of five ids, with 0 counting as tier
				// 5, and the second part is the star count up to 5. Below five stars the next step
				// is "tier-(stars+1)"; at five stars it is the next tier at one star; tier 5 at
				// five stars is "max". For example, "12-3" gives "2-4", "14-5" gives "5-1" and
				// "15-2" gives "5-3".
				if ((int.Parse(idAndStars[0])%5)!=0&&int.Parse(idAndStars[1])!=5)
				{
					action=(int.Parse(idAndStars[0])%5).ToString()+"-"+(int.Parse(idAndStars[1])+1);
				}else if ((int.Parse(idAndStars[0])%5)!=0&&int.Parse(idAndStars[1])==5)
				{
					action=((int.Parse(idAndStars[0])%5)+1).ToString()+"-1";
				}else if ((int.Parse(idAndStars[0])%5)==0&&int.Parse(idAndStars[1])!=5)
				{
					action="5-"+(int.Parse(idAndStars[1])+1);
				}else if ((int.Parse(idAndStars[0])%5)==0&&int.Parse(idAndStars[1])==5)
				{
					action="max";
				}
				// An empty slot always needs the first step, "1-1", whatever value was computed
				// above.
				if (oldequipmentInfo.Equals("null"))
				{
					action="1-1";
				}
				
				if (!action.Equals("max"))
				{
					// Several rows can share an action, and each row's actionIDs is a comma list
					// of item ids. A step to a new tier ("x-1" on a filled slot) is matched on the
					// next item id, id+1; other steps are matched on the current id. So "14-5"
					// looks for a row listing 15, and "12-3" for one listing 12.
					StUpgrade[] stUpgrades=LocalDataService.GetStUpgradesByAction(action);
					StUpgrade stUpgrade=null;
					for (int n=0;n<stUpgrades.Length;n++)
					{
						string[] ids=stUpgrades[n].actionIDs.Split(',');
						for (int j=0;j<ids.Length;j++)
						{
							if (action.Split('-')[1].Equals("1")&&!oldequipmentInfo.Equals("null"))
							{
								if (int.Parse(ids[j])==int.Parse(idAndStars[0])+1)
								{
									stUpgrade=stUpgrades[n];
									break;
								}
							}else if (int.Parse(ids[j])==int.Parse(idAndStars[0]))
							{
								stUpgrade=stUpgrades[n];
								break;
							}
						}
						
						if (stUpgrade!=null)
						{
							break;
						}
					}
					
					// material1 to material10 are the required counts of the materials with static
					// ids 1 to 10; 0 means that material is not needed.
					materials.Clear();
					materials.Add(stUpgrade.material1);
					materials.Add(stUpgrade.material2);
					materials.Add(stUpgrade.material3);
					materials.Add(stUpgrade.material4);
					materials.Add(stUpgrade.material5);
					materials.Add(stUpgrade.material6);
					materials.Add(stUpgrade.material7);
					materials.Add(stUpgrade.material8);
					materials.Add(stUpgrade.material9);
					materials.Add(stUpgrade.material10);
					
					// The loop breaks on the first material that is missing or short. It reaches
					// the check at j 9 only when all ten pass, and the slot counts as upgradable
					// only if the coin also covers the price.
					for (int j=0;j<10;j++)
					{
						if (materials[j]!=0)
						{
							DyMaterial dyMaterial=LocalDataService.GetDyMaterialByStId(j+1);
							if (dyMaterial==null||dyMaterial.num<materials[j])
							{
								break;
							}
						}
						
						if (j==9&&UIManager.playerInfo.coin>=stUpgrade.price)
						{
							isUpgrade=true;
						}
					}
				}
				
				//根据是否可以强化显示红色小圆点
				if (isUpgrade)
				{
					this["reminder"+(i+1)].target.gameObject.SetActive(true);
				}
				else
				{
					this["reminder"+(i+1)].target.gameObject.SetActive(false);
				}

				// The icon choice uses the stored string, not the substituted default, so an empty
				// slot shows the placeholder icon and no stars.
				if (equipInfos[i-1].Equals("null"))
				{
					this["icon"+(i+1)].Set("equipment"+"9999");
					this["frame"+(i+1)].Set(new Color(1,0,111f/255));
					this["label"+(i+1)].target.gameObject.SetActive(true);
					this["stars"+(i+1)].target.gameObject.SetActive(false);
				}else
				{
					StEquipment stEquipment=LocalDataService.GetStEquipmentById(int.Parse(idAndStars[0]));
					this["icon"+(i+1)].Set("equipment"+idAndStars[0]);
					this["label"+(i+1)].target.gameObject.SetActive(false);
					switch (stEquipment.quality)
					{
					case "D":
						this["frame"+(i+1)].Set(Color.white);
						break;
					case "C":
						this["frame"+(i+1)].Set(new Color(59f/255,208f/255,0));
						break;
					case "B":
						this["frame"+(i+1)].Set(new Color(0,171f/255,1));
						break;
					case "A":
						this["frame"+(i+1)].Set(new Color(199f/255,0,231f/255));
						break;
					case "S":
						this["frame"+(i+1)].Set(new Color(1,121f/255,0));
						break;
					}
					this["stars"+(i+1)].target.gameObject.SetActive(true);
					// The first star-count sprites are lit and the rest hidden; Reposition then
					// lays out only the lit ones.
					for (int j=0;j<stars[i-1].Length;j++)
					{
						if (j>=int.Parse(idAndStars[1]))
						{
							stars[i-1][j].gameObject.SetActive(false);
						}else
						{
							stars[i-1][j].gameObject.SetActive(true);
						}
					}
					this["stars"+(i+1)].target.GetComponent<UIGrid>().Reposition();
				}
			}
		}
	}

	/// <summary>
	/// Success callback from EquipmentCtrl, passed the updated saved role. The effect is chosen
	/// from the slot's old value: an empty slot gives the compose effect, five stars give the
	/// quality effect, and anything else gives the star effect. Each lit star of the slot then gets
	/// its own effect.
	/// </summary>
	void RefreshEquipIconByComposeSuccess(DyRole newDyRole,string _oldequipmentInfo)
	{
		curDyRole=newDyRole;
		ShowPropertyInfo();
		// ShowEquipIcon must run before the star loop below, which reads the new star count from
		// the refreshed equipInfos.
		ShowEquipIcon();
		UIManager.currentCommonPanel.UpdateUI();
		UpdateRoleReminderIcon();

		if (_oldequipmentInfo.Equals("null"))
		{
			StartCoroutine(UIEffectManager.ShowComposeEffect(this["icon"+(curEquipIndex+1)].target.gameObject,new Vector3(190,190,1)));
		}else if (int.Parse(_oldequipmentInfo.Split('-')[1])==5)
		{
			StartCoroutine(UIEffectManager.ShowUpgradeQualityEffect(this["icon"+(curEquipIndex+1)].target.gameObject,new Vector3(405,405,1)));

		}else
		{
			StartCoroutine(UIEffectManager.ShowUpgradeStarEffect(this["icon"+(curEquipIndex+1)].target.gameObject,new Vector3(275,275,1)));
		}

		// stars and equipInfos are indexed by curEquipIndex-1, so this relies on curEquipIndex
		// being the slot 1 to 4 that was composed. An old "12-3" becoming "12-4" plays the star
		// effect and then four star effects.
		for (int i=0;i<stars[curEquipIndex-1].Length;i++)
		{
			if (i<int.Parse(equipInfos[curEquipIndex-1].Split('-')[1]))
			{
				StartCoroutine(UIEffectManager.ShowStarEffect(stars[curEquipIndex-1][i].gameObject,new Vector3(70f,70f,1f)));
			}
		}
	}

	/// <summary>
	/// Redraws what depends on materials and coin without replacing curDyRole.
	/// </summary>
	void RefreshEquipIconByComposeFailed()
	{
		UIManager.currentCommonPanel.UpdateUI();
		ShowEquipIcon();
		UpdateRoleReminderIcon();
	}
	
	/// <summary>
	/// Switches the right side to the equipment view. Clearing onFinished drops any pending
	/// Show3DUI, and the grid is rebuilt with one EquipmentCtrl per slot from equipInfos, which
	/// ShowEquipIcon must already have filled for the current role.
	/// </summary>
	public void ShowEquipmentInfo()
	{
		isSkillPanel=false;
		//隐藏技能UI
		//显示装备UI
		this["equipment"].target.gameObject.SetActive(true);
		this["character"].target.gameObject.SetActive(false);
		this["exit"].target.gameObject.SetActive(true);
		this["points"].target.gameObject.SetActive(true);
		this["right"].target.GetComponent<TweenPosition>().onFinished.Clear();
		
		this["right"].target.GetComponent<TweenPosition>().ResetToBeginning();
		this["right"].target.GetComponent<TweenPosition>().PlayForward();
		
		Close3DUI();
		NGUITools.DestroyChildren(this["equipmentGrid"].target.transform);
		equips.Clear();
		for (int i=0;i<4;i++)
		{
			equips.Add(EquipmentCtrl.OpenEquipmentCtrl(this["equipmentGrid"].target.gameObject,i,curDyRole,equipInfos[i],RefreshEquipIconByComposeSuccess,RefreshEquipIconByComposeFailed,gameObject));
		}
		this["equipmentGrid"].target.GetComponent<UIGrid>().Reposition();
	}
	
	/// <summary>
	/// index is "1" to "4". isDrag is cleared so the callback uses the slot chosen here rather than
	/// whatever the grid has centred.
	/// </summary>
	public void SelectEquipment(string index)
	{
		GameAudioManager.PlayBGM("ui_click");

		if (isSkillPanel)
		{
			ShowEquipmentInfo();
		}
		isDrag=false;
		
		if (curEquipIndex!=int.Parse(index))
		{
			if (curEquipIndex!=0)
			{
				this["bg"+(curEquipIndex+1)].Set(Color.white);
			}
			curEquipIndex=int.Parse(index);
			UIPanel panel=this["equipment"].target.GetComponent<UIPanel>();
			// The panel position and clip offset move by 523 per slot in opposite directions. Slot
			// 3 sets position x to -1046 and clip offset x to 1046. No spring runs, so the
			// callback is called directly afterwards.
			panel.transform.localPosition=new Vector3((curEquipIndex-1)*(-523f),0,0);
			panel.clipOffset=new Vector2((curEquipIndex-1)*523f,-55f);
			panel.enabled=false;
			panel.enabled=true;
			DragScrollViewCallBack();
		}
	}
	//关闭显示装备面板
	public void CloseEquipmentInfo()
	{
		// Returns to the skill view; the poses come back through Show3DUI when the slide-in tween
		// finishes.
		GameAudioManager.PlayBGM("ui_click");

		isSkillPanel=true;
		if (equips.Count!=0)
		{
			for (int i=3;i>=0;i--)
			{
				Destroy(equips[i]);
			}
			equips.Clear();
		}
		//选中的panel改成白色
		if (curEquipIndex!=0)
		{
			this["bg"+(curEquipIndex+1)].Set(Color.white);
		}
		
		//隐藏装备UI
		//显示技能UI
		this["character"].target.gameObject.SetActive(true);
		this["equipment"].target.gameObject.SetActive(false);
		this["exit"].target.gameObject.SetActive(false);
		this["points"].target.gameObject.SetActive(false);
		this["right"].target.GetComponent<TweenPosition>().onFinished.Clear();
		this["right"].target.GetComponent<TweenPosition>().AddOnFinished(new EventDelegate(()=>{
			Show3DUI();
		}));
		
		this["right"].target.GetComponent<TweenPosition>().ResetToBeginning();
		this["right"].target.GetComponent<TweenPosition>().PlayForward();
	}
	
	//刷新四个角色的提示红点
	void UpdateRoleReminderIcon()
	{
		// Runs the same next-step search as ShowEquipIcon for every unlocked role, using locals
		// that shadow the fields so the current role's lists are untouched. Position j in the role
		// array is taken as role number j+1.
		string action=string.Empty;
		List<string> equipInfos=new List<string>();
		List<int> materials=new List<int>();
		DyRole[] dyRoles=LocalDataService.GetAllDyRoles();
		for (int j=0;j<dyRoles.Length;j++)
		{
			// Locked heroes are skipped; the others' markers are turned on or off.
			if (!dyRoles[j].unlock)
			{
				continue;
			}
			bool isUpgrade=false;
			equipInfos.Clear();
			equipInfos.Add(dyRoles[j].equip1);
			equipInfos.Add(dyRoles[j].equip2);
			equipInfos.Add(dyRoles[j].equip3);
			equipInfos.Add(dyRoles[j].equip4);
			for (int i=0;i<equipInfos.Count;i++)
			{
				// Once one slot can be upgraded, the role's remaining slots are skipped.
				if (isUpgrade)
				{
					break;
				}
				
				string equipmentInfo=equipInfos[i];
				string oldequipmentInfo=equipmentInfo;
				//如果装备为空，强化需要的装备信息
				if (equipmentInfo.Equals("null"))
				{
					switch (j+1)
					{
					case 1:
						// Here i is already zero-based, so the defaults match ShowEquipIcon's:
						// role 1 gets 11, 31, 51 and 71.
						equipmentInfo=(11+i*20)+"-1";
						break;
					case 2:
						equipmentInfo=(1+i*20+"-1");
						break;
					case 3:
						equipmentInfo=(6+i*20+"-1");
						break;
					case 4:
						equipmentInfo=(16+i*20+"-1");
						break;
					}
				}
				
				string[] idAndStars=equipmentInfo.Split('-');
				//计算需要强化的action，用于查表
				if ((int.Parse(idAndStars[0])%5)!=0&&int.Parse(idAndStars[1])!=5)
				{
					action=(int.Parse(idAndStars[0])%5).ToString()+"-"+(int.Parse(idAndStars[1])+1);
				}else if ((int.Parse(idAndStars[0])%5)!=0&&int.Parse(idAndStars[1])==5)
				{
					action=((int.Parse(idAndStars[0])%5)+1).ToString()+"-1";
				}else if ((int.Parse(idAndStars[0])%5)==0&&int.Parse(idAndStars[1])!=5)
				{
					action="5-"+(int.Parse(idAndStars[1])+1);
				}else if ((int.Parse(idAndStars[0])%5)==0&&int.Parse(idAndStars[1])==5)
				{
					action="max";
				}
				
				//如果根本没有装备，action设为需要洗翠升级的装备信息
				if (oldequipmentInfo.Equals("null"))
				{
					action="1-1";
				}
				
				//如果装备不是满了
				if (!action.Equals("max"))
				{
					StUpgrade[] stUpgrades=LocalDataService.GetStUpgradesByAction(action);
					StUpgrade stUpgrade=null;
					for (int n=0;n<stUpgrades.Length;n++)
					{
						string[] ids=stUpgrades[n].actionIDs.Split(',');
						for (int k=0;k<ids.Length;k++)
						{
							//如果原装备槽为空，没有星级信息，action没有用装备的星级查，而是设为默认信息
							if (action.Split('-')[1].Equals("1")&&!oldequipmentInfo.Equals("null"))
							{
								if (int.Parse(ids[k])==int.Parse(idAndStars[0])+1)
								{
									stUpgrade=stUpgrades[n];
									break;
								}
							}else if (int.Parse(ids[k])==int.Parse(idAndStars[0]))
							{
								stUpgrade=stUpgrades[n];
								break;
							}
						}
						
						if (stUpgrade!=null)
						{
							break;
						}
					}
					
					materials.Clear();
					materials.Add(stUpgrade.material1);
					materials.Add(stUpgrade.material2);
					materials.Add(stUpgrade.material3);
					materials.Add(stUpgrade.material4);
					materials.Add(stUpgrade.material5);
					materials.Add(stUpgrade.material6);
					materials.Add(stUpgrade.material7);
					materials.Add(stUpgrade.material8);
					materials.Add(stUpgrade.material9);
					materials.Add(stUpgrade.material10);
					
					for (int k=0;k<10;k++)
					{
						if (materials[k]!=0)
						{
							DyMaterial dyMaterial=LocalDataService.GetDyMaterialByStId(k+1);
							if (dyMaterial==null||dyMaterial.num<materials[k])
							{
								break;
							}
						}
						
						if (k==9&&UIManager.playerInfo.coin>=stUpgrade.price)
						{
							isUpgrade=true;
						}
					}
				}
			}
			//根据是否可以强化显示红色小圆点
			if (isUpgrade)
			{
				this["char"+(j+1)+"reminder"].target.gameObject.SetActive(true);
			}
			else
			{
				this["char"+(j+1)+"reminder"].target.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Shows the skill view's 3D content: it removes any equipment controllers, resets the slot
	/// highlight and replaces both skill poses with new ones for the role and weapon.
	/// </summary>
	public void Show3DUI()
	{
		this["3DUI"].target.gameObject.SetActive(true);
		//删除装备，恢复操作
		if (equips.Count!=0)
		{
			for (int i=3;i>=0;i--)
			{
				Destroy(equips[i]);
			}
			equips.Clear();
		}
		//选中的panel改成白色
		if (curEquipIndex!=0)
		{
			this["bg"+(curEquipIndex+1)].Set(Color.white);
		}

		//删除技能角色
		if (skillPose1!=null)
		{
			Destroy(skillPose1);
			Destroy(skillPose2);
		}
		//ui3d角色摆出pose
		switch (curIndex)
		{
		case "1":
			// Unlike ShowWeapon, this passes (gun_id-1)%8 without the +1, a value from 0 to 7;
			// gun_id 10 gives 1.
			skillPose1=Kelly.ShowSkill1OnUI(this["skill1"].target.gameObject,(curDyRole.gun_id-1)%8);
			skillPose2=Kelly.ShowSkill2OnUI(this["skill2"].target.gameObject,(curDyRole.gun_id-1)%8);
			break;
		case "2":
			skillPose1=Hanano.ShowSkill1OnUI(this["skill1"].target.gameObject,(curDyRole.gun_id-1)%8);
			skillPose2=Hanano.ShowSkill2OnUI(this["skill2"].target.gameObject,(curDyRole.gun_id-1)%8);
			break;
		case "3":
			skillPose1=Lilith.ShowSkill1OnUI(this["skill1"].target.gameObject,(curDyRole.gun_id-1)%8);
			skillPose2=Lilith.ShowSkill2OnUI(this["skill2"].target.gameObject,(curDyRole.gun_id-1)%8);
			break;
		case "4":
			skillPose1=Nana.ShowSkill1OnUI(this["skill1"].target.gameObject,(curDyRole.gun_id-1)%8);
			skillPose2=Nana.ShowSkill2OnUI(this["skill2"].target.gameObject,(curDyRole.gun_id-1)%8);
			break;
		}
		//隐藏尾巴
		skillPose1.GetComponent<PlayerController>().HideTrail();
		skillPose2.GetComponent<PlayerController>().HideTrail();
	}
	/// <summary>
	/// Also shows exit and points; callers that want them hidden switch them off afterwards.
	/// </summary>
	public void Close3DUI()
	{
		this["3DUI"].target.gameObject.SetActive(false);
		this["exit"].target.gameObject.SetActive(true);
		this["points"].target.gameObject.SetActive(true);
	}

	//删除技能动效
	void RemoveSkillEffects()
	{
		// Destroys every child of UIManager.effectRoot, a root that lives outside this panel,
		// walking from the last index down.
		for (int i=UIManager.effectRoot.transform.childCount-1;i>=0;i--)
		{
			Destroy(UIManager.effectRoot.transform.GetChild(i).gameObject);
		}
	}

	//更新属性信息的ui刷新效果
	IEnumerator ShowUIRefreshEffect()
	{
		//每刷新一次属性都有特效
		for (int i=0;i<uiComponents.Count;i++)
		{
			// Each pass sets one label, plays the effect anchored half the label width left of
			// centre, then waits 0.075 s, so the eight labels refresh one after another over about
			// 0.6 s.
			switch (i)
			{
			case 0:
				this["fightpoint"].Set(curDyRole.fightpoint);
				break;
			case 1:
				this["name"].Set(curStRole.name);
				break;
			case 2:
				this["atk"].Set(curDyRole.atk);
				break;
			case 3:
				this["hit"].Set(curDyRole.hit+"%");
				break;
			case 4:
				this["def"].Set(curDyRole.def);
				break;
			case 5:
				this["cri"].Set(curDyRole.cri+"%");
				break;
			case 6:
				this["hp"].Set(curDyRole.hp);
				break;
			case 7:
				this["evd"].Set(curDyRole.evd+"%");
				break;
			}
			UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i],new Vector3(-uiComponents[i].GetComponent<UILabel>().width/2,0,0),UIRefreshEffect.Alignment.Left,uiComponents[i].GetComponent<UILabel>().height);
			yield return new WaitForSeconds(0.075f);
		}
	}

	/// <summary>
	/// The skill cameras are off while the pop-up is open and come back on in either callback.
	/// Confirming unlocks roles 1 and 4 together, starts their free-exp clocks now, sets guns 25
	/// and 17 to level 7, and redraws with role 1's data if it is selected, otherwise with role
	/// 4's.
	/// </summary>
	public void UnlockCharacter()
	{
		SwitchSkillCamera(false);

		UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot,()=>
		{
			DyRole role1=LocalDataService.GetDyRoleByStId(1);
			role1.unlock=true;
			role1.lastGainExpTime=DateTime.Now.ToString();
			lastGainExpTimes[3]=Convert.ToDateTime(role1.lastGainExpTime);
			LocalDataService.UpdateDyRole(role1);
			DyGun gun2=LocalDataService.GetDyGunByStId(25);
			gun2.level=7;
			LocalDataService.UpdateDyGun(gun2);
			this["char"+1+"lock"].target.gameObject.SetActive(false);
			DyRole role4=LocalDataService.GetDyRoleByStId(4);
			role4.unlock=true;
			role4.lastGainExpTime=DateTime.Now.ToString();
			lastGainExpTimes[3]=Convert.ToDateTime(role4.lastGainExpTime);
			LocalDataService.UpdateDyRole(role4);
			DyGun gun=LocalDataService.GetDyGunByStId(17);
			gun.level=7;
			LocalDataService.UpdateDyGun(gun);
			this["char"+4+"lock"].target.gameObject.SetActive(false);
			// Only curDyRole is swapped; the static role and gun records kept from SelectCharacter
			// are reused by the redraw.
			curDyRole=curIndex.Equals("1")?role1:role4;
			ShowPropertyInfo();
			ShowEquipIcon();
			this["propertymiddle"].target.gameObject.SetActive(true);
			this["equipbottom"].target.gameObject.SetActive(true);
			this["unlock"].target.gameObject.SetActive(false);
			UpdateRoleReminderIcon();

			SwitchSkillCamera(true);
		},()=>
		{
			SwitchSkillCamera(true);
		});//指定升到7级
	}
	
	/// <summary>
	/// Called by the grid's centering when its spring finishes, and directly by SelectEquipment. It
	/// highlights point index among point1 to point4, shows only frame widget "kuang"+(index+1)
	/// with its fade-in, stores index as the selected slot and sets isDrag back to true.
	/// </summary>
	private void DragScrollViewCallBack()
	{
		int index=0;
		if (isDrag&&equipmentGridCenter.centeredObject!=null)
		{
			// The slot number is the single character at position 5 of the centred child's name.
			index=int.Parse(equipmentGridCenter.centeredObject.name.Substring(5,1));
		}else
		{
			index=curEquipIndex;
		}
		for (int i=1;i<5;i++)
		{
			if (i==index)
			{
				this["point"+i].Set(new Color(1,229/255f,2/255f));
			}
			else
			{
				this["point"+i].Set(new Color(129/255f,129/255f,129/255f));
			}
		}
		for (int i=2;i<=5;i++)
		{
			//关闭显示图标
			this["kuang"+i].target.gameObject.SetActive(false);
		}
		//显示图标
		this["kuang"+(index+1)].target.gameObject.SetActive(true);
		this["kuang"+(index+1)].target.gameObject.GetComponent<TweenAlpha>().PlayForward();
		curEquipIndex=index;
		isDrag=true;
	}

	/// <summary>
	/// Offline accrual: each role gains one free exp per whole minute since its saved time, capped
	/// at half its level-up need. With 10 stored, 185 s elapsed and a cap of 100, it becomes 13,
	/// and the leftover 5 s go into lastGainExpCount so the per-second count carries on. At the cap
	/// the count resets to 0. Every role is then stamped with the current time and saved.
	/// </summary>
	void InitFreeExp()
	{
		AllRoles=LocalDataService.GetAllDyRoles();
		foreach(DyRole role in AllRoles)
		{
			lastGainExpTimes.Add(Convert.ToDateTime(role.lastGainExpTime));
			// The cap is captured once here, and FreeExpThread keeps using it.
			maxGainExp.Add(Tools.CalcRoleLevelUpExp(role.level)/2);
		}
		//根据总时间算出每个角色新的经验和计数值，然后存入本地数据
		for (int i=0;i<lastGainExpTimes.Count;i++)
		{
			if (AllRoles[i].freeGainExp+(int)((DateTime.Now.Subtract(lastGainExpTimes[i])).TotalSeconds/60)>=maxGainExp[i])
			{
				AllRoles[i].freeGainExp=maxGainExp[i];
				AllRoles[i].lastGainExpCount=0;
			}else
			{
				AllRoles[i].freeGainExp+=(int)((DateTime.Now.Subtract(lastGainExpTimes[i])).TotalSeconds/60);
				AllRoles[i].lastGainExpCount=(int)((DateTime.Now.Subtract(lastGainExpTimes[i])).TotalSeconds%60);
			}
			AllRoles[i].lastGainExpTime=DateTime.Now.ToString();//每次打开更新记录的时间
			LocalDataService.UpdateDyRole(AllRoles[i]);
		}
		
		StartCoroutine(FreeExpThread());
	}
	
	/// <summary>
	/// Runs once a second while the panel's GameObject is active. It reloads all roles from
	/// storage, adds one second to each count, and turns every 60 into one free exp up to the cap.
	/// It then stamps and saves each role and refreshes the current role's saved-exp display. Roles
	/// are matched to the lists by array position.
	/// </summary>
	IEnumerator FreeExpThread()
	{
		while(true)
		{
			yield return new WaitForSeconds(1);
			AllRoles=LocalDataService.GetAllDyRoles();
			//打开了角色属性面板后，每1秒算一秒，如果满60秒就给玩家增加1点免费经验，60秒重新算
			//如果超出上限就不给，不管多久都是上限值，以用户最后一次查看属性面板算
			for (int i=0;i<lastGainExpTimes.Count;i++)
			{
				AllRoles[i].lastGainExpCount++;
				if (AllRoles[i].lastGainExpCount>=60)
				{
					AllRoles[i].lastGainExpCount=0;
					AllRoles[i].freeGainExp++;
					if (AllRoles[i].freeGainExp>=maxGainExp[i])
					{
						AllRoles[i].freeGainExp=maxGainExp[i];
					}
				}
				AllRoles[i].lastGainExpTime=DateTime.Now.ToString();//每次打开更新记录的时间
				LocalDataService.UpdateDyRole(AllRoles[i]);
			}
			UpdateSaveExp();
		}
	}
	
	void UpdateSaveExp()
	{
		// Reloads the current role each second so curDyRole holds the latest saved free exp, which
		// GainSaveExp then spends.
		curDyRole=LocalDataService.GetDyRoleByStId(curStRole.id);
		this["saveexpBar"].Set(89+372*curDyRole.freeGainExp/(Tools.CalcRoleLevelUpExp(curDyRole.level)/2));
		this["saveexp"].Set(curDyRole.freeGainExp+"/"+(Tools.CalcRoleLevelUpExp(curDyRole.level)/2));
	}

	public void GainSaveExp()
	{
		// If the price is more than the diamonds held, this opens the purchase pop-up and stops.
		// Otherwise a claim happens only when free exp is above 0. It raises the claim count,
		// applies the exp through Tools.LevelUp, empties the stored exp, restarts its clock and
		// charges the price shown before the claim.
		if (gainExpPrice>UIManager.playerInfo.diamond)
		{
			SwitchSkillCamera(false);
			DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot,()=>
			{
				//测试用，直接充钻石
				UIManager.playerInfo.diamond+=500;
				LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
				UIManager.currentCommonPanel.UpdateUI();
			},()=>
			{
				SwitchSkillCamera(true);
			});

			return;
		}

		GameAudioManager.PlayBGM("ui_click");

		if (curDyRole.freeGainExp>0)
		{
			curDyRole.gainExpTime++;
			bool isLevelUp=Tools.LevelUp(curDyRole.exp,curDyRole.freeGainExp,curDyRole.level,curDyRole);
			curDyRole.freeGainExp=0;
			curDyRole.lastGainExpTime=DateTime.Now.ToString();
			
			LocalDataService.UpdateDyRole(curDyRole);
			
			// gainExpPrice still holds the price computed before gainExpTime was raised;
			// ShowPropertyInfo below recomputes it, so a first claim charges 0 and the next one
			// shows 50.
			UIManager.playerInfo.diamond-=gainExpPrice;
			LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
			UIManager.currentCommonPanel.UpdateUI();
			
			curRole.GetComponent<Animator>().SetTrigger("Choose");

			if (isLevelUp)
			{
				UIEffectManager.ShowLevelUpEffect(this.gameObject,curDyRole.level);
			}

			ShowPropertyInfo();
			ShowEquipIcon();
			// Show3DUI also destroys the slot controllers, so it is called only in the skill view.
			if (isSkillPanel)
			{
				Show3DUI();
			}
		}
	}

	//左右两个，无论左右都要关掉
	public void SwitchSkillCamera(bool enabled)
	{
		this["skillcamera1"].target.gameObject.SetActive(enabled);
		this["skillcamera2"].target.gameObject.SetActive(enabled);
	}

	public void OpenWeaponPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		// This panel is hidden while the weapon panel is open, which stops its free exp count. The
		// callback shows it again, restarts the count and reloads the gun from saved data.
		NGUITools.SetActive(this.gameObject,false);

		GameObject weaponPanel=WeaponUIManager.OpenWeaponPanel(UIManager.uiRoot,curIndex,()=>
		{
			NGUITools.SetActive(this.gameObject,true);
			StartCoroutine(FreeExpThread());
			UIManager.ChangePanel(this.gameObject,true);
			//更新枪械信息
			curStRole=LocalDataService.GetStRoleById(int.Parse(curIndex));
			curDyRole=LocalDataService.GetDyRoleByStId(curStRole.id);
			curStGun=LocalDataService.GetStGunById(curDyRole.gun_id);
			curDyGun=LocalDataService.GetDyGunByStId(curStGun.id);
			ShowPropertyInfo();
			ShowEquipIcon();
			
			if (isSkillPanel)
			{
				Show3DUI();
			}
		});
		UIManager.ChangePanel(weaponPanel,true);
	}

	//仓库退出时的回调
	public void OnStoreBackToCharacter()
	{
		// Rechecks everything that depends on material counts and coin: the role dots, each open
		// slot controller and the slot icons.
		UpdateRoleReminderIcon();
		for (int i=0;i<equips.Count;i++)
		{
			equips[i].GetComponent<EquipmentCtrl>().UpdateUI();
		}
		ShowEquipIcon();
	}
}
