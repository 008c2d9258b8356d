/*
 * Numbers visual effects in separate ranges: hit and trail effects from 0, abilities from 100,
 * arena sparkles and props from 200, ground impacts from 300 and a second sparkle set from 400.
 * Within each range values follow list order, and the gaps between ranges let a block grow without
 * renumbering the others. MAX is one past the highest value, not a count of members.
 */
using UnityEngine;

public enum eVFXName
{
    /// <summary>
    /// None is 0, so a default-initialized field of this type holds None.
    /// </summary>
    None = 0,

    Weak,
    Medium,
    Heavy,
    Block,
    /// <summary>
    /// The Normal and Heavy directional sets sit five apart: FX_Normal_Up is 6 and FX_Heavy_Up is
    /// 11.
    /// </summary>
    FX_Normal_Straight,
    FX_Normal_Up,
    FX_Normal_Up_Angle,
    FX_Normal_Down,
    FX_Normal_Down_Angle,
    FX_Heavy_Straight,
    FX_Heavy_Up,
    FX_Heavy_Up_Angle,
    FX_Heavy_Down,
    FX_Heavy_Down_Angle,
    FX_Trail_Normal,
    FX_Trail_Heavy,
    FX_Block,
    FX_Dash_Dust_Trail,
    FX_Dash_Motion_Trail,
    /// <summary>
    /// These two entries hold 20 and 21; removing them would shift every later entry in this block
    /// down by two.
    /// </summary>
    Unused_01,
    Unused_02,
    FX_Turnbuckle_Impact_Normal,
    FX_Turnbuckle_Impact_Heavy,
    FX_Jump_Up,
    FX_Center,
    FX_Trail_Body,
    FX_Certified_G,
    FX_Tag,
    FX_Ladder_Impact_Heavy,
    /// <summary>
    /// This ends the first block at 30; values 31 to 99 are free, so up to 69 entries fit here
    /// before one would equal Ability_1, and C# compiles such duplicate enum values without error.
    /// </summary>
    FX_UnderGround_Impact_Heavy,

    /// <summary>
    /// Ability_N is 99 + N, so Ability_17 is 116.
    /// </summary>
    Ability_1 = 100,
    Ability_2,
    Ability_3,
    Ability_4,
    Ability_5,
    Ability_6,
    Ability_7,
    Ability_8,
    Ability_9,
    Ability_10,
    Ability_11,
    Ability_12,
    Ability_13,
    Ability_14,
    Ability_15,
    Ability_16,
    Ability_17,

