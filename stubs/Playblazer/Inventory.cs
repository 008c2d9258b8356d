// Stand-in for the Playblazer SDK's inventories (PBInventory: the game's item catalogue; PBUserInventory: one user's items), answered by the server stand-in.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Playblazer.Events;

namespace Playblazer
{
    public class PBInventory
    {
        public void List(string tag) { PBManager.Reply(() => Inventory.OnGlobalInventoryRetrieved, PBManager.DataFile("items"), tag); }

        public static bool Has(string item) { return PBManager.DataFile("items").Any(x => (string)x["name"] == item); }
    }

    public class PBUserInventory
    {
        PBUser user;
        public PBUserInventory(PBUser user) { this.user = user; }

        JObject Items()
        {
            JObject u = PBManager.User(user.userName);
            return u == null ? null : PBManager.Obj(u, "inventory");
        }

        static JObject Result(JObject items, JToken item) { return new JObject { ["items"] = new JArray(items.Properties().Select(p => p.Value)), ["item"] = item }; }

        public void List(string tag)
        {
            JObject items = Items();
            if (items == null) PBManager.Fail(() => Inventory.OnUserInventoryListFailed, 404, "unknown user", tag);
            else PBManager.Reply(() => Inventory.OnUserInventoryRetrieved, Result(items, null), tag);
        }

        public void Acquire(string name, int quantity, string tag)
        {
            JObject items = Items();
            if (items == null || !PBInventory.Has(name)) { PBManager.Fail(() => Inventory.OnUserInventoryItemAcquisitionFailed, 404, "unknown user or item", tag); return; }
            JObject it = items[name] as JObject ?? new JObject { ["name"] = name, ["quantity"] = 0, ["attributes"] = new JObject() };
            it["quantity"] = (int)it["quantity"] + quantity;
            items[name] = it;
            PBManager.Reply(() => Inventory.OnUserInventoryItemAcquired, Result(items, it), tag);
        }

        public void Debit(string name, int quantity, string tag)
        {
            JObject items = Items();
            JObject it = items == null ? null : items[name] as JObject;
            if (it == null || (int)it["quantity"] < quantity) { PBManager.Fail(() => Inventory.OnUserInventoryItemDebitFailed, it == null ? 404 : 400, "unknown item or not enough", tag); return; }
            it["quantity"] = (int)it["quantity"] - quantity;
            PBManager.Reply(() => Inventory.OnUserInventoryItemDebited, Result(items, it), tag);
        }

        public void Update(string name, IDictionary<string, string> attributes, string tag)
        {
            JObject items = Items();
            JObject it = items == null ? null : items[name] as JObject;
            if (it == null) { PBManager.Fail(() => Inventory.OnUserInventoryItemUpdateFailed, 404, "unknown item", tag); return; }
            PBManager.Merge(it, "attributes", attributes);
            PBManager.Reply(() => Inventory.OnUserInventoryItemUpdated, Result(items, it), tag);
        }
    }
}
