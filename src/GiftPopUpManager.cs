/*
 * Opens the gift pop-up prefab under a parent, stores the purchase and close callbacks on the base
 * fields, then runs Init. Purchase calls PurchaseManager.Purchase with id 2 and, on success, runs
 * onPurchase and closes.
 */
using UnityEngine;
using System;

public class GiftPopUpManager : PopUpManager
{
    public static GameObject OpenGiftPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/GiftPopUpPanel"));
        go.name = "GiftPopUpPanel";
        GiftPopUpManager _target = go.GetComponent<GiftPopUpManager>();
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
        PurchaseManager.Purchase(2, () =>
        {
            // onPurchase is called unchecked, so a null action passed at open time would throw
            // here.
            onPurchase();
            Close();
        }, null);
    }
}