    /// <summary>
    /// SparkleNN is 199 + NN for 01 to 80, giving 200 to 279; colors cycle White, Red, Green, Blue,
    /// so (value - 200) % 4 gives 0 for White through 3 for Blue.
    /// </summary>
    Arena_Sparkle01_UU_Group_White = 200,
    Arena_Sparkle02_UU_Group_Red,
    Arena_Sparkle03_UU_Group_Green,
    Arena_Sparkle04_UU_Group_Blue,
    Arena_Sparkle05_UR_Group_White,
    Arena_Sparkle06_UR_Group_Red,
    Arena_Sparkle07_UR_Group_Green,
    Arena_Sparkle08_UR_Group_Blue,
    Arena_Sparkle09_UL_Group_White,
    Arena_Sparkle10_UL_Group_Red,
    Arena_Sparkle11_UL_Group_Green,
    Arena_Sparkle12_UL_Group_Blue,
    Arena_Sparkle13_UU_Group_Loop_White,
    Arena_Sparkle14_UU_Group_Loop_Red,
    Arena_Sparkle15_UU_Group_Loop_Green,
    Arena_Sparkle16_UU_Group_Loop_Blue,
    Arena_Sparkle17_UR_Group_Loop_White,
    Arena_Sparkle18_UR_Group_Loop_Red,
    Arena_Sparkle19_UR_Group_Loop_Green,
    Arena_Sparkle20_UR_Group_Loop_Blue,
    Arena_Sparkle21_UL_Group_Loop_White,
    Arena_Sparkle22_UL_Group_Loop_Red,
    Arena_Sparkle23_UL_Group_Loop_Green,
    Arena_Sparkle24_UL_Group_Loop_Blue,
    Arena_Sparkle25_UU_Single_Loop_White,
    Arena_Sparkle26_UU_Single_Loop_Red,
    Arena_Sparkle27_UU_Single_Loop_Green,
    Arena_Sparkle28_UU_Single_Loop_Blue,
    Arena_Sparkle29_UR_Single_Loop_White,
    Arena_Sparkle30_UR_Single_Loop_Red,
    Arena_Sparkle31_UR_Single_Loop_Green,
    Arena_Sparkle32_UR_Single_Loop_Blue,
    Arena_Sparkle33_UL_Single_Loop_White,
    Arena_Sparkle34_UL_Single_Loop_Red,
    Arena_Sparkle35_UL_Single_Loop_Green,
    Arena_Sparkle36_UL_Single_Loop_Blue,
    Arena_Sparkle37_UU_Single_Spiral_Loop_White,
    Arena_Sparkle38_UU_Single_Spiral_Loop_Red,
    Arena_Sparkle39_UU_Single_Spiral_Loop_Green,
    Arena_Sparkle40_UU_Single_Spiral_Loop_Blue,
    Arena_Sparkle41_UR_Single_Spiral_Loop_White,
    Arena_Sparkle42_UR_Single_Spiral_Loop_Red,
    Arena_Sparkle43_UR_Single_Spiral_Loop_Green,
    Arena_Sparkle44_UR_Single_Spiral_Loop_Blue,
    Arena_Sparkle45_UL_Single_Spiral_Loop_White,
    Arena_Sparkle46_UL_Single_Spiral_Loop_Red,
    Arena_Sparkle47_UL_Single_Spiral_Loop_Green,
    Arena_Sparkle48_UL_Single_Spiral_Loop_Blue,
    Arena_Sparkle49_DD_Single_Spiral_Loop_White,
    Arena_Sparkle50_DD_Single_Spiral_Loop_Red,
    Arena_Sparkle51_DD_Single_Spiral_Loop_Green,
    Arena_Sparkle52_DD_Single_Spiral_Loop_Blue,
    Arena_Sparkle53_DR_Single_Spiral_Loop_White,
    Arena_Sparkle54_DR_Single_Spiral_Loop_Red,
    Arena_Sparkle55_DR_Single_Spiral_Loop_Green,
    Arena_Sparkle56_DR_Single_Spiral_Loop_Blue,
    Arena_Sparkle57_DL_Single_Spiral_Loop_White,
    Arena_Sparkle58_DL_Single_Spiral_Loop_Red,
    Arena_Sparkle59_DL_Single_Spiral_Loop_Green,
    Arena_Sparkle60_DL_Single_Spiral_Loop_Blue,
    Arena_Sparkle61_DD_White,
    Arena_Sparkle62_DD_Red,
    Arena_Sparkle63_DD_Green,
    Arena_Sparkle64_DD_Blue,
    Arena_Sparkle65_DD_Loop_White,
    Arena_Sparkle66_DD_Loop_Red,
    Arena_Sparkle67_DD_Loop_Green,
    Arena_Sparkle68_DD_Loop_Blue,
    Arena_Sparkle69_Small_White,
    Arena_Sparkle70_Small_Red,
    Arena_Sparkle71_Small_Green,
    Arena_Sparkle72_Small_Blue,
    Arena_Sparkle73_Small_Loop_White,
    Arena_Sparkle74_Small_Loop_Red,
    Arena_Sparkle75_Small_Loop_Green,
    Arena_Sparkle76_Small_Loop_Blue,
    Arena_Sparkle77_Fireworks_White,
    Arena_Sparkle78_Fireworks_Red,
    Arena_Sparkle79_Fireworks_Green,
    Arena_Sparkle80_Fireworks_Blue,
    /// <summary>
    /// Arena_Smoke continues at 280, right after Sparkle80 at 279.
    /// </summary>
    Arena_Smoke,
    Arena_Fire_Taker,
    Arena_Fire_Kane,
    /// <summary>
    /// The Rainbow entries carry 81 to 83 in their names but values 283 to 285, so the 199 + NN
    /// rule stops at 80.
    /// </summary>
    Arena_Sparkle81_UU_Group_Loop_Rainbow,
    Arena_Sparkle82_UR_Group_Loop_Rainbow,
    Arena_Sparkle83_UL_Group_Loop_Rainbow,
    FX_Arena_Confetti,
    /// <summary>
    /// This block ends at 287, leaving 288 to 299; a thirteenth added entry would reach 300 and
    /// equal FX_Ground_Impact_Normal.
    /// </summary>
    FX_Arena_Dollar,

