using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable]
public class CharMasterCollection : ScriptableObject
{
    [SerializeField]
    private List<CharacterDetails> m_CharCollection;

    public Dictionary<eCharacterNames, List<CharacterDetails>> m_CharSortedData;

    public SynergyCollection m_SynergyCollection;
    public string m_strSynergyCollectionPath;

    //==========================================
    [System.Serializable]
    class CharDetailsSavingWrapper {
        public List<CharacterDetails> m_CharDetailsList = new List<CharacterDetails>();
        public SynergyCollection m_SynergyCollection;
        public string m_strSynergyCollectionPath;
    }

    //==========================================

    // Call Save() when any changes are made
    [ContextMenu("Save")]
    public void Save()
    {
        CharDetailsSavingWrapper wrapper = new CharDetailsSavingWrapper();
        wrapper.m_CharDetailsList = this.m_CharCollection;
        wrapper.m_SynergyCollection = m_SynergyCollection;
        wrapper.m_strSynergyCollectionPath = m_strSynergyCollectionPath;
        iCDNUnityJSON json = new iCDNUnityJSON();
		json.SetObject( wrapper, "CharacterFiles/Char_Master_Collection.txt", typeof( CharDetailsSavingWrapper ) );
        Utility.RefreshAssetOnSave(Utility.GetProjectPathFromCDNPath("CharacterFiles/Char_Master_Collection.txt"));
    }

    [ContextMenu("Load")]
    void Load()
    {
        iCDNUnityJSON json = new iCDNUnityJSON();
        CharDetailsSavingWrapper wrapper = (CharDetailsSavingWrapper)json.GetObject("CharacterFiles/Char_Master_Collection.txt", typeof(CharDetailsSavingWrapper));
        if (wrapper != null)
        {
            m_SynergyCollection = (SynergyCollection)Resources.Load(wrapper.m_strSynergyCollectionPath, typeof(SynergyCollection));
            m_CharCollection = wrapper.m_CharDetailsList;
        }
    }

    public void Init()
    {
        if (m_CharCollection == null)
        {
            m_CharCollection = new List<CharacterDetails>();
        }

        if (m_CharSortedData == null)
        {
            m_CharSortedData = new Dictionary<eCharacterNames, List<CharacterDetails>>();
            List<eCharacterNames> _Names = Enum.GetValues(typeof(eCharacterNames)).Cast<eCharacterNames>().ToList();
            for (int i = 0; i < _Names.Count; ++i)
            {
                if (_Names[i] != eCharacterNames.MAX && _Names[i] != eCharacterNames.None)
                {
                    m_CharSortedData.Add(_Names[i], m_CharCollection.Where(_Character => _Character.CharNameEnum == _Names[i]).ToList());
                }
            }
        }
    }

    public void UpdateCharCollection()
    {
        m_CharCollection = new List<CharacterDetails>();
        foreach (var item in m_CharSortedData)
        {
            m_CharCollection.AddRange(m_CharSortedData[item.Key]);
        }

        for (int i = 0; i < m_CharCollection.Count; i++)
        {
            Debug.Log("Char no " + i + " Character = " + m_CharCollection[i].m_name);
        }
    }

    //Duplicate Char name data validation
    public eCharacterNames ValidateCharSortedData()
    {
        eCharacterNames _ReturnParam = eCharacterNames.None;
        foreach (var CharSortedData in m_CharSortedData)
        {
            if (CharSortedData.Value.FindAll(t => t.CharacterRarity == eRarity.STAR_1).ToList().Count > 1)
            {
                _ReturnParam = CharSortedData.Key;
                break;
            }
            if (CharSortedData.Value.FindAll(t => t.CharacterRarity == eRarity.STAR_2).ToList().Count > 1)
            {
                _ReturnParam = CharSortedData.Key;
                break;
            }
            if (CharSortedData.Value.FindAll(t => t.CharacterRarity == eRarity.STAR_3).ToList().Count > 1)
            {
                _ReturnParam = CharSortedData.Key;
                break;
            }
            if (CharSortedData.Value.FindAll(t => t.CharacterRarity == eRarity.STAR_4).ToList().Count > 1)
            {
                _ReturnParam = CharSortedData.Key;
                break;
            }
            if (CharSortedData.Value.FindAll(t => t.CharacterRarity == eRarity.HERO).ToList().Count > 1)
            {
                _ReturnParam = CharSortedData.Key;
                break;
            }
        }
        return _ReturnParam;
    }

