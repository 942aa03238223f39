/*
 * Shows the in-app purchase shop: it fills currentSku for the selected category, clones one row
 * per SKU from a hidden template, and sizes the scroll area to fit the rows. OnEnable rebuilds the
 * current category each time the window is shown. OnSelectCategory and
 * OnViewBoosterTokenPackPreview both start with ClearCurrentItems, so rows from the last view are
 * destroyed before new ones are made. The info click swaps the list for a pack preview and records
 * its SKU, which makes OnClickClose go back to the category list instead of hiding the window. The
 * planes category shows a rotating slice of unowned planes, with its start index kept in static
 * fields and in PlayerPrefs for each nation.
 */
using UnityEngine;
using System.Collections.Generic;

public class IAPShopWindow : MonoBehaviour
{
    /// <summary>
    /// Bestsellers in display order; OnSelectCategory drops the remove-ads SKU once ads are removed
    /// and moves any active promotion SKU to the front.
    /// </summary>
    public static string[] bestsellersItems = new string[] {IAPSku.sku_warplanes_gold_2800, IAPSku.sku_warplanes_premium_14d, IAPSku.sku_warplanes_remove_ads, IAPSku.sku_warplanes_pack_2};
    public GameObject itemTemplate;
    public GameObject itemTemplateMulti;
    public float itemsOffsetY;
    public GameObject boosterTokenTemplate;
    public float boosterOffsetY;
    public GameObject noMorePlanesInfo;
    public GameObject[] categoryButtons;
    public GameObject selectCategoryButton;
    public GameObject anchorTop, anchorBottom;

    /// <summary>
    /// Kept while the component lives, so showing the window again reopens the last chosen
    /// category.
    /// </summary>
    eCategory currentCategory = eCategory.bestsellers;
    List<string> currentSku = new List<string>();
    /// <summary>
    /// Every row cloned for the current view, booster and token rows included; ClearCurrentItems
    /// destroys all of them.
    /// </summary>
    List<GameObject> currentItems = new List<GameObject>();
    /// <summary>
    /// Empty while a category list is shown and set to the SKU during a pack preview; OnClickClose
    /// uses it to decide between going back and closing.
    /// </summary>
    string currentBoosterTokenPackPreviewSku;
    /// <summary>
    /// Most planes listed at once when more unowned planes are available.
    /// </summary>
    public static int planesIAPMaxCnt = 2;
    /// <summary>
    /// Static, so the rotation carries over to later instances of the window; the nation field
    /// below tells whether the index still belongs to the player's nation.
    /// </summary>
    static int startPlaneIndex = -1;
    static int startPlaneIndexNation = -1;
    /// <summary>
    /// Lets the rotation advance only once per instance, so going back to the planes tab in the
    /// same window shows the same planes.
    /// </summary>
    bool firstPlaneFill = true;
    public enum eCategory
    {
        none,
        bestsellers,
        goldAndPremium,
        planes,
        boostersAndTokens,
        premiumAds,
        other,
        /// <summary>
        /// Aliases share values with the main entries. The numeric value also indexes
        /// categoryButtons, so that array must follow the enum order.
        /// </summary>
        gold = goldAndPremium,
        plane = planes,
    }

    void Awake()
    {
        // Templates stay hidden and are only cloned; each clone is switched on when it is created.
        itemTemplate.SetActive(false);
        itemTemplateMulti.SetActive(false);
        boosterTokenTemplate.SetActive(false);

        noMorePlanesInfo.SetActive(false);
    }

    void Start()
    {
    }

    #region MonoBehaviour

    void OnEnable()
    {
        OnSelectCategory((int)currentCategory);
        if (BaseMenu.instance != null)
        {
            BaseMenu.instance.OnOpenedPremiumStore();
        }
    }
    
