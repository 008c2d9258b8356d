/*
 * Bundles delegate fields for game events such as wins, level and rank changes, gacha openings,
 * item use, added characters, finished episodes, special moves and damage dealt. The finalizer and
 * Initialize are empty, so every field starts null until something assigns it.
 */
using UnityEngine;

using System.Collections.Generic;


public class QuestCallbackManager {
    public MyDelegate.DelegateVoidQuadParam<eCharacterNames, eRarity, eCharacterColors, eGameMode> m_OnP1WinAgainst;
    public MyDelegate.DelegateVoidPentaParam<eCharacterNames, eRarity, eCharacterColors, eGameMode, eFightType> m_OnP1Win;
    public MyDelegate.DelegateVoidPentaParam<eCharacterNames, eRarity, eCharacterColors, int, int> m_OnLevelUpFromTo;
    public MyDelegate.DelegateVoidQuadParam<eCharacterNames, eRarity, eCharacterColors, int> m_OnRankUp;
    public MyDelegate.DelegateVoidSingleParam<List<GachaType>> m_OnGachaOpen;
    public MyDelegate.DelegateVoidDualParam<eItemCategory, int> m_OnUseItem;
    public MyDelegate.DelegateVoid m_OnCharAdded;
    public MyDelegate.DelegateVoidSingleParam<eGameMode> m_onEpisodeComplete;
    public MyDelegate.DelegateVoidDualParam<eCardTier, bool> m_OnSpecialDone;
    public MyDelegate.DelegateVoidSingleParam<float> m_OnDamageDone;

    ~QuestCallbackManager()
    {
    }

    public void Initialize()
    {
    }
}
