/*
 * Holds an enable flag for each local push notification type in a ScriptableObject that is loaded
 * from Resources through a static accessor. An editor context-menu action checks a fixed set of
 * types for duplicate entries and, if there are none, writes the whole list to a text file under
 * GameBalancing through iCDNUnityJSON. LoadConfig reads the same path back and replaces the
 * asset's list only when an object comes back. Instance reloads the asset whenever the cached
 * copy, its list wrapper or the inner list is missing.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Serializable so the entry can be stored inside the asset and handed to the JSON save and load
/// calls.
/// </summary>
[Serializable]
public class LpConfig
{
    /// <summary>
    /// Notification type this entry configures; the save action rejects more than one entry for
    /// each of the checked types.
    /// </summary>
    public LocalPushNotificationManager.LP_TYPE lpType;
    /// <summary>
    /// Per-type switch stored alongside the type.
    /// </summary>
    public bool enabled;
}

[Serializable]
public class LPConfigList
{
    /// <summary>
    /// Starts as an empty list, so a new asset has a list to edit and search rather than null.
    /// </summary>
    public List<LpConfig> lpConfigs = new List<LpConfig>();
}

public class LocalPushNotificationConfig : ScriptableObject
{
    #region PUBLIC_VARS
    /// <summary>
    /// Inspector hint only; the save runs from the component's context menu.
    /// </summary>
    [Header("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]

    public LPConfigList lpConfigList;
    #endregion // PUBLIC_VARS

    #region PROPERTIES

    #endregion // PROPERTIES

    #region STATIC
    /// <summary>
    /// Cached asset; filled on first access to Instance and refilled when any part of it is
    /// missing.
    /// </summary>
    private static LocalPushNotificationConfig instance;
    public static LocalPushNotificationConfig Instance
    {
        get
        {
            // Reloads when the instance, its list wrapper or the inner list is null, so a cleared
            // list also triggers a fresh load.
            if (instance == null || instance.lpConfigList == null || instance.lpConfigList.lpConfigs == null)
            {
                // Path is relative to a Resources folder; if no asset exists there, Instance
                // returns null.
                instance = Resources.Load<LocalPushNotificationConfig>("26_LocalPushNotification/(LocalPushNotificationConfig)");
            }

            return instance;
        }
    }
    /// <summary>
    /// Base name of the balancing file; for example, saving and loading both use
    /// "GameBalancing/LocalPushConfig.txt".
    /// </summary>
    public static string TextFileName = "LocalPushConfig";
    #endregion // STATIC

    #region UNITY_MONOBEHAVIOUR_METHODS

    #endregion // UNITY_MONOBEHAVIOUR_METHODS

    #region PUBLIC_METHODS


    /// <summary>
    /// Lets this private method run from the asset's context menu in the inspector.
    /// </summary>
    [ContextMenu("Save to Json")]
    void SaveJson()
    {
        List<LpConfig> returnItem = null;

        // Each block collects every entry of one type; a count above one logs that type and stops
        // the save, so nothing is written. For example, two GACHA_24HR entries give a count of 2
        // and abort, while zero or one entry passes. Types absent from these blocks are not
        // checked.
        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.GACHA_4HR);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.GACHA_24HR);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.DAILY_REWARD_WEEKLY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.DAILY_REWARD_MONTHLY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.ENERGY_REFILL);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PVP_STARS_READY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PLAYER_IDLE_1_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PLAYER_IDLE_2_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PLAYER_IDLE_3_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PLAYER_IDLE_4_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PLAYER_IDLE_5_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PLAYER_IDLE_6_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.PLAYER_IDLE_7_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.RIVAL_REWARD_READY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }


        // Same duplicate check for uncollected-reward notifications.
        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.UNCOLLECTED_REWARDS);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.STASH_ITEMS_EXPIRED);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        // Last duplicate check; passing it means every listed type has at most one entry.
        returnItem = lpConfigList.lpConfigs.FindAll(x => x.lpType == LocalPushNotificationManager.LP_TYPE.EVERY_THREE_DAY);
        if (returnItem != null && returnItem.Count > 1)
        {
            Debug.LogError("Duplicate entry for notification exists for Notification Type - " + returnItem[0].lpType.ToString());
            return;
        }

        // Reached only when no checked type is duplicated.
        iCDNUnityJSON jsonObj = new iCDNUnityJSON();
        // Hands the list, its GameBalancing path and its type to iCDNUnityJSON for writing.
        jsonObj.SetObject(lpConfigList, "GameBalancing/" + TextFileName + ".txt", typeof(LPConfigList));
        // Converts the same GameBalancing path to a project path and passes it to
        // Utility.RefreshAssetOnSave after writing.
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("GameBalancing/" + TextFileName + ".txt"));
    }

    /// <summary>
    /// Loads the config from the game balancing JSON file.
    /// If the file yields a config, it replaces the one stored in the asset.
    /// </summary>
    public void LoadConfig()
    {
        // Reads from the same path and type that SaveJson writes.
        iCDNUnityJSON text = new iCDNUnityJSON();
        LPConfigList obj = (LPConfigList)text.GetObject("GameBalancing/" + TextFileName + ".txt", typeof(LPConfigList));
        // A null result keeps the list already stored in the asset.
        if (obj != null)
        {
            lpConfigList = obj;
        }
    }

    #endregion PUBLIC_METHODS

    #region MONOBEHAVIOUR_METHODS

    #endregion // MONOBEHAVIOUR_METHODS

    #region INTERFACE_IMPLEMENTATION

    #endregion // INTERFACE_IMPLEMENTATION

    #region PRIVATE_METHODS

    #endregion // PRIVATE_METHODS

    #region CO-ROUTINES

    #endregion // CO-ROUTINES

    #region EVENT_HANDLING

    #endregion // EVENT_HANDLING

    #region UNITY_EDITOR

    #endregion // UNITY_EDITOR
}