    void Update()
    {
    }
    #endregion
    /// <summary>
    /// num comes from a category button and is cast straight to eCategory.
    /// </summary>
    void OnSelectCategory(int num)
    {
        currentCategory = (eCategory)num;
        currentBoosterTokenPackPreviewSku = string.Empty;

        if (selectCategoryButton != null && categoryButtons[(int)currentCategory] != null)
        {
            selectCategoryButton.transform.position = categoryButtons[(int)currentCategory].transform.position;
        }

        ClearCurrentItems();
        noMorePlanesInfo.SetActive(false);

        IAPSkuItem[] sv = IAPSku.GetAllItems();

        // none, premiumAds and other have no case, so they show an empty list.
        switch (currentCategory)
        {
            case eCategory.bestsellers:
                currentSku.AddRange(bestsellersItems);
                {
                    int i;
                    // Stops at the first remove-ads entry; the break right after RemoveAt means
                    // the shifted indexes are never read.
                    for (i = 0; i < currentSku.Count; i++)
                    {
                        if (currentSku[i] == IAPSku.sku_warplanes_remove_ads)
                        {
                            if (Player.HasRemovedAds())
                            {
                                currentSku.RemoveAt(i);
                            }
                            break;
                        }
                    }
                }
                {
                    // active promotion
                    int promotion_id;
                    string promotion_sku;
                    string promotion_name;
                    int promotion_cost;
                    System.DateTime promotion_activeDateTimeEnd;
                    // Worked example: [gold, premium, ads, pack2] with pack2 promoted becomes
                    // [pack2, gold, premium, ads]. A promotion SKU that is not in the list is
                    // simply inserted at the front, so the list grows.
                    if (IAPManager.Instance().GetActiveIAPPromotion(out promotion_id, out promotion_sku, out promotion_name, out promotion_cost, out promotion_activeDateTimeEnd))
                    {
                        int i;
                        for (i = 0; i < currentSku.Count; i++)
                        {
                            if (currentSku[i] == promotion_sku)
                            {
                                break;
                            }
                        }
                        if (i < currentSku.Count)
                        {
                            currentSku.RemoveAt(i);
                        }
                        currentSku.Insert(0, promotion_sku);
                    }
                }
                break;

            case eCategory.planes:
                {
                    // Keeps plane SKUs whose info object is an IAPPlaneInfo for the player's
                    // nation and whose plane the player does not own yet.
                    List<string> planes = new List<string>();
                    for (int i = 0; i < sv.Length; i++)
                    {
                        if (sv[i].uiCategory == currentCategory)
                        {
                            if (sv[i].customValObj != null && sv[i].customValObj is IAPPlaneInfo)
                            {
                                IAPPlaneInfo pInfo = (IAPPlaneInfo)sv[i].customValObj;
                                if ((int)pInfo.nation == Player.GetNation())
                                {
                                    if (Player.GetPlayerPlane(pInfo.prefabID) == null)
                                    {
                                        planes.Add(sv[i].sku);
                                    }
                                }
                            }
                        }
                    }
                    // Worked rotation with 5 planes and a max of 2: the first window starts at 0
                    // and shows 0,1. The next shows 2,3, then 4,0, since the modulo wraps. After
                    // that the start is 6, which reduces to 1 and shows 1,2.
                    if (planes.Count > planesIAPMaxCnt)
                    {
                        if (firstPlaneFill)
                        {
                            firstPlaneFill = false;
                            if (startPlaneIndex >= 0 && startPlaneIndexNation == Player.GetNation())
                            {
                                startPlaneIndex += planesIAPMaxCnt;
                            }
                            else
                            {
                                // Used when the static index is unset or belongs to another
                                // nation. A saved index for this nation is advanced by one page;
                                // with no saved index the list starts from 0.
                                if (PlayerPrefs.HasKey("IAPShop_StartPlaneIndex_" + Player.GetNation()))
                                {
                                    startPlaneIndex = PlayerPrefs.GetInt("IAPShop_StartPlaneIndex_" + Player.GetNation());
                                    startPlaneIndex += planesIAPMaxCnt;
                                }
                                else
                                {
                                    startPlaneIndex = 0;
                                }
                                startPlaneIndexNation = Player.GetNation();
                            }
                        }

                        // The list can shrink as planes are bought, so a stored index may be past
                        // the end.
                        if (startPlaneIndex >= planes.Count)
                        {
                            startPlaneIndex = startPlaneIndex % planes.Count;
                        }

                        for (int i = 0; i < planesIAPMaxCnt; i++)
                        {
                            currentSku.Add(planes[(startPlaneIndex + i) % planes.Count]);

                        }
                        // Saved under a key for each nation, so the rotation survives restarts.
                        PlayerPrefs.SetInt("IAPShop_StartPlaneIndex_" + Player.GetNation(), startPlaneIndex);
                    }
                    else
                    {
                        // With no more than the maximum, every plane is listed and the rotation
                        // state is left as it is.
                        currentSku.AddRange(planes);
                    }
                    // Only plane SKUs are in currentSku here, so an empty list means there is no
                    // plane to offer.
                    noMorePlanesInfo.SetActive(currentSku.Count == 0);
                }
                break;

            case eCategory.goldAndPremium:
            case eCategory.boostersAndTokens:
                for (int i = 0; i < sv.Length; i++)
                {
                    if (sv[i].uiCategory == currentCategory)
                    {
                        currentSku.Add(sv[i].sku);
                    }
                }
                break;
        }

        Vector3 itemPos = itemTemplate.transform.position;
        // Height works out to minus count times the scaled offset, which is positive when
        // itemsOffsetY is negative and rows stack downward. For example, 3 rows at -1.2 give 3.6.
        float itemTop = itemPos.y - ((itemsOffsetY * MUI_data.scale) / 2.0f);
        for (int i = 0; i < currentSku.Count; i++)
        {
            GameObject item = CreateItem(currentSku[i], itemPos, false);
            currentItems.Add(item);
            itemPos.y += (itemsOffsetY * MUI_data.scale);
        }
        float itemBottom = itemPos.y - ((itemsOffsetY * MUI_data.scale) / 2.0f);

        UpdateScroll(itemTop - itemBottom);
    }

