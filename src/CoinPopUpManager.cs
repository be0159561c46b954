using UnityEngine;
using System;

/// <summary>
/// The 8 passed to Purchase is a product number whose meaning is held by PurchaseManager.
/// </summary>
public class CoinPopUpManager : PopUpManager
{
    public static GameObject OpenCoinPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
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
        PurchaseManager.Purchase(8, () =>
        {
            onPurchase();
            Close();
        }, null);
    }
}