    public List<CharacterDetails> CharCollection {
        get
        {
            return m_CharCollection;
        }
        set
        {
            m_CharCollection = value;
        }
    }

    private Dictionary<string, CharacterDetails> m_characterDict = new Dictionary<string, CharacterDetails>();

    public void Initialize()
    {
        Load();

        if (m_CharCollection != null && m_CharCollection.Count > 0)
        {
            for (int i = 0; i < m_CharCollection.Count; i++)
            {
                m_CharCollection[i].InitializeCharRankList();
            }
        }

        m_characterDict = m_CharCollection.ToDictionary(e => e.GetCharacterKey(), e => e);

        for (int i = 0; i < m_CharCollection.Count; i++)
        {
            for (int j = 0; j < m_CharCollection[i].m_SynergyList.Count; j++)
            {
                SynergyData collectionData = GameManager.Instance.MyWareHouse.MySynergyCollection.GetSynergy(m_CharCollection[i].m_SynergyList[j].m_eSynergyID, true);
                m_CharCollection[i].m_SynergyList[j].m_SynergyData = collectionData != null ? new SynergyData(collectionData) : null;
            }
        }

        for (int i = 0; i < m_CharCollection.Count; i++)
        {
            m_CharCollection[i].CurrentRank = 0;
            m_CharCollection[i].CurrentLevel = 0;
            m_CharCollection[i].InitCharacterDetails(false);
        }
    }

    public Dictionary<string, CharacterDetails> GetCharacterDicionary()
    {
        return m_characterDict;
    }

    public CharacterDetails GetCharacter(eCharacterNames charType, eRarity type, bool a_CreateNew = true)
    {
        string nameTypeKey = charType.ToString() + type.ToString();
        if(a_CreateNew)
        {
            if (m_characterDict.ContainsKey(nameTypeKey))
            {
                return new CharacterDetails(m_characterDict[nameTypeKey]);
            }
        }
        else
        {
            if (m_characterDict.ContainsKey(nameTypeKey))
            {
                return m_characterDict[nameTypeKey];
            }
        }

        Debug.Log("Character Not Found: " + nameTypeKey);
        return null;
    }

    public bool GetCharacterValid(eCharacterNames charType, eRarity type)
    {
        string nameTypeKey = charType.ToString() + type.ToString();
        return (m_characterDict.ContainsKey(nameTypeKey) && (m_characterDict[nameTypeKey].m_disableCharacter == false));
    }

    public CharacterDetails GetCharacterOfLowestRarity(eCharacterNames charType, bool a_CreateNew = true)
    {
        int lowestRarity = -1;
        string charKey = charType.ToString() + ((eRarity)lowestRarity).ToString();
        lowestRarity = (int)eRarity.STAR_1;
        while (lowestRarity < (int)eRarity.MAX)
        {
            charKey = charType.ToString() + ((eRarity)lowestRarity).ToString();
            if (a_CreateNew)
            {
                if (m_characterDict.ContainsKey(charKey) && m_characterDict[charKey].m_disableCharacter == false)
                {
                    return new CharacterDetails(m_characterDict[charKey]);
                }
            }
            else
            {
                if (m_characterDict.ContainsKey(charKey) && m_characterDict[charKey].m_disableCharacter == false)
                {
                    return m_characterDict[charKey];
                }
            }
            lowestRarity++;
        }

        Debug.Log("Character Not Found: " + charKey);
        return null;
    }