    /// <summary>
    /// Resets to an empty view: the SKU list, the row objects and the scroll size and offset.
    /// </summary>
    void ClearCurrentItems()
    {
        currentSku.Clear();
        for (int i = 0; i < currentItems.Count; i++)
        {
            if (currentItems[i] != null)
            {
                Object.Destroy(currentItems[i]);
            }
        }
        currentItems.Clear();

        {
            // Looks for the scroll on this object first, then on its children; UpdateScroll and
            // OnScrollDown do the same.
            MUI_Scroll scroll = GetComponent<MUI_Scroll>();
            if (scroll == null)
            {
                scroll = GetComponentInChildren<MUI_Scroll>();
            }
            if (scroll != null)
            {
                scroll.SetSize(new Vector2(0f, 0f));
                scroll.SetOffset(new Vector2(0f, 0f));
                scroll.ResetScroll();
            }
        }
    }

    void UpdateScroll(float height)
    {
        MUI_Scroll scroll = GetComponent<MUI_Scroll>();
        if (scroll == null)
        {
            scroll = GetComponentInChildren<MUI_Scroll>();
        }
        if (scroll != null)
        {
            Vector2 size = scroll.size;
            float clip = anchorTop.transform.position.y - anchorBottom.transform.position.y;
            // Scroll size is the content height minus the visible gap between the anchors, plus
            // 0.35 per row, floored at 0. Worked example: 3.6 - 2.0 + 3 × 0.35 = 2.65; divided by
            // a local y scale of 0.5 gives 5.3, and doubling gives 10.6. The doubling applies to x
            // as well.
            size.y = Mathf.Max(height - clip + (currentItems.Count * 0.35f), 0f);
            size.y = size.y / this.gameObject.transform.localScale.y;
            scroll.SetSize(size * 2.0f);
            scroll.SetSizeMinY(0f);
            scroll.ResetScroll();
        }
    }
    void OnScrollDown()
    {
        MUI_Scroll scroll = GetComponent<MUI_Scroll>();
        if (scroll == null)
        {
            scroll = GetComponentInChildren<MUI_Scroll>();
        }
        if (scroll != null)
        {
            scroll.ScrollToBottom();
        }
    }
    /// <summary>
    /// Replaces the list with one purchase row for the pack, followed by one row per booster and
    /// per token it holds.
    /// </summary>
    void OnViewBoosterTokenPackPreview(string sku)
    {
        ClearCurrentItems();

        currentBoosterTokenPackPreviewSku = sku;
        currentSku.Add(sku);

        Vector3 itemPos = itemTemplate.transform.position;
        float itemTop = itemPos.y - ((itemsOffsetY * MUI_data.scale) / 2.0f);

        {
            GameObject item = CreateItem(sku, itemPos, true);
            currentItems.Add(item);
        }

        IAPSkuItem skuItem = IAPSku.FindItem(sku);
        // A SKU that is not a booster/token pack shows only its purchase row, and the scroll keeps
        // the zero size that ClearCurrentItems set.
        if (skuItem == null || skuItem.customValObj == null || !(skuItem.customValObj is IAPBoostersTokensPack))
        {
            return;
        }

        itemPos = boosterTokenTemplate.transform.position;

        IAPBoostersTokensPack packV3 = (IAPBoostersTokensPack)skuItem.customValObj;

        {
            for (int i = 0; i < packV3.boosters.Length; i++)
            {
                // Integer division turns minutes into whole days: 4320 gives 3, while 2000 gives
                // 1, since the remainder is dropped.
                GameObject item = CreateBoosterTokenItem(
                    Trl.GetFormat("tIAPBoosterNameDaysFormat", Premium.GetBoosterName((int)packV3.boosters[i]), (packV3.boostersTimeMinutes / 60 / 24).ToString()),
                    Premium.GetBoosterDescription((int)packV3.boosters[i], false),
                    Premium.GetBoosterMaterial((int)packV3.boosters[i]),
                    itemPos);
                currentItems.Add(item);
                itemPos.y += (boosterOffsetY * MUI_data.scale);
            }

            for (int i = 0; i < packV3.tokens.Length; i++)
            {
                // A count of 0 or 1 uses the single-token format; larger counts use the format
                // that takes the count.
                GameObject item = CreateBoosterTokenItem(
                    Trl.GetFormat(packV3.tokens[i].count <= 1 ? "tIAPTokenNameFormat" : "tIAPTokenNameMultipleCountFormat",
                       Premium.GetTokenName((int)packV3.tokens[i].token), packV3.tokens[i].count.ToString()),
                       Premium.GetTokenDescription((int)packV3.tokens[i].token),
                       Premium.GetTokenMaterial((int)packV3.tokens[i].token),
                       itemPos);
                currentItems.Add(item);
                itemPos.y += (boosterOffsetY * MUI_data.scale);
            }
        }
        // Measured from the purchase row's top to below the last booster or token row, so the
        // height spans both templates.
        float itemBottom = itemPos.y - ((boosterOffsetY * MUI_data.scale) / 2.0f);

        UpdateScroll(itemTop - itemBottom);
    }

