/*
 * Numbers show kinds from RAW = 0; the PPV_ entries run 5 to 21.
 */
using UnityEngine;

public enum eShowType
{
    NONE = -1,

    RAW = 0,
    SMACKDOWN,
    ICONS,
    FREE_AGENTS,
    RAW_ANNIVERSARY,
    PPV_RUMBLE,
    PPV_BACKLASH,
    PPV_BATTLEGROUND,
    PPV_FASTLANE,
    PPV_PAYBACK,
    PPV_ELIMINATION,
    PPV_WRESTLEMANIA,
    PPV_ANDREBATTLEROYAL,
    PPV_MONEYINTHEBANK,
    PPV_EXTREMERULES,
    PPV_LADDER,
    PPV_SUMMERSLAM,
    PPV_HELLINACELL,
    PPV_SUPERSHOW,
    PPV_EVOLUTION,
    PPV_SURVIVORSERIES,
    PPV_TLC,

    /// <summary>
    /// MAX follows PPV_TLC = 21, so it is 22.
    /// </summary>
    MAX
}