    public bool DoesCharacterExistsWithKey(string a_key)
    {
        if (m_characterDict != null)
        {
            if (m_characterDict.ContainsKey(a_key))
                return true;
        }
        return false;
    }

    public CharacterDetails GetCharacterByCharacterName(eCharacterNames charType)
    {
        var charDetails = m_characterDict.Where(x => x.Value.CharNameEnum == charType).
            Select(x => x.Value).ToList<CharacterDetails>();
        if (charDetails.Count > 0)
        {
            return charDetails[0];
        }
        return null;
    }

    public List<CharacterDetails> GetCharactersByRarity(eRarity rarity)
    {
        var charBasedOnRarity = m_characterDict.Where(x => (x.Value.CharacterRarity == rarity && x.Value.m_disableCharacter == false)).
            Select(x => x.Value).ToList<CharacterDetails>();
        return charBasedOnRarity;
    }

    public CharacterDetails GetRandomCharacterByRarity(eRarity rarity)
    {
        var charBasedOnRarity = m_characterDict.Where(x => (x.Value.CharacterRarity == rarity
            && x.Value.m_disableCharacter == false)).
            Select(x => x.Value).ToList<CharacterDetails>();
        if (charBasedOnRarity.Count > 0)
        {
            return new CharacterDetails(charBasedOnRarity[UnityEngine.Random.Range(0, charBasedOnRarity.Count)]);
        }
        return null;
    }

    public CharacterDetails GetRandomCharacterByRarity(eRarity rarity , List<eCharacterNames> a_excludeList)
    {
        var charBasedOnRarity = m_characterDict.Where(x => (x.Value.CharacterRarity == rarity
            && x.Value.m_disableCharacter == false && !a_excludeList.Contains(x.Value.CharNameEnum))).
            Select(x => x.Value).ToList<CharacterDetails>();
        if (charBasedOnRarity.Count > 0)
        {
            return new CharacterDetails(charBasedOnRarity[UnityEngine.Random.Range(0, charBasedOnRarity.Count)]);
        }
        return null;
    }

    public CharacterDetails GetRandomCharacterByRarityOfSameGender(eRarity rarity, bool isMale)
    {
        List<CharacterDetails> charBasedOnRarityAndGender = new List<CharacterDetails>();
        charBasedOnRarityAndGender = m_characterDict.Where(x => (x.Value.CharacterRarity == rarity 
            && x.Value.m_disableCharacter == false && x.Value.m_IsMale == isMale)).
            Select(x => x.Value).ToList<CharacterDetails>();

        if (charBasedOnRarityAndGender != null && charBasedOnRarityAndGender.Count > 0)
        {
            return new CharacterDetails(charBasedOnRarityAndGender[UnityEngine.Random.Range(0, charBasedOnRarityAndGender.Count)]);
        }
        return null;
    }

    public CharacterDetails GetRandomCharacterByRarityOfSameGender(eRarity rarity, bool isMale, List<eCharacterNames> a_excludeList)
    {
        List<CharacterDetails> charBasedOnRarityAndGender = new List<CharacterDetails>();
        charBasedOnRarityAndGender = m_characterDict.Where(x => (x.Value.CharacterRarity == rarity
            && x.Value.m_disableCharacter == false && x.Value.m_IsMale == isMale && !a_excludeList.Contains(x.Value.CharNameEnum))).
            Select(x => x.Value).ToList<CharacterDetails>();

        if (charBasedOnRarityAndGender.Count > 0)
        {
            return new CharacterDetails(charBasedOnRarityAndGender[UnityEngine.Random.Range(0, charBasedOnRarityAndGender.Count)]);
        }
        return null;
    }

