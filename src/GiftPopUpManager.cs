using UnityEngine;
using System;

/// <summary>
/// The 2 passed to Purchase is a product number whose meaning is held by PurchaseManager.
/// </summary>
public class GiftPopUpManager : PopUpManager
{
    public static GameObject OpenGiftPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        return null;
    }

    protected override void Init()
    {
        base.Init();
    }

    public void Purchase()
    {
        // The callback needs onPurchase to be set.
        PurchaseManager.Purchase(2, () =>
        {
            onPurchase();
            Close();
        }, null);
    }
}
