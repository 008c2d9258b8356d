/*
 * Builds a story-mode opponent. It picks a one-star character by fight index and sets it up at
 * rank 0 and level 0 with full health. It then rolls a random AI behaviour and draws the AI
 * difficulty from the configured range for the chosen difficulty. The class holds no state, so
 * each call is independent apart from the random rolls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class OpponentDataGenerator
{
    public OpponentDataGenerator()
    {

    }

    public OpponentData GetOpponentData(int a_seasonId, int episodeId, int a_fightId,eDifficulty a_diffMode)
    {
        OpponentData    data = new OpponentData();
        CharacterDetails chData = GetCharacter(a_fightId);
        // The easy range (config entry 0) is the default; MEDIUM uses entry 1 and HARD entry 2.
        // The cast truncates the drawn value toward zero.
        int     multipler = (int)UnityEngine.Random.Range(GameVariables.Instance.StoryModeConfig.EpisodeConfig.DifficultyConfig[0].DiffMinMultiplier, GameVariables.Instance.StoryModeConfig.EpisodeConfig.DifficultyConfig[0].DiffMaxMultiplier);
        
        if(a_diffMode == eDifficulty.MEDIUM)
        {
             multipler = (int)UnityEngine.Random.Range(GameVariables.Instance.StoryModeConfig.EpisodeConfig.DifficultyConfig[1].DiffMinMultiplier, GameVariables.Instance.StoryModeConfig.EpisodeConfig.DifficultyConfig[1].DiffMaxMultiplier);
        }
        if(a_diffMode == eDifficulty.HARD)
        {
             multipler = (int)UnityEngine.Random.Range(GameVariables.Instance.StoryModeConfig.EpisodeConfig.DifficultyConfig[2].DiffMinMultiplier, GameVariables.Instance.StoryModeConfig.EpisodeConfig.DifficultyConfig[2].DiffMaxMultiplier);
        }
			
			data.m_eName = chData.m_eNames;
			data.m_eRarityType = chData.CharacterRarity;
			data.m_rank = GetCharacterRank();
			data.m_level =  GetCharacterLevel();
			// Initialised with multiplier 1 and overdrive 0, so health comes from the base stats
			// at this rank and level.
			chData.InitCharacterDetailsForRankAndLevel(data.m_rank, data.m_level,1, 0);
			chData.CurrentHealth = (int)(float)chData.Health;
			data.m_health = (int)(float)chData.Health;
			data.m_aiBehaviour = GetBehaviour();

        data.m_aiDifficulty = multipler;

        return data;
    }

    CharacterDetails GetCharacter(int a_index)
    {
        List<CharacterDetails> chars = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterDicionary().Values.ToList().Where(q => q.CharacterRarity == eRarity.STAR_1).ToList();
        // The modulo wraps the fight index: with 5 one-star characters, fight 7 picks index 2. If
        // there are no one-star characters, the modulo throws DivideByZeroException.
        return chars[a_index%chars.Count];
    }

    int GetCharacterRank()
    {
        return 0;
    }

    int GetCharacterLevel()
    {
        return 0;
    }

    eAiBalanceInfo GetBehaviour()
    {
        // Splits the roll into rough thirds: below 33 gives Normal, below 66 gives Aggro, and
        // anything else gives Defensive. A roll of 50 gives Aggro.
        float   a_rate = UnityEngine.Random.Range(0f, 100f);
        if (a_rate < 33f)
            return eAiBalanceInfo.B1_Normal;

        if (a_rate < 66f)
            return eAiBalanceInfo.B2_Aggro;

        return eAiBalanceInfo.B3_Defensive;
    }
}
