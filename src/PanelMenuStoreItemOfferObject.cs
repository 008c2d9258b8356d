/*
 * Bundle-offer store entry that shows artwork and a scrollable grid with one
 * PanelMenuStoreItemInfoObject row per bundle item. The artwork tries a server image, then a
 * Resources texture named by m_Icon, then a default Resources texture, and uses a sprite only when
 * all of these fail. Rows are created lazily, reused across loads, and hidden when a load has
 * fewer items than the last one.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ZalreLia.Utilities;

public class PanelMenuStoreItemOfferObject : PanelMenuStoreItem
{
    /// <summary>
    /// Resources path format for offer artwork, filled with m_Icon.
    /// </summary>
    private const string PATH_STORE = "03_UI_Assets/Textures/Store/{0}";
    private const string PATH_STORE_DEFAULT = "03_UI_Assets/Textures/Store/GOWDefault";

    [Header("Offer Object")]
    public GameObject objSprite;
    public UISprite spriteBundle;
    public GameObject objTexture;
    public UITexture textureBundle;
    public GameObject objContents;
    public UIPanel panelContents;
    public UIGrid gridContents;
    public UIWidget dragContents;

    /// <summary>
    /// Marks artwork loaded from Resources so that OnDestroy unloads it.
    /// </summary>
    private bool textureResources = false;
    private List<PanelMenuStoreItemInfoObject> itemObjects;

    // Extensions
    public override void InitItem(bool postLaunch)
    {
        base.InitItem(postLaunch);
        // Drags on the contents area are also routed to the store's outer scroll view.
        dragContents.GetComponent<PanelInputScrollMulti>().scrollViewHorizontal = _scroll;
    }

    protected override void LoadIcon()
    {
        int count;
        int index = 0;

        var data = GameManager.Instance.MyWareHouse.BundleCollection.GetBundlePack((eBundleCollectionType)_item.SubType1);
        var items = (data != null) ? data.m_BundleItems : null;
        List<ItemInfo> infos = new List<ItemInfo>();
        PanelMenuStoreItemInfoObject obj = null;

        Texture finalTexture = null;
        if (_item.isImageUploadedOnServer())
        {
            finalTexture = RGImageUtil.GetImageFromUrl(_item.m_Icon);
        }
        if (finalTexture == null && !string.IsNullOrEmpty(_item.m_Icon))
        {
            finalTexture = Resources.Load<Texture>(string.Format(PATH_STORE, _item.m_Icon));
            textureResources = true;   
        }
        // The default texture is the last texture fallback before the sprite.
        if (finalTexture == null)
        {
            finalTexture = Resources.Load<Texture>(PATH_STORE_DEFAULT);
            textureResources = true;
        }
        if (finalTexture != null)
        {
            objSprite.SetActive(false);
            objTexture.SetActive(true);
            Utility.TextureRemove(textureBundle);
            textureBundle.mainTexture = finalTexture;
            finalTexture = null;
        }
        else
        {
            objSprite.SetActive(true);
            objTexture.SetActive(false);
            spriteBundle.spriteName = PanelMenuItemObject.GetIcon(_item.ItemCat, _item.SubType1, _item.SubType2);
            spriteBundle.MakePixelPerfect();
        }

        if (itemObjects == null) itemObjects = new List<PanelMenuStoreItemInfoObject>();
        if (items != null)
        {
            // While the subscription is active (in-house state not INACTIVE, or a store-billed
            // item owned according to IAPManager), recursive items move to the front.
            // OrderByDescending on a bool puts true first and keeps the original order inside each
            // group.
            if (_item.m_inhouseSubscription && _item.m_subscriptionState != eSubscriptionState.INACTIVE)
            {
                items = items.OrderByDescending(bundleItem => bundleItem.isRecursive).ToList();
            }
            else if(_item.m_PurchaseType==(int)BundlePurchaseType.SUBSCRIPTION && IAPManager.Instance.subscriptionStatusList!=null && IAPManager.Instance.subscriptionStatusList.ContainsKey(_item.m_ItemID) && IAPManager.Instance.subscriptionStatusList[_item.m_ItemID]== ZalreLia.Billing.RGIAPErrorCodes.PURCHASE_ALREADY_OWNED)
            {
                items = items.OrderByDescending(bundleItem => bundleItem.isRecursive).ToList();
            }
            for (count = 0; count < items.Count; count++)
            {
                infos.Add(new ItemInfo(items[count]));
            }
        }

        for (count = 0; count < infos.Count; count++)
        {
            obj = GetItemObject(index);
            if (obj != null) obj.EnableItem(infos[count],_item);
            index++;
        }

        // Rows left over from an earlier, larger bundle are hidden.
        for (count = index; count < itemObjects.Count; count++)
        {
            itemObjects[count].DisableItem();
        }

        gridContents.enabled = true;
        gridContents.Reposition();

        // Three or fewer bundle items put the contents at x 156; more items, or no bundle data,
        // put them at 148.
        objContents.transform.localPosition = new Vector3((items != null && items.Count <= 3) ? 156f : 148f, 0f);
        panelContents.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Creates rows on demand and names them with two digits, such as "03_Item". Each new row gets
    /// its own PanelMenuItemObject child and both scroll views.
    /// </summary>
    private PanelMenuStoreItemInfoObject GetItemObject(int index)
    {
        if (itemObjects.Count > index) return itemObjects[index];

        var obj = NGUITools.AddChild(gridContents.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuStoreItemInfoObject")).GetComponent<PanelMenuStoreItemInfoObject>();
        obj.name = string.Format("{0}_Item", index.ToString("00"));

        obj.InitItem(NGUITools.AddChild(obj.objItem, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject")).GetComponent<PanelMenuItemObject>(), _scroll, panelContents.GetComponent<UIScrollView>());
        itemObjects.Add(obj);

        return obj;
    }

    private void OnDestroy()
    {
        if (textureBundle != null)
        {
            if (textureResources) Resources.UnloadAsset(textureBundle.mainTexture);
            textureBundle = null;
        }
    }
}