    /// <summary>
    /// Clones the row for one SKU and sets up its purchase component; packPreview marks the row
    /// shown at the top of a pack preview.
    /// </summary>
    GameObject CreateItem(string sku, Vector3 itemPos, bool packPreview)
    {
        bool multiPurchase = false;
        {
            IAPSkuItem skuItem = IAPSku.FindItem(sku);
            if (skuItem != null)
            {
                // Only the two 5-unit bomber and fighter packs use the multi-purchase template.
                if (skuItem.sku == IAPSku.sku_warplanes_bombers_5 || skuItem.sku == IAPSku.sku_warplanes_fighters_5)
                {
                    multiPurchase = true;
                }
            }
        }

        // The rotation is always copied from itemTemplate, even when the multi template is cloned.
        GameObject newItem = (GameObject)Object.Instantiate(multiPurchase ? itemTemplateMulti : itemTemplate, itemPos, itemTemplate.transform.rotation);
        IAP_click_Purchase purchase = newItem.GetComponent<IAP_click_Purchase>();
        if (purchase == null)
        {
            purchase = newItem.GetComponentInChildren<IAP_click_Purchase>();
        }
        if (purchase != null)
        {
            purchase.SetSku(sku);
            purchase.boostersTokensPreview = packPreview;
            purchase.setPurchasedTextOnPrice = true;
            // The info button appears only in list view and only when the SKU has non-empty info
            // text.
            purchase.haveInfoButton = !packPreview && IAPSku.GetInfo(sku, true) != string.Empty;
            // Premium-mode SKUs cannot be bought while premium mode is active, and their price
            // slot shows the active label instead.
            if (IAPSku.IsPremiumModeSku(sku) && Premium.IsPremiumMode())
            {
                purchase.disablePurchaseConsumable = true;
                purchase.disableConsumablePriceText = Trl.Get("tIAPPremiumModeActiveLabel");
            }
            if (multiPurchase)
            {
                IAPSkuItem skuItem = IAPSku.FindItem(sku);
                // Only templates with exactly two extra purchase slots are filled: slot 0 gets the
                // 12-unit SKU and slot 1 the 20-unit SKU. A customValInt of 5 gives "x5 - {0}",
                // with {0} left as a format placeholder.
                if (purchase.otherMultiPurchase.Length == 2)
                {
                    purchase.priceTextFormat = "x" + skuItem.customValInt + " - {0}";

                    if (skuItem.sku == IAPSku.sku_warplanes_bombers_5)
                    {
                        skuItem = IAPSku.FindItem(IAPSku.sku_warplanes_bombers_12);
                        purchase.otherMultiPurchase[0].SetSku(skuItem.sku);
                        purchase.otherMultiPurchase[0].priceTextFormat = "x" + skuItem.customValInt + " - {0}";

                        skuItem = IAPSku.FindItem(IAPSku.sku_warplanes_bombers_20);
                        purchase.otherMultiPurchase[1].SetSku(skuItem.sku);
                        purchase.otherMultiPurchase[1].priceTextFormat = "x" + skuItem.customValInt + " - {0}";
                    }
                    else
                    {
                        skuItem = IAPSku.FindItem(IAPSku.sku_warplanes_fighters_12);
                        purchase.otherMultiPurchase[0].SetSku(skuItem.sku);
                        purchase.otherMultiPurchase[0].priceTextFormat = "x" + skuItem.customValInt + " - {0}";

                        skuItem = IAPSku.FindItem(IAPSku.sku_warplanes_fighters_20);
                        purchase.otherMultiPurchase[1].SetSku(skuItem.sku);
                        purchase.otherMultiPurchase[1].priceTextFormat = "x" + skuItem.customValInt + " - {0}";
                    }
                }
            }
        }
        // The clone takes the template's parent and scale, so it sits in the same scroll content
        // as the template.
        newItem.transform.parent = itemTemplate.transform.parent;
        newItem.name = purchase.sku;
        newItem.SetActive(true);
        newItem.transform.localScale = itemTemplate.transform.localScale;
        return (newItem);
    }

