/*
 * Chooses and initializes the in-app purchase plugin for the base IAPController. Initialize first
 * merges the caller's product map with the products listed in a unibillInventory.json resource. It
 * then reads RG_IAP_PLUGIN_TO_USE: "inhouse" in any letter case selects RGInhouseIAPPlugin, and
 * any other value, including none, selects RGUnibillManager. Either plugin receives the merged map
 * of product id to purchase type.
 */
using System;
using System.Collections.Generic;

using ZalreLia.Billing;
using ZalreLia.Utilities;
using UnityEngine;
namespace ZalreLia
{
    /// <summary>
    /// RGIAP manager.
    /// </summary>
    public class RGIAPManager : IAPController
    {
        /// <summary>
        /// Initialize this instance.
        /// </summary>
        /// <param name="productInfoDict">Product info dict.</param>
        public static void Initialize(Dictionary<string, RGPurchaseType> productInfoDict = null)
        {
            //merging IAPs from Unibill
            productInfoDict = MergeWithUnibillJsonFile(productInfoDict) ?? new Dictionary<string, RGPurchaseType>();

            string inAppPluginToUse = PluginsManager.GetVariableValue("RG_IAP_PLUGIN_TO_USE");
            // ToLower makes the match case-insensitive, so "InHouse" also selects the in-house
            // client; a null or empty value falls through to Unibill.
            if (!string.IsNullOrEmpty(inAppPluginToUse) && inAppPluginToUse.ToLower() == "inhouse")
            {
                ZalreLiaLogs.Log("RGIAPManager()->>Initializaing RG Billing Client");
                IAPController.Initialize(new RGInhouseIAPPlugin(productInfoDict));
                
            }
            else
            { 
                ZalreLiaLogs.Log("RGIAPManager()->>Initializaing Unibill");
                IAPController.Initialize(new RGUnibillManager(productInfoDict));
            }
        }

        /// <summary>
        /// Merges the product info dictione with entries from unibillInventory.json.
        /// </summary>
        /// <param name="productInfoDict">Product info dictionary.</param>
        static Dictionary<string, RGPurchaseType> MergeWithUnibillJsonFile(Dictionary<string, RGPurchaseType> productInfoDict)
        {
            // A null argument becomes an empty map, so this method never returns null.
            productInfoDict = productInfoDict ?? new Dictionary<string, RGPurchaseType>();

            // When the resource is missing, the caller's map is returned unchanged after a log
            // line.
            TextAsset jsonFile = Resources.Load("unibillInventory.json") as TextAsset;
            if (jsonFile != null)
            {
                ZalreLiaLogs.Log("RGIAPManager.MergeWithUnibillJsonFile()->>Reading json file");

                Dictionary<string, System.Object> dict = JsonHelper.DeserializeObject<Dictionary<string, System.Object>>(jsonFile.text);
                if (dict != null && dict.ContainsKey("purchasableItems"))
                {
                    // The purchasableItems value is serialized back to JSON and parsed again so
                    // that it can be walked as a dictionary keyed by product id.
                    Dictionary<string, System.Object> skuDetails = JsonHelper.DeserializeObject<Dictionary<string, System.Object>>(JsonHelper.SerializeObject(Util.GetObjectFromJson(dict, "purchasableItems", null)));
                    if (skuDetails != null)
                    {
                        foreach (KeyValuePair<string, System.Object> entry in skuDetails)
                        {
                            // Entries already supplied by the caller take priority; the file only
                            // adds product ids that are missing.
                            if (!productInfoDict.ContainsKey(entry.Key.ToString()))
                            {
                                Dictionary<string, System.Object> propsDict = JsonHelper.DeserializeObject<Dictionary<string, System.Object>>(JsonHelper.SerializeObject(entry.Value));
                                // An entry without an @purchaseType key throws
                                // KeyNotFoundException from the Dictionary indexer. The
                                // comparisons are case-sensitive: "Subscription" maps to
                                // Subscription, while "consumable" in lower case matches nothing
                                // and becomes Unrestricted.
                                if (propsDict["@purchaseType"].ToString() == "Consumable")
                                {
                                    productInfoDict[entry.Key.ToString()] = RGPurchaseType.Consumable;
                                }
                                else if (propsDict["@purchaseType"].ToString() == "NonConsumable")
                                {
                                    productInfoDict[entry.Key.ToString()] = RGPurchaseType.NonConsumable;
                                }
                                else if (propsDict["@purchaseType"].ToString() == "Subscription")
                                {
                                    productInfoDict[entry.Key.ToString()] = RGPurchaseType.Subscription;
                                }
                                else
                                {
                                    productInfoDict[entry.Key.ToString()] = RGPurchaseType.Unrestricted;
                                }
                            }

                        }
                    }
                    else
                    {
                        ZalreLiaLogs.Log("RGIAPManager.MergeWithUnibillJsonFile()->>SKU details are null");
                    }
                }
                else
                {
                    ZalreLiaLogs.Log("RGIAPManager.MergeWithUnibillJsonFile()->>Error in parsing json");
                }
            }
            else
            {
                ZalreLiaLogs.Log("RGIAPManager.MergeWithUnibillJsonFile()->>No json file found");
            }
            return productInfoDict;
        }
    }
}
