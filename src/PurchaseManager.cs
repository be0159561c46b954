using System;
using UnityEngine;

/// <summary>
/// Purchases and the SDK flags, through the Android activity. The product number (1 unlock roles,
/// 2 gift pack, 3 VIP, 7 diamonds, 8 coins, 9 weapon pack, ...) is passed to its billing as is.
/// </summary>
public static class PurchaseManager
{
    /// <summary>
    /// 0 hides the store.
    /// </summary>
    public static int shopControl;
    /// <summary>
    /// 0: the pop-ups read "buy" with the price at full scale.
    /// </summary>
    public static int sdk;

    /// <summary>
    /// Reads sdk and shopControl from the activity.
    /// </summary>
    public static void GetSDKState()
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                sdk = jo.Call<int>("GetSDK");
                shopControl = jo.Call<int>("GetShopControl");
            }
        }
    }

    /// <summary>
    /// Buys product: onSuccess when the billing answers paid, else onFail (when given).
    /// </summary>
    public static void Purchase(int product, Action onSuccess, Action onFail = null)
    {
        bool paid;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                paid = jo.Call<bool>("Purchase", product);
            }
        }
        if (paid)
        {
            if (onSuccess != null) onSuccess();
        }
        else if (onFail != null)
        {
            onFail();
        }
    }
}
