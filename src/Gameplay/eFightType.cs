/*
 * Lists fight formats with explicit numbers from NONE at -1 through FIGHT_2v2_MIX_TAG at 13; MAX
 * follows at 14, which equals the count of real formats.
 */
namespace Gameplay
{
    public enum eFightType
    {
        NONE = -1,
        FIGHT_1v1 = 0,
        FIGHT_1v1_TITLE = 1,
        FIGHT_TAG = 2,
        FIGHT_TAG_TITLE = 3,
        FIGHT_3v3 = 4,

        FIGHT_1v1_MODIFIED = 5,
        FIGHT_TITLE_MODIFIED = 6,

        FIGHT_SURPRISE = 7,

        FIGHT_HANDICAP = 8,

        FIGHT_3v3_TAG = 9,
        FIGHT_3v3_TAG_TITLE = 10,

        FIGHT_1v3_HANDICAP = 11,

        FIGHT_2v3_HANDICAP = 12,

        FIGHT_2v2_MIX_TAG = 13,

        MAX
    }
}
