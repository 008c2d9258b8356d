/*
 * Shows a rotating home-screen offer widget. EnableOffers gathers store items only when a plugin
 * variable equals "1" and hides the widget when the list is empty. Otherwise it starts the
 * DelayedCycleOffers coroutine, which calls SetOffer every few seconds with a flatten-and-stretch
 * scale tween between items. SetOffer picks a texture, a gacha sprite stack or a category sprite
 * and records the item's ID in offerCurrent, which OnButton_Select passes to the home panel's
 * offer event. The coroutine drops offers that stop being valid, and when one or none is left it
 * raises the home widget refresh event and ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZalreLia.Utilities;

public class PanelMenuHomeOffer : MonoBehaviour
{
    #region EDITOR VARIABLES
    public UILabel labelOffer;
    public GameObject objSprite;
    public UISprite spriteOffer;
    public GameObject objGacha;
    public UISprite spriteGacha;
    public UISprite spriteGachaOverlay;
    public UISprite spriteGachaOverlay2;
    public GameObject objTexture;
    public UITexture textureOffer;
    public UILabel labelTimer;
    #endregion EDITOR VARIABLES

    #region PRIVATE VARIABLES
    /// <summary>
    /// Seconds each offer stays on screen before DelayedCycleOffers moves to the next one; the
    /// count does not run during the scale tweens.
    /// </summary>
    private const float TIME_CYCLE = 5.0F;
    private const float TIME_SCALE = 0.75F;

    //Offer refs
    private string offerCurrent = string.Empty;
    #endregion PRIVATE VARIABLES

    #region UNITY FUNCTIONS

    #endregion UNITY FUNCTIONS

    #region PUBLIC FUNCTIONS
    /// <summary>
    /// A zero-duration tween restores full scale at once, so a cycle stopped mid-transition does
    /// not leave the widget flattened. Calling this again while cycling rebuilds the list and
    /// restarts from the first offer.
    /// </summary>
    public void EnableOffers()
    {
        //Scale Up Animation
        TweenScale.Begin(this.gameObject, 0.0F, Vector3.one);

        //Cycle Through Offers
        List<StoreDataItem> offerList = new List<StoreDataItem>();
        // Any other value leaves the list empty, which hides the widget below.
        if (ZalreLia.PluginsManager.GetVariableValue("ENABLE_HOME_SCREEN_OFFER_ICON") == "1")
        {
            offerList.AddRange(GameManager.Instance.MyStoreDataManager.GetAllStoreDataItemGOW(false));
        }

        // Stopping by name works because the coroutine is started by name below; without this, a
        // second call would run two cycles side by side.
        this.StopCoroutine("DelayedCycleOffers");
        // SetActive is only called on a change. An empty list hides the widget and starts nothing,
        // since DelayedCycleOffers reads offers[0] at once.
        if (this.gameObject.activeSelf != (offerList.Count > 0))
            this.gameObject.SetActive(offerList.Count > 0);
        if(offerList.Count > 0)
            this.StartCoroutine("DelayedCycleOffers", offerList);
    }

    /// <summary>
    /// Stops the cycle along with any other coroutine on this behaviour and clears the ID, so
    /// OnButton_Select then sends an empty string. Active state and scale are left as they are.
    /// </summary>
    public void DisableOffers()
    {
        this.StopAllCoroutines();
        this.offerCurrent = string.Empty;
    }
    #endregion PUBLIC FUNCTIONS

    #region PRIVATE FUNCTIONS

    /// <summary>
    /// The texture is tried first from the server URL when the item reports an uploaded image, then
    /// from the Store resources folder by icon name, then the GOWDefault resource; the sprite
    /// branches run only if all of these give null. index and indexMax are zero-based, so index 2
    /// with indexMax 4 reads "OFFER 3/5", and indexMax 0 reads just "OFFER".
    /// </summary>
    void SetOffer(int index, int indexMax, StoreDataItem item)
    {
        // To show custom icon
        Texture tex = null;
        // To show item category icon
        string iconName = item.m_Icon;
        if (item.isImageUploadedOnServer())
        {
            tex = RGImageUtil.GetImageFromUrl(iconName);
        }
        if (tex == null && !string.IsNullOrEmpty(iconName))
        {
            tex = Resources.Load(string.Format("03_UI_Assets/Textures/Store/{0}", iconName)) as Texture;
        }
        if (tex == null)
        {
            tex = Resources.Load(string.Format("03_UI_Assets/Textures/Store/GOWDefault")) as Texture;
        }

        //Get Data
        switch (item.ItemCat)
        {
            case eItemCategory.GACHA:
                // SubType1 is cast to GachaType to find the gacha; the reference is only used in
                // the sprite branch.
                Gacha gacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)item.SubType1);
                if (tex != null)
                {
                    objSprite.SetActive(false);
                    objGacha.SetActive(false);
                    objTexture.SetActive(true);
                    Utility.TextureRemove(textureOffer);
                    textureOffer.mainTexture = tex;
                    tex = null;
                }
                else
                {
                    // A set icon name on the item takes precedence over the gacha's base sprite
                    // path.
                    spriteGacha.spriteName = (!string.IsNullOrEmpty(iconName) ? iconName : gacha.m_Path2DBase);
                    spriteGacha.color = gacha.m_ColorBase;
                    spriteGacha.MakePixelPerfect();

                    // Each overlay is disabled when its path is empty, so an overlay from an
                    // earlier offer is not left on screen.
                    if (!string.IsNullOrEmpty(gacha.m_Path2DOverlay1))
                    {
                        spriteGachaOverlay.enabled = true;
                        spriteGachaOverlay.spriteName = gacha.m_Path2DOverlay1;
                        spriteGachaOverlay.color = gacha.m_ColorOverlay;
                        spriteGachaOverlay.MakePixelPerfect();
                    }
                    else
                    {
                        spriteGachaOverlay.enabled = false;
                    }

                    if (!string.IsNullOrEmpty(gacha.m_Path2DOverlay2))
                    {
                        spriteGachaOverlay2.enabled = true;
                        spriteGachaOverlay2.spriteName = gacha.m_Path2DOverlay2;
                        spriteGachaOverlay2.MakePixelPerfect();
                    }
                    else
                    {
                        spriteGachaOverlay2.enabled = false;
                    }

                    objSprite.SetActive(false);
                    objGacha.SetActive(true);
                    objTexture.SetActive(false);
                }
                break;
            default:
                if (tex != null)
                {
                    objSprite.SetActive(false);
                    objGacha.SetActive(false);
                    objTexture.SetActive(true);
                    Utility.TextureRemove(textureOffer);
                    textureOffer.mainTexture = tex;
                    tex = null;
                }
                else
                {
                    objGacha.SetActive(false);
                    objSprite.SetActive(true);
                    objTexture.SetActive(false);
                    spriteOffer.spriteName = PanelMenuItemObject.GetIcon(item.ItemCat, item.SubType1, item.SubType2);
                    spriteOffer.MakePixelPerfect();
                }
                break;
        }

        //Set Timer Text
        labelTimer.text = item.m_timeDisplay;

        //Set Offer Title
        labelOffer.text = (indexMax > 0 ? string.Format("OFFER {0}/{1}", index + 1, indexMax + 1) : "OFFER");
        // Kept so the select button reports the offer currently on screen.
        offerCurrent = item.m_ItemID;
    }

    /// <summary>
    /// Each frame it counts down by Time.deltaTime, revalidates the shown item and refreshes the
    /// timer label. If the shown item goes invalid, the timer is zeroed so the next frame advances
    /// at once. The passed list is changed in place as invalid items are removed.
    /// </summary>
    IEnumerator DelayedCycleOffers(List<StoreDataItem> offers)
    {
        int offerIndex = 0;
        int offerIndexMax = offers.Count - 1;
        float timerCycle = TIME_CYCLE;

        //First Time
        SetOffer(offerIndex, offerIndexMax, offers[offerIndex]);

        while (true)
        {
            //Calculate Time
            timerCycle -= Time.deltaTime;

            //Cycle Data
            if (timerCycle <= 0.0F)
            {
                //Cycle Through
                offerIndex++;
                // Wraps after the last offer, e.g. with three offers the index runs 0, 1, 2, 0.
                if (offerIndex > offerIndexMax)
                    offerIndex = 0;

                //Validate and Release
                GameManager.Instance.MyStoreDataManager.Validate_Release_Visbility_Discount_Bonus(offers[offerIndex]);

                //Validate and Remove - Not valid, while conditions meet
                while (!offers[offerIndex].GetItemValid(false, false) && offerIndexMax > 0)
                {
                    // Removing shifts the next item into offerIndex, so the index is not advanced;
                    // it wraps to 0 if the removed item was last. The loop stops when one item is
                    // left (offerIndexMax 0), even if that item is invalid.
                    offers.RemoveAt(offerIndex);
                    offerIndexMax = offers.Count - 1;
                    if (offerIndex > offerIndexMax)
                        offerIndex = 0;
                }

                // Cycling also ends when exactly one valid offer remains, not only when none do.
                if (offerIndexMax <= 0)
                {
                    //No more items
                    PanelMenuHome.OnWidgetRefreshEvent(true);
                    yield break;
                }
                else
                {
                    //Scale down
                    TweenScale.Begin(this.gameObject, 0.375F, new Vector3(0.0F, 1.0F, 1.0F));
                    // Scale x drops to 0 over 0.375 s, the content is swapped while flat, and x
                    // grows back over 0.375 s, so each switch takes 0.75 s.
                    yield return new WaitForSeconds(0.375F);

                    //Update Offer
                    SetOffer(offerIndex, offerIndexMax, offers[offerIndex]);
                    labelTimer.text = offers[offerIndex].m_timeDisplay;

                    //Scale Up
                    TweenScale.Begin(this.gameObject, 0.375F, Vector3.one);
                    yield return new WaitForSeconds(0.375F);
                }

                //Reset Timer
                timerCycle = TIME_CYCLE;
            }
            else
            {
                //Validate and Release
                GameManager.Instance.MyStoreDataManager.Validate_Release_Visbility_Discount_Bonus(offers[offerIndex]);
                //Handle current offer gone inactive
                if (!offers[offerIndex].GetItemValid(false, false))
                    timerCycle = 0.0F;
            }

            //Update Timer Text
            labelTimer.text = offers[offerIndex].m_timeDisplay;
            // Yielding 0 waits one frame.
            yield return 0;
        }
    }

    #endregion PRIVATE FUNCTIONS

    #region EVENT HANDLERS
    /// <summary>
    /// Sends offerCurrent to any subscribers of the home panel's offer-select event; it is empty
    /// before the first SetOffer and after DisableOffers.
    /// </summary>
    void OnButton_Select()
    {
        if (PanelMenuHome.OnOfferSelectEvent != null)
            PanelMenuHome.OnOfferSelectEvent(offerCurrent);
    }
    #endregion EVENT HANDLERS
}
