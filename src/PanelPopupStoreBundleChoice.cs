/*
 * Offers a choice between two store bundles. ShowPopup stores both items and LoadBundles
 * instantiates one bundle view per slot, handing each its own purchase handler. SetPurchaseable
 * shows the shared button container only when both bundles can be bought. Each handler raises the
 * store purchase event for its item and closes the popup.
 */
using ZalreLia.Utilities;

using UnityEngine;

/// <summary> Opened popup screen offering a choice between two store bundles </summary>
public class PanelPopupStoreBundleChoice : PopUpBase
{
    #region Properties

    [HeaderAttribute("Bundle")]
    public UILabel labelTitle;
    public GameObject objItem1;
    public GameObject objItem2;
    public GameObject objButtons;
    #endregion Properties

    private StoreDataItem _itemStore1;
    private StoreDataItem _itemStore2;

    public void ShowPopup(string title, StoreDataItem item1, StoreDataItem item2)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

        labelTitle.text = title;
        _itemStore1 = item1;
        _itemStore2 = item2;

        LoadBundles();

        // Each view moved its button under objButtons in LoadBundles, so this single SetActive
        // hides or shows both purchase buttons together.
        SetPurchaseable((_itemStore1.m_bIsPurschaseEnabled && _itemStore2.m_bIsPurschaseEnabled));
    }

    private void LoadBundles()
    {
        // Without the prefab neither slot is filled and only the title shows.
        GameObject prefabItem = UnityEngine.Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupStoreBundleChoiceObject");
        if (prefabItem == null)
        {
            return;
        }

        PanelPopupStoreBundleChoiceObject popBundle;

        popBundle = NGUITools.AddChild(objItem1, prefabItem).GetComponent<PanelPopupStoreBundleChoiceObject>();
        popBundle.EnableBundle(_itemStore1, objButtons.transform, OnButton_Purchase1);

        popBundle = NGUITools.AddChild(objItem2, prefabItem).GetComponent<PanelPopupStoreBundleChoiceObject>();
        popBundle.EnableBundle(_itemStore2, objButtons.transform, OnButton_Purchase2);
    }

    private void SetPurchaseable(bool purchaseable)
    {
        objButtons.SetActive(purchaseable);
    }

    private void OnButton_Purchase1()
    {
        if (_itemStore1 != null)
        {
            PanelMenuStore.OnStoreAttemptPurchaseEvent.Invoke(_itemStore1, 1);
        }
        // Closes whether or not an item was stored, so a tap always dismisses the choice.
        ClosePopup();
    }

    private void OnButton_Purchase2()
    {
        if (_itemStore2 != null)
        {
            PanelMenuStore.OnStoreAttemptPurchaseEvent.Invoke(_itemStore2, 1);
        }
        ClosePopup();
    }
}



/// <summary>
/// Row for one bundle content entry. It shows the wrapped menu item's title and forwards
/// OnButton_Select to it through SendMessage, because the inner item's own collider is switched off
/// when these rows are built.
/// </summary>
public class PanelPopupStoreBundleChoiceItemObject : MonoBehaviour 
{
    public UILabel labelDesc;
    public GameObject objItem;

    private PanelMenuItemObject _item;
    
    public void EnableItem(PanelMenuItemObject itemObj)
    {
        _item = itemObj;
        labelDesc.text = PanelMenuItemObject.GetTitle(_item.Info);
    }

    private void OnButton_Select()
    {
        _item.SendMessage("OnButton_Select");
    }
}
