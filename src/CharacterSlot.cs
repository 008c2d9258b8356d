/// <summary>
/// One place in a team: the character in it, the health it keeps there, the player level that
/// unlocks it and, for the defense team, the class that earns the slot's bonus.
/// </summary>
[System.Serializable]
public class CharacterSlot
{
    public int m_unlockLevel;
    public float m_bonus = 1f;
    public eCharacterColors m_class;
    CharacterDetails m_character;
    float m_health;

    public float BonusForSlot { get { return m_bonus; } }
    public eCharacterColors ClassForDefenseTeam { get { return m_class; } }
    public float Health { get { return m_health; } set { m_health = value; } }

    public CharacterDetails GetCharacter() { return m_character; }

    public void SetCharacter(CharacterDetails a_character)
    {
        m_character = a_character;
        m_health = a_character != null ? a_character.CurrentHealth : 0f;
    }

    public bool IsUnlocked()
    {
        return (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel >= m_unlockLevel;
    }
}
