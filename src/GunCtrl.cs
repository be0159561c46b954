/*
 * Builds and drives one gun entry in a weapon list. A static factory instantiates the prefab,
 * stores the gun record and a selection callback, and then runs Init. Init paints the name, icon
 * and quality colours, and decides whether to show an upgrade reminder from ownership, upgrade
 * rows, material stock and coins. Selection and equipping are exclusive across entries through two
 * static slots on WeaponUIManager: each call first clears the entry held there, then stores
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class GunCtrl : GameCtrlBase
{
	private StGun stGun;
	/// <summary>
	/// Invoked with this entry's gun record when the entry is selected.
	/// </summary>
	private System.Action<StGun> selectGun;
	
	public static GameObject ShowGunIcon(GameObject parent, StGun _stGun, System.Action<StGun> _selectGun)
	{
		GameObject ui = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Weapon/Gun"));
		ui.name = "Gun";
		GunCtrl gunCtrl = ui.GetComponent<GunCtrl>();
		// Both fields must be set before Init, because Init reads stGun through UpdateUI.
		gunCtrl.stGun = _stGun;
		gunCtrl.selectGun = _selectGun;
		gunCtrl.Init();
		
		return ui;
	}
	
	protected override void Init()
	{
        UpdateUI();
		base.Init ();
    }
	
    public void UpdateUI()
	{
		this["name"].Set(stGun.name);
        this["icon"].Set("weapon" + stGun.id);
        // The quality letter picks one tint for all four colour slots: C green, B blue, A purple,
        // S orange. Any other letter leaves the slots as the prefab has them.
        switch (stGun.quality)
        {
            case "C":
                this["color1"].Set(new Color(59 / 255f, 208 / 255f, 0 / 255f));
                this["color2"].Set(new Color(59 / 255f, 208 / 255f, 0 / 255f));
                this["color3"].Set(new Color(59 / 255f, 208 / 255f, 0 / 255f));
                this["color4"].Set(new Color(59 / 255f, 208 / 255f, 0 / 255f));
                break;
            case "B":
                this["color1"].Set(new Color(0 / 255f, 171 / 255f, 255 / 255f));
                this["color2"].Set(new Color(0 / 255f, 171 / 255f, 255 / 255f));
                this["color3"].Set(new Color(0 / 255f, 171 / 255f, 255 / 255f));
                this["color4"].Set(new Color(0 / 255f, 171 / 255f, 255 / 255f));
                break;
            case "A":
                this["color1"].Set(new Color(199 / 255f, 0 / 255f, 231 / 255f));
                this["color2"].Set(new Color(199 / 255f, 0 / 255f, 231 / 255f));
                this["color3"].Set(new Color(199 / 255f, 0 / 255f, 231 / 255f));
                this["color4"].Set(new Color(199 / 255f, 0 / 255f, 231 / 255f));
                break;
            case "S":
                this["color1"].Set(new Color(255 / 255f, 121 / 255f, 0 / 255f));
                this["color2"].Set(new Color(255 / 255f, 121 / 255f, 0 / 255f));
                this["color3"].Set(new Color(255 / 255f, 121 / 255f, 0 / 255f));
                this["color4"].Set(new Color(255 / 255f, 121 / 255f, 0 / 255f));
                break;
        }

        string actionIDStr = string.Empty;
        StUpgrade stUpgrade = null;
        List<int> materials = new List<int>();

        // 根据升级进度从升级表中获取升级响应的材料和金币信息
        DyGun dyGun = LocalDataService.GetDyGunByStId(stGun.id);
        // Rows for action "0-0" are scanned in order, and the first one listing this gun's id
        // wins; with no match, stUpgrade stays null, which hides the reminder.
        if (dyGun == null)
        {
            // 未获得
            actionIDStr = "0-0";
            StUpgrade[] stUpgradeArray = LocalDataService.GetStUpgradesByAction(actionIDStr);
            for (int i=0; i<stUpgradeArray.Length; i++)
            {
                // 在同一个actionIDs里查找，直到升级表里匹配装备id
                string[] actionIDsArray = stUpgradeArray[i].actionIDs.Split(new char[]{','});
                for (int j=0; j<actionIDsArray.Length; j++)
                {
                    if (int.Parse(actionIDsArray[j]) == stGun.id)
                    {
                        stUpgrade = stUpgradeArray[i];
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
            // Level 9 is treated as the cap, so no next step is looked up. Below it the key is the
            // next level, e.g. level 3 gives "0-4", and the first row for that key is used.
            if (dyGun.level >= 9)
            {
                // 已升满级
                stUpgrade = null;
            }
            else
            {
                // 已获得
                actionIDStr = "0-" + (dyGun.level + 1);
                stUpgrade = LocalDataService.GetStUpgradesByAction(actionIDStr)[0];
            }
        }
        
        if (stUpgrade != null)
        {
            // Slot i of this list needs material id i + 1, in the amount stored in the slot; a
            // zero means the slot is unused.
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

            // 未满级，判断是否可升级
            for (int i=0; i<10; i++)
            {
                // 材料不足，不可升级
                if (materials[i] != 0)
                {
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                    // A missing or short material hides the reminder and stops the loop, so the i
                    // == 9 check below is never reached.
                    if (dyMaterial == null || dyMaterial.num < materials[i])
                    {
                        this["reminder"].target.gameObject.SetActive(false);
                        break;
                    }
                }

                // 所有材料满足且金币足够，开启提示
                if (i == 9)
                {
                    this["reminder"].target.gameObject.SetActive(UIManager.playerInfo.coin >= stUpgrade.price);
                }
            }
        }
        else
        {
            this["reminder"].target.gameObject.SetActive(false);
        }


    }
	
	public void SelectGun()
	{
		// Clears the highlight on the previously selected entry before this one takes the shared
		// slot.
		if (WeaponUIManager.lastGun != null)
		{
			WeaponUIManager.lastGun.UnSelectGun();
		}
		WeaponUIManager.lastGun = GetComponent<GunCtrl>();
		this["select"].target.gameObject.SetActive(true);
		selectGun(stGun);
	}
	
	public void UnSelectGun()
	{
		this["select"].target.gameObject.SetActive(false);
	}
	
	public void EquipGun()
	{
		if (WeaponUIManager.equipedGun != null)
		{
			WeaponUIManager.equipedGun.UnEquipGun();
		}
		WeaponUIManager.equipedGun = GetComponent<GunCtrl>();
        this["equiped"].target.gameObject.SetActive(true);
		// Rewinding the tween lets the equip scale animation replay on every equip, not only the
		// first. Play(true) also starts child particle systems.
		this["equiped"].target.GetComponent<TweenScale>().ResetToBeginning();
		this["equiped"].target.GetComponent<TweenScale>().PlayForward();
		this["equipedParticle"].target.GetComponent<ParticleSystem>().Play(true);
	}
	
	public void UnEquipGun()
	{
		this["equiped"].target.gameObject.SetActive(false);
	}
}
