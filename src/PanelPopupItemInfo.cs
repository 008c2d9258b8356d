/*
 * Shows details for one item, laid out by its category: a character card, a gacha with its
 * possible contents, a bundle with its items, or a title, description and source. Non-character
 * items also get an icon under objItem. Contents show six at a time; with more than one page, a
 * coroutine moves to the next page every 3 seconds and marker sprites show the current page. The
 * arrow buttons change page by editing that coroutine's timer and page index, and the info button
 * opens PanelPopupItemGachaInfo for the shown gacha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class PanelPopupItemInfo : PopUpBase
{
    private void OnEnable()
    {
        this.RefreshPopup();
    }

    /// <summary>
    /// _contentPageMax is above zero only after a multi-page LoadContents, so re-enabling restarts
    /// rotation only in that case. Unity stops an object's coroutines when it is deactivated.
    /// </summary>
    protected virtual void RefreshPopup()
    {
        if (this._contentPageMax > 0)
        {
            base.StopCoroutine("DelayedUpdateContents");
            base.StartCoroutine("DelayedUpdateContents");
        }
    }

    public void ShowPopup(ItemInfo info)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
        // Subtype1 and Subtype2 are read per category: character name and rarity, gacha type, or
        // bundle type.
        switch (info.Item)
        {
            case eItemCategory.CHARACTERS:
                this.LoadCharacter(GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)info.Subtype1, (eRarity)info.Subtype2, false));
                break;
            case eItemCategory.GACHA:
                this.LoadGacha(GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)info.Subtype1));
                break;
            case eItemCategory.ITEM_BUNDLE:
                this.LoadBundle(GameManager.Instance.MyWareHouse.BundleCollection.GetBundlePack((eBundleCollectionType)info.Subtype1), info);
                break;
            default:
                this.LoadDefault(info);
                break;
        }
        // Characters show their own portrait. Every other category gets a fresh item icon with its
        // collider off, kept in _item for OnButton_Info.
        if (info.Item != eItemCategory.CHARACTERS)
        {
            GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
            this._item = NGUITools.AddChild(this.objItem, original).GetComponent<PanelMenuItemObject>();
            this._item.InitItem(false);
            this._item.EnableItem(info);
            this._item.transform.localPosition = this.GetItemOffset(info);
            this._item.GetComponent<Collider>().enabled = false;
        }
    }

    private void LoadDefault(ItemInfo info)
    {
        this.labelTitle.text = PanelMenuItemObject.GetTitle(info);
        string desc = PanelMenuItemObject.GetDesc(info, false);
        // Right-to-left languages get the description run through FixRTL before display.
        if (LocalizationManager.IsRight2Left)
        {
            desc = LocalizationManager.FixRTL(desc, 30, true);
        }
        this.labelInfo.text = desc;
        // labelSource is optional, and it is blanked while the store menu is open.
        if (this.labelSource != null)
        {
            UILabel uILabel = this.labelSource;
            string text;
            if (UIManager.StateMenu == UIManager.MenuState.STORE)
            {
                text = string.Empty;
            }
            else
            {
                text = PanelMenuItemObject.GetSource(info);
            }
            uILabel.text = text;
        }
        this.objInfo.SetActive(true);
    }

    private void LoadCharacter(CharacterDetails details)
    {
        this.labelTitle.text = details.NameDisplay.ToUpper();
        this.spriteFrame.spriteName = PanelMenuSquadObject.GetCharacterFrame(details.CharacterRarity, true);
        this.spriteFrame.MakePixelPerfect();
        this.textureCharacter.mainTexture = details.GetCharacterTexture();
        int stars = details.GetCharacterStars();
        // A star count of zero or more shows that many stars, using the overdrive sprite when
        // OverDriveLevel is above zero. For example, 3 stars enable sprites 0 to 2 and hide the
        // rest. A negative count hides the stars and shows the hero badge instead.
        if (stars >= 0)
        {
            for (int i = 0; i < this.spriteStars.Length; i++)
            {
                this.spriteStars[i].cachedGameObject.SetActive(i < stars);
                this.spriteStars[i].spriteName = (((int)details.OverDriveLevel <= 0) ? "SquadStar" : "SquadStarOverdrive");
            }
            // The hero badge is shown and hidden through its parent object.
            this.spriteHero.cachedTransform.parent.gameObject.SetActive(false);
            this.gridStars.gameObject.SetActive(true);
            this.gridStars.Reposition();
        }
        else
        {
            this.spriteHero.spriteName = (((int)details.OverDriveLevel <= 0) ? "StarHero" : "StarHeroOverdrive");
            this.spriteHero.cachedTransform.parent.gameObject.SetActive(true);
            this.gridStars.gameObject.SetActive(false);
        }
        this.spriteClass.spriteName = PanelMenuSquadObject.GetTypeSprite(details.CharacterColor);
        this.spriteClass.MakePixelPerfect();
        this.labelClass.text = details.CharacterColor.ToString().ToUpper();
        this.labelHealth.text = details.m_MinHealth.ToString();
        this.labelPower.text = details.m_DamageClassBonus.ToString();
        this.labelAbility.text = details.GetCharacterInfo();
        this.objCharacter.SetActive(true);
    }

    private void LoadGacha(Gacha gachaReference)
    {
        this.labelTitle.text = ScriptLocalization.Get("k_LOOT_" + gachaReference.m_eGachaCollectionType.ToString().ToUpper());
        this.objContents.SetActive(true);
        List<ItemInfo> gachaInfo = gachaReference.GetGachaInfo();
        UILabel uILabel = this.labelContentsGacha;
        string text;
        if (gachaInfo.Count > 1)
        {
            text = "k_POP_ITEM_CONTENTS_ONE";
        }
        else
        {
            text = "k_POP_ITEM_CONTENTS_MIN";
        }
        uILabel.text = ScriptLocalization.Get(text);
        this.LoadContents(gachaInfo);
        // Rate buttons stay hidden when the gacha hides its rates or LootDropRatesEnabled is 0 or
        // less. A value of 2 shows buttonInfoAlt when it is assigned; any other positive value
        // shows buttonInfo.
        if (this.buttonInfo != null)
        {
            if (!gachaReference.HideRates)
            {
                if (GameManager.Instance.LootDropRatesEnabled > 0)
                {
                    if (this.buttonInfoAlt != null && GameManager.Instance.LootDropRatesEnabled == 2)
                    {
                        this.buttonInfoAlt.SetActive(true);
                    }
                    else
                    {
                        this.buttonInfo.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The title uses the localized pack name from store data, or the upper-case bundle type name
    /// when there is none. Each bundle entry is wrapped in a new ItemInfo for display.
    /// </summary>
    protected virtual void LoadBundle(BundlePack bundle, ItemInfo info)
    {
        StoreDataItem storeDataItem = GameManager.Instance.MyStoreDataManager.GetStoreDataItem(info);
        UILabel uILabel = this.labelTitle;
        string text;
        if (storeDataItem != null)
        {
            text = ScriptLocalization.Get(storeDataItem.PackName);
        }
        else
        {
            text = bundle.m_eBundleCollectionType.ToString().ToUpper();
        }
        uILabel.text = text;
        List<ItemInfo> list = new List<ItemInfo>();
        for (int i = 0; i < bundle.m_BundleItems.Count; i++)
        {
            list.Add(new ItemInfo(bundle.m_BundleItems[i]));
        }
        this.labelContentsGacha.enabled = false;
        Vector3 localPosition = this.objContents.transform.localPosition;
        // Raises the contents by 16 units. LoadContents lowers them by 16 again when everything
        // fits on one page, so only multi-page bundles stay raised.
        localPosition.y += 16f;
        this.objContents.transform.localPosition = localPosition;
        this.objContents.SetActive(true);
        this.objItem.transform.localScale = Vector3.one;
        this.LoadContents(list);
    }

    /// <summary>
    /// Sorts items in place, then creates at most six icons for the first page. Example: 15 items
    /// give 6 icons and ceil(15/6) = 3 pages.
    /// </summary>
    protected virtual void LoadContents(List<ItemInfo> items)
    {
        int num = Mathf.Min(items.Count, 6);
        int count = Mathf.CeilToInt((float)items.Count / 6f);
        GameObject gameObject = null;
        GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        PanelMenuItemObject panelMenuItemObject = null;
        items.Sort((ItemInfo x, ItemInfo y) => x.Compare(y));
        this._contentItems = new List<PanelMenuItemObject>();
        for (int i = 0; i < num; i++)
        {
            panelMenuItemObject = NGUITools.AddChild(this.gridContents.gameObject, original).GetComponent<PanelMenuItemObject>();
            panelMenuItemObject.InitItem(false);
            panelMenuItemObject.EnableItem(items[i]);
            this._contentItems.Add(panelMenuItemObject);
        }
        this.gridContents.enabled = true;
        this.gridContents.Reposition();
        this._contents = items;
        this._contentMarkers = new List<UISprite>();
        if (count > 1)
        {
            // The first child of the marker grid is marker 0 and the template for the others,
            // which start dimmed at 0.25 alpha.
            original = this.gridContentMarkers.transform.GetChild(0).gameObject;
            this._contentPage = 0;
            this._contentPageMax = count;
            this._contentMarkers.Add(original.GetComponent<UISprite>());
            for (int j = 1; j < count; j++)
            {
                gameObject = NGUITools.AddChild(this.gridContentMarkers.gameObject, original);
                this._contentMarkers.Add(gameObject.GetComponent<UISprite>());
                this._contentMarkers[j].alpha = 0.25f;
            }
            // At 14 pages or more, markers shrink to 0.7 scale with a 32 cell width; fewer pages
            // use full scale and 48.
            if (this._contentPageMax >= 14)
            {
                this.gridContentMarkers.transform.localScale = Vector3.one * 0.7f;
                this.gridContentMarkers.cellWidth = 32f;
            }
            else
            {
                this.gridContentMarkers.transform.localScale = Vector3.one;
                this.gridContentMarkers.cellWidth = 48f;
            }
            this.gridContentMarkers.enabled = true;
            this.gridContentMarkers.Reposition();
            // Page 0 has no previous page, so only the next arrow shows.
            this.widgetContentPrev.cachedGameObject.SetActive(false);
            this.widgetContentNext.cachedGameObject.SetActive(true);
            base.StopCoroutine("DelayedUpdateContents");
            base.StartCoroutine("DelayedUpdateContents");
        }
        else
        {
            // Single page: no markers or arrows, and a page max of 0 keeps RefreshPopup from
            // starting rotation.
            Vector3 localPosition = this.objContents.transform.localPosition;
            localPosition.y -= 16f;
            this.objContents.transform.localPosition = localPosition;
            this.widgetContentPrev.cachedGameObject.SetActive(false);
            this.widgetContentNext.cachedGameObject.SetActive(false);
            this._contentPage = (this._contentPageMax = 0);
            this.gridContentMarkers.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loop: counts _contentTimer down from 3 s, then moves to the next page with wrap-around,
    /// updates marker alpha and arrow visibility, and refills the six icons from _contents[page * 6
    /// + i], disabling icons past the end. The arrow handlers only adjust _contentTimer and
    /// _contentPage; this loop does the actual switch. It runs only with more than one page, which
    /// means at least seven items, so all six icons exist.
    /// </summary>
    private IEnumerator DelayedUpdateContents()
    {
        this._contentTimer = 3f;
        for (;;)
        {
            while (this._contentTimer > 0f)
            {
                this._contentTimer -= Time.deltaTime;
                yield return 0;
            }
            // Example with 3 pages: page 2 wraps to 0, which hides the previous arrow and shows
            // the next arrow.
            this._contentMarkers[this._contentPage].alpha = 0.25f;
            this._contentPage++;
            if (this._contentPage >= this._contentPageMax)
            {
                this._contentPage = 0;
            }
            this._contentMarkers[this._contentPage].alpha = 1f;
            this.widgetContentPrev.cachedGameObject.SetActive(this._contentPage > 0);
            this.widgetContentNext.cachedGameObject.SetActive(this._contentPage < this._contentPageMax - 1);
            int index = this._contentPage * 6;
            int i = 0;
            while (i < 6)
            {
                if (this._contents.Count > index + i)
                {
                    this._contentItems[i].EnableItem(this._contents[index + i]);
                }
                else
                {
                    this._contentItems[i].DisableItem();
                }
                i++;
            }
            this._contentTimer = 3f;
        }
    }

    protected virtual Vector3 GetItemOffset(ItemInfo info)
    {
        return this.GetItemOffset(info.Item);
    }

    /// <summary>
    /// Gacha and bundle icons sit 32 units lower; other categories stay at the origin.
    /// </summary>
    protected virtual Vector3 GetItemOffset(eItemCategory item)
    {
        if (item != eItemCategory.GACHA)
        {
            if (item != eItemCategory.ITEM_BUNDLE)
            {
                return Vector3.zero;
            }
        }
        return new Vector3(0f, -32f);
    }

    /// <summary>
    /// Reads the gacha type from the shown icon's Subtype1, so it fits only gacha items. If store
    /// data exists for the item, RGA receives a view event with true when the payload lacks
    /// "offer", together with the item ID.
    /// </summary>
    private void OnButton_Info()
    {
        PanelPopupItemGachaInfo panelPopupItemGachaInfo = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemGachaInfo>("PanelPopupItemGachaInfo", string.Empty, null);
        panelPopupItemGachaInfo.ShowPopup(GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)this._item.Info.Subtype1));
        StoreDataItem storeDataItem = GameManager.Instance.MyStoreDataManager.GetStoreDataItem(this._item.Info);
        if(storeDataItem != null)
            RGA.OnLootcase_Reward_Viewed(!Utility.Contains(storeDataItem.m_devPayload, "offer"), storeDataItem.m_ItemID);
    }

    /// <summary>
    /// Steps back two pages and zeroes the timer; the coroutine then steps forward one, a net move
    /// of one page back. Example with 3 pages: from page 0, -2 wraps to 1 and the coroutine shows
    /// page 2. From page 1, -1 wraps to 2 and the coroutine shows page 0.
    /// </summary>
    private void OnButton_Prev()
    {
        this._contentMarkers[this._contentPage].alpha = 0.25f;
        this._contentPage -= 2;
        if (this._contentPage < 0)
        {
            this._contentPage += this._contentPageMax;
        }
        this._contentTimer = 0f;
    }

    /// <summary>
    /// Zeroing the timer makes DelayedUpdateContents advance one page on its next frame.
    /// </summary>
    private void OnButton_Next()
    {
        this._contentTimer = 0f;
    }

    private const int COUNT_CONTENTS = 6;

    private const float TIME_CONTENTS = 3f;

    private const int COUNT_MARKER_SMALL = 14;

    public UILabel labelTitle;

    public GameObject objItem;

    public GameObject buttonClose;

    public GameObject buttonInfo;

    public GameObject buttonInfoAlt;

    public GameObject objInfo;

    public UILabel labelInfo;

    public UILabel labelSource;

    [Header("Character")]
    public GameObject objCharacter;

    public GameObject objCharacterBase;

    public UISprite spriteFrame;

    public UITexture textureCharacter;

    public UIGrid gridStars;

    public UISprite[] spriteStars;

    public GameObject objHero;

    public UISprite spriteHero;

    public UISprite spriteClass;

    public UILabel labelClass;

    public UILabel labelHealth;

    public UILabel labelPower;

    public UILabel labelAbility;

    [Header("Contents")]
    public GameObject objContents;

    public UILabel labelContentsGacha;

    public UIGrid gridContents;

    public UIGrid gridContentMarkers;

    public UIWidget widgetContentPrev;

    public UIWidget widgetContentNext;

    /// <summary>
    /// Current page, counted from 0; _contentPageMax holds the page count, or 0 when everything
    /// fits on one page.
    /// </summary>
    private int _contentPage;

    private int _contentPageMax;

    private float _contentTimer;

    private List<UISprite> _contentMarkers;

    private List<ItemInfo> _contents;

    private List<PanelMenuItemObject> _contentItems;

    protected PanelMenuItemObject _item;
}
