/*
 * Renders one bundle inside the choice popup. EnableBundle sets the title and picture, moves the
 * purchase button under a shared parent, fills cost, discount and contents, and stores the
 * callback that OnButton_Purchase runs. LoadCost picks between an in-app price button, a currency
 * cost button or neither. LoadDiscount shows the slashed price and a discount or custom tag.
 * LoadContents builds one row per bundle item and grows the background to fit, and the cost row is
 * placed last because its position depends on whether LoadDiscount showed the discount row.
 */
using System;

using ZalreLia.Utilities;

using UnityEngine;


public class PanelPopupStoreBundleChoiceObject : MonoBehaviour
{
    #region Properties
    [HeaderAttribute("Base")]
    public UISprite spriteBackground;
    public UILabel labelTitle;
    public UITexture textureBundle;
    public GameObject objButton;

    [HeaderAttribute("Contents")]
    public UIGrid gridContents;

    [HeaderAttribute("Tag")]
    public GameObject objTag;
    public UISprite spriteTag;
    public UILabel labelTag;
    public UILabel labelTagAlt;

    [HeaderAttribute("Discount")]
    public GameObject objDiscount;
    public UILabel labelDiscount;

    [HeaderAttribute("Cost")]
    public GameObject objCostBase;
    public UILabel labelCost;
    public UISprite spriteCost;
    public UISprite spriteCostBkg;
    public GameObject buttonCost;

    public GameObject buttonIAP;
    public UISprite spriteButtonIAP;
    public UILabel labelIAP;
    public UILabel labelIAPPrice;
    #endregion Properties
    private Action _callback;

    public void EnableBundle(StoreDataItem item, Transform buttonBase, Action callback)
    {
        labelTitle.text = PanelMenuStoreItem.GetTitle(item);

        // Picture fallback order: a server-hosted icon, then a local Store texture named by
        // m_Icon, then the texture for the bundle's collection type.
        Texture texture = null;
        //check if image is uploaded on server and read it from there 
        if (item.isImageUploadedOnServer())
        {
            texture = RGImageUtil.GetImageFromUrl(item.m_Icon);
        }

        //otherwise read it from local assets
        if (texture == null && !string.IsNullOrEmpty(item.m_Icon))
        {
            texture = UnityEngine.Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Store/{0}", item.m_Icon));
        }

        //otherwise show the sprite
        if (texture == null)
        {
            texture = UnityEngine.Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Store/{0}", BundlePack.GetSprite((eBundleCollectionType)item.SubType1)));
        }

        textureBundle.mainTexture = null;

        textureBundle.mainTexture = texture;
        texture = null;

        
        // The button is reparented to the popup's container with y reset to 0; MarkParentAsChanged
        // makes NGUI re-find the panel that draws it after the move.
        objButton.transform.parent = buttonBase;
        var pos = objButton.transform.localPosition;
        pos.y = 0;
        objButton.transform.localPosition = pos;
        NGUITools.MarkParentAsChanged(objButton);

        // This cost feeds both LoadCost and LoadDiscount; LoadDiscount fetches the other cost
        // variant itself.
        var cost = item.GetItemCost(true);
        LoadCost(item, cost);
        LoadDiscount(item, cost);

        LoadContents(GameManager.Instance.MyWareHouse.BundleCollection.GetBundlePack((eBundleCollectionType)item.SubType1));

        // Drops the cost row 16 units when the discount row is visible, so it relies on
        // LoadDiscount having already set objDiscount.
        objCostBase.transform.localPosition = new Vector3(0f, (objDiscount.activeSelf ? -16f : 0f));
        _callback = callback;
    }