    /// <summary>
    /// Ground impacts take 300 to 302; 303 to 399 stay free before the next block.
    /// </summary>
    FX_Ground_Impact_Normal = 300,
    FX_Ground_Impact_Heavy,
    FX_Ground_Impact_Light,

    /// <summary>
    /// Arena_F_SparkleNN is 399 + NN, giving 400 to 439; colors cycle Gold, Pink, Cyan, Violet, so
    /// (value - 400) % 4 gives 0 for Gold through 3 for Violet.
    /// </summary>
    Arena_F_Sparkle01_UU_Group_Gold = 400,
    Arena_F_Sparkle02_UU_Group_Pink,
    Arena_F_Sparkle03_UU_Group_Cyan,
    Arena_F_Sparkle04_UU_Group_Violet,
    Arena_F_Sparkle05_UR_Group_Gold,
    Arena_F_Sparkle06_UR_Group_Pink,
    Arena_F_Sparkle07_UR_Group_Cyan,
    Arena_F_Sparkle08_UR_Group_Violet,
    Arena_F_Sparkle09_UL_Group_Gold,
    Arena_F_Sparkle10_UL_Group_Pink,
    Arena_F_Sparkle11_UL_Group_Cyan,
    Arena_F_Sparkle12_UL_Group_Violet,
    Arena_F_Sparkle13_UU_Group_Loop_Gold,
    Arena_F_Sparkle14_UU_Group_Loop_Pink,
    Arena_F_Sparkle15_UU_Group_Loop_Cyan,
    Arena_F_Sparkle16_UU_Group_Loop_Violet,
    Arena_F_Sparkle17_UR_Group_Loop_Gold,
    Arena_F_Sparkle18_UR_Group_Loop_Pink,
    Arena_F_Sparkle19_UR_Group_Loop_Cyan,
    Arena_F_Sparkle20_UR_Group_Loop_Violet,
    Arena_F_Sparkle21_UL_Group_Loop_Gold,
    Arena_F_Sparkle22_UL_Group_Loop_Pink,
    Arena_F_Sparkle23_UL_Group_Loop_Cyan,
    Arena_F_Sparkle24_UL_Group_Loop_Violet,
    Arena_F_Sparkle25_UU_Single_Loop_Gold,
    Arena_F_Sparkle26_UU_Single_Loop_Pink,
    Arena_F_Sparkle27_UU_Single_Loop_Cyan,
    Arena_F_Sparkle28_UU_Single_Loop_Violet,
    Arena_F_Sparkle29_UR_Single_Loop_Gold,
    Arena_F_Sparkle30_UR_Single_Loop_Pink,
    Arena_F_Sparkle31_UR_Single_Loop_Cyan,
    Arena_F_Sparkle32_UR_Single_Loop_Violet,
    Arena_F_Sparkle33_UL_Single_Loop_Gold,
    Arena_F_Sparkle34_UL_Single_Loop_Pink,
    Arena_F_Sparkle35_UL_Single_Loop_Cyan,
    Arena_F_Sparkle36_UL_Single_Loop_Violet,
    Arena_F_Sparkle37_Small_Gold,
    Arena_F_Sparkle38_Small_Pink,
    Arena_F_Sparkle39_Small_Cyan,
    Arena_F_Sparkle40_Small_Violet,

    /// <summary>
    /// MAX follows 439 and so is 440.
    /// </summary>
    MAX
}
