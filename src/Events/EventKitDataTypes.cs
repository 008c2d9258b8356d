/*
 * Declares the kit kinds used by events, in blocks of four sizes for heal, revive, team heal and
 * team revive, plus whether a kit's value is a health percentage or health units.
 */
using UnityEngine;

namespace Events
{
    public enum eHealKitType
    {
        /// <summary>
        /// NONE is -1, so HEAL_KIT is 0 and MAX_COUNT comes out as 16, the number of real kit
        /// kinds.
        /// </summary>
        NONE = -1,
        //HealKits
        HEAL_KIT,
        HEAL_KIT_XL,
        HEAL_KIT_XXL,
        HEAL_KIT_3XL,
        //ReviveKits
        REVIVE_KIT,
        REVIVE_KIT_XL,
        REVIVE_KIT_XXL,
        REVIVE_KIT_3XL,

        //TeamHealKits
        TEAM_HEAL_KIT,
        TEAM_HEAL_KIT_XL,
        TEAM_HEAL_KIT_XXL,
        TEAM_HEAL_KIT_3XL,
        //TeamRevives
        TEAM_REVIVE_KIT,
        TEAM_REVIVE_KIT_XL,
        TEAM_REVIVE_KIT_XXL,
        TEAM_REVIVE_KIT_3XL,

        MAX_COUNT
    }

    public enum eHealKitValueType
    {
        HEALTH_PERCENTAGE   = 0,
        HEALTH_UNITS        = 1,
        MAX
    }

}
