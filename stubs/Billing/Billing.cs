// Stand-in for the maker's billing SDK (ZalreLia.Billing, in-house and Unibill plug-ins): products load from the game's data; there is no store, so every purchase answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;
using ZalreLia.Utilities;

namespace ZalreLia.Billing
{
    public enum RGPurchaseType { Consumable, NonConsumable, Subscription, Unrestricted, SUBSCRIPTION = Subscription }

    public enum RGIAPErrorCodes
    {
        ERROR_NONE, INTIALIZATION_IN_PROGRESS, BILLING_UNAVAILABLE, PURCHASE_CANCELED, PURCHASE_ALREADY_OWNED, INTERNAL_VERIFICATION_FAILED,
        SUBSCRIBED, ERROR_IAP_SUBSCRIPTION_ALREADY_SUBSCRIBED, ERROR_IAP_SUBSCRIPTION_DEVICE_LIMIT
    }

    public class SKUDetails
    {
        public string productId, price, priceCurrencyCode, priceWithLocalCurrencySymbol;
    }

    public class PurchaseDetails
    {
        public string productId, errorMsg;
        public bool isPurchased;
        public RGIAPErrorCodes errCode;
        public SKUDetails skuDetails;
    }

    public class IAPController
    {
        static Action<List<SKUDetails>, RGIAPErrorCodes> initFinish;
        static bool ready;

        // The client starts when the game first listens (the SDK's own start); a later listener is told at once.
        public static event Action<List<SKUDetails>, RGIAPErrorCodes> onInitializationFinish
        {
            add { initFinish += value; if (!ready) RGIAPManager.Initialize(); else value(new List<SKUDetails>(skus.Values), RGIAPErrorCodes.ERROR_NONE); }
            remove { initFinish -= value; }
        }
        public static event Action<PurchaseDetails> onPurchaseComplete;
        public static event Action<bool> onRestoreComplete;
        // Only a test sets this; then a purchase answers paid.
        public static bool AnswerPaid;

        static Dictionary<string, RGPurchaseType> types = new Dictionary<string, RGPurchaseType>();
        static Dictionary<string, SKUDetails> skus = new Dictionary<string, SKUDetails>();
        protected Dictionary<string, RGPurchaseType> productInfo;

        public static void Initialize(IAPController plugin)
        {
            types = plugin.productInfo ?? new Dictionary<string, RGPurchaseType>();
            skus.Clear();
            TextAsset inv = Resources.Load("unibillInventory.json") as TextAsset;
            Dictionary<string, object> items = inv == null ? null : Util.GetObjectFromJson(Json.Deserialize(inv.text) as Dictionary<string, object>, "purchasableItems", null) as Dictionary<string, object>;
            foreach (string id in types.Keys)
            {
                string price = Convert.ToString(Util.GetObjectFromJson(items == null ? null : Util.GetObjectFromJson(items, id, null) as Dictionary<string, object>, "price", "")) ?? "";
                skus[id] = new SKUDetails { productId = id, price = price, priceCurrencyCode = "USD", priceWithLocalCurrencySymbol = "$" + price };
            }
            ready = true;
            if (initFinish != null) initFinish(new List<SKUDetails>(skus.Values), RGIAPErrorCodes.ERROR_NONE);
        }

        public static RGPurchaseType GetRGPurchaseType(string id)
        {
            RGPurchaseType t;
            return id != null && types.TryGetValue(id, out t) ? t : RGPurchaseType.Unrestricted;
        }

        // The store's answer on each subscription: with no store, none is subscribed.
        public static void CheckSubscriptions(List<string> ids, Action<Dictionary<string, RGIAPErrorCodes>> done)
        {
            Dictionary<string, RGIAPErrorCodes> states = new Dictionary<string, RGIAPErrorCodes>();
            foreach (string id in ids) states[id] = RGIAPErrorCodes.BILLING_UNAVAILABLE;
            done(states);
        }

        public static void PurchaseItem(string id, RGPurchaseType type, string payload)
        {
            SKUDetails sku;
            skus.TryGetValue(id ?? "", out sku);
            PurchaseDetails d = new PurchaseDetails { productId = id, isPurchased = AnswerPaid, skuDetails = sku ?? new SKUDetails { productId = id, price = "", priceCurrencyCode = "USD", priceWithLocalCurrencySymbol = "" } };
            if (!AnswerPaid) { d.errCode = RGIAPErrorCodes.BILLING_UNAVAILABLE; d.errorMsg = "Billing unavailable: no store on this device"; }
            ZalreLiaLogs.Log("Billing: purchase " + id + (AnswerPaid ? " paid" : " unpaid"));
            if (onPurchaseComplete != null) onPurchaseComplete(d);
        }
    }

    public class RGInhouseIAPPlugin : IAPController
    {
        public RGInhouseIAPPlugin(Dictionary<string, RGPurchaseType> products) { productInfo = products; }
    }

    public class RGUnibillManager : IAPController
    {
        public RGUnibillManager(Dictionary<string, RGPurchaseType> products) { productInfo = products; }
    }
}
