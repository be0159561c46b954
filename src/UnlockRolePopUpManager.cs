using UnityEngine;

public class UnlockRolePopUpManager : PopUpManager
{
    protected override void Init()
    {
        base.Init();
    }

    public void Purchase()
    {
        PurchaseManager.Purchase(1, () =>
        {
            onPurchase();
            Close();
        });
    }
}
