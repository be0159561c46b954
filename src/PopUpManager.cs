/*
 * Base for the purchase pop-ups. Its subclasses set onPurchase, and on Start it records itself in
 * the static instance, sits at z -1000 and scale 1.2, and asks PurchaseManager for the SDK state.
 * With sdk 0 the optional "exit" control is shown at once, "price" is set to 1 and the button gets
 * one label. Otherwise exit starts disabled and transparent, a TweenColor plays, and
 * OnTweenFinished re-enables it; price is set to 0.6 and the button gets another label.
 */
using UnityEngine;
using System;

public class PopUpManager : GameCtrlBase
{
    public static PopUpManager instance;
    public Action onPurchase;
    void Start()
    {
        instance = this;
        transform.localPosition = new Vector3(0f, 0f, -1000f);
        transform.localScale = Vector3.one * 1.2f;
        PurchaseManager.GetSDKState();
        if (PurchaseManager.sdk == 0)
        {
            // The exit control is optional, so prefabs without it skip this block.
            if (this["exit"].target != null)
            {
                this["exit"].Set(true);
                this["exit"].target.GetComponent<UISprite>().alpha = 1f;
            }
            this["price"].Set(1f);
            this["btnlabel"].Set("购买");
        }
        else
        {
            if (this["exit"].target != null)
            {
                this["exit"].Set(false);
                this["exit"].target.GetComponent<UISprite>().alpha = 0f;
                this["exit"].target.GetComponent<TweenColor>().PlayForward();
            }
            this["price"].Set(0.6f);
            this["btnlabel"].Set("领取");
        }
    }

    public void OnTweenFinished()
    {
        this["exit"].Set(true);
    }
}
