using UnityEngine;

public class VIPPopUpManager : PopUpManager
{
    protected override void Init()
    {
        base.Init();
    }

    //购买VIP
    public void Purchase()
    {
        PurchaseManager.Purchase(3, () =>
        {
            onPurchase();
            Close();
        });
    }
}