    public List<CharacterDetails> GetCharacterListForShowClassAndRarity(ePvEEventRandomOpponentType a_randomType, eShowType a_showType,
        eRarity a_rarity, eCharacterColors a_class)
    {
        var itemCharDetails = m_characterDict.Where(x => x.Value.m_disableCharacter == false).
            Select(x => x.Value).ToList<CharacterDetails>();

        if (a_randomType == ePvEEventRandomOpponentType.SHOW
            || a_randomType == ePvEEventRandomOpponentType.RARITY_SHOW
            || a_randomType == ePvEEventRandomOpponentType.CLASS_SHOW)
        {
            if (a_showType > eShowType.NONE && a_showType < eShowType.MAX)
            {
                itemCharDetails = itemCharDetails.Where(x => x.m_ShowList.Contains(a_showType)).ToList<CharacterDetails>();
            }
        }

        if (a_randomType == ePvEEventRandomOpponentType.RARITY
            || a_randomType == ePvEEventRandomOpponentType.RARITY_SHOW
            || a_randomType == ePvEEventRandomOpponentType.CLASS_RARITY)
        {
            if (a_rarity >= eRarity.STAR_1 && a_rarity < eRarity.MAX)
            {
                itemCharDetails = itemCharDetails.Where(x => x.CharacterRarity == a_rarity).ToList<CharacterDetails>();
            }
        }

        if (a_randomType == ePvEEventRandomOpponentType.NONE
            || a_randomType == ePvEEventRandomOpponentType.CLASS_SHOW
            || a_randomType == ePvEEventRandomOpponentType.CLASS_RARITY)
        {
            if (a_class >= eCharacterColors.TECHNICAL && a_class < eCharacterColors.MAX)
            {
                itemCharDetails = itemCharDetails.Where(x => x.CharacterColor == a_class).ToList<CharacterDetails>();
            }
        }

        return itemCharDetails;
    }

    public CharacterDetails GetFirstCharacterDetail()
    {
        if (m_characterDict != null)
        {
            var item = m_characterDict.First();
            return item.Value;
        }

        return null;
    }