    /// <summary>
    /// Builds a display-only row from the booster/token template; the row has no purchase
    /// component.
    /// </summary>
    GameObject CreateBoosterTokenItem(string name, string description, Material iconMat, Vector3 itemPos)
    {
        GameObject newItem = (GameObject)Object.Instantiate(boosterTokenTemplate, itemPos, boosterTokenTemplate.transform.rotation);
        IAPBoosterTokenItem itemPreview = newItem.GetComponent<IAPBoosterTokenItem>();
        itemPreview.textName.text = name;
        itemPreview.textDescription.text = description;
        itemPreview.icon.material = iconMat;
        newItem.transform.parent = boosterTokenTemplate.transform.parent;
        newItem.name = name;
        newItem.SetActive(true);
        newItem.transform.localScale = boosterTokenTemplate.transform.localScale;
        return (newItem);
    }

    /// <summary>
    /// Opens the pack preview for the SKU on the clicked row's purchase component, found on the
    /// object itself or one of its children.
    /// </summary>
    void OnClickInfo(GameObject obj)
    {
        IAP_click_Purchase purchase = obj.GetComponent<IAP_click_Purchase>();
        if (purchase == null)
        {
            purchase = obj.GetComponentInChildren<IAP_click_Purchase>();
        }
        if (purchase != null)
        {
            OnViewBoosterTokenPackPreview(purchase.sku);
        }
    }

    /// <summary>
    /// In a preview this returns to the category; otherwise it hides the window, and the next show
    /// runs OnEnable and rebuilds the list.
    /// </summary>
    void OnClickClose()
    {
        if (currentBoosterTokenPackPreviewSku != string.Empty)
        {
            OnSelectCategory((int)currentCategory);
        }
        else
        {
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Once a premium-mode SKU is bought and premium mode is on, every premium-mode row on screen
    /// is disabled and refreshed. The parameter is reused as the loop variable, and only components
    /// on the row object itself are checked.
    /// </summary>
    void OnPurchasedItem(IAP_click_Purchase purchase)
    {
        if (IAPSku.IsPremiumModeSku(purchase.sku) && Premium.IsPremiumMode())
        {
            for (int i = 0; i < currentItems.Count; i++)
            {
                purchase = currentItems[i].GetComponent<IAP_click_Purchase>();
                if (purchase != null && IAPSku.IsPremiumModeSku(purchase.sku))
                {
                    purchase.setPurchasedTextOnPrice = true;
                    purchase.disablePurchaseConsumable = true;
                    purchase.disableConsumablePriceText = Trl.Get("tIAPPremiumModeActiveLabel");
                    purchase.UpdatePurchasedNonConsumable();
                }
            }
        }
    }
}
