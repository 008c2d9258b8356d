/*
 * Connects async message events to the shared user inventory. Start subscribes to the
 * login-created and inventory events and OnDestroy removes the same handlers. The inventory event
 * debits the given card count under the fixed item name; the transfer helpers move items from the
 * global inventory under that name. GetITBCardName pulls a card name out of an
 * underscore-separated item name.
 */
using UnityEngine;

public class AsyncITBUserInventory : MonoBehaviour
{
    /// <summary>
    /// Resolved from the async game manager on each access.
    /// </summary>
    private AsyncUserInventory userInventory
    {
        get { return AsyncGameManager.GetInstance.asyncUserinventory; }
    }

    private bool bOldVersionCheckDone = false;
    private bool bOldVersionScoutingCheckDone = false;
    private bool bSessionStarted = false;

    // Use this for initialization
    private void Start()
    {
        SubscribeListener();
    }

    public void SubscribeListener()
    {
        // Calling this again while subscribed adds the handlers a second time, so each event would
        // run them twice.
        AsyncMessageManager.AsyncLoginCreatedEvent += OnLoginCreated;
        AsyncMessageManager.AsyncUserInventoryEvent += UpdateUserInventory;
    }

    private void OnLoginCreated()
    {
    }

    private void AddToUserInventory(object data, string tag = null)
    {
        var itemName = "ch_";
        var tempCount = 0;

        userInventory.TransferItemGlobalToUserInventory(itemName, tempCount,
            tag);
    }

    private void AddToUserInventory(object data, int count, bool isnew, string tag = null)
    {
        var itemName = "ch_";
        var tempCount = count;

        userInventory.TransferItemGlobalToUserInventory(itemName, tempCount,
            tag);
    }

    private void OnCharacterStatsChanged(object data)
    {
    }

    private void UpdateUserInventory(object data, int debitedCards)
    {
        var itemName = "ch_";
        var tempCount = 0;

        // debitedCards is passed through unchanged as the amount to remove.
        userInventory.DebitUserInventory(itemName, debitedCards);
    }

    public void UnSubscribeListener()
    {
        AsyncMessageManager.AsyncLoginCreatedEvent -= OnLoginCreated;
        AsyncMessageManager.AsyncUserInventoryEvent -= UpdateUserInventory;
    }

    private void OnDestroy()
    {
        // Detaching stops the static events from holding references to this destroyed component.
        UnSubscribeListener();
    }

    private void UpdateUserInventory(AsyncUserInventory.InventoryAPI api, bool success,
        BriviTec.RG_UserInventory userInventory, BriviTec.RG_Item item)
    {
    }

    private void UpdateUserInventory(BriviTec.RG_UserInventory userInventory)
    {
    }

    public static string GetITBCardName(string itemName)
    {
        // "ch_hero_gold" splits to three parts and gives "hero_gold"; "ch_hero" gives "hero"; "ch"
        // gives null; parts past the third are dropped, so "a_b_c_d" gives "b_c".
        var itemNames = itemName.Split('_');
        string cardname = null;

        if (itemNames.Length > 2)
        {
            cardname = itemNames[1] + "_" + itemNames[2];
        }
        else if (itemNames.Length > 1)
        {
            cardname = itemNames[1];
        }

        return cardname;
    }
}
