/*
 * Defines serializable ability descriptors, a stun ability that stuns the opposing player, a
 * string-encoded list of dynamic ability groups, and a ScriptableObject that loads ability
 * definitions from a JSON config and indexes them by ability id. Initialize must run before
 * GetAbility, because it creates the containers, replaces the serialized list when the config
 * loads, and then builds the lookup dictionary. GetAbility hands out either the shared definition
 * or a fresh copy, and stun ids are copied into AbilityOppStun so that starting them affects the
 * opponent. DynamicAbility packs and parses its groups as text, using "1^" between groups and "2^"
 * between the four fields of a group.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

[Serializable]
public struct SharedAbility
{
    public eCharacterAbility abilityName;
    public eAbilityTriggerType abilityTrigger;
    public bool onOppSuccess;

    public SharedAbility(eCharacterAbility ability, eAbilityTriggerType trigger, bool oppS)
    {
        abilityName = ability;
        abilityTrigger = trigger;
        onOppSuccess = oppS;
    }
}

[Serializable]
public struct SignatureMoveAbility
{
    public eCharacterAbility abilityName;
    public eMyButton abilityMove;
    public bool triggerAtStart;

    public SignatureMoveAbility(eCharacterAbility ability, eMyButton move, bool tas)
    {
        abilityName = ability;
        abilityMove = move;
        triggerAtStart = tas;
    }
}

public class AbilityOppStun : AbilityBase
{
    public AbilityOppStun(AbilityBase a_Ability) : base(a_Ability)
    {
        m_eAbility = a_Ability.m_eAbility;
        m_duration = a_Ability.m_duration;
        m_probability = a_Ability.m_probability;
        m_eTriggerType = a_Ability.m_eTriggerType;
        m_triggerOnOppSuccess = a_Ability.m_triggerOnOppSuccess;
        m_AbilityParam1 = a_Ability.m_AbilityParam1;

        // The lerped values start equal to the copied base values, and both StartAbility and
        // ReStartAbility pass m_durationLerped to the opponent as the stun length.
        m_durationLerped = m_duration;
        m_probabilityLerped = m_probability;
        m_AbilityParam1Lerped = m_AbilityParam1;
    }

    ~AbilityOppStun()
    {
    }

    public override void StartAbility()
    {
        base.StartAbility();
        // Player 1's ability stuns player 2 and player 2's ability stuns player 1, and in the
        // second case player 2's CPU controller is also told to react. Any other player number
        // does nothing beyond the base call.
        if(m_PlayerNum == 1)
        {
            UFE.GetPlayer2ControlsScript().SetStunStateStunAnim(m_durationLerped);
        }
        else if (m_PlayerNum == 2)
        {
            UFE.GetPlayer1ControlsScript().SetStunStateStunAnim(m_durationLerped);
            ((RalletecRandomAI)UFE.GetPlayer2Controller().cpuController).TakeDecisionForOpponentStun();
        }
    }
    public override void ReStartAbility()
    {
        base.ReStartAbility();
        if (m_PlayerNum == 1)
        {
            // Cancels any pending ResetStunAnim invoke on the opponent before the stun is applied
            // again with the current duration.
            UFE.GetPlayer2ControlsScript().CancelInvoke("ResetStunAnim");
            UFE.GetPlayer2ControlsScript().SetStunStateStunAnim(m_durationLerped);
        }
        else if (m_PlayerNum == 2)
        {
            UFE.GetPlayer1ControlsScript().CancelInvoke("ResetStunAnim");
            UFE.GetPlayer1ControlsScript().SetStunStateStunAnim(m_durationLerped);
            ((RalletecRandomAI)UFE.GetPlayer2Controller().cpuController).TakeDecisionForOpponentStun();
        }
    }
    public override void StopAbility(bool forceEnd)
    {
        base.StopAbility(forceEnd);
    }
}

[Serializable]
public class DynamicAbilityGroup
{
    public eCharacterAbility m_ability;
    public eAbilityTriggerType m_abilityTrigger;
    public bool m_onOppSuccess;
    /// <summary>
    /// Defaults to true, so a group built without this field set targets the opponent.
    /// </summary>
    public bool m_isForOpponent = true;
}

[Serializable]
public class DynamicAbility
{
    public List<DynamicAbilityGroup> m_abilityGroupList;

    public DynamicAbility()
    {
        m_abilityGroupList = new List<DynamicAbilityGroup>();
    }
    ~DynamicAbility()
    {
        m_abilityGroupList = null;
    }
    /// <summary>
    /// Returns true only when the list exists and holds at least one group.
    /// </summary>
    public bool GetValid()
    {
        if (m_abilityGroupList != null && m_abilityGroupList.Count > 0)
            return true;
        return false;
    }
    /// <summary>
    /// Parsing appends to the existing list and does not clear it, so loading twice duplicates
    /// groups. For example, "32^12^12^0" splits on "2^" into "3", "1", "1", "0", which gives
    /// ability 3, trigger 1, onOppSuccess true and isForOpponent false. A group with fewer than
    /// four fields is skipped, extra fields are ignored, and only an exact "1" counts as true.
    /// </summary>
    public void LoadData(string data)
    {
        if (string.IsNullOrEmpty(data))
            return;
        string[] outer_limiter = { "1^" };
        string[] list = data.Split(outer_limiter, StringSplitOptions.None);
        string[] inner_limiter = { "2^" };
        if(list.Length > 0)
        {
            for (int i = 0; i < list.Length; i++)
            {
                string[] innerList = list[i].Split(inner_limiter, StringSplitOptions.None);
                if (innerList != null && innerList.Length > 3)
                {
                    DynamicAbilityGroup newDAG = new DynamicAbilityGroup();
                    newDAG.m_ability = Utility.ParseEnum<eCharacterAbility>(eCharacterAbility.NONE, innerList[0]);
                    newDAG.m_abilityTrigger = Utility.ParseEnum<eAbilityTriggerType>(eAbilityTriggerType.NONE, innerList[1]);
                    newDAG.m_onOppSuccess = innerList[2] == "1" ? true : false;
                    newDAG.m_isForOpponent = innerList[3] == "1" ? true : false;
                    m_abilityGroupList.Add(newDAG);
                }
            }
        }
        
    }
    /// <summary>
    /// Writes the enums as integers. One group with ability 3, trigger 1, onOppSuccess true and
    /// isForOpponent false gives "32^12^12^0", and each later group follows a "1^" with no trailing
    /// separator. An empty list gives an empty string, which LoadData ignores.
    /// </summary>
    public string PackData()
    {
        string data = string.Empty;
        for (int i = 0; i < m_abilityGroupList.Count; i++)
        {
            data += ((int)m_abilityGroupList[i].m_ability).ToString() + "2^" + ((int)m_abilityGroupList[i].m_abilityTrigger).ToString() + "2^" +
                (m_abilityGroupList[i].m_onOppSuccess ? "1" : "0") + "2^" + (m_abilityGroupList[i].m_isForOpponent ? "1" : "0");
            if (i < (m_abilityGroupList.Count - 1))
                data += "1^";
        }
        return data;
    }
}
public class AbilityCollection : ScriptableObject
{
    [HeaderAttribute("** To Export this asset to JSON for CDN Upload, select Save from Context Menu")]
    [SerializeField]
    private List<AbilityBase> m_AbilitiesList;
    /// <summary>
    /// Stays null until Init or Initialize runs, so AbilitiesCollection can return null before
    /// then.
    /// </summary>
    private Dictionary<eCharacterAbility, AbilityBase> m_AbilitiesCollection;

    public Dictionary<eCharacterAbility, AbilityBase> AbilitiesCollection
    {
        get { return m_AbilitiesCollection; }
    }

    #region AbstractDataSavingWrapper
    private class AbilityDataSavingWrapper
    {
        public List<AbilityBase> m_ListAbilities = new List<AbilityBase>();
    }
    #endregion

    public void Init()
    {
        if (m_AbilitiesList == null)
            m_AbilitiesList = new List<AbilityBase>();

        if (m_AbilitiesCollection == null)
            m_AbilitiesCollection = new Dictionary<eCharacterAbility, AbilityBase>();
    }

    public void Initialize()
    {
        Init();
        Load();
        // ToDictionary throws if two entries share the same m_eAbility, so every id in the loaded
        // list must be unique.
        m_AbilitiesCollection = m_AbilitiesList.ToDictionary(g => g.m_eAbility, h => h);

    }

    /// <summary>
    /// The indexer throws if the id is missing from the collection. Without a copy, any change the
    /// caller makes alters the shared definition.
    /// </summary>
    public AbilityBase GetAbility(eCharacterAbility a_eAbilityID, bool a_MakeCopy)
    {
        if (a_MakeCopy)
        {
            if(a_eAbilityID == eCharacterAbility.STUN || a_eAbilityID == eCharacterAbility.STUN_LOW_HEALTH)
            {
                return new AbilityOppStun(m_AbilitiesCollection[a_eAbilityID]);
            }
            return new AbilityBase(m_AbilitiesCollection[a_eAbilityID]);
        }
        return m_AbilitiesCollection[a_eAbilityID];
    }

    // Assign this function to context menu so that we can export each asset as a JSON to CDN
    [ContextMenu("Save")]
    private void Save()
    {
        var wrapper = new AbilityDataSavingWrapper();
        // The wrapper refers to the same list instance rather than a copy.
        wrapper.m_ListAbilities = m_AbilitiesList;

        iCDNUnityJSON iCDNJSON = new iCDNUnityJSON();
        iCDNJSON.SetObject(wrapper, "AbilityFiles/AbilitiesConfig.txt", typeof(AbilityDataSavingWrapper));
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("AbilityFiles/AbilitiesConfig.txt"));
    }

    [ContextMenu("Load")]
    private void Load()
    {
        iCDNUnityJSON iCDNJSON = new iCDNUnityJSON();
        AbilityDataSavingWrapper loadedData = new AbilityDataSavingWrapper();
        // The wrapper created above is replaced by the GetObject result, and when that result is
        // null the current serialized list is kept.
        loadedData = (AbilityDataSavingWrapper)iCDNJSON.GetObject("AbilityFiles/AbilitiesConfig.txt", typeof(AbilityDataSavingWrapper));
        if (loadedData != null)
        {
            m_AbilitiesList = loadedData.m_ListAbilities;
        }       
    }
}
