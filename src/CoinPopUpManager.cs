/*
 * Opens the coin pop-up prefab under a parent, stores the purchase and close callbacks on the
 * PopUpManager base fields, then runs Init. Purchase calls PurchaseManager.Purchase with id 8; the
 * success action runs onPurchase and then closes the panel.
 */
using UnityEngine;
using System;

public class CoinPopUpManager : PopUpManager
{
    public static GameObject OpenCoinPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/CoinPopUpPanel"));
        go.name = "CoinPopUpPanel";
        CoinPopUpManager _target = go.GetComponent<CoinPopUpManager>();
        _target.onPurchase = _onPurchase;
        _target.onClose = _onClose;
        _target.Init();
        return go;
    }

    protected override void Init()
    {
        base.Init();
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(8, () =>
        {
            // onPurchase is called without a null check, so callers must pass a non-null action.
            onPurchase();
            Close();
        }, null);
    }
}
