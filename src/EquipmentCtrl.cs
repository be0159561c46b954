/*
 * Runs the upgrade panel for one equipment slot. It reads the role's current gear code for the
 * slot and a target code of the form "id-stars", then shows the stats, fight points, needed
 * materials, coin price and success rate for the next step. From that panel it performs a first
 * compose, a tier advance or a star upgrade. OpenEquipmentCtrl creates the panel and fills its
 * fields before Init, because UpdateUI reads them. UpdateUI derives the shared state (action,
 * stUpgrade, materials, materialIsEnough, isCostDiamond) that Compose and its success and failure
 * handlers later consume. Both handlers save through LocalDataService and then refresh every slot
 * panel listed in CharacterUIManager.equips.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class EquipmentCtrl : GameCtrlBase
{
    /// <summary>
    /// Parent object handed to UIEffectManager for the success and failure effects.
    /// </summary>
    private GameObject effectParent;
    /// <summary>
    /// One-based slot number (1 to 4) that picks which of dyRole.equip1 to equip4 this panel reads
    /// and writes.
    /// </summary>
    private int equipIndex;
    //当前装备信息
    private string oldequipmentInfo;
    //即将合成的装备信息
    private string equipmentInfo;
    /// <summary>
    /// Role whose slot is edited; after a success it is replaced by the result of
    /// Tools.CalcRoleProperty.
    /// </summary>
    private DyRole dyRole;
    private StEquipment stEquipment;
    /// <summary>
    /// Recipe row for the current action; it supplies the materials, coin price, success rate and
    /// diamond price, and it is reset to null on each UpdateUI before being looked up again.
    /// </summary>
    private StUpgrade stUpgrade;
    private StMaterial stMaterial;
    private DyMaterial dyMaterial;
    /// <summary>
    /// Ten required counts, where index i holds the amount of material id i+1; zero means the
    /// material is not needed.
    /// </summary>
    private List<int> materials = new List<int>();
    /// <summary>
    /// Key of the next step as "tier-star", or "max" when no further step exists.
    /// </summary>
    private string action = string.Empty;
    /// <summary>
    /// Number of nonzero material entries; while filling the list it is also the number of the next
    /// item slot.
    /// </summary>
    private int count;
    /// <summary>
    /// Whether diamonds are paid for a guaranteed success; flipped by each call to
    /// CostDiamondToAddRate.
    /// </summary>
    private bool isCostDiamond;
    /// <summary>
    /// Cleared by UpdateUI when any required material is missing or short; Compose then opens the
    /// material popup instead of composing.
    /// </summary>
    private bool materialIsEnough = true;
    private System.Action<DyRole, string> onComposeSuccess;
    private System.Action onComposeFailed;
    /// <summary>
    /// equipmentInfo split at '-': element 0 is the equipment id and element 1 is the star count
    /// from 1 to 5.
    /// </summary>
    private string[] idAndStars;
    /// <summary>
    /// 初始化装备操作界面
    /// </summary>
    public static GameObject OpenEquipmentCtrl(GameObject _parent, int index, DyRole _dyRole, string _equipmentInfo, System.Action<DyRole, string> _onComposeSuccess, System.Action _onComposeFailed, GameObject effectParent)
    {
        // The object is named after the 1-based slot, so index 0 gives "Equip1".
        GameObject equipCtrl = NGUITools.AddChild(_parent, Resources.Load<GameObject>("UIPrefabs/Character/EquipCtrl"));
        equipCtrl.name = "Equip" + (index + 1);
        EquipmentCtrl script = equipCtrl.GetComponent<EquipmentCtrl>();
        script.effectParent = effectParent;
        script.equipIndex = index + 1;
        script.dyRole = _dyRole;
        script.equipmentInfo = _equipmentInfo;
        script.onComposeSuccess = _onComposeSuccess;
        script.onComposeFailed = _onComposeFailed;
        // Init has to run after the fields above are set, because UpdateUI reads dyRole,
        // equipmentInfo and equipIndex.
        script.Init();
        return equipCtrl;
    }
    /// <summary>
    /// 初始化UI
    /// </summary>
    protected override void Init()
    {
        UpdateUI();
        // At guide step 13 a guide panel opens whose callback composes this slot and then opens a
        // second guide panel; that second panel's callback closes the character UI.
        if (UIManager.playerInfo.guidestep == 13)
        {
            GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
            {
                Compose();
                GuideManager.OpenGuidePanel(UIManager.uiRoot, () =>
                {
                    UIManager.currentPanel.GetComponent<CharacterUIManager>().Close();
                });
            });
        }
        base.Init();
    }
    /// <summary>
    /// 更新操作界面UI
    /// </summary>
    public void UpdateUI()
    {
        // The slot's current code, which holds the string "null" when nothing is equipped.
        switch (equipIndex)
        {
            case 1: oldequipmentInfo = dyRole.equip1; break;
            case 2: oldequipmentInfo = dyRole.equip2; break;
            case 3: oldequipmentInfo = dyRole.equip3; break;
            case 4: oldequipmentInfo = dyRole.equip4; break;
        }
        // With no target, the default is star 1 of the first item in this role's block for this
        // slot. Each slot spans 20 ids and the role key picks an offset of 11, 1, 6 or 16; for
        // example role "3" in slot 2 gives 6 + 20 = 26, so "26-1".
        if (equipmentInfo.Equals("null"))
        {
            switch (CharacterUIManager.curIndex)
            {
                case "1":
                    equipmentInfo = (11 + (equipIndex - 1) * 20) + "-1";
                    break;
                case "2":
                    equipmentInfo = (1 + (equipIndex - 1) * 20) + "-1";
                    break;
                case "3":
                    equipmentInfo = (6 + (equipIndex - 1) * 20) + "-1";
                    break;
                case "4":
                    equipmentInfo = (16 + (equipIndex - 1) * 20) + "-1";
                    break;
            }
        }
        idAndStars = equipmentInfo.Split('-');
        stEquipment = LocalDataService.GetStEquipmentById(int.Parse(idAndStars[0]));
        this["name"].Set(stEquipment.name);
        this["icon"].Set("equipment" + stEquipment.id);
        // The frame color follows quality grades D to S; any other grade leaves the frame
        // unchanged.
        switch (stEquipment.quality)
        {
            case "D":
                this["frame"].Set(Color.white);
                break;
            case "C":
                this["frame"].Set(new Color(59f / 255f, 208f / 255f, 0f, 1f));
                break;
            case "B":
                this["frame"].Set(new Color(0f, 171f / 255f, 1f, 1f));
                break;
            case "A":
                this["frame"].Set(new Color(199f / 255f, 0f, 231f / 255f, 1f));
                break;
            case "S":
                this["frame"].Set(new Color(1f, 121f / 255f, 0f, 1f));
                break;
        }
        // Stars up to the current count are lit white and the rest are dark; "26-3" lights stars 1
        // to 3.
        for (int i = 1; i <= 5; i++)
        {
            if (i <= int.Parse(idAndStars[1]))
            {
                this["star" + i].Set(Color.white);
            }
            else
            {
                this["star" + i].Set(new Color(53f / 255f, 16f / 255f, 0f, 1f));
            }
        }
        // The property string is "base,factor,exponent", and the value is base + factor *
        // stars^exponent truncated to int. For example, "10,5,2" with 3 stars gives 10 + 5 * 9 =
        // 55.
        string[] currentProperty = stEquipment.property.Split(',');
        int currentPropertyNum = (int)(float.Parse(currentProperty[0], CultureInfo.InvariantCulture) + float.Parse(currentProperty[1], CultureInfo.InvariantCulture) * Mathf.Pow(float.Parse(idAndStars[1], CultureInfo.InvariantCulture), float.Parse(currentProperty[2], CultureInfo.InvariantCulture)));
        this["propertyNum"].Set(currentPropertyNum);
        // Dodge values are shown with a percent sign.
        if (stEquipment.propertyType.Equals("evd"))
        {
            this["propertyPlusNum"].Set(currentPropertyNum + "%");
        }
        else
        {
            this["propertyPlusNum"].Set(currentPropertyNum);
        }
        StEquipment nextStEquipment;
        // At 5 stars, when the id is not a multiple of 5 (not the last tier in its group of five),
        // the next step is the next id at 1 star. Otherwise it is the same id with one more star.
        if (int.Parse(idAndStars[1]) == 5 && int.Parse(idAndStars[0]) % 5 != 0) { 
            nextStEquipment = LocalDataService.GetStEquipmentById(int.Parse(idAndStars[0]) + 1);
        }
        else
        {
            nextStEquipment = LocalDataService.GetStEquipmentById(int.Parse(idAndStars[0]));
        }
        string[] nextProperty = nextStEquipment.property.Split(',');
        int nextPropertyNum;
        if (int.Parse(idAndStars[1]) == 5 && int.Parse(idAndStars[0]) % 5 != 0)
        {
            // For the next tier at 1 star, 1 raised to any exponent is 1, so the value is base +
            // factor of the next row.
            nextPropertyNum = (int)(float.Parse(nextProperty[0], CultureInfo.InvariantCulture) + float.Parse(nextProperty[1], CultureInfo.InvariantCulture) * Mathf.Pow(1, float.Parse(nextProperty[2], CultureInfo.InvariantCulture)));
        }
        else
        {
            // Same item with one more star; with "10,5,2" and 3 stars this is 10 + 5 * 16 = 90.
            nextPropertyNum = (int)(float.Parse(nextProperty[0], CultureInfo.InvariantCulture) + float.Parse(nextProperty[1], CultureInfo.InvariantCulture) * Mathf.Pow(int.Parse(idAndStars[1]) + 1, float.Parse(nextProperty[2], CultureInfo.InvariantCulture)));
        }
        // Each property type feeds its value into a different argument of Tools.CalcFightPoint for
        // the current and next fight points. Compose and OnComposeSuccess later parse these two
        // labels back as ints. Other types leave the labels unchanged.
        switch (stEquipment.propertyType)
        {
            case "hp":
                this["property"].Set("生命值:");
                this["propertyPlus"].Set("增加血量:");
                this["fightpoint"].Set(Tools.CalcFightPoint(0, 0, 0, currentPropertyNum, 0, 0, 0, 0, 0));
                this["nextfightpoint"].Set(Tools.CalcFightPoint(0, 0, 0, nextPropertyNum, 0, 0, 0, 0, 0));
                break;
            case "atk":
                this["property"].Set("攻击力:");
                this["propertyPlus"].Set("增加伤害:");
                this["fightpoint"].Set(Tools.CalcFightPoint(currentPropertyNum, 1, 0, 0, 0, 0, 0, 0, 0));
                this["nextfightpoint"].Set(Tools.CalcFightPoint(nextPropertyNum, 1, 0, 0, 0, 0, 0, 0, 0));
                break;
            case "def":
                this["property"].Set("防御力:");
                this["propertyPlus"].Set("减少伤害:");
                this["fightpoint"].Set(Tools.CalcFightPoint(0, 0, currentPropertyNum, 0, 0, 0, 0, 0, 0));
                this["nextfightpoint"].Set(Tools.CalcFightPoint(0, 0, nextPropertyNum, 0, 0, 0, 0, 0, 0));
                break;
            case "evd":
                this["property"].Set("闪避率:");
                this["propertyPlus"].Set("闪避几率:");
                this["fightpoint"].Set(Tools.CalcFightPoint(0, 0, 0, 0, 0, 0, currentPropertyNum, 0, 0));
                this["nextfightpoint"].Set(Tools.CalcFightPoint(0, 0, 0, 0, 0, 0, nextPropertyNum, 0, 0));
                break;
        }
        // The action key is "tier-nextStar", where the tier is the id's position in its group of
        // five (id % 5, or 5 for multiples). For example, "12-3" gives "2-4", "12-5" gives "3-1",
        // "15-2" gives "5-3", and "15-5" gives "max".
        if (int.Parse(idAndStars[0]) % 5 != 0 && int.Parse(idAndStars[1]) != 5)
        {
            action = (int.Parse(idAndStars[0]) % 5) + "-" + (int.Parse(idAndStars[1]) + 1);
        }
        else if (int.Parse(idAndStars[0]) % 5 != 0 && int.Parse(idAndStars[1]) == 5)
        {
            action = (int.Parse(idAndStars[0]) % 5 + 1) + "-1";
        }
        else if (int.Parse(idAndStars[0]) % 5 == 0 && int.Parse(idAndStars[1]) != 5)
        {
            action = 5 + "-" + (int.Parse(idAndStars[1]) + 1);
        }
        else if (int.Parse(idAndStars[0]) % 5 == 0 && int.Parse(idAndStars[1]) == 5)
        {
            action = "max";
        }
        //没穿装备，直接合成第一件装备
        if (oldequipmentInfo.Equals("null"))
        {
            action = "1-1";
        }
        if (!action.Equals("max"))
        {
            this["upgrade"].target.gameObject.SetActive(true);
            this["max"].target.gameObject.SetActive(false);
            // Finds the first row whose actionIDs list contains the id this step acts on. A tier
            // advance on an equipped slot looks for id+1 (for "12-5" that is 13); every other step
            // looks for the current id. The inner break leaves the id loop and the null check
            // leaves the row loop.
            StUpgrade[] stUpgrades = LocalDataService.GetStUpgradesByAction(action);
            stUpgrade = null;
            for (int i = 0; i < stUpgrades.Length; i++)
            {
                string[] ids = stUpgrades[i].actionIDs.Split(',');
                for (int j = 0; j < ids.Length; j++)
                {
                    if (action.Split('-')[1].Equals("1") && !oldequipmentInfo.Equals("null"))
                    {
                        if (int.Parse(ids[j]) == int.Parse(idAndStars[0]) + 1)
                        {
                            stUpgrade = stUpgrades[i];
                            break;
                        }
                    }
                    else
                    {
                        if (int.Parse(ids[j]) == int.Parse(idAndStars[0]))
                        {
                            stUpgrade = stUpgrades[i];
                            break;
                        }
                    }
                }
                if (stUpgrade != null)
                {
                    break;
                }
            }
            // Rebuilt on every refresh so that index i matches material id i+1.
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
            count = 0;
            materialIsEnough = true;
            for (int i = 0; i < 10; i++)
            {
                // Only nonzero entries take an item slot, numbered in order of material id. If
                // materials 2 and 7 are needed, item1 shows material2 and item2 shows material7.
                if (materials[i] != 0)
                {
                    count++;
                    stMaterial = LocalDataService.GetStMaterialById(i + 1);
                    dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                    this["item" + count + "icon"].Set("material" + (i + 1));
                    // The text is "owned/needed" with NGUI color tags: red when the material is
                    // missing or short, green when there is enough.
                    if (dyMaterial == null)
                    {
                        this["item" + count + "num"].Set("[FF1A17FF]0[-]/" + materials[i]);
                    }
                    else if (dyMaterial.num < materials[i])
                    {
                        this["item" + count + "num"].Set("[FF1A17FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    }
                    else
                    {
                        this["item" + count + "num"].Set("[32FF16FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    }
                    this["item" + count + "name"].Set(stMaterial.name);
                    switch (stMaterial.quality)
                    {
                        case "D":
                            this["item" + count + "frame"].Set(Color.white);
                            break;
                        case "C":
                            this["item" + count + "frame"].Set(new Color(59f / 255f, 208f / 255f, 0f, 1f));
                            break;
                        case "B":
                            this["item" + count + "frame"].Set(new Color(0f, 171f / 255f, 1f, 1f));
                            break;
                        case "A":
                            this["item" + count + "frame"].Set(new Color(199f / 255f, 0f, 231f / 255f, 1f));
                            break;
                        case "S":
                            this["item" + count + "frame"].Set(new Color(1f, 121f / 255f, 0f, 1f));
                            break;
                    }
                    if (dyMaterial == null || dyMaterial.num < materials[i])
                    {
                        materialIsEnough = false;
                    }
                }
            }
            // Shows exactly as many item slots as there are required materials; three are
            // supported.
            if (count == 1)
            {
                this["item1"].target.gameObject.SetActive(true);
                this["item2"].target.gameObject.SetActive(false);
                this["item3"].target.gameObject.SetActive(false);
            }
            else if (count == 2)
            {
                this["item1"].target.gameObject.SetActive(true);
                this["item2"].target.gameObject.SetActive(true);
                this["item3"].target.gameObject.SetActive(false);
            }
            else if (count == 3)
            {
                this["item1"].target.gameObject.SetActive(true);
                this["item2"].target.gameObject.SetActive(true);
                this["item3"].target.gameObject.SetActive(true);
            }
            // The grid is repositioned and then switched off and on so its layout refreshes with
            // the newly visible children.
            this["itemGrid"].target.GetComponent<UIGrid>().Reposition();
            this["itemGrid"].target.gameObject.SetActive(false);
            this["itemGrid"].target.gameObject.SetActive(true);
            // Reset here so that the toggle in CostDiamondToAddRate below switches the option on.
            isCostDiamond = false;
            this["price_coin"].Set("x" + stUpgrade.price);
            // A rate of 100 hides the diamond option.
            if (stUpgrade.rate == 100)
            {
                this["extra"].target.gameObject.SetActive(false);
                this["rate"].Set("当前成功率:" + stUpgrade.rate + "%");
            }
            else
            {
                this["extra"].target.gameObject.SetActive(true);
                this["confirmBg"].target.gameObject.SetActive(false);
                // VIP players see 100% because Compose never rolls for them.
                this["rate"].Set("当前成功率:" + (UIManager.playerInfo.vip ? 100 : stUpgrade.rate) + "%");
                this["price_diamond"].Set("x" + stUpgrade.rate100price);
                // When the player has enough diamonds, the option is preselected: the toggle flips
                // false to true, lights the confirm background and shows 100%. It also plays the
                // click sound.
                if (stUpgrade.rate100price <= UIManager.playerInfo.diamond)
                {
                    CostDiamondToAddRate();
                }
            }
            // The button label depends on the step: compose when the slot is empty, advance when
            // the action goes to star 1, and strengthen otherwise.
            if (oldequipmentInfo.Equals("null"))
            {
                this["btnlabel"].Set("合成");
            }
            else if (action.Split('-')[1].Equals("1"))
            {
                this["btnlabel"].Set("进阶");
            }
            else if (!action.Equals("max"))
            {
                this["btnlabel"].Set("强化");
            }
        }
        else
        {
            // At "max" only the max view is shown.
            this["max"].target.gameObject.SetActive(true);
            this["upgrade"].target.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 消耗钻石增加成功率
    /// </summary>
    public void CostDiamondToAddRate()
    {
        GameAudioManager.PlayBGM("ui_click");
        // Each call flips the choice. The rate text shows 100% when the option is selected or the
        // player is VIP, and the table rate otherwise.
        isCostDiamond = !isCostDiamond;
        if (isCostDiamond)
        {
            this["confirmBg"].target.gameObject.SetActive(true);
        }
        else
        {
            this["confirmBg"].target.gameObject.SetActive(false);
        }
        if (isCostDiamond || UIManager.playerInfo.vip)
        {

            this["rate"].Set("当前成功率:100%");
        }
        else
        {
            this["rate"].Set("当前成功率:" + stUpgrade.rate + "%");
        }
    }
    /// <summary>
    /// 合成装备
    /// </summary>
    public void Compose()
    {
        // Builds the result code from equipmentInfo. An empty slot takes the target as it is, 5
        // stars moves to the next id at 1 star ("12-5" becomes "13-1"), and otherwise one star is
        // added ("12-3" becomes "12-4"). The code is only stored in equipmentInfo on success.
        string newEquipmentInfo = string.Empty;
        if (oldequipmentInfo.Equals("null"))
        {
            newEquipmentInfo = equipmentInfo;
        }
        else if(int.Parse(equipmentInfo.Split('-')[1]) == 5)
        {
            newEquipmentInfo = int.Parse(equipmentInfo.Split('-')[0]) + 1 + "-1";
        }
        else
        {
            newEquipmentInfo = equipmentInfo.Split('-')[0] + "-" + (int.Parse(equipmentInfo.Split('-')[1]) + 1);
        }
        if (!materialIsEnough)
        {
            // The popup receives the new code, the material list, the role and the current and
            // next fight points parsed from the labels. Its callback adds 10 of material 1 and 50
            // of each of materials 2 to 10, plus 10000 coins and 100 diamonds, then saves and
            // refreshes. Compose returns without composing.
            MaterialPopUpManager.OpenMaterialPopUpPanel(UIManager.uiRoot, () =>
            {
                List<int> ids;
                List<int> nums;
                ids = new List<int> {1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
                nums = new List<int>() { 10,50,50,50,50,50,50,50,50,50 };
                for (int i = 0; i < ids.Count; i++)
                {
                    DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(ids[i]);
                    dyMaterial.num += nums[i];
                    LocalDataService.UpdateDyMaterial(dyMaterial);
                }
                UIManager.playerInfo.coin += 10000;
                UIManager.playerInfo.diamond += 100;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                CharacterUIManager.instance.OnStoreBackToCharacter();
                UIManager.currentCommonPanel.UpdateUI();
            }, null, newEquipmentInfo, materials, dyRole, int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text), int.Parse(this["nextfightpoint"].target.GetComponent<UILabel>().text), false);
            return;
        }
        if (isCostDiamond)
        {
            // With diamonds selected, success is certain when both coins and diamonds cover the
            // prices. Diamonds are checked before coins, so the diamond popup opens when both are
            // short.
            if (UIManager.playerInfo.coin >= stUpgrade.price && UIManager.playerInfo.diamond >= stUpgrade.rate100price)
            {
                equipmentInfo = newEquipmentInfo;
                OnComposeSuccess();
            }
            else if (UIManager.playerInfo.diamond < stUpgrade.rate100price)
            {
                // The skill camera is off while the popup is open and is switched back on in its
                // close callback; the purchase callback adds 500 diamonds.
                CharacterUIManager.instance.SwitchSkillCamera(false);
                DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
                {
                    UIManager.playerInfo.diamond += 500;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    UIManager.currentCommonPanel.UpdateUI();
                }, () =>
                {
                    CharacterUIManager.instance.SwitchSkillCamera(true);
                });
            }
            else if (UIManager.playerInfo.coin < stUpgrade.price)
            {
                CharacterUIManager.instance.SwitchSkillCamera(false);
                // The purchase callback adds 30000 coins, refreshes the panels and turns the skill
                // camera back on.
                CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
                {
                    UIManager.playerInfo.coin += 30000;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    CharacterUIManager.instance.OnStoreBackToCharacter();
                    UIManager.currentCommonPanel.UpdateUI();
                    CharacterUIManager.instance.SwitchSkillCamera(true);
                }, null);
            }
        }
        else if (UIManager.playerInfo.vip)
        {
            // A VIP player always succeeds once coins cover the price.
            if (UIManager.playerInfo.coin >= stUpgrade.price)
            {
                equipmentInfo = newEquipmentInfo;
                OnComposeSuccess();
            }
            else
            {
                CharacterUIManager.instance.SwitchSkillCamera(false);
                CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
                {
                    UIManager.playerInfo.coin += 30000;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    CharacterUIManager.instance.OnStoreBackToCharacter();
                    UIManager.currentCommonPanel.UpdateUI();
                    CharacterUIManager.instance.SwitchSkillCamera(true);
                }, null);
            }
        }
        else if (UIManager.playerInfo.coin >= stUpgrade.price)
        {
            // Random.Range with ints excludes the upper bound, so the roll is 1..100 and a rate of r
            // succeeds r times in 100.
            if (Random.Range(1, 101) <= stUpgrade.rate)
            {
                equipmentInfo = newEquipmentInfo;
                OnComposeSuccess();
            }
            else
            {
                // A failed roll still takes the materials and coins but leaves the equipment
                // unchanged, then plays the error sound and the failure effect.
                OnComposeFailed();
                GameAudioManager.PlayBGM("ui_error");
                StartCoroutine(UIEffectManager.ShowUpgradeFailedEffect(effectParent));
            }
        }
        else
        {
            // Not enough coins for the roll, so the same coin popup opens.
            CharacterUIManager.instance.SwitchSkillCamera(false);
            CoinPopUpManager.OpenCoinPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.coin += 30000;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                CharacterUIManager.instance.OnStoreBackToCharacter();
                UIManager.currentCommonPanel.UpdateUI();
                CharacterUIManager.instance.SwitchSkillCamera(true);
            }, null);
        }
    }
    /// <summary>
    /// 合成成功
    /// </summary>
    private void OnComposeSuccess()
    {
        GameAudioManager.PlayBGM("ui_compose");
        CharacterUIManager.curRole.GetComponent<Animator>().SetTrigger("Choose");
        // Compose only gets here when materialIsEnough was set, which requires every needed
        // material row to exist with enough count. Each nonzero entry is then deducted and saved.
        for (int i = 0; i < 10; i++)
        {
            if (materials[i] != 0)
            {
                dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                dyMaterial.num -= materials[i];
                LocalDataService.UpdateDyMaterial(dyMaterial);
            }
        }
        // The new code is written into the slot chosen by equipIndex.
        if (equipIndex == 1)
        {
            dyRole.equip1 = equipmentInfo;
        }
        else if (equipIndex == 2)
        {
            dyRole.equip2 = equipmentInfo;
        }
        else if (equipIndex == 3)
        {
            dyRole.equip3 = equipmentInfo;
        }
        else if (equipIndex == 4)
        {
            dyRole.equip4 = equipmentInfo;
        }
        // Role stats are recalculated from the new gear before the role is saved.
        dyRole = Tools.CalcRoleProperty(dyRole);
        LocalDataService.UpdateDyRole(dyRole);
        // Diamonds are charged only when the option was selected; coins are always charged.
        if (isCostDiamond)
        {
            UIManager.playerInfo.diamond -= stUpgrade.rate100price;
        }
        UIManager.playerInfo.coin -= stUpgrade.price;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

        // Runs before the refresh because it reads oldequipmentInfo and the item grid of the step
        // just paid for.
        ShowConsumeEffect();
        // The gain shown is the next fight point minus the current one, taken from labels that
        // still describe the finished step; 150 and 120 give 30. "Compose" is used for a new item
        // or a tier advance, and "Upgrade" for a star.
        if (oldequipmentInfo.Equals("null") || action.Split('-')[1].Equals("1"))
        {
            UIEffectManager.ShowSuccessEffect(effectParent, "Compose", int.Parse(this["nextfightpoint"].target.GetComponent<UILabel>().text) - int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text));
        }
        else
        {
            UIEffectManager.ShowSuccessEffect(effectParent, "Upgrade", int.Parse(this["nextfightpoint"].target.GetComponent<UILabel>().text) - int.Parse(this["fightpoint"].target.GetComponent<UILabel>().text));
        }
        // The callback receives the previous slot code before UpdateUI overwrites
        // oldequipmentInfo.
        onComposeSuccess(dyRole, oldequipmentInfo);
        // Every slot panel is refreshed because the role changed; this panel now reads the new
        // code both as its current gear and as the base for the next step.
        for (int i = 0; i < CharacterUIManager.equips.Count; i++)
        {
            CharacterUIManager.equips[i].GetComponent<EquipmentCtrl>().UpdateUI();
        }
    }
    /// <summary>
    /// 合成失败（强化失败）
    /// </summary>
    private void OnComposeFailed()
    {
        // Only the roll path reaches here, and it never has the diamond option selected. So
        // failure charges the same materials and coins as success, but no diamonds, and the slot
        // is unchanged.
        for (int i = 0; i < 10; i++)
        {
            if (materials[i] != 0)
            {
                dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                dyMaterial.num -= materials[i];
                LocalDataService.UpdateDyMaterial(dyMaterial);
            }
        }
        // Plays the consume effect on each item in the material grid.
        List<Transform> items = this["itemGrid"].target.GetComponent<UIGrid>().GetChildList();
        for (int i = 0; i < items.Count; i++)
        {
            StartCoroutine(UIEffectManager.ShowConsumeEffect(items[i].gameObject));
        }
        UIManager.playerInfo.coin -= stUpgrade.price;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);

        // The failure callback runs before all slot panels are redrawn from the updated material
        // counts.
        onComposeFailed();
        for (int i = 0; i < CharacterUIManager.equips.Count; i++)
        {
            CharacterUIManager.equips[i].GetComponent<EquipmentCtrl>().UpdateUI();
        }
    }
    /// <summary>
    /// 展示材料消耗及合成效果
    /// </summary>
    private void ShowConsumeEffect()
    {
        // Plays the consume effect on each child of the material grid.
        List<Transform> items = this["itemGrid"].target.GetComponent<UIGrid>().GetChildList();
        for (int i = 0; i < items.Count; i++)
        {
            StartCoroutine(UIEffectManager.ShowConsumeEffect(items[i].gameObject));
        }
        // The icon effect depends on the previous state: an empty slot gets the compose effect, a
        // previous 5-star item gets the quality effect, and anything else gets the star effect,
        // each at its own scale.
        if (oldequipmentInfo.Equals("null"))
        {
            StartCoroutine(UIEffectManager.ShowComposeEffect(this["icon"].target.gameObject, new Vector3(225f, 225f, 1f)));
        }
        else if (int.Parse(oldequipmentInfo.Split('-')[1]) == 5)
        {
            StartCoroutine(UIEffectManager.ShowUpgradeQualityEffect(this["icon"].target.gameObject, new Vector3(480f, 480f, 1f)));
        }
        else
        {
            StartCoroutine(UIEffectManager.ShowUpgradeStarEffect(this["icon"].target.gameObject, new Vector3(330f, 330f, 1f)));
        }
        // idAndStars is refreshed from the new code so the star effects match the stars just reached.
        idAndStars = equipmentInfo.Split('-');
        // Plays a star effect on each star lit by the new code.
        for (int i = 1; i <= 5; i++)
        {
            if (i <= int.Parse(idAndStars[1]))
            {
                StartCoroutine(UIEffectManager.ShowStarEffect(this["star" + i].target.gameObject, Vector3.zero));
            }
        }
    }
}