    /// <summary>
    /// For InApp it shows the IAP button with the store's localized price, or the k_GET_TEXT string
    /// when that is empty. None hides both buttons. The four listed currencies show the cost button
    /// with that currency's icon. Any other currency only clears the cost text and leaves both
    /// buttons as they were.
    /// </summary>
    private void LoadCost(StoreDataItem item, NorneRex.dm c)
    {
        switch (c.ayo)
        {
            case NorneRex.eCurrency.InApp:
                if (buttonCost.activeSelf)
                {
                    buttonCost.SetActive(false);
                }

                if (!buttonIAP.activeSelf)
                {
                    buttonIAP.SetActive(true);
                }
                string iapCost = IAPManager.Instance.GetIAPPriceWithLocalCurrency(item.m_ItemID);
                if (string.IsNullOrEmpty(iapCost))
                {
                    iapCost = I2.Loc.ScriptLocalization.Get("k_GET_TEXT");
                }

                labelIAPPrice.text = c.ayo == NorneRex.eCurrency.InApp ? iapCost : string.Empty;

                spriteButtonIAP.color = Color.white;
                labelIAPPrice.color = Color.white;
                labelIAP.color = Color.white;
                labelIAP.text = I2.Loc.ScriptLocalization.Get("k_get_now");

                break;
            case NorneRex.eCurrency.None:

                if (buttonCost.activeSelf)
                {
                    buttonCost.SetActive(false);
                }
                if (buttonIAP.activeSelf)
                {
                    buttonIAP.SetActive(false);
                }
                break;
            case NorneRex.eCurrency.Gold:
            case NorneRex.eCurrency.Cash:
            case NorneRex.eCurrency.Hustle:
            case NorneRex.eCurrency.Stable:
                spriteCost.spriteName = PanelMenuItemObject.GetCurrencyIcon(c.ayo, true);
                spriteCost.MakePixelPerfect();
                spriteCost.enabled = true;

                if (!buttonCost.activeSelf)
                {
                    buttonCost.SetActive(true);
                }
                if (buttonIAP.activeSelf)
                {
                    buttonIAP.SetActive(false);
                }

                // The integer cast truncates, so 149.9 shows as 149.
                labelCost.text = string.Format("{0}", (int)c.ayp);

                // Centres label and icon. A printed width of 100 gives cw 192, placing the label
                // at x -96 and the icon at 96. The background takes cw + 64 but never less than
                // 312, so 256 becomes 312, while a width of 200 gives 292 + 64 = 356.
                float cw = labelCost.printedSize.x + 92f;

                labelCost.cachedTransform.localPosition = new Vector3(-cw / 2f, 0);
                spriteCost.cachedTransform.localPosition = new Vector3(cw / 2f, 0);

                spriteCostBkg.width = cw + 64 > 312 ? (int)cw + 64 : 312;
                break;
            default:
                labelCost.text = string.Empty;
                break;
        }
    }

