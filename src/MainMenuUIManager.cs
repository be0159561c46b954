/*
 * Runs the main menu: on opening it notifies the Android activity, shows the lead character as a
 * 3D model, recomputes lock markers and team fight point, then either opens the sub-panel
 * requested through the static startUpType or runs the reminder checks and tutorial chain. The
 * reminder checks read the local save and, for rank and event, web results, and they only switch
 * badge objects on. Each sub-panel opener passes a callback that builds a fresh main menu on
 * return and then closes this one, so a return runs Init again. Popups instead switch off the 3D
 * buttons that Update hit-tests by raycast and switch them back on in their callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MainMenuUIManager : GameCtrlBase
{
	/// <summary>
	/// The 3D model built under RolePosition for the displayed role; SelectRole replaces it on each
	/// call.
	/// </summary>
	private GameObject curRole;
	private string curIndex = string.Empty;
	/// <summary>
	/// True only until the first SelectRole, which Init makes, so that call plays no choose sound.
	/// </summary>
	private bool isFirst = true;
	public enum StartUpType
	{
		none,
		signup,
		map,
		endless,
		character,
		weapon
	}
	/// <summary>
	/// Static, so it outlives this panel; Init reads it once and resets it to none, so a request
	/// affects only the next opening.
	/// </summary>
	public static StartUpType startUpType = StartUpType.none;
	
	public static GameObject OpenMainMenuPanel(GameObject parent)
	{
		GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/MainMenu/MainMenuPanel"));
		go.name = "MainMenuPanel";
		MainMenuUIManager uiManager = go.GetComponent<MainMenuUIManager>();
		uiManager.Init();
		return go;
	}
	
	protected override void Init()
	{
		// Calls the current Android activity's MainMenu method through JNI; the using blocks
		// dispose both Java references.
		using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				jo.Call("MainMenu");
			}
		}
		this["store"].target.gameObject.SetActive(!(PurchaseManager.shopControl == 0));
		SelectRole(UIManager.playerInfo.character1id.ToString());
		// Only the none case runs the reminders and the tutorial; the other cases open a panel at
		// once, which closes this menu.
		switch (startUpType)
		{
			case StartUpType.signup:
				OpenEventUI(string.Empty);
				break;
			case StartUpType.map:
				OpenMapUI();
				break;
			case StartUpType.endless:
				OpenEndlessUI();
				break;
			case StartUpType.character:
				OpenCharacterPanel();
				break;
			case StartUpType.weapon:
				OpenWeaponPanel();
				break;
			case StartUpType.none:
				UpdateReminderState();
				break;
		}
		startUpType = StartUpType.none;
		RefreshGiftButton();
		base.Init();
	}
	
	public void SelectRole(string index)
	{
		if (isFirst)
		{
			isFirst = false;
		}
		else
		{
			GameAudioManager.PlayBGM("ui_choose");
		}
		// At guide step 0 the endless button and its lock are hidden, and the lock is kept hidden
		// again further down.
		if (UIManager.playerInfo.guidestep == 0)
		{
			this["Btn_Endless"].target.gameObject.SetActive(false);
			this["endlessLock"].target.gameObject.SetActive(false);
		}
		// Swaps sprites so only the newly chosen slot shows the white frame; on the first call
		// there is no previous slot to reset.
		if (!curIndex.Equals(index))
		{
			if (!curIndex.Equals(string.Empty))
			{
				this["char" + curIndex + "bg"].Set("六边形蓝光框");
			}
			curIndex = index;
			this["char" + curIndex + "bg"].Set("六边形白框");
		}
		bool endlessLocked = true;
		int fightPoint = 0;
		// Scans static role ids 1 to 4: unlocked roles add their fight points and lose their lock
		// marker, and any role at level 10 or more, locked or not, clears endlessLocked. Example:
		// levels 12 (locked), 3, 5 and 1 show no endless lock.
		for (int i = 0; i < 4; i++)
		{
			DyRole dyRole = LocalDataService.GetDyRoleByStId(i + 1);
			if (dyRole.unlock)
			{
				this["char" + (i + 1) + "lock"].target.gameObject.SetActive(false);
				fightPoint += dyRole.fightpoint;
			}
			else
			{
				this["char" + (i + 1) + "lock"].target.gameObject.SetActive(true);
			}
			if (dyRole.level >= 10)
			{
				endlessLocked = false;
			}
		}
		// Kept in memory here; it reaches the save only if the lead changes below or another save
		// follows.
		UIManager.playerInfo.totalFightPoint = fightPoint;
		this["fightpoint"].Set(fightPoint);
		this["name"].Set(UIManager.playerInfo.teamname);
		this["head"].Set("head" + UIManager.playerInfo.head);
		this["endlessLock"].target.gameObject.SetActive(endlessLocked && UIManager.playerInfo.guidestep != 0);
		
		// Clears the previous model and change effect so they do not stack.
		NGUITools.DestroyChildren(this["RolePosition"].target.transform);
		StRole stRole = LocalDataService.GetStRoleById(int.Parse(index));
		DyRole dc_Role = LocalDataService.GetDyRoleByStId(int.Parse(index));
		curRole = UIPlayerCtrl.ShowUIPlayer(this["RolePosition"].target.gameObject, dc_Role, stRole.enname+ "_UI", "3DUI");
		NGUITools.AddChild(this["RolePosition"].target.gameObject, Resources.Load<GameObject>("Effects/Effect_ChangeRole"));
		GameAudioManager.PlayBGM("ui_changerole");
		curRole.name = stRole.enname;
		// Only these four model names get a custom scale and turn; any other keeps what
		// ShowUIPlayer gave it, while every model gets the same position.
		if (curRole.name.Equals("Hanano"))
		{
			curRole.transform.localScale = new Vector3(500, 500, 500);
			curRole.transform.Rotate(transform.up, -160);
		}
		else if (curRole.name.Equals("Kelly"))
		{
			curRole.transform.localScale = new Vector3(550, 550, 550);
			curRole.transform.Rotate(transform.up, 180);
		}
		else if (curRole.name.Equals("Lilith"))
		{
			curRole.transform.localScale = new Vector3(550, 550, 550);
			curRole.transform.Rotate(transform.up, -130);
		}
		else if (curRole.name.Equals("Nana"))
		{
			curRole.transform.localScale = new Vector3(500, 500, 500);
			curRole.transform.Rotate(transform.up, -170);
		}
		curRole.transform.localPosition = new Vector3(0, -255, 0);
		
		// A locked role is shown with the unlock button but returns before it can become the lead,
		// so this path only makes an unlocked role character1id.
		if (dc_Role.unlock)
		{
			this["unlock"].target.gameObject.SetActive(false);
		}
		else
		{
			this["unlock"].target.gameObject.SetActive(true);
			return;
		}
		if (!curIndex.Equals(UIManager.playerInfo.character1id.ToString()))
		{
			// A new lead clears the other team slots to 0 while keeping -1 as it is; for example
			// 2, -1, 4 become 0, -1, 0.
			UIManager.playerInfo.character1id = int.Parse(curIndex);
			UIManager.playerInfo.character2id = UIManager.playerInfo.character2id == -1 ? -1 : 0;
			UIManager.playerInfo.character3id = UIManager.playerInfo.character3id == -1 ? -1 : 0;
			UIManager.playerInfo.character4id = UIManager.playerInfo.character4id == -1 ? -1 : 0;
			LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		}
	}

	/// <summary>
	/// Lights the upgrade reminders, then starts the tutorial overlay for the saved guide step.
	/// Each overlay disables the 3D buttons so clicks cannot pass through; the rank and event
	/// reminders, whose web requests switch them back on, start only when no overlay opened.
	/// </summary>
	private void UpdateReminderState()
	{
		UpdateEquipmentReminderState();
		UpdateWeaponReminderState();
		// Indexes 0 to 3 of this array are read for the step 29 check.
		DyRole[] dyRoles = LocalDataService.GetAllDyRoles();
		if (UIManager.playerInfo.guidestep == 0)
		{
			this["Btn_Endless"].target.gameObject.SetActive(false);
			Switch3DButton(false);
			// Step 0 chains two overlays: closing the first selects role 3, and closing the second
			// opens the map.
			GuideManager.OpenGuidePanel(UIManager.uiRoot, () => 
			{
				SelectRole("3");
				GuideManager.OpenGuidePanel(UIManager.uiRoot, () => 
				{
					OpenMapUI();
				});
			});
		}
		else if (UIManager.playerInfo.guidestep == 11)
		{
			Switch3DButton(false);
			GuideManager.OpenGuidePanel(UIManager.uiRoot, () => 
			{
				OpenCharacterPanel();
			});
		}
		else if (UIManager.playerInfo.guidestep == 15)
		{
			Switch3DButton(false);
			GuideManager.OpenGuidePanel(UIManager.uiRoot, () => 
			{
				OpenWeaponPanel();
			});
		}
		else if (UIManager.playerInfo.guidestep == 18)
		{
			Switch3DButton(false);
			GuideManager.OpenGuidePanel(UIManager.uiRoot, () => 
			{
				OpenMapUI();
			});
		}
		else if (UIManager.playerInfo.guidestep == 25)
		{
			Switch3DButton(false);
			GuideManager.OpenGuidePanel(UIManager.uiRoot, () => 
			{
				OpenWeaponPanel();
			});
		}
		else if (UIManager.playerInfo.guidestep == 29)
		{
			// Step 29 shows its overlay only once endless mode would open, using the same test as
			// OpenEndlessUI; otherwise no overlay opens and the web reminders below can run.
			if (dyRoles[0].level >= 10
				|| dyRoles[1].level >= 10
				|| dyRoles[2].level >= 10
				|| dyRoles[3].unlock)
			{
				Switch3DButton(false);
				GuideManager.OpenGuidePanel(UIManager.uiRoot, () => 
				{
					OpenEndlessUI();
				});
			}
		}
		// An open overlay is detected by a child named GuidePanel under the UI root.
		if (UIManager.uiRoot.transform.Find("GuidePanel") == null)
		{
			StartCoroutine(UpdateRankReminderState());
			StartCoroutine(UpdateEventReminderState());
		}
	}

	/// <summary>
	/// Shows the rank reminder when the player's rank number went down, meaning improved, in list 1
	/// and then in list 2. The new rank is saved either way; a list without the player's row leaves
	/// the stored rank.
	/// </summary>
	private IEnumerator UpdateRankReminderState()
	{
		bool isRemind = false;
		RankData myRankData = null;
		// GetRankList fills the static RankUIManager.rankData; an empty first list ends the check
		// without fetching list 2.
		yield return StartCoroutine(WebService.GetRankList(1));
		if (RankUIManager.rankData.Count == 0)
		{
			yield break;
		}
		// The loop does not stop at a match, so if the user id appears more than once the last row
		// wins.
		for (int i = 0; i < RankUIManager.rankData.Count; i++)
		{
			if (RankUIManager.rankData[i].userId.Equals(UIManager.playerInfo.userid))
			{
				myRankData = RankUIManager.rankData[i];
			}
		}
		if (myRankData != null)
		{
			// Lower numbers rank higher: a stored 15 and a new 12 raise the reminder, while a new
			// 18 does not.
			if (UIManager.playerInfo.fightPointRank > int.Parse(myRankData.rankNum))
			{
				isRemind = true;
			}
			UIManager.playerInfo.fightPointRank = int.Parse(myRankData.rankNum);
		}
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		if (isRemind)
		{
			this["rankReminder"].target.gameObject.SetActive(true);
			yield break;
		}

		yield return StartCoroutine(WebService.GetRankList(2));
		// Reset so a list-1 match is not read as the player's list-2 row.
		myRankData = null;
		for (int i = 0; i < RankUIManager.rankData.Count; i++)
		{
			if (RankUIManager.rankData[i].userId.Equals(UIManager.playerInfo.userid))
			{
				myRankData = RankUIManager.rankData[i];
			}
		}
		if (myRankData != null)
		{
			if (UIManager.playerInfo.endlessRank > int.Parse(myRankData.rankNum))
			{
				isRemind = true;
			}
			UIManager.playerInfo.endlessRank = int.Parse(myRankData.rankNum);
		}
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		if (isRemind)
		{
			this["rankReminder"].target.gameObject.SetActive(true);
			yield break;
		}
	}

	private IEnumerator UpdateEventReminderState()
	{
		// 采分任务
		bool isRemind = false;
		int missionPoint = 0;
		// Sums the points of finished missions in save slots 1 to 8, stopping at the first slot
		// whose st_id is 0; a mission counts as finished when its progress num reaches the static
		// num.
		for (int i = 0; i < 8; i++)
		{
			DyMission dyMission = LocalDataService.GetDyMissionById(i + 1);
			StMission stMission = LocalDataService.GetStMissionById(dyMission.st_id);
			if (dyMission.st_id == 0)
			{
				break;
			}
			if (dyMission.num >= stMission.num)
			{
				missionPoint += stMission.point;
			}
		}
		// Each 20 points unlocks one more reward, up to four at 80, and the badge shows if any
		// unlocked reward is not yet gained. Example: 45 points checks rewards 1 and 2, so an
		// ungained reward 2 shows it; below 20 nothing shows.
		if (missionPoint >= 20
			&& missionPoint < 40
			&& !UIManager.playerInfo.isMission1RewardGained)
		{
			isRemind = true;
		}
		else if (missionPoint >= 40
			&& missionPoint < 60)
		{
			if (!UIManager.playerInfo.isMission1RewardGained || !UIManager.playerInfo.isMission2RewardGained)
			{
				isRemind = true;
			}
		}
		else if (missionPoint >= 60
			&& missionPoint < 80)
		{
			if (!UIManager.playerInfo.isMission1RewardGained || !UIManager.playerInfo.isMission2RewardGained
				|| !UIManager.playerInfo.isMission3RewardGained)
			{
				isRemind = true;
			}
		}
		else if (missionPoint >= 80)
		{
			if (!UIManager.playerInfo.isMission1RewardGained || !UIManager.playerInfo.isMission2RewardGained
				|| !UIManager.playerInfo.isMission3RewardGained || !UIManager.playerInfo.isMission4RewardGained)
			{
				isRemind = true;
			}
		}
		if (isRemind)
		{
			this["missionReminder"].target.gameObject.SetActive(true);
			// The mission badge wins, and the sign-up list is then not fetched.
			yield break;
		}

		// 报名
		yield return StartCoroutine(WebService.GetSignUpList());
		// 如果没有报名任何周赛
		if (string.IsNullOrEmpty(EventUIManager.pkId))
		{
			yield break;
		}
		// pkId is split on '|', and a second field of "0", as in "7|0", shows the sign-up badge.
		if (EventUIManager.pkId.Split('|')[1].Equals("0"))
		{
			isRemind = true;
		}
		if (isRemind)
		{
			this["signupReminder"].target.gameObject.SetActive(true);
			yield break;
		}
	}

	/// <summary>
	/// Walks the four equipment codes of each unlocked role in role order and stops at the first
	/// piece whose next upgrade the player can pay for in materials and coins, then shows the
	/// character badge. Codes read "A-B", with A matched against upgrade actionIDs and B a
	/// sub-level that tops out at 5.
	/// </summary>
	private void UpdateEquipmentReminderState()
	{
		bool canUpgrade = false;
		List<string> equipList = new List<string>();
		string nextLevel = string.Empty;
		string[] currentLevel = new string[0];
		DyRole[] dyRoles = LocalDataService.GetAllDyRoles();
		List<int> materialPriceList = new List<int>();
		for (int i = 0; i < dyRoles.Length; i++)
		{
			if (canUpgrade)
			{
				break;
			}
			if (!dyRoles[i].unlock)
			{
				continue;
			}
			equipList.Clear();
			equipList.Add(dyRoles[i].equip1);
			equipList.Add(dyRoles[i].equip2);
			equipList.Add(dyRoles[i].equip3);
			equipList.Add(dyRoles[i].equip4);
			for (int j = 0; j < equipList.Count; j++)
			{
				if (canUpgrade)
				{
					break;
				}
				string savedEquip = equipList[j];
				// 如果该装备为默认
				if (equipList[j].Equals("null"))
				{
					// An unequipped slot gets a role-specific starting code: base 11, 1, 6 or 16
					// for roles 1 to 4, plus 20 per slot, at sub-level 1; role 1 slot 2 gives
					// "31-1".
					switch (i+1)
					{
						case 1:
							equipList[j] = (11 + j * 20) + "-1";
							break;
						case 2:
							equipList[j] = (1 + j * 20) + "-1";
							break;
						case 3:
							equipList[j] = (6 + j * 20) + "-1";
							break;
						case 4:
							equipList[j] = (16 + j * 20) + "-1";
							break;
					}
				}
				currentLevel = equipList[j].Split('-');
				// The next step is built from A mod 5 and B: "12-3" gives "2-4", "12-5" gives
				// "3-1", "15-2" gives "5-3", and "15-5" gives max, which is skipped.
				if (int.Parse(currentLevel[0]) % 5 != 0 && int.Parse(currentLevel[1]) != 5)
				{
					nextLevel = (int.Parse(currentLevel[0]) % 5) + "-" + (int.Parse(currentLevel[1]) + 1);
				}
				else if (int.Parse(currentLevel[0]) % 5 != 0 && int.Parse(currentLevel[1]) == 5)
				{
					nextLevel = (int.Parse(currentLevel[0]) % 5 + 1) + "-1";
				}
				else if (int.Parse(currentLevel[0]) % 5 == 0 && int.Parse(currentLevel[1]) != 5)
				{
					nextLevel = "5-" + (int.Parse(currentLevel[1]) + 1);
				}
				else if (int.Parse(currentLevel[0]) % 5 == 0 && int.Parse(currentLevel[1]) == 5)
				{
					 nextLevel = "max";
				}
				// 由null到1-1
				if (savedEquip.Equals("null"))
				{
					nextLevel = "1-1";
				}
				if (!nextLevel.Equals("max"))
				{
					// 查找对应的装备
					StUpgrade[] stUpgrade = LocalDataService.GetStUpgradesByAction(nextLevel);
					StUpgrade goodDes = null;
					for (int k = 0; k < stUpgrade.Length; k++)
					{
						string[] actionIds = stUpgrade[k].actionIDs.Split(',');
						for (int l = 0; l < actionIds.Length; l++)
						{
							// The matching row must list A+1 when an existing piece moves to a new
							// step ending in 1, and A otherwise; "12-5" seeks 13 in the "3-1"
							// rows, while an unequipped "31-1" seeks 31 in the "1-1" rows.
							if (nextLevel.Split('-')[1].Equals("1") && !savedEquip.Equals("null"))
							{
								if (int.Parse(actionIds[l]) == int.Parse(currentLevel[0]) + 1)
								{
									goodDes = stUpgrade[k];
									break;
								}
							}
							else if (int.Parse(actionIds[l]) == int.Parse(currentLevel[0]))
							{
								goodDes = stUpgrade[k];
								break;
							}
						}
						if (goodDes != null)
						{
							break;
						}
					}
					materialPriceList.Clear();
					materialPriceList.Add(goodDes.material1);
					materialPriceList.Add(goodDes.material2);
					materialPriceList.Add(goodDes.material3);
					materialPriceList.Add(goodDes.material4);
					materialPriceList.Add(goodDes.material5);
					materialPriceList.Add(goodDes.material6);
					materialPriceList.Add(goodDes.material7);
					materialPriceList.Add(goodDes.material8);
					materialPriceList.Add(goodDes.material9);
					materialPriceList.Add(goodDes.material10);
					// Material id k+1 is checked against the k-th cost, and zero costs are
					// skipped; any shortfall breaks before k reaches 9, so the coin test runs only
					// when all ten pass. Example: if material 3 costs 4 and the player holds 2,
					// the loop stops at k 2.
					for (int k = 0; k < 10; k++)
					{
						if (materialPriceList[k] != 0)
						{
							DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(k + 1);
							if (dyMaterial == null || dyMaterial.num < materialPriceList[k])
							{
								break;
							}
						}
						//原材料都有
						if (k == 9)
						{
							if (UIManager.playerInfo.coin >= goodDes.price)
							{
								canUpgrade = true;
							}
						}
					}
				}
			}
		}
		if (canUpgrade)
		{
			this["characterReminder"].target.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Checks each static gun in order for an affordable next upgrade and shows the weapon badge on
	/// the first one found. An unowned gun, with no save row, looks up action "0-0"; an owned gun
	/// below level 9 looks up "0-" plus level+1, so level 3 gives "0-4"; level 9 or more is
	/// skipped. The row used is the first whose actionIDs list the gun id.
	/// </summary>
	private void UpdateWeaponReminderState()
	{
		bool canUpgrade = false;
		string nextLevel = string.Empty;
		StUpgrade goodDes = null;
		List<int> materialPriceList = new List<int>();

		StGun[] stGuns = LocalDataService.GetAllStGuns();
		for (int i = 0; i < stGuns.Length; i++)
		{
			if (canUpgrade)
			{
				break;
			}
			DyGun dyGun = LocalDataService.GetDyGunByStId(stGuns[i].id);
			StUpgrade[] stUpgrade = null;
			goodDes = null;
			// 如果武器是第一次升级
			if (dyGun == null)
			{
				nextLevel = "0-0";
				stUpgrade = LocalDataService.GetStUpgradesByAction(nextLevel);
				for (int j = 0; j < stUpgrade.Length; j++)
				{
					string[] actionIds = stUpgrade[j].actionIDs.Split(',');
					for (int k = 0; k < actionIds.Length; k++)
					{
						if (int.Parse(actionIds[k]) == stGuns[i].id)
						{
							goodDes = stUpgrade[j];
							break;
						}
					}
					if (goodDes != null)
					{
						break;
					}
				}
			}
			else
			{
				if (dyGun.level >= 9)
				{
					goodDes = null;
					continue;
				}
				nextLevel = "0-" + (dyGun.level + 1);
				stUpgrade = LocalDataService.GetStUpgradesByAction(nextLevel);
				for (int j = 0; j < stUpgrade.Length; j++)
				{
					string[] actionIds = stUpgrade[j].actionIDs.Split(',');
					for (int k = 0; k < actionIds.Length; k++)
					{
						if (int.Parse(actionIds[k]) == stGuns[i].id)
						{
							goodDes = stUpgrade[j];
							break;
						}
					}
					if (goodDes != null)
					{
						break;
					}
				}
			}
			if (goodDes != null)
			{
				materialPriceList = new List<int>();
				materialPriceList.Add(goodDes.material1);
				materialPriceList.Add(goodDes.material2);
				materialPriceList.Add(goodDes.material3);
				materialPriceList.Add(goodDes.material4);
				materialPriceList.Add(goodDes.material5);
				materialPriceList.Add(goodDes.material6);
				materialPriceList.Add(goodDes.material7);
				materialPriceList.Add(goodDes.material8);
				materialPriceList.Add(goodDes.material9);
				materialPriceList.Add(goodDes.material10);
				// Same all-materials-then-coins test as for equipment; a gun with no matching row
				// is never counted.
				for (int k = 0; k < 10; k++)
				{
					if (materialPriceList[k] != 0)
					{
						DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(k + 1);
						if (dyMaterial == null || dyMaterial.num < materialPriceList[k])
						{
							break;
						}
					}
					//原材料都有
					if (k == 9)
					{
						if (UIManager.playerInfo.coin >= goodDes.price)
						{
							canUpgrade = true;
						}
					}
				}
			}
		}
		if (canUpgrade)
		{
			this["weaponReminder"].target.gameObject.SetActive(true);
		}
	}

	public void UnlockCharacter()
	{
		Switch3DButton(false);
		// On confirm, unlocks roles 1 and 4 with their last exp time set to now, sets guns 25 and
		// 17 to level 7, hides the displayed slot's lock marker and makes that slot the lead if it
		// differs, then recomputes the upgrade badges; both callbacks switch the 3D buttons back
		// on.
		UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot, () =>
		{
			DyRole unlockRole = LocalDataService.GetDyRoleByStId(1);
			unlockRole.unlock = true;
			unlockRole.lastGainExpTime = DateTime.Now.ToString();
			LocalDataService.UpdateDyRole(unlockRole);
			
			DyGun unlockGun = LocalDataService.GetDyGunByStId(25);
			unlockGun.level = 7;
			LocalDataService.UpdateDyGun(unlockGun);

			DyRole unlockRole1 = LocalDataService.GetDyRoleByStId(4);
			unlockRole1.unlock = true;
			unlockRole1.lastGainExpTime = DateTime.Now.ToString();
			LocalDataService.UpdateDyRole(unlockRole1);

			DyGun unlockGun1 = LocalDataService.GetDyGunByStId(17);
			unlockGun1.level = 7;
			LocalDataService.UpdateDyGun(unlockGun1);
			
			this["char" + curIndex + "lock"].target.gameObject.SetActive(false);
			this["unlock"].target.gameObject.SetActive(false);
			if (!curIndex.Equals(UIManager.playerInfo.character1id.ToString()))
			{
				UIManager.playerInfo.character1id = int.Parse(curIndex);
				UIManager.playerInfo.character2id = UIManager.playerInfo.character2id == -1 ? -1 : 0;
				UIManager.playerInfo.character3id = UIManager.playerInfo.character3id == -1 ? -1 : 0;
				UIManager.playerInfo.character4id = UIManager.playerInfo.character4id == -1 ? -1 : 0;
				LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
			}
			UpdateEquipmentReminderState();
			UpdateWeaponReminderState();
			Switch3DButton(true);
		},
		() =>
		{
			Switch3DButton(true);
		});
	}

	void Update()
	{
		// A left press casts a ray from the first camera, up to 100 units, against the 3DUI layer
		// only, and routes by collider name, so renaming a button object breaks its routing.
		if (Input.GetMouseButtonDown(0))
		{
			RaycastHit hit;
			Ray ray = Camera.allCameras[0].ScreenPointToRay(Input.mousePosition);
			int layer = LayerMask.NameToLayer("3DUI");
			// The mask has one bit per layer; for example, layer 8 gives 256.
			LayerMask mask = 1 << layer;
			if (Physics.Raycast(ray, out hit, 100f, mask.value))
			{
				if (hit.collider.name.Equals("Btn_PVP"))
				{
					OpenPVPUI();
					return;
				}
				if (hit.collider.name.Equals("Btn_Map"))
				{
					OpenMapUI();
					return;
				}
				if (hit.collider.name.Equals("Btn_Character"))
				{
					OpenCharacterPanel();
					return;
				}
				if (hit.collider.name.Equals("Btn_Weapon"))
				{
					OpenWeaponPanel();
					return;
				}
				if (hit.collider.name.Equals("Btn_Endless"))
				{
					OpenEndlessUI();
					return;
				}
			}
		}
	}

	public void OpenCharacterPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		// The callback builds a new main menu when the character panel returns; Close then removes
		// this instance.
		GameObject go = CharacterUIManager.OpenCharacterPanel(UIManager.uiRoot, () =>
		{
			GameObject gameObject = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
			UIManager.ChangePanel(gameObject, true);
		});
		UIManager.ChangePanel(go, true);
		Close();
	}

	public void OpenWeaponPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		GameObject go = WeaponUIManager.OpenWeaponPanel(UIManager.uiRoot, UIManager.playerInfo.character1id.ToString(), () =>
			{
				GameObject gameObject = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(gameObject, true);
			});
		UIManager.ChangePanel(go, true);
		Close();
	}

	public void OpenRankUIPanel()
	{
		GameAudioManager.PlayBGM("ui_click");
		GameObject go = RankUIManager.OpenRankUIPanel(UIManager.uiRoot, string.Empty, () =>
			{
				GameObject gameObject = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(gameObject, true);
			});
		UIManager.ChangePanel(go, true);
		Close();
	}

	public void OpenEventUI(string name)
	{
		string tabIndex;
		// An empty name picks tab 3 once signed up and tab 2 otherwise; a given name picks tab 2
		// for Btn_Signup and tab 3 for anything else.
		if (name.Equals(string.Empty))
		{
			tabIndex = UIManager.playerInfo.isSignUped ? "3" : "2";
		}
		else
		{
			tabIndex = name.Equals("Btn_Signup") ? "2" : "3";
		}
		GameAudioManager.PlayBGM("ui_click");
		GameObject go = EventUIManager.OpenEventUI(UIManager.uiRoot, tabIndex, () =>
			{
				GameObject gameObject = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(gameObject, true);
				// 活动奖励加的金币、钻石
				UIManager.currentCommonPanel.UpdateUI();
			});
		UIManager.ChangePanel(go, false);
		Close();
	}

	public void OpenPVPUI()
	{
		GameAudioManager.PlayBGM("ui_click");
		Switch3DButton(false);
		// Only shows a message; its callback switches the 3D buttons back on.
		MessageBoxCtrl.ShowUp("暂未开放，敬请期待！", () =>
		 {
			Switch3DButton(true);
		});
	}

	public void OpenStoreUI()
	{
		GameAudioManager.PlayBGM("ui_click");
		GameObject go = StoreUIManager.OpenStoreUI(UIManager.uiRoot, "1", () =>
			{
				GameObject gameObject = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(gameObject, true);
			});
		UIManager.ChangePanel(go, true);
		Close();
	}

	public void OpenMapUI()
	{
		GameAudioManager.PlayBGM("ui_map");
		GameObject go = MapUIManager.OpenMapUI(UIManager.uiRoot, () =>
			{
				GameObject gameObject = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(gameObject, true);
			});
		UIManager.ChangePanel(go, true);
		Close();
	}

	public void OpenEndlessUI()
	{
		DyRole[] dyRoles = LocalDataService.GetAllDyRoles();
		// Opens when any of the first three roles reaches level 10 or the fourth is unlocked; for
		// example, the fourth unlocked at level 1 is enough.
		if (dyRoles[0].level >= 10 || dyRoles[1].level >= 10 || dyRoles[2].level >= 10 || dyRoles[3].unlock)
		{
			GameAudioManager.PlayBGM("ui_map");
			GameObject go = EndlessUIManager.OpenEndlessUI(UIManager.uiRoot, () =>
			{
				GameObject gameObject = MainMenuUIManager.OpenMainMenuPanel(UIManager.uiRoot);
				UIManager.ChangePanel(gameObject, true);
			});
			UIManager.ChangePanel(go, true);
			Close();
		
		}
		else
		{
			MessageBoxCtrl.ShowUp("任意角色等级到达10级解锁!", null);
		}
	}

	public void OpenSelectHeadUI()
	{
		GameAudioManager.PlayBGM("ui_click");
		Switch3DButton(false);
		// Confirm refreshes the head sprite from the player info, and either callback re-enables
		// the 3D buttons.
		SelectHeadUIManager.OpenSelectHeadUI(UIManager.uiRoot, () =>
		{
			this["head"].Set("head" + UIManager.playerInfo.head);
            Switch3DButton(true);
		}, () =>
		{
			Switch3DButton(true);
		});
	}

	public void OpenGiftPanel()
	{
		Switch3DButton(false);
		// On confirm, marks the gift taken, adds 5000 coins and 30 of material 9, and inserts
		// level-0 rows for guns 5, 13, 21 and 29 only where none exist, so owned guns keep their
		// levels; the badges and gift button then refresh.
		GiftPopUpManager.OpenGiftPopUpPanel(UIManager.uiRoot, () =>
		{
			UIManager.playerInfo.gift = true;
			UIManager.playerInfo.coin += 5000;
			LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
			UIManager.currentCommonPanel.UpdateUI();

			DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(9);
			dyMaterial.num += 30;
			LocalDataService.UpdateDyMaterial(dyMaterial);
			
			DyGun dyGun = LocalDataService.GetDyGunByStId(5);
			if (dyGun == null)
			{
				dyGun = new DyGun();
				dyGun.stgun_id = 5;
				dyGun.level = 0;
				LocalDataService.InsertDyGun(dyGun);
			}

			DyGun dyGun1 = LocalDataService.GetDyGunByStId(13);
			if (dyGun1 == null)
			{
				dyGun1 = new DyGun();
				dyGun1.stgun_id = 13;
				dyGun1.level = 0;
				LocalDataService.InsertDyGun(dyGun1);
			}
			
			DyGun dyGun11 = LocalDataService.GetDyGunByStId(21);
			if (dyGun11 == null)
			{
				dyGun11 = new DyGun();
				dyGun11.stgun_id = 21;
				dyGun11.level = 0;
				LocalDataService.InsertDyGun(dyGun11);
			}
			
			DyGun dyGun111 = LocalDataService.GetDyGunByStId(29);
			if (dyGun111 == null)
			{
				dyGun111 = new DyGun();
				dyGun111.stgun_id = 29;
				dyGun111.level = 0;
				LocalDataService.InsertDyGun(dyGun111);
			}
			
	
			UpdateEquipmentReminderState();
			UpdateWeaponReminderState();
			RefreshGiftButton();
			UIManager.currentCommonPanel.UpdateUI();
			Switch3DButton(true);
		},
		() =>
		{
			Switch3DButton(true);
		});
	}

	public void OpenVIPPanel()
	{
		Switch3DButton(false);
		
		// On confirm, sets VIP, makes all 16 heads available and resets the count of every
		// head-type purchase to 0 before the VIP button is hidden.
		VIPPopUpManager.OpenVIPPopUpPanel(UIManager.uiRoot, () =>
			{
				UIManager.playerInfo.vip = true;
				UIManager.playerInfo.availableHeads = "1,2,3,4,5,6,7,8,9,10,11,12,13,14,15,16";
				LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
				DyPurchase[] headChanges = LocalDataService.GetDyPurchasesByType("head");
				for (int i = 0; i < headChanges.Length; i++)
				{
					headChanges[i].count = 0;
					LocalDataService.UpdateDyPurchase(headChanges[i]);
				}
				RefreshGiftButton();
				Switch3DButton(true);
			},
			() =>
			{
				Switch3DButton(true);
			}
		);
	}

	public void RefreshGiftButton() 
	{
		// Each button stays visible until its flag in the player info is set.
		this["Btn_Gift"].target.gameObject.SetActive(!UIManager.playerInfo.gift);
		this["Btn_VIP"].target.gameObject.SetActive(!UIManager.playerInfo.vip);
	}
	
	public void Switch3DButton(bool enabled)
	{
		// Sets the five buttons whose names Update routes by raycast.
		this["Btn_PVP"].Set(enabled);
		this["Btn_Character"].Set(enabled);
		this["Btn_Weapon"].Set(enabled);
		this["Btn_Endless"].Set(enabled);
		this["Btn_Map"].Set(enabled);
	}
}