    public OpponentData GetOpponentClosestToRating(float a_rating, TemplateOpponent a_opponent,
        eRarity a_baseRarity, eRarity a_maxRarity, bool a_bIsTitleFight, List<eCharacterNames> a_charactertoExclude, bool a_maleOnly, bool a_bShowLogs = false)
    {
        StoryModeProgressionData a_progressStory = GameManager.Instance.ProgressionData.GetStoryModeData(-1);

        Dictionary<string, CharacterDetails> characterDict;

        eOpponentType a_determineType = a_opponent.m_opponentType; 
        
        if (a_bIsTitleFight)
        {
            a_determineType = eOpponentType.RIVAL;
        }

        switch (a_determineType)
        {
            case eOpponentType.RANDOM:
                {
                    characterDict = m_characterDict.Where(x => x.Value.m_disableCharacter == false 
                    && (a_progressStory.GetIsRivalID(x.Value.CharNameEnum) == false) 
                    && !a_charactertoExclude.Contains(x.Value.m_IsActualChar)
                    && x.Value.m_IsMale == a_maleOnly).
                        ToDictionary(x => x.Key, x => x.Value);
                 }
                 break;
               case eOpponentType.CLASS_TYPE:
                   {
		                characterDict = m_characterDict.Where(x => x.Value.m_disableCharacter == false 
		                    && x.Value.CharacterColor == a_opponent.m_opponentClass).
		                    ToDictionary(x => x.Key, x => x.Value);

                        characterDict = characterDict.Where(x=> ((a_progressStory.GetIsRivalID(x.Value.CharNameEnum) == false)
                            && !a_charactertoExclude.Contains(x.Value.m_IsActualChar)
                             && x.Value.m_IsMale == a_maleOnly)).
                            ToDictionary(x => x.Key, x => x.Value);
                    }
                    break;
               case eOpponentType.SPECIFIC:
                    {
		              
                        if (a_progressStory.GetIsRivalID(a_opponent.m_opponentName)
                            || a_charactertoExclude.Contains(a_opponent.m_opponentName))
	                     {
		                        characterDict = m_characterDict.Where(x => x.Value.m_disableCharacter == false
		                        && x.Value.m_IsMale == a_maleOnly
		                        && a_progressStory.GetIsRivalID(x.Value.CharNameEnum) == false 
                                && !a_charactertoExclude.Contains(x.Value.m_IsActualChar)).
		                        ToDictionary(x => x.Key, x => x.Value);
		
		                        Debug.LogError("OpponentType Specific, Opponent is same as rival " + a_progressStory.CurrentRivalCharacter + " Will search Random Opponent");
	                    }
	                    else
	                    {
		                        characterDict = m_characterDict.Where(x => x.Value.m_disableCharacter == false &&
		                            x.Value.CharNameEnum == a_opponent.m_opponentName &&
		                            x.Value.CharacterRarity == a_opponent.m_opponentRarity
                                    && x.Value.m_IsMale == a_maleOnly)
		                            .ToDictionary(x => x.Key, x => x.Value);
                    }
                }
                break;
              case eOpponentType.RIVAL:
                    {
						
			             if (a_progressStory.CurrentRivalCharacter == eCharacterNames.None
                            || a_progressStory.CurrentRivalRarity == eRarity.NONE)
		                 {  
		                        SquadInfo _DefaultRivalInfo = a_progressStory.GetRivalChoice(0);
                                characterDict = m_characterDict.Where(x => x.Value.m_disableCharacter == false &&
                                x.Value.CharNameEnum == _DefaultRivalInfo.ID &&
                                x.Value.CharacterRarity == _DefaultRivalInfo.Rarity
                                && x.Value.m_IsMale == a_maleOnly).
                                ToDictionary(x => x.Key, x => x.Value);

		                        a_baseRarity = _DefaultRivalInfo.Rarity;
		                 }
		                 else
		                 {
                                characterDict = m_characterDict.Where(x => x.Value.m_disableCharacter == false &&
                                x.Value.CharNameEnum == a_progressStory.CurrentRivalCharacter &&
                                x.Value.CharacterRarity == a_progressStory.CurrentRivalRarity
                                && x.Value.m_IsMale == a_maleOnly).
                                 ToDictionary(x => x.Key, x => x.Value);

		                        a_baseRarity = a_maxRarity = a_progressStory.CurrentRivalRarity;
		                 }
                    }
                    break;
               default:
                    {
                        characterDict = m_characterDict.Where(x => (x.Value.m_disableCharacter == false
                        && x.Value.m_IsMale == a_maleOnly)).
                       ToDictionary(x => x.Key, x => x.Value);
                      
                    }
                    break;
        }
		
		Debug.Log("GetOpponentClosestToRating() - " + a_determineType);
        List<OpponentData> charDetailsList = GetOpponentFromCharacterList(a_rating, characterDict, a_baseRarity, a_maxRarity, a_charactertoExclude,
            a_determineType, a_maleOnly, a_bShowLogs);

        OpponentData oppData = null;
        if (charDetailsList == null || charDetailsList.Count == 0)
        {
            Debug.LogError(" opponentList count = "+ charDetailsList.Count);
        }
        else
        {
            oppData = charDetailsList[UnityEngine.Random.Range(0, charDetailsList.Count)];
        }
        return oppData;
    }

