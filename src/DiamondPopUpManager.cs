/*
 * Opens the diamond pop-up prefab under a parent, stores the purchase and close callbacks on the
 * base fields, then runs Init. Purchase calls PurchaseManager.Purchase with id 7 and, on success,
 * runs onPurchase and closes.
 */
using UnityEngine;
using System;

public class DiamondPopUpManager : PopUpManager
{
    /// <summary>
    /// _onClose may be left out and is then stored as null; _onPurchase must not be null, as
    /// Purchase invokes it unchecked.
    /// </summary>
    public static GameObject OpenDiamondPopUpPanel(GameObject parent, Action _onPurchase, Action _onClose = null)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/DiamondPopUpPanel"));
        go.name = "DiamondPopUpPanel";
        DiamondPopUpManager _target = go.GetComponent<DiamondPopUpManager>();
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
        PurchaseManager.Purchase(7, () =>
        {
            onPurchase();
            Close();
        }, null);
    }
}
