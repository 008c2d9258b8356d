using UnityEngine;

/// <summary>
/// STORY_1 is 0, so the story number is the value plus 1. MAX (5) counts the stories.
/// </summary>
public enum eStoryLineTypes
{
    NONE = -1,

    STORY_1 = 0,
    STORY_2,
    STORY_3,
    STORY_4,
    STORY_5,

    MAX
}
