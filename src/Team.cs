using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The squad the player takes into one game mode: its slots, the characters in them and the
/// health each keeps between fights; kept in PlayerPrefs under the mode's key.
/// </summary>
public class Team
{
    const int DEFAULT_SLOTS = 3;
    List<CharacterSlot> m_slots = new List<CharacterSlot>();
    string m_key;
    string m_config;

    public bool TeamEditable = true;
    public List<CharacterSlot> CharacterSlots { get { return m_slots; } }

    public Team(string a_key, string a_config)
    {
        m_key = a_key;
        m_config = a_config;
        InitializeCharacterSlots(a_config);
    }

    // Lays out the slots from the named slot table in Resources (a JSON list of CharacterSlot),
    // three open slots where there is none.
    public void InitializeCharacterSlots(string a_config)
    {
        List<CharacterDetails> kept = GetCharacters();
        m_slots.Clear();
        TextAsset asset = string.IsNullOrEmpty(a_config) ? null : Resources.Load<TextAsset>(a_config);
        if (asset != null) m_slots.AddRange(JsonUtility.FromJson<CharacterSlotTable>(asset.text).m_slots);
        while (m_slots.Count < DEFAULT_SLOTS) m_slots.Add(new CharacterSlot());
        for (int i = 0; i < m_slots.Count && i < kept.Count; i++) m_slots[i].SetCharacter(kept[i]);
    }

    public CharacterDetails GetCharacterForSlot(int a_slot)
    {
        return a_slot >= 0 && a_slot < m_slots.Count ? m_slots[a_slot].GetCharacter() : null;
    }
    public List<CharacterDetails> GetCharacters() { return m_slots.Select(q => q.GetCharacter()).ToList(); }
    public List<CharacterDetails> GetCharacterListForTeam()
    {
        return m_slots.Where(q => q.GetCharacter() != null && q.IsUnlocked()).Select(q => q.GetCharacter()).ToList();
    }
    public int GetNonEmptySlotCount() { return m_slots.Count(q => q.GetCharacter() != null); }
    public int GetUnlockedSlotCount() { return m_slots.Count(q => q.IsUnlocked()); }
    public int GetUnlockedSlotCountForLevel(int a_level) { return m_slots.Count(q => q.m_unlockLevel <= a_level); }
    public bool GetSlotUnlocked(int a_slot, int a_level)
    {
        return a_slot < m_slots.Count && m_slots[a_slot].m_unlockLevel <= a_level;
    }
    public bool IsSlotUnlocked(int a_slot) { return a_slot < m_slots.Count && m_slots[a_slot].IsUnlocked(); }
    public int GetSlotUnlock(int a_slot) { return a_slot < m_slots.Count ? m_slots[a_slot].m_unlockLevel : 0; }
    public float GetHealthForSlot(int a_slot)
    {
        return a_slot >= 0 && a_slot < m_slots.Count ? m_slots[a_slot].Health : 0f;
    }
    public bool IsAllMaleTeam() { return GetCharacterListForTeam().All(q => q.m_IsMale); }
    public bool IsAllFemaleTeam() { return GetCharacterListForTeam().All(q => !q.m_IsMale); }

    public float GetTotalRating(bool a_unlockedOnly)
    {
        return CharacterDetails.GetTeamRating(a_unlockedOnly ? GetCharacterListForTeam() : GetCharacters());
    }

    public bool IsCharacterInTeam(eCharacterNames a_id, eRarity a_rarity, bool a_anyRarity = false)
    {
        return m_slots.Any(q => q.GetCharacter() != null && q.GetCharacter().m_eNames == a_id && (a_anyRarity || q.GetCharacter().CharacterRarity == a_rarity));
    }

    public bool IsCharacterInTeam(CharacterDetails a_character, bool a_anyRarity)
    {
        return a_character != null && IsCharacterInTeam(a_character.m_eNames, a_character.CharacterRarity, a_anyRarity);
    }

