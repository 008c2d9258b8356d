/*
 * Fills a store item's status labels from a StoreDataItem: price discount, quantity bonus,
 * visibility, purchasability and the supplied time text. Init is the only working entry. It picks
 * one of three cases from the visibility and purchase flags, and in the first two cases writes the
 * time into the label that matches m_eItemTimerType.
 */
using UnityEngine;
using BriviTec;
using I2.Loc;

public class ItemStore : MonoBehaviour {


    /// <summary>
    /// Shows k_LIVE when the item is visible and purchasable, and the time text when it is visible
    /// but not purchasable. Otherwise it is left unchanged.
    /// </summary>
    public UILabel ReleaseTime;

    public UILabel PriceDiscountTime;
    public UILabel PriceDicountStatus;
    public UILabel BonusTime;
    public UILabel BonusStatus;
    public UILabel VisbilityTime;
    public UILabel VisbilityStatus;

    // Use this for initialization
    void Start()
    {
      
    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// time is a preformatted string shown as is. Labels that a case does not write keep their
    /// previous text.
    /// </summary>
    public void Init(string time, StoreDataItem storeItem)
    {
        // Default discount and bonus texts are set first and may be replaced below. The flags come
        // from bool.ToString, so they read True or False.
        PriceDicountStatus.text = ScriptLocalization.Get("k_DISCOUNT_PRICE") + " " + storeItem.m_bPriceDiscountActive.ToString();


        BonusStatus.text =  ScriptLocalization.Get("k_BONUS") + " " + storeItem.m_bQtyBonusActive.ToString();

        // Visible and purchasable: the release label reads k_LIVE and the time goes only to the
        // label of the active timer type.
        if (storeItem.m_bIsProductVisble && storeItem.m_bIsPurschaseEnabled)
        {
            VisbilityStatus.text = ScriptLocalization.Get("k_VISIBILITY") + " " + storeItem.m_bIsProductVisble.ToString() + " / "+ ScriptLocalization.Get("k_PURCHASABLE") + storeItem.m_bIsPurschaseEnabled.ToString();
            ReleaseTime.text =  ScriptLocalization.Get("k_LIVE");
            if (storeItem.m_eItemTimerType == eItemTimerType.VISIBILITY)
            {               
                VisbilityTime.text = time;                                        
            }
            else if (storeItem.m_eItemTimerType == eItemTimerType.PRICE_DISCOUNT)
            {
                // The time is shown only while the discount is active. Both branches write the
                // same status text.
                if (storeItem.m_bPriceDiscountActive)
                {
                    PriceDiscountTime.text = time;
                    PriceDicountStatus.text =" "+ ScriptLocalization.Get("k_DISCOUNT_ON_PRICE") + " " + storeItem.m_bPriceDiscountActive.ToString();
                }                
                else
                {
                    PriceDicountStatus.text = " " +ScriptLocalization.Get("k_DISCOUNT_ON_PRICE") + " " + storeItem.m_bPriceDiscountActive.ToString();
                }
                
            }
            else if (storeItem.m_eItemTimerType == eItemTimerType.QUANTITY_BONUS)
            {
                if (storeItem.m_bQtyBonusActive)
                {
                    BonusTime.text = time;
                    BonusStatus.text = ScriptLocalization.Get("k_BONUS_STATUS") + " " + storeItem.m_bQtyBonusActive.ToString();
                }                
                else
                {
                    BonusStatus.text = ScriptLocalization.Get("k_BONUS_STATUS") + " " + storeItem.m_bQtyBonusActive.ToString();
                }
            }
        }
        else if (storeItem.m_bIsProductVisble && !storeItem.m_bIsPurschaseEnabled)
        {
            VisbilityStatus.text =  ScriptLocalization.Get("k_VISIBILITY") + " " + storeItem.m_bIsProductVisble.ToString() + " / " + ScriptLocalization.Get("k_PURCHASABLE") + storeItem.m_bIsPurschaseEnabled.ToString();
            ReleaseTime.text = time;
            if (storeItem.m_eItemTimerType == eItemTimerType.VISIBILITY)
            {                
                VisbilityTime.text = time;                                        
            }
            else if (storeItem.m_eItemTimerType == eItemTimerType.PRICE_DISCOUNT)
            {
                if (storeItem.m_bPriceDiscountActive)
                {
                    PriceDicountStatus.text = " " + ScriptLocalization.Get("k_DISCOUNT_ON_PRICE") + " " + storeItem.m_bPriceDiscountActive.ToString();
                    PriceDiscountTime.text = time;
                }                
                else
                {
                    PriceDicountStatus.text = " " + ScriptLocalization.Get("k_DISCOUNT_ON_PRICE") + " " + storeItem.m_bPriceDiscountActive.ToString();
                }
            }
            else if (storeItem.m_eItemTimerType == eItemTimerType.QUANTITY_BONUS)
            {
                if (storeItem.m_bQtyBonusActive)
                {
                    BonusTime.text = time;
                    BonusStatus.text = ScriptLocalization.Get("k_BONUS_STATUS") + " " + storeItem.m_bQtyBonusActive.ToString();
                }                
                else
                {
                    BonusStatus.text = ScriptLocalization.Get("k_BONUS_STATUS") + " " + storeItem.m_bQtyBonusActive.ToString();
                }
            }
        }
        else
        {
            // Hidden items get only the visibility line, and every other label keeps its default
            // or earlier text.
            VisbilityStatus.text = ScriptLocalization.Get("k_VISIBILITY") + " " + storeItem.m_bIsProductVisble.ToString() + " / " +ScriptLocalization.Get("k_PURCHASABLE") + storeItem.m_bIsPurschaseEnabled.ToString();
        }
    }
}