    private List<OpponentData> GetOpponentFromCharacterList(float a_rating,
        Dictionary<string, CharacterDetails> a_characterDict, eRarity a_baseRarity, eRarity a_maxRarity,
        List<eCharacterNames> a_charactertoExclude, eOpponentType a_oppType, 
        bool a_maleOnly, bool a_bShowLogs = false, int a_pass = 1, bool a_poolExhausted = false)
    {
        List<OpponentData> opponentList = new List<OpponentData>();
        bool poolExhausted = a_poolExhausted;

        if (a_characterDict.Count == 0)
        {
            //Randomization failed , so return character from pool. Doesn't matter.
            StoryModeProgressionData a_progressStory = GameManager.Instance.ProgressionData.GetStoryModeData(-1);

            a_characterDict = m_characterDict.Where(x => (x.Value.m_disableCharacter == false
            && (a_progressStory.GetIsRivalID(x.Value.CharNameEnum) == false) && !a_charactertoExclude.Contains(x.Value.m_IsActualChar)
            && x.Value.m_IsMale == a_maleOnly)).
               ToDictionary(x => x.Key, x => x.Value);

            //Expanding the pool by raising the max rarity
            if (a_maxRarity < eRarity.STAR_2
                && (float)((float)a_charactertoExclude.Count * 0.65f) > (float)a_characterDict.Count)
            {
                a_maxRarity++;
            }

            if (a_characterDict.Count <= 0)
            {
                if (a_bShowLogs)
                    Debug.Log("CharacterDict EXCLUDED EVERYTHING! - PASS: " + a_pass);

                poolExhausted = true;

                a_characterDict = m_characterDict.Where(x => (x.Value.m_disableCharacter == false
                && x.Value.m_IsMale == a_maleOnly)).
                ToDictionary(x => x.Key, x => x.Value);
            }
        }

        int randIndex = UnityEngine.Random.Range(0, a_characterDict.Count);
        CharacterDetails charDetails = a_characterDict.ElementAt(randIndex).Value;

        Dictionary<string, CharacterDetails> charDictForSpecificAttempt = null;
        if (a_oppType == eOpponentType.RIVAL)
        {
            charDictForSpecificAttempt = m_characterDict.Where(q => q.Value.CharNameEnum == charDetails.CharNameEnum).
                ToDictionary(q => q.Key, q => q.Value);
        }
        else
        {
            charDictForSpecificAttempt = m_characterDict.Where(q => q.Value.m_IsActualChar == charDetails.m_IsActualChar).
                ToDictionary(q => q.Key, q => q.Value);
        }

        float valid_Range = -1;

        float diff = GameManager.Instance.m_gameVariables.StoryModeConfig.EpisodeConfig.MinDifference;
        int i = 0;
        randIndex = -1;
        foreach (var keyValue in charDictForSpecificAttempt)
        {
            if (keyValue.Value.CharacterRarity == eRarity.HERO)
            {
                ++i;
                continue;
            }
            if (keyValue.Value.CharacterRarity < a_baseRarity || keyValue.Value.CharacterRarity > a_maxRarity)
            {
                ++i;
                continue;
            }
            valid_Range = Mathf.Abs((float)keyValue.Value.m_MinCharRating - a_rating);
            if (valid_Range < diff)
            {
                diff = valid_Range;
                randIndex = i;
            }

            ++i;
        }

        if (charDictForSpecificAttempt.Count > randIndex && randIndex != -1)
        {
            charDetails = charDictForSpecificAttempt.ElementAt(randIndex).Value;
            CharUpgradeInfo _UpgradeInfo = charDetails.GetRankAndLevelClosestToRating(a_rating);
            if (_UpgradeInfo != null)
            {
                OpponentData _Opponent = new OpponentData();
                _Opponent.m_level = _UpgradeInfo.Level;
                _Opponent.m_rank = _UpgradeInfo.Rank;
                _Opponent.m_eName = charDetails.m_eNames;
                _Opponent.m_eRarityType = charDetails.CharacterRarity;
                _Opponent.m_aiBehaviour = charDetails.m_aiType;
                _Opponent.m_aiDifficulty = 50;
                
                _Opponent.m_statMultiplier = (float)((float)a_rating / (float)charDetails.CharRating);

                charDetails.InitCharacterDetailsForRankAndLevel(_Opponent.m_rank, _Opponent.m_level, 1f, 0);
                charDetails.CurrentHealth = (int)((float)charDetails.Health);
                _Opponent.m_health = ((int)(float)charDetails.Health);

                opponentList.Add(_Opponent);
            }
        }
        else
        {
            if(charDetails!=null)
            {
                a_charactertoExclude.Add(charDetails.CharNameEnum);
                a_charactertoExclude.Add(charDetails.m_IsActualChar);
            }
            // Once everything was excluded, the fallback pool is searched without refilling it:
            // each failed character leaves it, and an empty pool ends the search.
            if (poolExhausted)
                a_characterDict = a_characterDict.Where(x => x.Value.m_IsActualChar != charDetails.m_IsActualChar).ToDictionary(x => x.Key, x => x.Value);
            else
                a_characterDict.Clear();
            if (poolExhausted && a_characterDict.Count == 0)
                return opponentList;
            opponentList = GetOpponentFromCharacterList(a_rating, a_characterDict, a_baseRarity, a_maxRarity,
            a_charactertoExclude, a_oppType, a_maleOnly, a_bShowLogs, ++a_pass, poolExhausted);
        }

        return opponentList;
    }

