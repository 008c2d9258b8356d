/*
 * Drives one selectable row in the items menu for a boost, a heal or revive kit, or an alliance
 * kit. InitItem binds the row to its item view and places it. A public EnableItem overload then
 * fills _info and addMax and hands off to the protected EnableItem. That method sets the cost, the
 * limit and the starting amount, and shows either a Free ad button or the owned, buy and use
 * controls. The add and subtract buttons keep amount between 0 and addMax and report each change
 * through PanelMenuItems static events, which also receive use and buy attempts. InitItem must run
 * before EnableItem because _item is used there.
 */
using ZalreLia.AdMediation;
using ZalreLia.PricingTool;
using I2.Loc;
using UnityEngine;

public class PanelMenuItemSelectObject : MonoBehaviour
{
    public UISprite spriteSelected;
    public GameObject objItem;

    //Boost
    public GameObject objTimer;
    public UILabel labelTimer;

    //Amount
    public UILabel labelOwned;
    public UILabel labelMax;
    public GameObject objOwned;
    public GameObject objAmount;
    public PanelInputButtonScale btnAdd;
    public UIWidget widgetAmountSubtract;
    public UIWidget widgetAmountAdd;
    public UILabel labelAmount;
    public GameObject buttonUse;

    //Buy
    public GameObject buttonBuy;
    public UILabel labelBuy;
    public UISprite spriteBuy;

    //Free
    public GameObject buttonFree;

    protected int owned;
    protected int addMax, amount, amountMax;
    protected int _index;
    protected PanelMenuItemObject _item;
    protected ItemInfo _info;
    protected NorneRex.dm _cost;
    
    private string _adPlacement;
    private StoreDataItem _storeItem;

    public int Index { get { return _index; } }
    public int Amount { get { return amount; } }
    public PanelMenuItemObject Item { get { return _item; } }
    public ItemInfo Info { get { return _info; } }
    public NorneRex.dm Cost { get { return _cost; } }

    public void InitItem(int i, PanelMenuItemObject item, bool boost = false)
    {
        _index = i;
        _item = item;
        _item.InitItem(true);
        // Boost rows draw the item a little smaller and higher (scale 0.9 at y 162) than other
        // rows (scale 1 at y 136).
        objItem.transform.localScale = Vector3.one * (boost ? 0.9f : 1f);
        objItem.transform.localPosition = new Vector3(0f, boost ? 162f : 136f);

        objTimer.SetActive(boost);
    }

    public void EnableItem(BoostBase boost, int newOwned)
    {
        // An existing ItemInfo is reused and only its fields are reset.
        if (_info != null)
            _info.SetItem(eItemCategory.BOOSTS, (int)boost.m_eBoostID, (int)boost.m_eBoostType);
        else
            _info = new ItemInfo(eItemCategory.BOOSTS, (int)boost.m_eBoostID, (int)boost.m_eBoostType);

        // If any of this boost is owned, at most one can be selected; if none is owned, up to the
        // inventory limit can be picked for buying. For example, owning 3 gives addMax 1, and
        // owning 0 with a limit of 5 gives 5.
        addMax = newOwned > 0 ? 1 : boost.m_InventoryMaxCount;
        EnableItem(boost.m_StoreItemRef, newOwned, boost.m_InventoryMaxCount);

        // The timer label shows the boost's full active duration, not the time left.
        labelTimer.text = PanelMenuItemObject.GetTimer((long)(float)boost.m_ActiveDuration);
    }

    public void EnableItem(HealReviveKit healKit, int newOwned, bool singleOwnedItemHandling = false)
    {
        if (_info != null)
            _info.SetItem(eItemCategory.HEAL_REVIVE_KIT, (int)healKit.m_eHealReviveKitType, (int)healKit.m_HealReviveKitValueType, (int)healKit.m_HealValue);
        else
            _info = new ItemInfo(eItemCategory.HEAL_REVIVE_KIT, (int)healKit.m_eHealReviveKitType, (int)healKit.m_HealReviveKitValueType, (int)healKit.m_HealValue);

        // When kits are owned, a revive kit (GetHealKitRevive is true) caps the selection at 1 and
        // a heal kit caps it at the owned count, so 4 heal kits allow up to 4. When none are
        // owned, the cap is the kit's max limit.
        addMax = newOwned > 0 ? (HealthReviveKitCollection.GetHealKitRevive(healKit.m_eHealReviveKitType) ? 1 : newOwned) : healKit.m_HealReviveKitMaxLimit;
        EnableItem(healKit.m_StoreItemRef, newOwned, healKit.m_HealReviveKitMaxLimit, singleOwnedItemHandling);
    }

