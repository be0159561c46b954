using System.Collections.Generic;
using UnityEngine;

public class WeaponPopUpManager : PopUpManager
{
    private int index = 8;
    private string[] roleSpriteNames = new string[] { "spy01", "nurse01", "lilith_6", "dryad01" };
    private List<int> roleWeaponIndex = new List<int>();

    public WeaponPopUpManager()
    {
        roleWeaponIndex.Add(31);
        roleWeaponIndex.Add(15);
        roleWeaponIndex.Add(7);
        roleWeaponIndex.Add(23);


    }



    protected override void Init()
    {
        UpdateUI();
        base.Init();
    }

    private void UpdateUI()
    {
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
