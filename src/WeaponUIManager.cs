/*
 * Runs a weapon panel where the player picks one of four characters, browses that character's
 * guns, composes a gun not yet held or upgrades a held one up to level 9. OpenWeaponPanel builds
 * the prefab and calls Init, which selects a character. SelectCharacter loads the role records and
 * starts ShowGunList, which builds the gun icons; clicking an icon calls SelectGun, which finds
 * the next recipe in ShowMaterial and then fills stats and buttons in ShowWeaponInfo. Those two
 * methods set the shared fields (recipe, material counts, material flag, prices) that Compose,
 * Upgrade and their success and failure handlers read later, so ShowMaterial must run first. Every
 * spend or grant is saved through LocalDataService and UIManager.playerInfo, then reminder and gun
 * icons are refreshed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

public class WeaponUIManager : GameCtrlBase {
	/// <summary>
	/// Character index handed in by OpenWeaponPanel; Init selects it, or "1" when it is empty.
	/// </summary>
	private string outIndex = string.Empty;

	/// <summary>
	/// Index of the selected character as a string; it stays empty until the first selection, which
	/// lets SelectCharacter skip restoring a previous frame that does not exist.
	/// </summary>
	private string curIndex = string.Empty;

	/// <summary>
	/// St records are the static table rows and Dy records the player's saved state for the
	/// selected gun and character; curDyGun is null until the gun has been composed, and that null
	/// switches ShowMaterial and ShowWeaponInfo into compose mode.
	/// </summary>
	private StGun curStGun;
	private DyGun curDyGun;
	private StRole curStRole;
	private DyRole curDyRole;
	/// <summary>
	/// Icon chosen by ShowGunList: the equipped gun, or when nothing is equipped the gun whose id
	/// modulo 8 is 1. EquipGun and the effect methods act on this icon; equipedGun stays null when
	/// the role's gun_id matches none of the listed guns.
	/// </summary>
	public static GunCtrl lastGun = null;
	public static GunCtrl equipedGun;
	
	/// <summary>
	/// Recipe row for the gun's next step (compose, or the next level), found by ShowMaterial; null
	/// at level 9 or when no row lists the gun.
	/// </summary>
	private StUpgrade stUpgrade;
	private StMaterial stMaterial;
	private DyMaterial dyMaterial;
	
	/// <summary>
	/// isCompose and isUpgrade make SelectGun redraw the same gun after a success; isCostDiamond
	/// marks the paid option that makes an upgrade certain. The two prices are read back from
	/// labels in ShowWeaponInfo.
	/// </summary>
	private bool isCompose;
	private bool isUpgrade;
	private bool isCostDiamond;
	private int ratePrice_Coin;
	private int ratePrice_Diamond;
    /// <summary>
    /// Gun icon objects in the order ShowGunList created them; the compose guide uses the second
    /// entry.
    /// </summary>
    List<GameObject> gunList = new List<GameObject>();
	
	/// <summary>
	/// Each stat string holds base,factor,exponent, and the value at level L is base + factor *
	/// L^exponent. Example "10,2,1.5" at level 4: 10 + 2 * 8 = 26; at level 0 the value is the base
	/// alone.
	/// </summary>
	private string[] atk;
	private string[] hit;
	private string[] cri;
	/// <summary>
	/// quality is 1 to 4 from the gun's letter grade and atkratio is picked by role id; both feed
	/// Tools.CalcFightPoint.
	/// </summary>
	private float quality;
	private float atkratio;

    [HideInInspector]
    public AnimationCurve curve;

	/// <summary>
	/// Set by ShowMaterial to false when any required material is short; at level 9 no recipe
	/// exists and the value from the previous gun stays.
	/// </summary>
	private bool materialIsEnough = true;
	
	/// <summary>
	/// Ten required counts; index i is material id i + 1 and 0 means the material is not needed.
	/// </summary>
	private List<int> materials = new List<int>();
	
	/// <summary>
	/// Recipe lookup key: "0-0" for composing, "0-N" for reaching level N.
	/// </summary>
	string action = string.Empty;

    /// <summary>
    /// Six labels in a fixed order; index 0 to 5 matches the switch cases in ShowUIRefreshEffect.
    /// </summary>
    private List<GameObject> uiComponents = new List<GameObject>();

    /// <summary>
    /// Adds the panel prefab under parent and sets outIndex and onClose before Init, because Init
    /// reads outIndex at once to pick the character.
    /// </summary>
    public static GameObject OpenWeaponPanel(GameObject parent, string _index, Action _onClose)
    {
        var go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Weapon/WeaponPanel"));
        go.name = "WeaponPanel";
        var ctrl = go.GetComponent<WeaponUIManager>();
        ctrl.outIndex = _index;
        ctrl.onClose = _onClose;
        ctrl.Init();
        return go;
    }

	// Use this for initialization
    protected override void Init()
    {
        // The order of these adds fixes which label each case of ShowUIRefreshEffect updates and
        // animates.
        uiComponents.Add(this["fightpoint"].target.gameObject);
        uiComponents.Add(this["name"].target.gameObject);
        uiComponents.Add(this["atk"].target.gameObject);
        uiComponents.Add(this["atkspeed"].target.gameObject);
        uiComponents.Add(this["cri"].target.gameObject);
        uiComponents.Add(this["hit"].target.gameObject);
		if (!string.IsNullOrEmpty(outIndex))
		{
			SelectCharacter(outIndex);
		}
		else
		{
			SelectCharacter("1");
		}
        base.Init();
    }
	
	public void SelectCharacter(string index) {
        // Reselecting the current character does nothing; the gun list and records are only
        // rebuilt on a change.
        if (!curIndex.Equals(index))
        {
            if (!curIndex.Equals(string.Empty))
            {
                // Restores the previous character's frame sprite before the highlight moves to the
                // new one.
                this["char" + curIndex + "bg"].Set("六边形蓝光框");
            }
            curIndex = index;
            UpdateRoleReminderIcon();
            // int.Parse throws when the index is not numeric; the role records are loaded before
            // the coroutine starts because ShowGunList reads curDyRole.
            curStRole = LocalDataService.GetStRoleById(int.Parse(curIndex));
            curDyRole = LocalDataService.GetDyRoleByStId(curStRole.id);
            StartCoroutine(ShowGunList(int.Parse(index)));
            this["char" + curIndex + "bg"].Set("六边形白框");
            // Moves the selection background to the new character's row height, keeping x at 221.
            this["selectCharacterBg"].Set(new Vector3(221, this["char" + curIndex + "bg"].target.transform.parent.localPosition.y, 0));
            // Lock icons for all four roles are refreshed on every change, not just for the
            // selected role.
            for (int i = 0; i < 4; i++)
            {
                DyRole dyRole = LocalDataService.GetDyRoleByStId(i + 1);
                if (dyRole.unlock)
                {
                    this["char" + (i + 1) + "lock"].target.gameObject.SetActive(false);
                }
                else
                {
                    this["char" + (i + 1) + "lock"].target.gameObject.SetActive(true);
                }
            }
        }
	}
	
	private IEnumerator ShowGunList(int roleId)
	{
        // Removes the previous character's icons and clears the equipped reference so neither
        // carries over.
        NGUITools.DestroyChildren(this["gunsGrid"].target.transform);
		gunList.Clear();
		equipedGun = null;
		GameObject gun = null;
        StGun[] stGuns = LocalDataService.GetStGunsByRoleId(roleId);
		for (int i = 0; i < stGuns.Length; i++)
		{
            // Each icon calls back SelectGun when clicked.
            gun = GunCtrl.ShowGunIcon(this["gunsGrid"].target.gameObject, stGuns[i], SelectGun);
            // && binds tighter than ||: a gun is chosen when the role has nothing equipped (gun_id
            // 0) and its id modulo 8 is 1, or when it is the equipped gun. Example: gun_id 0 with
            // guns 9 to 16 chooses gun 9; if several match, the last one wins.
            if (curDyRole.gun_id == 0 && stGuns[i].id % 8 == 1 || curDyRole.gun_id == stGuns[i].id)
			{
				lastGun = gun.GetComponent<GunCtrl>();
			}
            if (curDyRole.gun_id == stGuns[i].id)
            {
                equipedGun = gun.GetComponent<GunCtrl>();
            }
			gunList.Add(gun);
		}
        lastGun.SelectGun();
        if (equipedGun != null)
        {
		    equipedGun.EquipGun();
        }
		
		// The grid is enabled and repositioned only after a 0.1 s wait, so the layout runs after
		// the icons are in place.
		yield return new WaitForSeconds(0.1f);
		
        this["gunsGrid"].target.GetComponent<UIGrid>().enabled = true;
        this["gunsGrid"].target.GetComponent<UIGrid>().Reposition();
		
		// Picks the list page from the equipped gun's place in its group of eight: nothing
		// equipped or remainder 1 to 6 shows the left page, remainder 7 or 0 the right. Example:
		// gun_id 15 gives 7, right page; gun_id 10 gives 2, left page. Uses the same values as
		// JumpToLeftSide and JumpToRightSide.
		if (curDyRole.gun_id == 0 || curDyRole.gun_id % 8 != 0 && curDyRole.gun_id % 8 < 7)
		{
			this["gunsParentPos"].Set(Vector3.zero);
			this["gunsParentOffset"].Set(new Vector2(445, -305));
		}
		else
		{
			this["gunsParentPos"].Set(new Vector3(-440, 0, 0));
			this["gunsParentOffset"].Set(new Vector2(885, -305));
		}

        //强化武器引导
        if (UIManager.playerInfo.guidestep == 16)
        {
            // Guide step 16 chains two guide panels: the first upgrades the selected gun once, the
            // second closes the panel.
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                // 自动升级一级
                Upgrade();
                GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
                {
                    // 退出武器界面
                    Close();
                });
            });
        }

        //武器合成引导
        if (UIManager.playerInfo.guidestep == 26)
        {
            // Guide step 26 selects the second gun icon, composes it, then equips it, one guide
            // panel per action; it needs at least two guns in the list.
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                gunList[1].GetComponent<GunCtrl>().SelectGun();
                GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
                {
                    Compose();
                    GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
                    {
                        // 装备武器
                        EquipGun();
                    });
                });
            });
        }
	}
	
	public void SelectGun(StGun stGun)
    {
        // Redraws only for a different gun, or for the same gun right after a compose or upgrade,
        // which set the matching flag before calling back in.
        if (curStGun == null || curStGun.id != stGun.id || isCompose || isUpgrade)
        {
            GameAudioManager.PlayBGM("ui_click");
			curStGun = stGun;
			curDyGun = LocalDataService.GetDyGunByStId(stGun.id);
            NGUITools.DestroyChildren(this["weaponBox"].target.transform);
            // Replaces the 3D model with the prefab named by the gun id and swings it between 30
            // and -70 degrees on y over 3 s, ping-pong.
            GameObject weapon = NGUITools.AddChild(this["weaponBox"].target.gameObject, Resources.Load<GameObject>("Prefabs/Weapons/Weapon" + stGun.id));
            UIManager.AddTweenRotAnimation(weapon, new Vector3(0, 30, 0), new Vector3(0, -70, 0), 3f, UITweener.Style.PingPong, curve, null);

			// stUpgrade must be cleared because ShowMaterial's search loops stop as soon as it is
			// non-null; a leftover recipe would end the search after the first row.
			stUpgrade = null;
			action = string.Empty;
			isCompose = false;
			isUpgrade = false;
            isCostDiamond = false;
			// ShowMaterial runs first because ShowWeaponInfo reads stUpgrade and materialIsEnough.
			ShowMaterial();
			ShowWeaponInfo();
		}
	}
	
	private void ShowWeaponInfo()
	{
		// Split into the three formula parts described at the field declarations; the coroutine
		// started below reads these arrays, so they are parsed first.
		atk = curStGun.atk.Split(',');
        hit = curStGun.hit.Split(',');
        cri = curStGun.cri.Split(',');
		// Grade C gives 1, B gives 2, A gives 3, and any other letter gives 4.
		quality = curStGun.quality.Equals("C") ? 1 
				: curStGun.quality.Equals("B") ? 2 
				: curStGun.quality.Equals("A") ? 3
				: 4;
		// Role 1 gives 1.3, role 2 gives 1.9, role 3 gives 1.2, and any other role 3.1.
		atkratio = curStGun.roleId == 1 ? 1.3f 
				: curStGun.roleId == 2 ? 1.9f 
				: curStGun.roleId == 3 ? 1.2f
				: 3.1f;

        StartCoroutine(ShowUIRefreshEffect());
		
		// Compose mode shows the base values only. stUpgrade must be non-null here, so
		// ShowMaterial has to have found a recipe row listing this gun.
		if (curDyGun == null)
        {
            this["atkplus"].Set(atk[0]);
            this["atkplus2"].Set(atk[0]);
            // Hit and crit are stored as fractions; "0.15" is shown as 15%.
            this["hitplus"].Set((float.Parse(hit[0], CultureInfo.InvariantCulture) * 100) + "%");
            this["criplus"].Set((float.Parse(cri[0], CultureInfo.InvariantCulture) * 100) + "%");
            this["upgrades"].target.gameObject.SetActive(true);
			this["max"].target.gameObject.SetActive(false);
			this["needbuy"].target.gameObject.SetActive(false);
			this["compose"].target.gameObject.SetActive(true);
            // The compose button pulses only when every material is on hand.
            if (materialIsEnough)
            {
                this["compose"].target.GetComponent<TweenScale>().enabled = true;
            }
            else
            {
                this["compose"].target.GetComponent<TweenScale>().enabled = false;
            }
			this["upgrade"].target.gameObject.SetActive(false);
			this["equip"].target.gameObject.SetActive(false);
			this["equiped"].target.gameObject.SetActive(false);
			this["buy"].target.gameObject.SetActive(false);
			this["noowed"].target.gameObject.SetActive(false);
			
			this["composePrice"].Set(stUpgrade.price);
			// Composing always costs the recipe's unscaled price, unlike an upgrade.
			ratePrice_Coin = stUpgrade.price;
			
			this["rate"].Set("当前成功率:100%");
			
			this["extra"].target.gameObject.SetActive(false);
			
			this["level"].Set(string.Empty);
		}
		else
        {
            this["atkplus"].Set(float.Parse(atk[0], CultureInfo.InvariantCulture) + float.Parse(atk[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(atk[2], CultureInfo.InvariantCulture)));
            this["atkplus2"].Set(float.Parse(atk[0], CultureInfo.InvariantCulture) + float.Parse(atk[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(atk[2], CultureInfo.InvariantCulture)));
			this["hitplus"].Set(((float.Parse(hit[0], CultureInfo.InvariantCulture) + float.Parse(hit[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(hit[2], CultureInfo.InvariantCulture))) * 100) + "%");
			this["criplus"].Set(((float.Parse(cri[0], CultureInfo.InvariantCulture) + float.Parse(cri[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(cri[2], CultureInfo.InvariantCulture))) * 100) + "%");
			this["compose"].target.gameObject.SetActive(false);

            // No upgrade button at level 9, the top level.
            this["upgrade"].target.gameObject.SetActive(curDyGun.level == 9 ? false : true);
            if (materialIsEnough)
            {
                this["upgrade"].target.GetComponent<TweenScale>().enabled = true;
            }
            else
            {
                this["upgrade"].target.GetComponent<TweenScale>().enabled = false;
            }
			this["buy"].target.gameObject.SetActive(false);
			this["noowed"].target.gameObject.SetActive(false);
			// The equip button is hidden when this gun is already the role's equipped gun.
			this["equip"].target.gameObject.SetActive(curDyRole.gun_id == curStGun.id ? false : true);
			this["equiped"].target.gameObject.SetActive(false);
			
			if (curDyGun.level < 9)
			{
				this["upgrades"].target.gameObject.SetActive(true);
				this["max"].target.gameObject.SetActive(false);
				this["needbuy"].target.gameObject.SetActive(false);
				
				// Scales the recipe price by 1.2 for each place after the first in the gun's group
				// of eight, with remainder 0 treated as place 8 (1.2^7). Example: price 500 for
				// gun 10, remainder 2, gives 500 * 1.2 = 600.
				this["upgradePrice"].Set(curStGun.id % 8 == 0 ? (int)(stUpgrade.price * Mathf.Pow(1.2f, 7)) : (int)(stUpgrade.price * Mathf.Pow(1.2f, curStGun.id % 8 - 1)));
                // Reading the price back from the label keeps the charged amount equal to the
                // shown integer; it relies on the label holding plain digits.
                ratePrice_Coin = int.Parse(this["upgradePrice"].target.GetComponent<UILabel>().text);
			
				// A recipe at 100% needs no diamond option, so the extra block is hidden.
				if (stUpgrade.rate == 100)
				{
					this["extra"].target.gameObject.SetActive(false);
					this["rate"].Set("当前成功率:" + stUpgrade.rate + "%");
				}
				else
				{
					this["extra"].target.gameObject.SetActive(true);
                    this["confirmBg"].target.gameObject.SetActive(false);
                    // VIP players see 100% whatever the recipe rate.
                    this["rate"].Set("当前成功率:" + (UIManager.playerInfo.vip ? 100 : stUpgrade.rate) + "%");
                    // The diamond price uses the same scaling by place as the coin price.
                    this["rate100Price"].Set(curStGun.id % 8 == 0 ? (int)(stUpgrade.rate100price * Mathf.Pow(1.2f, 7)) : (int)(stUpgrade.rate100price * Mathf.Pow(1.2f, curStGun.id % 8 - 1)));
                    ratePrice_Diamond = int.Parse(this["rate100Price"].target.GetComponent<UILabel>().text);
                    // When the player can afford it, the diamond option is switched on
                    // automatically. CostDiamondToAddRate toggles the flag, and SelectGun or
                    // OnStoreBackToWeapon has just reset it to false, so this call turns it on.
                    if (ratePrice_Diamond <= UIManager.playerInfo.diamond)
                    {
                        CostDiamondToAddRate();
                    }
				}
			}
			else
			{
				this["upgrades"].target.gameObject.SetActive(false);
				this["max"].target.gameObject.SetActive(true);
				this["needbuy"].target.gameObject.SetActive(false);
				this["extra"].target.gameObject.SetActive(false);
				this["rate"].Set(string.Empty + "");
			}
			
			// Level 0 shows no level text; higher levels show the plus value.
			this["level"].Set(curDyGun.level == 0 ? string.Empty : "强化等级:+" + curDyGun.level);
		}
		
		// Attack speed does not depend on level, so both modes show the static value.
		this["atkspeedplus"].Set(curStGun.atkspeed);
		this["materialGrid"].target.GetComponent<UIGrid>().Reposition();
	}

    private IEnumerator ShowUIRefreshEffect()
    {
        for (int i = 0; i < uiComponents.Count; i++ )
        {
            switch (i)
            {
                case 0:
                    // Fight point uses the level-adjusted attack, crit and hit, the quality and
                    // atkratio fields and the level; in compose mode base values and level 0.
                    this["fightpoint"].Set(curDyGun == null ?
                                                Tools.CalcFightPoint(float.Parse(atk[0], CultureInfo.InvariantCulture), atkratio, 0, 0, float.Parse(cri[0], CultureInfo.InvariantCulture), float.Parse(hit[0], CultureInfo.InvariantCulture), 0, quality, 0) :
                                                Tools.CalcFightPoint(float.Parse(atk[0], CultureInfo.InvariantCulture) + float.Parse(atk[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(atk[2], CultureInfo.InvariantCulture)), atkratio, 0, 0, float.Parse(cri[0], CultureInfo.InvariantCulture) + float.Parse(cri[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(cri[2], CultureInfo.InvariantCulture)), float.Parse(hit[0], CultureInfo.InvariantCulture) + float.Parse(hit[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(hit[2], CultureInfo.InvariantCulture)), 0, quality, curDyGun.level));
                    // The fight point and name effects are centred; the four stat labels below use
                    // left alignment.
                    UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width / 2, 0, 0), UIRefreshEffect.Alignment.Middle, uiComponents[i].GetComponent<UILabel>().height);
                    break;
                case 1:
                    this["name"].Set(curStGun.name);
                    UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width / 2, 0, 0), UIRefreshEffect.Alignment.Middle, uiComponents[i].GetComponent<UILabel>().height);
                    break;
                case 2:
                    this["atk"].Set(curDyGun == null ? atk[0] : (float.Parse(atk[0], CultureInfo.InvariantCulture) + float.Parse(atk[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(atk[2], CultureInfo.InvariantCulture))).ToString());
                    UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width / 2, 0, 0), UIRefreshEffect.Alignment.Left, uiComponents[i].GetComponent<UILabel>().height);                   
                    break;
                case 3:
                    this["atkspeed"].Set(curStGun.atkspeed);
                    UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width / 2, 0, 0), UIRefreshEffect.Alignment.Left, uiComponents[i].GetComponent<UILabel>().height);
                    break;
                case 4:
                    this["cri"].Set(curDyGun == null ? (float.Parse(cri[0], CultureInfo.InvariantCulture) * 100) + "%" : ((float.Parse(cri[0], CultureInfo.InvariantCulture) + float.Parse(cri[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(cri[2], CultureInfo.InvariantCulture))) * 100) + "%");
                    UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width / 2, 0, 0), UIRefreshEffect.Alignment.Left, uiComponents[i].GetComponent<UILabel>().height);
                    break;
                case 5:
                    this["hit"].Set(curDyGun == null ? (float.Parse(hit[0], CultureInfo.InvariantCulture) * 100) + "%" : ((float.Parse(hit[0], CultureInfo.InvariantCulture) + float.Parse(hit[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level, float.Parse(hit[2], CultureInfo.InvariantCulture))) * 100) + "%");
                    UIRefreshEffect.ShowUIRefreshEffect(uiComponents[i], new Vector3(-uiComponents[i].GetComponent<UILabel>().width / 2, 0, 0), UIRefreshEffect.Alignment.Left, uiComponents[i].GetComponent<UILabel>().height);
                    break;
            }
            yield return new WaitForSeconds(0.075f);
        }
    }
	
	private void ShowMaterial()
	{
		StUpgrade[] stUpgrades = null;
		
		// Compose mode searches the "0-0" rows and takes the first whose comma-separated actionIDs
		// list contains this gun id.
		if (curDyGun == null)
		{
			action = "0-0";
			stUpgrades = LocalDataService.GetStUpgradesByAction(action);
			for (int i = 0; i < stUpgrades.Length; i++)
			{
				string[] ids = stUpgrades[i].actionIDs.Split(',');
				for (int j = 0; j < ids.Length; j++)
				{
					if (int.Parse(ids[j]) == curStGun.id)
					{
						stUpgrade = stUpgrades[i];
						break;
					}
				}
				if (stUpgrade != null)
				{
					break;
				}
			}
		}
		else if (curDyGun.level < 9)
		{
			action = "0-" + (curDyGun.level + 1);
			stUpgrades = LocalDataService.GetStUpgradesByAction(action);
			for (int i = 0; i < stUpgrades.Length; i++)
			{
				string[] ids = stUpgrades[i].actionIDs.Split(',');
				for (int j = 0; j < ids.Length; j++)
				{
					if (int.Parse(ids[j]) == curStGun.id)
					{
						stUpgrade = stUpgrades[i];
						break;
					}
				}
				if (stUpgrade != null)
				{
					break;
				}
			}
		}
		else
		{
			stUpgrade = null;
		}
		
		if (stUpgrade != null)
		{
			materials = new List<int>();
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
		
			int count = 0;
			materialIsEnough = true;
            // count numbers the shown slots, so slots fill from 1 in material id order. Example:
            // needing materials 2 and 7 puts material 2 in slot 1 and material 7 in slot 2.
            for (int i = 0; i < 10; i++)
			{
				if (materials[i] != 0)
				{
					count++;
					stMaterial = LocalDataService.GetStMaterialById(i + 1);
					dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
					this["material" + count + "Icon"].Set("material" + (i + 1));

                    // Removes the corner effect from an earlier refresh so effects do not pile up
                    // in the slot.
                    Transform oldMaterialCorner = this["material" + count].target.transform.Find("Effect_Upgrade_Quality(Clone)");
                    if (oldMaterialCorner != null)
                    {
                        Destroy(oldMaterialCorner.gameObject);
                    }
					
					// NGUI colour tags: red when short, green when enough; a missing record counts
					// as 0 held.
					if (dyMaterial == null) 
					{
                        this["material" + count + "Num"].Set("[FF1A17FF]0[-]/" + materials[i]);
					}
                    else if (dyMaterial.num < materials[i])
                    {
                        this["material" + count + "Num"].Set("[FF1A17FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    } 
                    else 
                    {
                        this["material" + count + "Num"].Set("[32FF16FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    }
					
					this["material" + count + "Name"].Set(stMaterial.name);
					
					// Frame colour follows the material grade D, C, B, A or S; any other grade
					// leaves the colour as it was.
					switch(stMaterial.quality)
					{
						case "D" :
							this["material" + count + "frame"].Set(Color.white);
							break;
						case "C" :
							this["material" + count + "frame"].Set(new Color(0.23137255f, 0.81568627f, 0f));
							break;
						case "B" :
							this["material" + count + "frame"].Set(new Color(0f, 0.67058825f, 1f));
							break;
						case "A" :
							this["material" + count + "frame"].Set(new Color(0.78039217f, 0f, 0.90588236f));
							break;
						case "S" :
							this["material" + count + "frame"].Set(new Color(1f, 0.4745098f, 0f));
							break;
					}
					
					// One short material is enough to mark the whole recipe as not ready.
					if (dyMaterial == null || dyMaterial.num < materials[i])
					{
						materialIsEnough = false;
					}
				}
			}
			
			// The corner effect is added to every shown slot only when all materials are on hand.
			if (materialIsEnough)
			{
				for (int i = 0; i < count; i++)
				{
					GameObject materialCorner = NGUITools.AddChild(this["material" + (i + 1)].target.gameObject, Resources.Load<GameObject>("Effects/Effect_Upgrade_Quality"));
					materialCorner.transform.GetChild(0).localPosition = new Vector3(15, 13.5f, 0);
					materialCorner.transform.GetChild(0).transform.localScale = new Vector3(380, 380, 1);
				}
			}
			
			// Only three slots exist; with count 0 their active states are left as they were.
			if (count == 1)
			{
				this["material1"].target.gameObject.SetActive(true);
				this["material2"].target.gameObject.SetActive(false);
				this["material3"].target.gameObject.SetActive(false);
			}
			else if (count == 2)
			{
				this["material1"].target.gameObject.SetActive(true);
				this["material2"].target.gameObject.SetActive(true);
				this["material3"].target.gameObject.SetActive(false);
			}
			else if (count == 3)
			{
				this["material1"].target.gameObject.SetActive(true);
				this["material2"].target.gameObject.SetActive(true);
				this["material3"].target.gameObject.SetActive(true);
			}
			
			this["materialGrid"].target.GetComponent<UIGrid>().Reposition();
		}
		else
		{
            this["material1"].target.gameObject.SetActive(false);
            this["material2"].target.gameObject.SetActive(false);
            this["material3"].target.gameObject.SetActive(false);
		}
	}
	
	public void EquipGun()
	{
        GameAudioManager.PlayBGM("ui_click");
		if (curDyRole.gun_id != curStGun.id) {
			curDyRole.gun_id = curStGun.id;
			curDyRole = Tools.CalcRoleProperty(curDyRole);
			LocalDataService.UpdateDyRole(curDyRole);
			this["equip"].target.gameObject.SetActive(false);
			this["equiped"].target.gameObject.SetActive(true);
		}
		lastGun.EquipGun();
	}

    public void CostDiamondToAddRate()
    {
        GameAudioManager.PlayBGM("ui_click");
        isCostDiamond = !isCostDiamond;
        this["confirmBg"].target.gameObject.SetActive(isCostDiamond);
        this["rate"].Set((isCostDiamond || UIManager.playerInfo.vip) ? "当前成功率:100%" : "当前成功率:" + stUpgrade.rate + "%");
    }

    private void UpdateRoleReminderIcon()
    {
        string action = string.Empty;
        StUpgrade stUpgrade = null;
        List<int> materials = new List<int>();
        DyRole[] dyRoles = LocalDataService.GetAllDyRoles();
        for (int i = 0; i < dyRoles.Length; i++)
        {
            DyRole role = dyRoles[i];
            // Locked roles are skipped, and their reminder icon is left as it is.
            if (!role.unlock)
            {
                continue;
            }
            bool isReminder = false;
            StGun[] stGuns = LocalDataService.GetStGunsByRoleId(role.id);
            for (int j = 0; j < stGuns.Length; j++)
            {
                // Once one gun qualifies, scanning stops so a later gun cannot switch the icon off
                // again.
                if (isReminder)
                {
                    break;
                }

                DyGun dyGun = LocalDataService.GetDyGunByStId(stGuns[j].id);
                StUpgrade[] stUpgrades = null;
                stUpgrade = null;

                // The recipe search is the same as in ShowMaterial, using this gun's own saved
                // record.
                if (dyGun == null)
                {
                    action = "0-0";
                    stUpgrades = LocalDataService.GetStUpgradesByAction(action);
                    for (int k = 0; k < stUpgrades.Length; k++)
                    {
                        string[] ids = stUpgrades[k].actionIDs.Split(',');
                        for (int l = 0; l < ids.Length; l++)
                        {
                            if (int.Parse(ids[l]) == stGuns[j].id)
                            {
                                stUpgrade = stUpgrades[k];
                                break;
                            }
                        }
                        if (stUpgrade != null)
                        {
                            break;
                        }
                    }
                }
                else if (dyGun.level < 9)
                {
                    action = "0-" + (dyGun.level + 1);
                    stUpgrades = LocalDataService.GetStUpgradesByAction(action);
                    for (int k = 0; k < stUpgrades.Length; k++)
                    {
                        string[] ids = stUpgrades[k].actionIDs.Split(',');
                        for (int l = 0; l < ids.Length; l++)
                        {
                            if (int.Parse(ids[l]) == stGuns[j].id)
                            {
                                stUpgrade = stUpgrades[k];
                                break;
                            }
                        }
                        if (stUpgrade != null)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    stUpgrade = null;
                }

                if (stUpgrade != null)
                {
                    materials = new List<int>();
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
                    
                    // The first short material hides the icon and stops the check; reaching k == 9
                    // means none was short, and coins then decide. Guns at level 9 have no recipe
                    // and leave the icon unchanged.
                    for (int k = 0; k < 10; k++)
                    {
                        if (materials[k] != 0)
                        {
                            DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(k + 1);
                            if (dyMaterial == null || dyMaterial.num < materials[k])
                            {
                                this["char" + (i + 1) + "reminder"].target.gameObject.SetActive(false);
                                break;
                            }
                        }
                        if (k == 9)
                        {
                            if (UIManager.playerInfo.coin >= stUpgrade.price)
                            {
                                isReminder = true;
                                this["char" + (i + 1) + "reminder"].target.gameObject.SetActive(true);
                            }
                            else
                            {
                                this["char" + (i + 1) + "reminder"].target.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
        }
    }

	public void Compose()
	{
        if (!curDyRole.unlock)
        {
            SwitchWeapon(false);
            // The unlock callback unlocks roles 1 and 4, sets saved guns 25 and 17 to level 7 and
            // hides both lock icons; both gun records must already exist. curDyRole becomes role 1
            // when character "1" is selected, else role 4.
            UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot, () =>
            {
                DyRole role_1 = LocalDataService.GetDyRoleByStId(1);
                role_1.unlock = true;
                role_1.lastGainExpTime = DateTime.Now.ToString();
                LocalDataService.UpdateDyRole(role_1);
                DyGun gun_1 = LocalDataService.GetDyGunByStId(25);
                gun_1.level = 7;
                LocalDataService.UpdateDyGun(gun_1);
                this["char" + "1" + "lock"].target.gameObject.SetActive(false);
                DyRole role_4 = LocalDataService.GetDyRoleByStId(4);
                role_4.unlock = true;
                role_4.lastGainExpTime = DateTime.Now.ToString();
                LocalDataService.UpdateDyRole(role_4);
                DyGun gun_4 = LocalDataService.GetDyGunByStId(17);
                gun_4.level = 7;
                LocalDataService.UpdateDyGun(gun_4);
                this["char" + "4" + "lock"].target.gameObject.SetActive(false);
                curDyRole = curIndex.Equals("1") ? role_1 : role_4;
                UpdateRoleReminderIcon();
                SwitchWeapon(true);
            }, () =>
            {
                SwitchWeapon(true);
            });
        }
        else if (!materialIsEnough)
        {
            SwitchWeapon(false);
            // The material popup callback adds 10 of material 1 and 50 each of materials 2 to 10,
            // plus 10000 coins and 100 diamonds, then refreshes the slots, reminders and common
            // panel. Every material record must exist, because num is changed in place.
            MaterialPopUpManager.OpenMaterialPopUpPanel(UIManager.uiRoot, () =>
            {
                List<int> ids = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                List<int> nums = new List<int> { 10, 50, 50, 50, 50, 50, 50, 50, 50, 50 };
                for (int i = 0; i < ids.Count; i++)
                {
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(ids[i]);
                    dyMaterial.num += nums[i];
                    LocalDataService.UpdateDyMaterial(dyMaterial);
                }
                UIManager.playerInfo.coin += 10000;
                UIManager.playerInfo.diamond += 100;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                ShowMaterial();
                UpdateRoleReminderIcon();
                UIManager.currentCommonPanel.UpdateUI();
            }, () =>
            {
                SwitchWeapon(true);
            }, curStGun.id + "-0", materials, curDyRole, 0,
            int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text), true);
        }
        else if (UIManager.playerInfo.coin >= ratePrice_Coin)
        {
            // Enough materials and coins: composing always succeeds, with no rate roll.
            StartCoroutine(OnComposeSuccess());
        }
        else
        {
            SwitchWeapon(false);
            CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.coin += 30000;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
                UpdateRoleReminderIcon();
            }, () =>
            {
                SwitchWeapon(true);
            });
        }
	}

    private IEnumerator OnComposeSuccess()
    {
        GameAudioManager.PlayBGM("ui_compose");
        for (int i = 0; i < 10; i++)
        {
            if (materials[i] != 0)
            {
                dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                dyMaterial.num -= materials[i];
                LocalDataService.UpdateDyMaterial(dyMaterial);
            }
        }
        UIManager.playerInfo.coin -= ratePrice_Coin;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UIManager.currentCommonPanel.UpdateUI();
        LocalDataService.InsertDyGun(new DyGun { stgun_id = curStGun.id, level = 0 });
        ShowComposeEffect();
        UIEffectManager.ShowSuccessEffect(gameObject, "Compose", int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text));
        UpdateRoleReminderIcon();
        foreach (GameObject gun in gunList)
        {
            gun.GetComponent<GunCtrl>().UpdateUI();
        }
        NGUITools.SetActive(this["mask"].target.gameObject, true);
        yield return new WaitForSeconds(1.0f);
        NGUITools.SetActive(this["mask"].target.gameObject, false);
        isCompose = true;
        SelectGun(curStGun);
    }

    private void ShowComposeEffect()
    {
        int count = 0;
        for (int i = 0; i < 10; i++)
        {
            if (materials[i] != 0)
            {
                count++;
                StartCoroutine(UIEffectManager.ShowConsumeEffect(this["material" + count + "Icon"].target.gameObject));
            }
        }
        StartCoroutine(UIEffectManager.ShowComposeEffect(lastGun.gameObject, new Vector3(262, 228, 1)));
    }

	public void Upgrade()
	{
        if (!curDyRole.unlock)
        {
            SwitchWeapon(false);
            UnlockRolePopUpManager.OpenUnlockRolePopUpPanel(UIManager.uiRoot, () =>
            {
                DyRole role_1 = LocalDataService.GetDyRoleByStId(1);
                role_1.unlock = true;
                role_1.lastGainExpTime = DateTime.Now.ToString();
                LocalDataService.UpdateDyRole(role_1);
                DyGun gun_1 = LocalDataService.GetDyGunByStId(25);
                gun_1.level = 7;
                LocalDataService.UpdateDyGun(gun_1);
                this["char" + "1" + "lock"].target.gameObject.SetActive(false);
                DyRole role_4 = LocalDataService.GetDyRoleByStId(4);
                role_4.unlock = true;
                role_4.lastGainExpTime = DateTime.Now.ToString();
                LocalDataService.UpdateDyRole(role_4);
                DyGun gun_4 = LocalDataService.GetDyGunByStId(17);
                gun_4.level = 7;
                LocalDataService.UpdateDyGun(gun_4);
                this["char" + "4" + "lock"].target.gameObject.SetActive(false);
                curDyRole = curIndex.Equals("1") ? role_1 : role_4;
                UpdateRoleReminderIcon();
                SwitchWeapon(true);
            }, () =>
            {
                SwitchWeapon(true);
            });
        }
        else if (!materialIsEnough)
        {
            SwitchWeapon(false);
            MaterialPopUpManager.OpenMaterialPopUpPanel(UIManager.uiRoot, () =>
            {
                List<int> ids = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                List<int> nums = new List<int> { 10, 50, 50, 50, 50, 50, 50, 50, 50, 50 };
                for (int i = 0; i < ids.Count; i++)
                {
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(ids[i]);
                    dyMaterial.num += nums[i];
                    LocalDataService.UpdateDyMaterial(dyMaterial);
                }
                UIManager.playerInfo.coin += 10000;
                UIManager.playerInfo.diamond += 100;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                ShowMaterial();
                UpdateRoleReminderIcon();
                UIManager.currentCommonPanel.UpdateUI();
            }, () =>
            {
                SwitchWeapon(true);
            }, curStGun.id + "-" + (curDyGun.level + 1), materials, curDyRole,
            int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text),
            Tools.CalcFightPoint(float.Parse(atk[0], CultureInfo.InvariantCulture) + float.Parse(atk[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level + 1, float.Parse(atk[2], CultureInfo.InvariantCulture)), atkratio, 0, 0, float.Parse(cri[0], CultureInfo.InvariantCulture) + float.Parse(cri[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level + 1, float.Parse(cri[2], CultureInfo.InvariantCulture)), float.Parse(hit[0], CultureInfo.InvariantCulture) + float.Parse(hit[1], CultureInfo.InvariantCulture) * Mathf.Pow(curDyGun.level + 1, float.Parse(hit[2], CultureInfo.InvariantCulture)), 0, quality, curDyGun.level + 1), true);
        }
        else if (isCostDiamond)
        {
            // The diamond option needs both currencies; diamonds are checked first, so a player
            // short on both sees the diamond popup, which grants 500.
            if (UIManager.playerInfo.coin >= ratePrice_Coin && UIManager.playerInfo.diamond >= ratePrice_Diamond)
            {
                StartCoroutine(OnUpgradeSuccess());
            }
            else if (UIManager.playerInfo.diamond < ratePrice_Diamond)
            {
                SwitchWeapon(false);
                DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
                {
                    UIManager.playerInfo.diamond += 500;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    UIManager.currentCommonPanel.UpdateUI();
                }, () =>
                {
                    SwitchWeapon(true);
                });
            }
            else if (UIManager.playerInfo.coin <= ratePrice_Coin)
            {
                SwitchWeapon(false);
                CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
                {
                    UIManager.playerInfo.coin += 30000;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    UIManager.currentCommonPanel.UpdateUI();
                    UpdateRoleReminderIcon();
                }, () =>
                {
                    SwitchWeapon(true);
                });
            }
        }
        else if (UIManager.playerInfo.vip)
        {
            if (UIManager.playerInfo.coin >= ratePrice_Coin)
            {
                StartCoroutine(OnUpgradeSuccess());
            }
            else
            {
                SwitchWeapon(false);
                CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
                {
                    UIManager.playerInfo.coin += 30000;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    UIManager.currentCommonPanel.UpdateUI();
                    UpdateRoleReminderIcon();
                }, () =>
                {
                    SwitchWeapon(true);
                });
            }
        }
		else if (UIManager.playerInfo.coin >= ratePrice_Coin)
		{
            // Random.Range with ints excludes the upper bound, giving 1 to 100; rate 60 succeeds
            // on 60 of the 100 values.
            if (UnityEngine.Random.Range(1, 101) <= stUpgrade.rate)
			{
                StartCoroutine(OnUpgradeSuccess());
			}
			else  
			{
				// A failed roll still takes materials and coins, and the level stays the same.
				OnFailed();
                GameAudioManager.PlayBGM("ui_error");
				StartCoroutine(UIEffectManager.ShowUpgradeFailedEffect(gameObject));
			}
		}
		else
		{
            SwitchWeapon(false);
            CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.coin += 30000;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
                UpdateRoleReminderIcon();
            }, () =>
            {
                SwitchWeapon(true);
            });
		}
	}

    private IEnumerator OnUpgradeSuccess()
    {
        GameAudioManager.PlayBGM("ui_compose");
        for (int i = 0; i < 10; i++)
        {
            if (materials[i] != 0)
            {
                dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                dyMaterial.num -= materials[i];
                LocalDataService.UpdateDyMaterial(dyMaterial);
            }
        }
        if (isCostDiamond)
        {
            UIManager.playerInfo.diamond -= ratePrice_Diamond;
        }
        UIManager.playerInfo.coin -= ratePrice_Coin;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        UIManager.currentCommonPanel.UpdateUI();
        curDyGun.level ++;
        LocalDataService.UpdateDyGun(curDyGun);
        if (curDyRole.gun_id == curStGun.id)
        {
            curDyRole = Tools.CalcRoleProperty(curDyRole);
            LocalDataService.UpdateDyRole(curDyRole);
        }
        ShowUpgradeEffect();
        // The fight point passed here is the label's value before the level-up redraw.
        UIEffectManager.ShowSuccessEffect(gameObject, "Upgrade", int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text));
        UpdateRoleReminderIcon();
        foreach (GameObject gun in gunList)
        {
            gun.GetComponent<GunCtrl>().UpdateUI();
        }
        NGUITools.SetActive(this["mask"].target.gameObject, true);
        yield return new WaitForSeconds(1.0f);
        NGUITools.SetActive(this["mask"].target.gameObject, false);
        isUpgrade = true;
        SelectGun(curStGun);
    }

    private void ShowUpgradeEffect()
    {
        int count = 0;
        for (int i = 0; i < 10; i++)
        {
            if (materials[i] != 0)
            {
                count++;
                StartCoroutine(UIEffectManager.ShowConsumeEffect(this["material" + count + "Icon"].target.gameObject));
            }
        }
        StartCoroutine(UIEffectManager.ShowUpgradeStarEffect(lastGun.gameObject, new Vector3(350, 310, 1)));
    }
	
	private void OnFailed()
	{
		for (int i = 0; i < 10; i++)
		{
			if (materials[i] != 0)
			{
				dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
				dyMaterial.num -= materials[i];
				LocalDataService.UpdateDyMaterial(dyMaterial);
			}
		}
		UIManager.playerInfo.coin -= ratePrice_Coin;
		LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
		UIManager.currentCommonPanel.UpdateUI();
		ShowMaterial();
		UpdateRoleReminderIcon();
		foreach (GameObject gun in gunList)
		{
			gun.GetComponent<GunCtrl>().UpdateUI();
		}
		
		int count = 0;
		for (int i = 0; i < 10; i++)
		{
			if (materials[i] != 0)
			{
				count++;
				StartCoroutine(UIEffectManager.ShowConsumeEffect(this["material" + count + "Icon"].target.gameObject));
			}
		}
	}
	
	public void JumpToLeftSide()
	{
        GameAudioManager.PlayBGM("ui_click");
		this["gunsParentPos"].Set(Vector3.zero);
		this["gunsParentOffset"].Set(new Vector2(445, -305));
	}
	
	public void JumpToRightSide()
	{
        GameAudioManager.PlayBGM("ui_click");
		this["gunsParentPos"].Set(new Vector3(-440, 0, 0));
		this["gunsParentOffset"].Set(new Vector2(885, -305));
	}
	
	public void SwitchWeapon(bool enabled)
	{
        this["weaponBox"].target.gameObject.SetActive(enabled);
	}

    public void OnStoreBackToWeapon()
    {
        UpdateRoleReminderIcon();
        ShowMaterial();
        isCostDiamond = false;
        ShowWeaponInfo();
    }
}
