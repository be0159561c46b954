/*
 * Runs a three-tab shop whose offers are DyPurchase records read and saved through
 * LocalDataService. OpenStoreUI instantiates the panel, Init opens the requested tab or tab 1, and
 * SwitchSubPanel hides the old tab, resets its scroll, shows the new one and fills it, always
 * followed by the shared hot-sell strip. The Buy methods receive the clicked slot object, take a
 * number from its name, map it to a purchase record id, charge diamonds or go through
 * PurchaseManager, save the player and redraw the affected slots. A record count of 0 marks an
 * offer as sold out or owned and also disables its button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoreUIManager : GameCtrlBase
{
    /// <summary>
    /// Keys of the tab roots; curPanelIndex indexes this directly, so it is 0-based while callers
    /// pass "1" to "3".
    /// </summary>
    private string[] subPanels = new string[] {"material", "money", "head"};
    /// <summary>
    /// Empty until the first switch, which tells SwitchSubPanel there is no previous tab to hide.
    /// </summary>
    private string curPanel = string.Empty;
    private int curPanelIndex;
    private string outIndex = string.Empty;

	protected override void Init()
    {
        if (!string.IsNullOrEmpty(outIndex))
        {
            SelectSubPanel(outIndex);
        }
        else
        {
            SelectSubPanel("1");
        }
        base.Init();
    }

    public static GameObject OpenStoreUI(GameObject parent, string _index, Action _onClose)
    {
        GameObject go = NGUITools.AddChild(parent, Resources.Load<GameObject>("UIPrefabs/Store/StorePanel"));
        go.name = "StorePanel";
        StoreUIManager sui = go.GetComponent<StoreUIManager>();
        sui.outIndex = _index;
        sui.onClose = _onClose;
        sui.Init();
        return go;
    }

    public void SelectSubPanel(string index)
    {
        // Converts the 1-based tab string to a 0-based index; int.Parse throws on non-numeric
        // input and values outside 1 to 3 fail when indexing subPanels.
        curPanelIndex = int.Parse(index) - 1;
        SwitchSubPanel();
    }

    private void SwitchSubPanel()
    {
        GameAudioManager.PlayBGM("ui_click");
        if (!string.IsNullOrEmpty(curPanel))
        {
            NGUITools.SetActive(this[curPanel].target.gameObject, false);
            // Only the material and head tabs scroll, so only they are returned to their start
            // position (-650, 44) with a zero clip offset as they are hidden.
            if (curPanel.Equals("material") || curPanel.Equals("head"))
            {
                UIPanel pl = this[curPanel].target.GetComponent<UIPanel>();
                pl.transform.localPosition = new Vector3(-650, 44, 0);
                pl.clipOffset = Vector2.zero;
            }
        }
        curPanel = subPanels[curPanelIndex];
        NGUITools.SetActive(this[curPanel].target.gameObject, true);

        this["leftarrow"].target.gameObject.SetActive(false);
        this["rightarrow"].target.gameObject.SetActive(false);
        
        // Moves the selection highlight under the active tab: x is -740, -508 or -276 for indices
        // 0, 1 and 2.
        this["selectbg"].Set(new Vector3(-740 + curPanelIndex * 232, 340, 0));
        switch(curPanel)
        {
            case "material":
                ShowMaterialPanel();
                break;
            case "money":
                ShowMoneyPanel();
                break;
            case "head":
                ShowHeadPanel();
                break;
        }
        ShowHotSellPanel();
    }

    public void ChangeSubPanel(string direction)
    {
        // Jumps to a page without animation: "-1" returns to the first page, anything else moves
        // material to -1250 with clip 600 and other tabs to -1550 with clip 900. Position and clip
        // change by the same amount (1250 - 650 = 600, 1550 - 650 = 900), keeping the clipped
        // window over the same screen area.
        UIPanel pl = this[curPanel].target.GetComponent<UIPanel>();
        pl.transform.localPosition = direction.Equals("-1") ? new Vector3(-650, 44, 0) : curPanel.Equals("material") ? new Vector3(-1250, 44, 0) : new Vector3(-1550, 44, 0);
        pl.clipOffset = direction.Equals("-1") ? Vector2.zero : curPanel.Equals("material") ? new Vector2(600, 0) : new Vector2(900, 0);
    }

    //材料购买
    private void ShowMaterialPanel()
    {
        // Record i is drawn into child i of materialGrid and its marker material(i+1)sellout, so
        // the grid needs at least as many children as there are material records or GetChild
        // throws.
        DyPurchase[] dypurchases = LocalDataService.GetDyPurchasesByType("material");
        for (int i = 0; i < dypurchases.Length; i++)
        {
            // Only a child named lefttime gets the count label; the sellout marker and button are
            // set on every pass with the same values.
            for (int j = 0; j < this["materialGrid"].target.transform.GetChild(i).childCount; j++)
            {
                if (dypurchases[i].count == 0)
                {
                    if (this["materialGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        // The limit shown is 1 for st_id 1 and 3 otherwise, so a sold-out offer
                        // with st_id 4 reads "0/3" in red.
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = "0/" + (dypurchases[i].st_id == 1 ? 1 : 3);
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.red;
                    }
                    this["material" + (i + 1) + "sellout"].target.gameObject.SetActive(true);
                    this["materialGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    if (this["materialGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        // For example count 2 with st_id 5 reads "2/3" in green, with the sellout
                        // marker hidden and the button enabled again.
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = dypurchases[i].count + "/" + (dypurchases[i].st_id == 1 ? 1 : 3);
                        this["materialGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.green;
                    }
                    this["material" + (i + 1) + "sellout"].target.gameObject.SetActive(false);
                    this["materialGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = true;
                }
            }
        }
        UIManager.currentCommonPanel.UpdateUI();
    }

    public void BuyMaterial(GameObject material)
    {
        GameAudioManager.PlayBGM("ui_compose");
        // Slot objects are named material followed by the record id, so "material3" yields 3; the
        // 8 skips the prefix letters.
        int id = int.Parse(material.name.Substring(8, material.name.Length - 8));
        DyPurchase dypurchase = LocalDataService.GetDyPurchaseById(id);
        // Without enough diamonds nothing is bought: the pop-up's callback adds 500 diamonds,
        // saves and refreshes the common panel, and the player has to click again to buy.
        if (UIManager.playerInfo.diamond < dypurchase.price)
        {
            DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.diamond += 500;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
            });
            return;
        }
        // The success effect is started before stock and balance are updated.
        UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.material, dypurchase.st_id);
        DyMaterial dymat = LocalDataService.GetDyMaterialByStId(dypurchase.st_id);
        // A first purchase of a material creates its DyMaterial row with the bought amount; later
        // purchases add to the stored num.
        if (dymat == null)
        {
            dymat = new DyMaterial();
            dymat.num = dypurchase.num;
            dymat.st_id = dypurchase.st_id;
            LocalDataService.InsertDyMaterial(dymat);
        }
        else
        {
            dymat.num += dypurchase.num;
            LocalDataService.UpdateDyMaterial(dymat);
        }
        // Stock is decremented and saved before diamonds are taken; a slot reaching 0 gets its
        // button disabled by the ShowMaterialPanel redraw at the end.
        dypurchase.count--;
        LocalDataService.UpdateDyPurchase(dypurchase);
        UIManager.playerInfo.diamond -= dypurchase.price;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        ShowMaterialPanel();
        ShowHotSellPanel();
    }

    //资源兑换
    private void ShowMoneyPanel()
    {
        // Money offers have no per-slot state to draw, so only the common panel is refreshed.
        UIManager.currentCommonPanel.UpdateUI();
    }

    public void BuyMoney(GameObject money)
    {
        GameAudioManager.PlayBGM("ui_compose");
        // Only the one character after "money" is read, so slot numbers are single digits; the
        // record id is that digit plus 8, so money3 reads record 11.
        int id = int.Parse(money.name.Substring(5, 1));
        DyPurchase dypurchase = LocalDataService.GetDyPurchaseById(id + 8);
        // Slots 5, 7 and 8 are paid in diamonds, with 5 crediting coin and 7 or 8 crediting sp by
        // the record's num; other slots go through PurchaseManager.
        if (id == 5 || id == 7 || id == 8)
        {
            if (UIManager.playerInfo.diamond < dypurchase.price)
            {
                DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
                {
                    UIManager.playerInfo.diamond += 500;
                    LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                    UIManager.currentCommonPanel.UpdateUI();
                });
                return;
            }
            // Unlike BuyMaterial and BuyHead, count is left unchanged here, so these slots can be
            // bought repeatedly.
            LocalDataService.UpdateDyPurchase(dypurchase);
            UIManager.playerInfo.diamond -= dypurchase.price;
            switch (id)
            {
                case 5:
                    UIManager.playerInfo.coin += dypurchase.num;
                    break;
                case 7:
                case 8:
                    UIManager.playerInfo.sp += dypurchase.num;
                    break;
            }
            LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
            UIManager.currentCommonPanel.UpdateUI();
            UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.money, dypurchase.st_id);
        }
        else
        {
            switch (id)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                    // Slots 1 to 4 map to product ids 4 to 7 and slot 6 to product 8; the record's
                    // num is credited as diamonds or coin only inside the success callback, which
                    // also saves and refreshes.
                    PurchaseManager.Purchase(id + 3, () =>
                    {
                        UIManager.playerInfo.diamond += dypurchase.num;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.money, dypurchase.st_id);
                    });
                    break;
                case 6:
                    PurchaseManager.Purchase(8, () =>
                    {
                        UIManager.playerInfo.coin += dypurchase.num;
                        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                        UIManager.currentCommonPanel.UpdateUI();
                        UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.money, dypurchase.st_id);
                    });
                    break;
            }
        }
        // These redraws run as soon as the purchase is started and do not wait for a
        // PurchaseManager callback.
        ShowMoneyPanel();
        ShowHotSellPanel();
    }

    //人物头像
    private void ShowHeadPanel()
    {
        // Same layout as the material tab: record i uses child i of headGrid and the
        // head(i+1)price and head(i+1)owned markers.
        DyPurchase[] dypurchases = LocalDataService.GetDyPurchasesByType("head");
        for (int i = 0; i < dypurchases.Length; i++)
        {
            for (int j = 0; j < this["headGrid"].target.transform.GetChild(i).childCount; j++)
            {
                // A count of 0 means the head is owned: price hidden, owned marker shown, button
                // disabled.
                if (dypurchases[i].count == 0)
                {
                    this["head" + (i + 1) + "price"].target.gameObject.SetActive(false);
                    this["head" + (i + 1) + "owned"].target.gameObject.SetActive(true);
                    this["headGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    this["head" + (i + 1) + "price"].target.gameObject.SetActive(true);
                    this["head" + (i + 1) + "owned"].target.gameObject.SetActive(false);
                    this["headGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = true;
                }
            }
        }
        UIManager.currentCommonPanel.UpdateUI();
    }

    public void BuyHead(GameObject head)
    {
        GameAudioManager.PlayBGM("ui_compose");
        // Slot names are head followed by a number; the record id is that number plus 16, so head1
        // reads record 17.
        int id = int.Parse(head.name.Substring(4, head.name.Length - 4));
        DyPurchase dypurchase = LocalDataService.GetDyPurchaseById(id + 16);
        if (UIManager.playerInfo.diamond < dypurchase.price)
        {
            DiamondPopUpManager.OpenDiamondPopUpPanel(UIManager.uiRoot, () =>
            {
                UIManager.playerInfo.diamond += 500;
                LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
                UIManager.currentCommonPanel.UpdateUI();
            });
            return;
        }
        UIEffectManager.ShowPurchaseSuccessEffect(gameObject, UIPurchaseEffect.ItemType.head, dypurchase.st_id);
        dypurchase.count--;
        LocalDataService.UpdateDyPurchase(dypurchase);
        UIManager.playerInfo.diamond -= dypurchase.price;
        // availableHeads is a comma-separated list, extended with the new head's st_id and saved
        // along with the diamond change.
        UIManager.playerInfo.availableHeads += "," + dypurchase.st_id;
        LocalDataService.UpdatePlayerInfo(UIManager.playerInfo);
        ShowHeadPanel();
        ShowHotSellPanel();
    }
    
    //大家都在买
    private void ShowHotSellPanel()
    {
        // Records 1 and 8 fill hotsellGrid children 0 and 1 with the same count and sellout rules
        // as material slots; these are the records BuyMaterial reads for material1 and material8.
        List<DyPurchase> dypurchases = new List<DyPurchase>();
        dypurchases.Add(LocalDataService.GetDyPurchaseById(1));
        dypurchases.Add(LocalDataService.GetDyPurchaseById(8));
        for (int i = 0; i < dypurchases.Count; i++)
        {
            for (int j = 0; j < this["hotsellGrid"].target.transform.GetChild(i).childCount; j++)
            {
                if (dypurchases[i].count == 0)
                {
                    if (this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = "0/" + (dypurchases[i].st_id == 1 ? 1 : 3);
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.red;
                    }
                    this["hotsell" + (i + 1) + "sellout"].target.gameObject.SetActive(true);
                    this["hotsellGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    if (this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).name.Equals("lefttime"))
                    {
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().text = dypurchases[i].count + "/" + (dypurchases[i].st_id == 1 ? 1 : 3);
                        this["hotsellGrid"].target.transform.GetChild(i).GetChild(j).GetComponent<UILabel>().color = Color.green;
                    }
                    this["hotsell" + (i + 1) + "sellout"].target.gameObject.SetActive(false);
                    this["hotsellGrid"].target.transform.GetChild(i).GetComponent<UIButton>().enabled = true;
                }
            }
        }
        // The list is reused for the head offer, which uses price and owned markers instead of a
        // count label.
        dypurchases.Clear();
        
        // Record 17 is the one BuyHead reads for head1; it is drawn into child 5 of hotsellGrid
        // yet uses hotsell1price and hotsell1owned, because the marker index is i + 1 while the
        // child index is i + 5.
        dypurchases.Add(LocalDataService.GetDyPurchaseById(17));
        for (int i = 0; i < dypurchases.Count; i++)
        {
            for (int j = 0; j < this["hotsellGrid"].target.transform.GetChild(i + 5).childCount; j++)
            {
                if (dypurchases[i].count == 0)
                {
                    this["hotsell" + (i + 1) + "price"].target.gameObject.SetActive(false);
                    this["hotsell" + (i + 1) + "owned"].target.gameObject.SetActive(true);
                    this["hotsellGrid"].target.transform.GetChild(i + 5).GetComponent<UIButton>().enabled = false;
                }
                else
                {
                    this["hotsell" + (i + 1) + "price"].target.gameObject.SetActive(true);
                    this["hotsell" + (i + 1) + "owned"].target.gameObject.SetActive(false);
                    this["hotsellGrid"].target.transform.GetChild(i + 5).GetComponent<UIButton>().enabled = true;
                }
            }
        }
    }

    public void SlideGoodsPage(string direction)
    {
        GameAudioManager.PlayBGM("ui_click");
        StartCoroutine(SlideGoodsPageAnimation(direction));
    }

    private IEnumerator SlideGoodsPageAnimation(string direction)
    {
        NGUITools.SetActive(this["mask"].target.gameObject, true);
        // Pixels per frame; material travels 300 (from -650 to -950) in 10 frames and head 900 (to
        // -1550) in 30.
        float rate = 30;
        float maxPosEdge = 0;
        float maxClipEdge = 0;
        // Any other tab keeps both edges at 0.
        switch(curPanel)
        {
            case "material":
                maxPosEdge = -950;
                maxClipEdge = 300;
                break;
            case "head":
                maxPosEdge = -1550;
                maxClipEdge = 900;
                break;
        }
        while (true)
        {
            if (direction.Equals("1"))
            {
                this[curPanel].target.transform.localPosition = new Vector3(this[curPanel].target.transform.localPosition.x - rate, 44, 0);
                // The clip offset moves opposite to the position by the same step, keeping the
                // visible window fixed while the content scrolls.
                this[curPanel + "Panel"].Set(new Vector2(this[curPanel].target.GetComponent<UIPanel>().clipOffset.x + rate, 0));
                if (this[curPanel].target.transform.localPosition.x <= maxPosEdge)
                {
                    break;
                }
            }
            else
            {
                this[curPanel].target.transform.localPosition = new Vector3(this[curPanel].target.transform.localPosition.x + rate, 44, 0);
                this[curPanel + "Panel"].Set(new Vector2(this[curPanel].target.GetComponent<UIPanel>().clipOffset.x - rate, 0));
                // Sliding back always ends at the start position -650.
                if (this[curPanel].target.transform.localPosition.x >= -650)
                {
                    break;
                }
            }
            yield return new WaitForEndOfFrame();
        }
        // Snaps to the exact edge and clip offset, removing any overshoot from the last step; the
        // mask is hidden only after this.
        this[curPanel].target.transform.localPosition = new Vector3(direction.Equals("1") ? maxPosEdge : -650, 44, 0);
        this[curPanel + "Panel"].Set(new Vector2(direction.Equals("1") ? maxClipEdge : 0, 0));
        NGUITools.SetActive(this["mask"].target.gameObject, false);
    }
}
