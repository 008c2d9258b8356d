using UnityEngine;
using System.Collections.Generic;
using ZalreLia.Utilities;


/// <summary>
/// Asset that lists achievement configuration entries; each entry's position in the list becomes
/// the achievement's ID string.
/// </summary>
public class AchievementList : ScriptableObject
{
    //Achievement configuration entries
    [SerializeField]
    public List<AchData> m_lstAchievements;

    public static string AssetPath = "25_Achievements/AchievementConfigData";

    //Creates a new, empty list
    public void Init()
    {
        // Replaces any existing list, so entries loaded before this call are dropped.
        m_lstAchievements = new List<AchData>();
       
    }

    public void Initialize()
    {
        Init();
    }
}