    public void SetCharacterForSlot(CharacterDetails a_character, int a_slot)
    {
        while (m_slots.Count <= a_slot) m_slots.Add(new CharacterSlot());
        m_slots[a_slot].SetCharacter(a_character);
        Save();
    }

    public void SetCharactersForSlots(eGameMode a_mode, List<SquadInfo> a_squad, string a_leagueId = "")
    {
        for (int i = 0; i < m_slots.Count; i++)
            m_slots[i].SetCharacter(i < a_squad.Count && a_squad[i].Valid ? FindCharacter(a_squad[i].ID, a_squad[i].Rarity) : null);
        // The chosen team stays until the player quits the run (Reset).
        TeamEditable = false;
        Save();
    }

    public void SetHealthForSlot(float a_health, int a_slot)
    {
        if (a_slot < 0 || a_slot >= m_slots.Count) return;
        m_slots[a_slot].Health = a_health;
        Save();
    }

    // Keeps a character's slot health in step when its maximum health changes.
    public void UpdateSlotHealthInRatio(CharacterDetails a_character)
    {
        foreach (CharacterSlot slot in m_slots)
            if (slot.GetCharacter() == a_character) slot.Health = a_character.CurrentHealth;
    }

    public void ResetCharacters()
    {
        foreach (CharacterSlot slot in m_slots) slot.SetCharacter(null);
        TeamEditable = true;
        Save();
    }

    public void Reset()
    {
        TeamEditable = true;
        InitializeCharacterSlots(m_config);
        ResetCharacters();
    }

    public void ResetAllPlayerSelections() { ResetCharacters(); }

    // Empties the slots and keeps their layout: the items screen reads a list of every slot, and the
    // team select fills no more than a_slots of the unlocked ones.
    public void ResetPvPCharacters(eGameMode a_mode, int a_slots)
    {
        foreach (CharacterSlot slot in m_slots) slot.SetCharacter(null);
        Save();
    }

    static CharacterDetails FindCharacter(eCharacterNames a_id, eRarity a_rarity)
    {
        CharacterDetails owned = GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails(a_id, a_rarity);
        return owned != null ? owned : GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(a_id, a_rarity, true);
    }

    void Save()
    {
        List<string> parts = new List<string>();
        foreach (CharacterSlot slot in m_slots)
        {
            CharacterDetails c = slot.GetCharacter();
            parts.Add(c == null ? "-" : c.m_eNames + "^" + c.CharacterRarity + "^" + slot.Health);
        }
        PlayerPrefs.SetString(m_key, string.Join("|", parts.ToArray()));
        PlayerPrefs.SetInt(m_key + "_Editable", TeamEditable ? 1 : 0);
    }

    public void Load()
    {
        // A run of nodes under way keeps its team (and its health) until the player quits it.
        TeamEditable = PlayerPrefs.GetInt(m_key + "_Editable", 1) == 1;
        string data = PlayerPrefs.GetString(m_key, string.Empty);
        if (string.IsNullOrEmpty(data)) return;
        string[] parts = data.Split('|');
        for (int i = 0; i < parts.Length; i++)
        {
            while (m_slots.Count <= i) m_slots.Add(new CharacterSlot());
            string[] p = parts[i].Split('^');
            if (p.Length < 3) { m_slots[i].SetCharacter(null); continue; }
            m_slots[i].SetCharacter(FindCharacter(Utility.ParseEnum(eCharacterNames.None, p[0]), Utility.ParseEnum(eRarity.NONE, p[1])));
            m_slots[i].Health = Utility.ParseStrToFloat(p[2]);
            // The character's health is the one its slot kept.
            if (m_slots[i].GetCharacter() != null) m_slots[i].GetCharacter().CurrentHealth = m_slots[i].Health;
        }
    }
}

[System.Serializable]
public class CharacterSlotTable
{
    public List<CharacterSlot> m_slots = new List<CharacterSlot>();
}
