/*
 * Shows a weapon offer pop-up that sets its head sprite on Init and buys product 9 through
 * PurchaseManager, running onPurchase and then closing on success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponPopUpManager : PopUpManager
{
    private int index = 8;
    /// <summary>
    /// The same four sprite names, in the same order, that RankItemCtrl maps hero ids 1 to 4 onto.
    /// </summary>
    private string[] roleSpriteNames = new string[] { "spy01", "nurse01", "lilith_6", "dryad01" };
    private List<int> roleWeaponIndex = new List<int>();

    public WeaponPopUpManager()
    {
        roleWeaponIndex.Add(31);
        roleWeaponIndex.Add(15);
        roleWeaponIndex.Add(7);
        roleWeaponIndex.Add(23);


    }



    public static GameObject OpenWeaponPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/WeaponPopUpPanel"));
        go.name = "WeaponPopUpPanel";
        WeaponPopUpManager _target = go.GetComponent<WeaponPopUpManager>();
        _target.onPurchase = _onPurchase;
        _target.onClose = _onClose;
        _target.Init();
        return go;
    }

    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    private void UpdateUI()
    {
        // The head always shows the first name in roleSpriteNames.
        this["head"].Set(roleSpriteNames[0]);
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(9, () =>
        {
            onPurchase();
            Close();
        });


    }
}
