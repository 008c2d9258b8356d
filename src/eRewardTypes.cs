/*
 * Reward kinds take 0 to 3; NONE is -1 and MAX is 4.
 */
using UnityEngine;

public enum eRewardTypes
{
    NONE = -1,

    FIGHT_REWARD = 0,
    QUEST_NODE_REWARD,
    EPISODE_REWARD,
    BELT_BONUS_REWARD,

    MAX
};