    /// <summary>
    /// For in-app items with an active discount, the slashed price is rebuilt from the store price:
    /// 4.99 at a 20 percent discount gives 5.988, shown as the currency code then 5.99. Currency
    /// items show their floored GetItemCost(false) instead. Without a discount only a custom tag
    /// can appear, and the discount row is hidden.
    /// </summary>
    private void LoadDiscount(StoreDataItem item, NorneRex.dm cost)
    {
        if (item.m_bPriceDiscountActive)
        {
            string rawPriceCost = string.Empty;
            float rawPrice = 0f;
            if (cost.ayo == NorneRex.eCurrency.InApp)
            {
                rawPriceCost = IAPManager.Instance.GetIAPPrice(item.m_ItemID);
                if (!string.IsNullOrEmpty(rawPriceCost))
                {
                    // Convert.ToSingle parses the store price string using the current culture.
                    rawPrice = Convert.ToSingle(rawPriceCost);
                }
            }

            string formattedPriceString = string.Empty;
            string currencyCode = IAPManager.Instance.GetIAPCurrency(item.m_ItemID);
            var originalCost = item.GetItemCost(false);
            float discount = item.GetItemDiscount();
            
            // Only format if currency code is valid
            if (!string.IsNullOrEmpty(currencyCode))
            {
                // An empty currency code leaves the slashed in-app price blank.
                formattedPriceString = string.Format("{0} {1:0.00}", currencyCode, rawPrice * (1f + discount / 100f));
            }

            labelDiscount.text = cost.ayo != NorneRex.eCurrency.InApp ? string.Format("{0}", Mathf.FloorToInt(originalCost.ayp)) : formattedPriceString;
            // The slashed price shows only for purchasable items, and for in-app items only when
            // slashed pricing is not disabled in the store data.
            objDiscount.SetActive(item.m_bIsPurschaseEnabled && (cost.ayo != NorneRex.eCurrency.InApp || !GameManager.Instance.MyStoreDataManager.m_DisableSlashedPricing));

            // A custom tag gets the 92-high tag, with the custom text raised 18 and the floored
            // discount below it. Without one, the 52-high tag shows only the percentage, so 20.7
            // shows as 20.
            if (!string.IsNullOrEmpty(item.m_CustomTag))
            {
                spriteTag.height = 92;
                labelTag.text = item.m_CustomTag;
                labelTag.cachedTransform.localPosition = new Vector3(0f, 18);
                labelTagAlt.text = string.Format(I2.Loc.ScriptLocalization.Get("k_STORE_DISCOUNT"), Mathf.FloorToInt(discount));
            }
            else
            {
                spriteTag.height = 52;
                labelTag.text = string.Format(I2.Loc.ScriptLocalization.Get("k_STORE_DISCOUNT"), Mathf.FloorToInt(discount));
                labelTag.cachedTransform.localPosition = Vector3.zero;
                labelTagAlt.text = string.Empty;
            }
            objTag.SetActive(true);
        }
        else
        {
            if (!string.IsNullOrEmpty(item.m_CustomTag))
            {
                spriteTag.height = 52;
                labelTag.text = item.m_CustomTag;
                labelTag.cachedTransform.localPosition = Vector3.zero;
                labelTagAlt.text = string.Empty;
                objTag.SetActive(true);
            }
            else
            {
                objTag.SetActive(false);
            }
            objDiscount.SetActive(false);
        }
    }

    private void LoadContents(BundlePack bundle)
    {
        // Null or empty bundles leave the grid and background as they were.
        if (bundle == null)
        {
            return;
        }

        if (bundle.m_BundleItems == null || bundle.m_BundleItems.Count <= 0)
        {
            return;
        }

        int i;
        int count = bundle.m_BundleItems.Count;

        GameObject prefabItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        GameObject prefabBundle = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupStoreBundleChoiceItemObject");

        PanelPopupStoreBundleChoiceItemObject popItem = null;
        PanelMenuItemObject pmItem = null;
        for (i = 0; i < count; i++)
        {
            if (bundle.m_BundleItems[i] == null)
            {
                continue;
            }

            popItem = NGUITools.AddChild(gridContents.gameObject, prefabBundle).GetComponent<PanelPopupStoreBundleChoiceItemObject>();
            pmItem = NGUITools.AddChild(popItem.objItem, prefabItem).GetComponent<PanelMenuItemObject>();
            pmItem.InitItem(false);
            pmItem.EnableItem(new ItemInfo(bundle.m_BundleItems[i]));
            // The inner item's collider is switched off so taps reach the row, which forwards
            // OnButton_Select to the item.
            pmItem.GetComponent<Collider>().enabled = false;

            popItem.EnableItem(pmItem);
        }

        gridContents.enabled = true;
        gridContents.Reposition();

        // Grows the background by one grid cell per entry: 3 entries, y scale 1 and cellHeight 80
        // give 444 + 240 = 684.
        spriteBackground.height = 444 + Mathf.CeilToInt(count * gridContents.transform.localScale.y * gridContents.cellHeight);
    }

    /// <summary>
    /// Runs the handler given to EnableBundle; with none set the tap does nothing.
    /// </summary>
    private void OnButton_Purchase()
    {
        if (_callback != null)
        {
            _callback();
        }
    }
}
