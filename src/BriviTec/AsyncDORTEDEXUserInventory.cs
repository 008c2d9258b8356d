/*
 * Passes inventory messages to the shared AsyncUserInventory held by AsyncGameManager. Start
 * subscribes to the login-created and inventory events, and OnDestroy removes them through
 * UnSubscribeListener. Transfers and debits use the item name prefix "ch_". A static helper pulls
 * the character code out of an underscore-separated item name.
 */
using UnityEngine;
using ObscuredTypes = CodeStage.AntiCheat.ObscuredTypes;
namespace BriviTec
{
    public class AsyncDORTEDEXUserInventory : MonoBehaviour
    {
        /// <summary>
        /// Looked up on each access, so it follows whatever AsyncGameManager currently holds.
        /// </summary>
        AsyncUserInventory userInventory
        {
            get { return AsyncGameManager.GetInstance.asyncUserinventory; }
        }
        bool bOldVersionCheckDone = false;
        bool bOldVersionScoutingCheckDone = false;
        bool bSessionStarted;

        void Start()
        {
            SubscribeListener();
        }
        /// <summary>
        /// Public and not guarded. Calling it again adds each handler a second time, because C#
        /// event += keeps duplicates.
        /// </summary>
        public void SubscribeListener()
        {
            AsyncMessageManager.AsyncLoginCreatedEvent += OnLoginCreated;
            AsyncMessageManager.AsyncUserInventoryEvent += UpdateUserInventory;

        }

        void OnLoginCreated()
        {

        }
        void AddToUserInventory(object data, string tag = null)
        {
            string itemName = "ch_";
            ObscuredTypes.ObscuredInt amount = 0;
            userInventory.TransferItemGlobalToUserInventory(itemName, amount, tag);
        }
        /// <summary>
        /// The count argument becomes the transferred amount. The other form of this method
        /// transfers 0.
        /// </summary>
        void AddToUserInventory(object data, int count, bool isnew, string tag = null)
        {
            string itemName = "ch_";
            ObscuredTypes.ObscuredInt amount = count;
            userInventory.TransferItemGlobalToUserInventory(itemName, amount, tag);
        }

        void OnCharacterStatsChanged(object data)
        {
        }
        /// <summary>
        /// Debits debitedCards items under the "ch_" name.
        /// </summary>
        void UpdateUserInventory(object data, int debitedCards)
        {

            string itemName = "ch_";
            ObscuredTypes.ObscuredInt amount = 0;
            userInventory.DebitUserInventory(itemName, debitedCards);
        }
        /// <summary>
        /// Each -= removes one copy of its handler.
        /// </summary>
        public void UnSubscribeListener()
        {
            AsyncMessageManager.AsyncLoginCreatedEvent -= OnLoginCreated;
            AsyncMessageManager.AsyncUserInventoryEvent -= UpdateUserInventory;
        }
        void OnDestroy()
        {
            UnSubscribeListener();
        }
        void UpdateUserInventory(AsyncUserInventory.InventoryAPI api, bool success, RG_UserInventory userInventory, RG_Item item)
        {

        }
        void UpdateUserInventory(RG_UserInventory userInventory)
        {
        }
        /// <summary>
        /// Example: "ch_aj_styles" gives "aj_styles", "ch_aj" gives "aj", and "ch" gives null. For
        /// "ch_a_b_c", parts after the third are dropped, giving "a_b".
        /// </summary>
        public static string GetITBCardName(string itemName)
        {
            string[] split = itemName.Split('_');
            string charCode = null;
            if (split.Length > 2)
            {
                charCode = split[1] + "_" + split[2];
            }
            else if (split.Length > 1)
            {
                charCode = split[1];
            }
            return charCode;
        }
    }
}
