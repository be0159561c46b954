/*
 * Shows a short-lived purchase-success popup. The factory instantiates the effect prefab and
 * stores the item kind and id. Init then sets the icon sprite name from them and schedules the
 * object's own destruction.
 */
using UnityEngine;

public class UIPurchaseEffect : GameCtrlBase
{
    public enum ItemType
    {
        material,
        money,
        head
    }

    private ItemType itemType;
    private int id;

    public static GameObject ShowUIPurchaseEffect(GameObject parent, ItemType _itemType, int _id)
    {
        GameObject ui = NGUITools.AddChild(parent, Resources.Load<GameObject>("Effects/Effect_PurchaseSuccess"));
        ui.name = "UIPurchaseEffect";
        UIPurchaseEffect uiPE = ui.GetComponent<UIPurchaseEffect>();
        uiPE.itemType = _itemType;
        uiPE.id = _id;
        uiPE.Init();

        return ui;
    }

    protected override void Init()
    {
        UpdateUI();
        // The popup removes itself 1.25 seconds after it is shown.
        GameObject.Destroy(gameObject, 1.25f);
		base.Init ();
    }

    private void UpdateUI()
    {
        string iconStr = string.Empty;
        switch (itemType)
        {
            case ItemType.material:
                iconStr = "material" + id;
                break;
            case ItemType.money:
                // For money, the id selects the currency: 0 is diamond, 1 is coin, 2 is sp; other
                // ids match no case.
                switch (id)
                {
                    case 0:
                        iconStr = "diamond";
                        break;
                    case 1:
                        iconStr = "coin";
                        break;
                    case 2:
                        iconStr = "sp";
                        break;
                }
                break;
            case ItemType.head:
                iconStr = "head" + id;
                break;
        }
        this["icon"].Set(iconStr);
        // The sp sprite gets a fixed height of 166 instead of the prefab's height.
        if (iconStr.Equals("sp"))
        {
            this["icon"].target.GetComponent<UISprite>().height = 166;
        }
    }
}
