/*
 * Shows the upgrade materials pop-up for one role's weapon or equipment piece. The static opener
 * copies all inputs into fields before Init, because Init calls UpdateUI, which reads them at
 * once. UpdateUI fills the fight point before and after, the role portrait, and the item icon with
 * a quality-coloured frame and a level or star count. It then lists each required material with
 * owned/required counts. Purchase calls PurchaseManager.Purchase with id 9 and, on success, runs
 * onPurchase and closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MaterialPopUpManager : PopUpManager
{
    bool isWeapon;
    /// <summary>
    /// Holds two parts joined by "-": an item id, then a level for weapons or a star count for
    /// equipment. For example, "25-3".
    /// </summary>
    string equipmentInfo;
    /// <summary>
    /// Indexed by material id minus one. Each value is the amount required; a 0 means the material
    /// is not needed.
    /// </summary>
    List<int> materials;
    DyRole dyRole;
    int fightpoint;
    int nextFightpoint;
    bool isGem;

    /// <summary>
    /// Indexed by role id minus one, so role 1 maps to "spy01" and role 4 to "dryad01".
    /// </summary>
    private string[] roleSpriteNames = new string[] { "spy01", "nurse01", "lilith_6", "dryad01" };

    public static GameObject OpenMaterialPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose,
        string _equipmentInfo, List<int> _materials, DyRole _dyRole,
        int _fightpoint, int _nextFightpoint, bool _isWeapon = false)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/MaterialPopUpPanel"));
        go.name = "MaterialPopUpPanel";
        MaterialPopUpManager _target = go.GetComponent<MaterialPopUpManager>();
        _target.onPurchase = _onPurchase;
        _target.onClose = _onClose;
        _target.equipmentInfo = _equipmentInfo;
        _target.materials = _materials;
        _target.dyRole = _dyRole;
        _target.fightpoint = _fightpoint;
        _target.nextFightpoint = _nextFightpoint;
        _target.isWeapon = _isWeapon;
        _target.Init();
        return go;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    void UpdateUI()
    {
        this["curFightPoint"].Set(fightpoint);
        this["fightPoint"].Set(nextFightpoint);
        // The gain is shown with an explicit plus sign. For example, 1200 before and 1350 after
        // gives "+150".
        this["fightPointPlus"].Set("+"+(nextFightpoint - fightpoint));
        // dyRole.id must be between 1 and 4, or the array index throws.
        this["head"].Set(roleSpriteNames[dyRole.id - 1]);

        if (isWeapon)
        {
            this["stars"].target.gameObject.SetActive(false);
            // weapon[0] is the gun id, used for both the icon name and the DyGun lookup.
            string[] weapon = equipmentInfo.Split('-');
            StGun stGun = LocalDataService.GetStGunById(int.Parse(weapon[0]));
            DyGun dyGun = LocalDataService.GetDyGunByStId(stGun.id);
            this["equipment"].Set("weapon" + stGun.id);
            // A level part of 0 hides the level label and skips the frame colour, so the frame
            // keeps its prefab colour.
            if (int.Parse(weapon[1]) == 0)
            {
                this["level"].target.gameObject.SetActive(false);
            }
            else
            {
                // Each quality C, B, A or S has its own frame colour. Any other quality string
                // leaves the frame unchanged.
                switch (stGun.quality)
                {
                    case "C":
                        this["frame"].Set(new Color(59 / 255f, 208 / 255f, 0 / 255f));
                        break;
                    case "B":
                        this["frame"].Set(new Color(0 / 255f, 171 / 255f, 1f));
                        break;
                    case "A":
                        this["frame"].Set(new Color(199 / 255f, 0 / 255f, 231 / 255f));
                        break;
                    case "S":
                        this["frame"].Set(new Color(1f, 121 / 255f, 0 / 255f));
                        break;
                }
                // Shows the level the gun would reach. For example, a DyGun at level 6 shows "+7".
                this["level"].Set("+" + (dyGun.level + 1));
            }
        }
        else
        {
            this["level"].target.gameObject.SetActive(false);
            // equipment[1] is the star count to show.
            string[] equipment = equipmentInfo.Split('-');
            StEquipment stEquipment = LocalDataService.GetStEquipmentById(int.Parse(equipment[0]));
            this["equipment"].Set("equipment" + stEquipment.id);
            switch (stEquipment.quality)
            {
                case "C":
                    this["frame"].Set(new Color(59 / 255f, 208 / 255f, 0 / 255f));
                    break;
                case "B":
                    this["frame"].Set(new Color(0 / 255f, 171 / 255f, 1f));
                    break;
                case "A":
                    this["frame"].Set(new Color(199 / 255f, 0 / 255f, 231 / 255f));
                    break;
                case "S":
                    this["frame"].Set(new Color(1f, 121 / 255f, 0 / 255f));
                    break;
            }
            // Hides every star child whose index is at or past the star count. For example, "12-3"
            // with five star children hides the 4th and 5th.
            for (int i = 0; i <= this["stars"].target.transform.childCount - 1; i++)
            {
                if (i >= int.Parse(equipment[1]))
                {
                    this["stars"].target.transform.GetChild(i).gameObject.SetActive(false);
                }
            }
            // Reposition runs after hiding so the UIGrid lays out only the stars that are still
            // active.
            this["stars"].target.GetComponent<UIGrid>().Reposition();
        }

        // materialNum numbers visible slots from 1 without gaps. For example, materials {0,5,0,2}
        // fills slot 1 with material 2 (needs 5) and slot 2 with material 4 (needs 2).
        int materialNum = 0;
        // shopIndex records the id of the first material found short. Later short materials do not
        // overwrite it because of the == 0 check.
        int shopIndex = 0;
        for (int i = 0; i < materials.Count; i++)
        {
            if (materials[i] != 0)
            {
                materialNum++;
                StMaterial stMaterial = LocalDataService.GetStMaterialById(i + 1);
                DyMaterial dyMaterial = LocalDataService.GetDyMaterialByStId(i + 1);
                // Icon sprite names follow "material" plus the id, matching the i + 1 lookup
                // above.
                this["icon" + materialNum].Set("material" + (i + 1));
                this["name" + materialNum].Set(stMaterial.name);
                if (dyMaterial == null)//材料不足红色显示
                {
                    // A missing DyMaterial record counts as owning zero. The NGUI colour tag wraps
                    // only the owned count; "[-]" ends it before "/required".
                    this["num" + materialNum].Set("[FF1A17FF]" + 0 + "[-]/" + materials[i]);
                    if (shopIndex == 0)
                    {
                        shopIndex = stMaterial.id;
                    }
                }
                else if (dyMaterial.num < materials[i])
                {
                    this["num" + materialNum].Set("[FF1A17FF]" + dyMaterial.num + "[-]/" + materials[i]);
                    if (shopIndex == 0)
                    {
                        shopIndex = stMaterial.id;
                    }
                }
                else//材料充足绿色显示
                {
                    this["num" + materialNum].Set("[32FF16FF]" + dyMaterial.num + "[-]/" + materials[i]);
                }
            }
        }
        // Slots past materialNum are hidden. For example, two needed materials with four slot
        // children hide the 3rd and 4th.
        for (int i = 0; i <= this["materials"].target.transform.childCount - 1; i++)
        {
            if (i >= materialNum)
            {
                this["materials"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        this["materials"].target.GetComponent<UIGrid>().Reposition();
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(9, () =>
        {
            onPurchase();
            Close();
        }, null);
    }
}