    public void EnableItem(AllianceHealReviveKit healKit, int newOwned, bool singleOwnedItemHandling = false)
    {
        if (_info != null)
            _info.SetItem(eItemCategory.ALLIANCE_HEAL_REVIVE_KIT, (int)healKit.m_eAllianceHealReviveKitType, (int)healKit.m_AllianceHealReviveKitValueType, (int)healKit.m_HealValue);
        else
            _info = new ItemInfo(eItemCategory.ALLIANCE_HEAL_REVIVE_KIT, (int)healKit.m_eAllianceHealReviveKitType, (int)healKit.m_AllianceHealReviveKitValueType, (int)healKit.m_HealValue);

        // Same capping rule as the heal kit overload, using the alliance kit collection and its
        // limit.
        addMax = newOwned > 0 ? (AllianceHealthReviveKitCollection.GetAllianceHealKitRevive(healKit.m_eAllianceHealReviveKitType) ? 1 : newOwned) : healKit.m_AllianceHealReviveKitMaxLimit;
        EnableItem(healKit.m_StoreItemRef, newOwned, healKit.m_AllianceHealReviveKitMaxLimit, singleOwnedItemHandling);
    }
 
    protected void EnableItem(ZalreLia.PricingTool.Item item, int newOwned, int max, bool singleOwnedItemHandling = false)
    {
        _item.EnableItem(_info);
        // Without a store reference the price falls back to 5 gold.
        NorneRex.dm cost = item != null ? GetItemCost(item) : new NorneRex.dm(NorneRex.eCurrency.Gold, 5f);
        
        SetCost(cost);
        amountMax = max;
        // With singleOwnedItemHandling and exactly one owned, that one starts selected; otherwise
        // the row starts at zero.
        if (singleOwnedItemHandling && newOwned == 1)
            SetAmount(1);
        else
            SetAmount(0);

        if (item != null)
        {
            // The Free path is taken only when the store item is found by name, has an ad
            // available and none is owned.
            _storeItem = GameManager.Instance.MyStoreDataManager.SearchStoreDataItem(item.Name);

            if (_storeItem != null && _storeItem.GetItemAdAvailable() && newOwned <= 0)
            {
                _adPlacement = _storeItem.GetItemAdPlacement();

                // The ad button becomes the only action, so the amount, buy and use controls are
                // hidden.
                objOwned.SetActive(false);
                objAmount.SetActive(false);
                buttonBuy.SetActive(false);
                buttonUse.SetActive(false);

                buttonFree.SetActive(true);
            }
            else
            {
                _adPlacement = string.Empty;
                // With _storeItem cleared, a later ad callback from OnButton_Free returns before
                // it grants anything or refreshes the list.
                _storeItem = null;

                if(buttonFree != null)
                    buttonFree.SetActive(false);

                objOwned.SetActive(true);
                SetOwned(newOwned);
            }
        }
        else
        {
            _adPlacement = string.Empty;
            _storeItem = null;

            if(buttonFree != null)
                buttonFree.SetActive(false);
            objOwned.SetActive(true);
            SetOwned(newOwned);
        }

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    private void SetCost(NorneRex.dm c)
    {
        _cost = c;
        spriteBuy.spriteName = PanelMenuItemObject.GetCurrencyIcon(c.ayo);
        spriteBuy.MakePixelPerfect();
    }

    private void SetOwned(int newOwned)
    {
        owned = newOwned;
        labelOwned.text = owned.ToString();
        // The max label reads like "/ 10".
        labelMax.text = string.Format("/ {0}", amountMax);
        // With items owned, the count turns green and larger and Use replaces Buy. With none
        // owned, the count copies the max label's color and size and Buy shows. The amount
        // controls show in both cases.
        if (owned > 0)
        {
            labelOwned.color = Color.green;
            labelOwned.fontSize = 42;
            objAmount.SetActive(true);
            buttonBuy.SetActive(false);
            buttonUse.SetActive(true);
        }
        else
        {
            labelOwned.color = labelMax.color;
            labelOwned.fontSize = labelMax.fontSize;
            objAmount.SetActive(true);
            buttonBuy.SetActive(true);
            buttonUse.SetActive(false);
        }
    }

    public void SetAmount(int amt)
    {
        amount = amt;
        labelAmount.text = amount.ToString();
        // The subtract button dims at 0 and the add button dims at addMax to mark the limits.
        widgetAmountSubtract.alpha = amount <= 0 ? 0.25f : 1f;
        widgetAmountAdd.alpha = amount >= addMax ? 0.25f : 1f;
        // With nothing selected this shows the unit price (the cost's ayp); otherwise it shows ayp
        // times amount, so 3 at 50 shows 150.
        labelBuy.text = amount > 0 ? (_cost.ayp * amount).ToString() : _cost.ayp.ToString();

        // The selection highlight fades in over 0.125 s while anything is selected and fades out
        // at zero.
        TweenAlpha.Begin(spriteSelected.gameObject, 0.125f, amt > 0 ? 1f : 0f, 0f);

        buttonBuy.GetComponent<UIWidget>().alpha = amt > 0 ? 1f : 0.25f;
        buttonUse.GetComponent<UIWidget>().alpha = amt > 0 ? 1f : 0.25f;
    }

    public NorneRex.dm GetItemCost(ZalreLia.PricingTool.Item itemRef)
    {
        // The first positive price among Price1 to Price4 decides the cost: Cash, Gold or InApp at
        // that price, or None at 0 for Price4. A null item, or no positive price, gives 999 Cash.
        if (itemRef == null)
            return new NorneRex.dm(NorneRex.eCurrency.Cash, 999f);
        else if (itemRef.Price1 > 0)
            return new NorneRex.dm(NorneRex.eCurrency.Cash, (float)itemRef.Price1);
        else if (itemRef.Price2 > 0)
            return new NorneRex.dm(NorneRex.eCurrency.Gold, (float)itemRef.Price2);
        else if (itemRef.Price3 > 0)
            return new NorneRex.dm(NorneRex.eCurrency.InApp, (float)itemRef.Price3);
        else if (itemRef.Price4 > 0)
            return new NorneRex.dm(NorneRex.eCurrency.None, 0f);
        else
            return new NorneRex.dm(NorneRex.eCurrency.Cash, 999f);
    }

    public void DisableItem()
    {
        _item.DisableItem();
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    protected virtual void OnButton_Subtract()
    {
        if (amount > 0)
        {
            SetAmount(amount - 1);
            PanelMenuItems.OnItemsAmountChangeEvent(this, amount, true);
        }
    }

    protected virtual void OnButton_Add()
    {
        if (amount < addMax)
        {
            SetAmount(amount + 1);
            PanelMenuItems.OnItemsAmountChangeEvent(this, amount, true);
        }
    }

    protected virtual void OnButton_Use()
    {
        if (amount == 0)
        {
            // With nothing selected no use event fires; the add button plays its scale prompt
            // instead.
            btnAdd.StartCoroutine(btnAdd.ShowScaleCTA());
        }
        else
        {
            PanelMenuItems.OnAttemptItemUseEvent(this, amount);
        }
    }

    protected virtual void OnButton_Buy()
    {
        // The amount can be zero here, and the event gets the unit cost in _cost, not a total.
        PanelMenuItems.OnAttemptItemBuyEvent(this, amount, _cost);
    }

    private void OnButton_Free()
    {
        RGAdSupportManager.ShowVideoRewardAd(_adPlacement,
            (AdRequestInfo callBackObj) =>
            {
                // Audio resumes on every callback, before any early return and whether or not the
                // ad succeeded.
                RGAdSupportManager.ResumeAudio();
                if (_storeItem == null)
                    return;
                if (callBackObj.IsRequestSuccessfull && callBackObj.ShouldReleaseReward)
                {
                    MONETIZATION_DATA adRef = AdMonetizationVariables.Instance.GetAdMonetizationItem(_adPlacement);
                    // The granted quantity comes from the placement's param_1. It is written onto
                    // the store item's Quantity before the item is processed and the save data
                    // written.
                    _storeItem.m_StoreItemRef.Quantity = (int)adRef.param_1;
                    RewardAnalyser.ProcessStoreItem(_storeItem, new ItemInfo(_storeItem, false), 1, string.Empty,
                        string.Empty, false, "REWARD_AD");
                    GameManager.Instance.MySaveData.Save();

                    PanelPopupItemReward panelPopupItemReward = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemReward>("PanelPopupItemReward", string.Empty, null);
                    panelPopupItemReward.ShowPopup(ScriptLocalization.Get("k_AdReward"), _storeItem, 1);

                    RGA.On_Ad_Clicked(_storeItem.ItemCat.ToString(), new RewardItem(_storeItem.ItemCat, _storeItem.SubType1,
                        _storeItem.SubType2, (int)adRef.param_1));
                }

                // This refresh runs after any callback that still has a store item, even when no
                // reward was released. The two kit placements refresh the heal and revive list and
                // "FreeBoost" refreshes the boost list.
                if (_adPlacement == "FreeReviveKit" || _adPlacement == "FreeHealthKit")
                {
                    PanelMenuItems.OnItemsRefreshEvent(eItemsState.HEAL_REVIVE, true);
                }
                if (_adPlacement == "FreeBoost")
                {
                    PanelMenuItems.OnItemsRefreshEvent(eItemsState.BOOST, false);
                }
            });
    }
}
