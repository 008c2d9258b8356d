/*
 * Holds an XP curve of level and XP pairs as a ScriptableObject, with inspector context-menu
 * commands to export it to and import it from a JSON config. Save copies the obscured-typed
 * entries into a wrapper of plain int and long fields and writes it through iCDNUnityJSON. Load
 * reads that wrapper back and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[SerializeField]
public class PlayerXpLevel : ScriptableObject
{
    /// <summary>
    /// These entries use obscured types, and Save and Load convert them through the wrapper.
    /// </summary>
    public List<XpValues> XpCurveBaseData = new List<XpValues>();

    [ContextMenu("Save")]
    public void Save()
    {
        PlayerXpLevelWrapper wrapper = new PlayerXpLevelWrapper();
        wrapper.CopyFrom(XpCurveBaseData);

        iCDNUnityJSON inst = new iCDNUnityJSON();

        inst.SetObject(wrapper, "GameBalancing/PlayerXpLevelConfig.txt", typeof(PlayerXpLevelWrapper));
        // Refreshes the asset at the project path that matches the config path, so the editor
        // picks up the written file.
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("GameBalancing/PlayerXpLevelConfig.txt"));
    }

    [ContextMenu("Load")]
    public void Load()
    {
        iCDNUnityJSON inst = new iCDNUnityJSON();
        PlayerXpLevelWrapper wrapper = new PlayerXpLevelWrapper();

        // The wrapper created above is replaced by this result. If the read returns null, the
        // existing curve is kept.
        wrapper = (PlayerXpLevelWrapper)inst.GetObject("GameBalancing/PlayerXpLevelConfig.txt", typeof(PlayerXpLevelWrapper));
        if (wrapper != null)
        {
            wrapper.CopyTo(XpCurveBaseData);
        }
    }

    [SerializeField]
    public class PlayerXpLevelWrapper
    {
        [SerializeField] public List<XpValuesWrapper> XpCurveBaseData = new List<XpValuesWrapper>();

        public void CopyTo(List<XpValues> xpValues)
        {
            // The target is cleared only when both lists exist, so a missing list leaves it
            // unchanged.
            if (xpValues != null && XpCurveBaseData != null)
            {
                xpValues.Clear();
                foreach (var elem in XpCurveBaseData)
                {
                    XpValues newXp = new XpValues();
                    newXp.m_xpLevel = elem.m_xpLevel;
                    newXp.m_xpValue = elem.m_xpValue;
                    xpValues.Add(newXp);
                }
            }
        }


        public void CopyFrom(List<XpValues> xpValues)
        {
            // A null input leaves the wrapper's list as it was.
            if (xpValues != null)
            {
                XpCurveBaseData.Clear();
                foreach (var elem in xpValues)
                {
                    XpValuesWrapper xpEntry = new XpValuesWrapper();
                    xpEntry.m_xpLevel = elem.m_xpLevel;
                    xpEntry.m_xpValue = elem.m_xpValue;
                    XpCurveBaseData.Add(xpEntry);
                }
            }
        }
    }
}

[Serializable]
public class XpValuesWrapper
{
    [SerializeField] public int m_xpLevel;
    [SerializeField] public long m_xpValue;
}

[Serializable]
public class XpValues
{
    public ObscuredInt m_xpLevel;
    public ObscuredLong m_xpValue;
}