    public int GetCharsCountByRarity(eRarity type)
    {
        return m_CharCollection.FindAll(t => t.CharacterRarity == type).Count;
    }

    public int GetDisableCharactersCount()
    {
        return m_CharCollection.FindAll(t => t.m_disableCharacter == true).Count;
    }
    public List<CharacterDetails> GetDisableCharacters()
    {
        return m_CharCollection.FindAll(t => t.m_disableCharacter == true);
    }
    public eRarity GetLowestRarityForID( eCharacterNames id )
    {
        int lowestRarity = (int)eRarity.STAR_1;
        int highestRarity = ( int )eRarity.HERO;
        string charKey = string.Empty;
        for( int i = lowestRarity; i < highestRarity; ++i )
        {
            charKey = id.ToString() + ( (eRarity)i ).ToString();
            if( m_characterDict.ContainsKey( charKey ) )
            {
                return m_characterDict[ charKey ].CharacterRarity;
            }
        }
        return eRarity.NONE;
    }
    public bool IsCharacterMale( eCharacterNames a_eName, eRarity a_eRarity )
    {
        bool isMale = true;
        string charKey = a_eName.ToString() + a_eRarity.ToString();

        if (m_characterDict.ContainsKey(charKey))
        {
            return m_characterDict[charKey].m_IsMale == isMale;
        }

        return false;
    }

    public bool IsCharacterFemale(eCharacterNames a_eName, eRarity a_eRarity)
    {
        string charKey = a_eName.ToString() + a_eRarity.ToString();
        Debug.LogError("Char key = " + charKey);
        if (m_characterDict.ContainsKey(charKey))
        {
            return m_characterDict[charKey].m_IsMale == false;
        }

        return false;
    }

    public eCharacterNames GetActualCharacterNameEnum( eCharacterNames _Name, eRarity _Rarity )
    {
        string charKey = _Name.ToString() +  _Rarity.ToString();
        if(m_characterDict.ContainsKey( charKey ))
        {
            return m_characterDict[charKey].m_IsActualChar;
        }
        return _Name;
    }
	
    public eCharacterNames GetActualCharacterNameEnum( eCharacterNames _Name )
    {
        string charKey = string.Empty;

        for(int i=0; i < (int)eRarity.HERO ; ++i )
        {
            charKey = _Name.ToString() + ( (eRarity)i ).ToString();
            if (m_characterDict.ContainsKey( charKey ))
            {
                return m_characterDict[charKey].m_IsActualChar;
            }
        }

        return _Name;
    }
    public List<CharacterDetails> GetAllCharactersUnowned(List<COwnedCharacter> ownedCharacters)
    {
        return m_CharCollection.FindAll(x => x.m_disableCharacter == false && 
        !(ownedCharacters.Exists(y => y.IsMatch(x) == true)));
    }

