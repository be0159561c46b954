/*
 * Shows a role-unlock pop-up whose Purchase buys product 1 through PurchaseManager and, on
 * success, runs the onPurchase callback and then closes.
 */
using UnityEngine;
using System;

public class UnlockRolePopUpManager : PopUpManager
{
    public static GameObject OpenUnlockRolePopUpPanel(GameObject parent, Action _onPurchase, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/PopUp/UnlockRolePopUpPanel"));
        go.name = "UnlockRolePopUpPanel";
        UnlockRolePopUpManager _target = go.GetComponent<UnlockRolePopUpManager>();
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
        PurchaseManager.Purchase(1, () =>
        {
            // onPurchase is invoked without a null check, so the opener must pass a callback.
            onPurchase();
            Close();
        });
    }
}
