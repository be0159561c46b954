/*
 * Shows a VIP pop-up whose Purchase buys product 3 through PurchaseManager, then runs onPurchase
 * and closes on success.
 */
using UnityEngine;
using System;

public class VIPPopUpManager : PopUpManager
{
    public static GameObject OpenVIPPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/VIPPopUpPanel"));
        go.name = "VIPPopUpPanel";
        VIPPopUpManager _target = go.GetComponent<VIPPopUpManager>();
        _target.onPurchase = _onPurchase;
        _target.onClose = _onClose;
        _target.Init();
        return go;
    }

    protected override void Init()
    {
        base.Init();
    }

    //购买VIP
    public void Purchase()
    {
        PurchaseManager.Purchase(3, () =>
        {
            // Close follows onPurchase, so an exception thrown by the callback leaves the pop-up
            // open.
            onPurchase();
            Close();
        });
    }
}