    public List<CharacterDetails> GetAllCharactersWithIsActualChar(eCharacterNames _Name, bool bExcludeDisabled = true)
    {
        List<CharacterDetails> _CharDetails = new List<CharacterDetails>();
        for( int i = 0; i < m_CharCollection.Count; ++i )
        {
            if(m_CharCollection[i].m_IsActualChar == _Name)
            {
                if(bExcludeDisabled)
                {
                    if(m_CharCollection[i].m_disableCharacter == false)
                    {
                        _CharDetails.Add(new CharacterDetails(m_CharCollection[i]));
                    }
                }
                else
                {
                    _CharDetails.Add(new CharacterDetails(m_CharCollection[i]));
                }
            }
        }

        return _CharDetails;
    }

    public CharacterDetails GetCharacterOfLowestRarityForSynergy(eCharacterNames charType)
    {
        List<CharacterDetails> _CharDetailsList = GetAllCharactersWithIsActualChar(charType, false);
        Dictionary<eRarity, List<CharacterDetails>> _RarityCharDetailsDict = new Dictionary<eRarity, List<CharacterDetails>>();
        if(_CharDetailsList != null && _CharDetailsList.Count > 0)
        {
            for(int i = 0; i < _CharDetailsList.Count; ++i)
            {
                if(_RarityCharDetailsDict.ContainsKey(_CharDetailsList[i].CharacterRarity) == false)
                {
                    _RarityCharDetailsDict.Add(_CharDetailsList[i].CharacterRarity, new List<CharacterDetails>());
                    _RarityCharDetailsDict[_CharDetailsList[i].CharacterRarity].Add(_CharDetailsList[i]);
                }
                else
                {
                    _RarityCharDetailsDict[_CharDetailsList[i].CharacterRarity].Add(_CharDetailsList[i]);
                }
            }

            for(int i = 0; i <= (int)eRarity.HERO; ++i)
            {
                if(_RarityCharDetailsDict.ContainsKey((eRarity)i) == true)
                {
                    return _RarityCharDetailsDict[(eRarity)i].OrderBy(x => (float)x.CharRating).ToList()[0];
                }
            }

            return _CharDetailsList[0];
        }

        return null;
    }

    public static int GetCharacterAdvantage(eCharacterColors t1, eCharacterColors t2)
    {
        switch (t1)
        {
            case eCharacterColors.BRAWLER:
                {
                    if (t2 == eCharacterColors.WILDCARD)
                    {
                        return 1;
                    }
                    else if (t2 == eCharacterColors.SHOWMAN)
                    {
                        return -1;
                    }
                }
                break;
            case eCharacterColors.WILDCARD:
                {
                    if (t2 == eCharacterColors.TECHNICAL)
                    {
                        return 1;
                    }
                    else if (t2 == eCharacterColors.BRAWLER)
                    {
                        return -1;
                    }
                }
                break;
            case eCharacterColors.TECHNICAL:
                {
                    if (t2 == eCharacterColors.POWERHOUSE)
                    {
                        return 1;
                    }
                    else if (t2 == eCharacterColors.WILDCARD)
                    {
                        return -1;
                    }
                }
                break;
            case eCharacterColors.POWERHOUSE:
                {
                    if (t2 == eCharacterColors.HIGHFLYER)
                    {
                        return 1;
                    }
                    if (t2 == eCharacterColors.TECHNICAL)
                    {
                        return -1;
                    }
                }
                break;
            case eCharacterColors.HIGHFLYER:
                {
                    if (t2 == eCharacterColors.SHOWMAN)
                    {
                        return 1;
                    }
                    else if (t2 == eCharacterColors.POWERHOUSE)
                    {
                        return -1;
                    }
                }
                break;
            case eCharacterColors.SHOWMAN:
                {
                    if (t2 == eCharacterColors.BRAWLER)
                    {
                        return 1;
                    }
                    else if (t2 == eCharacterColors.HIGHFLYER)
                    {
                        return -1;
                    }
                }
                break;
        }
        return 0;
    }
}
