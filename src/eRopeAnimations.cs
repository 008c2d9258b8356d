/*
 * Gives every rope animation an explicit number, running without gaps from NONE = 0 to
 * HandSpringElbowSmash_Rope_Anim = 85, so moving an entry within the list leaves its value
 * unchanged.
 */
using UnityEngine;

public enum eRopeAnimations
{
    /// <summary>
    /// NONE is 0 and separate from RESET at 1, so a default-initialized field of this type holds
    /// NONE, not RESET.
    /// </summary>
    NONE = 0,

    RESET = 1,
    Irish_Whip = 2,
    Rope_Bounce = 3,
    PhenomenalForearm = 4,
    LostInWoods = 5,
    RunningSenton = 6,
    LunaticLariat = 7,
    /// <summary>
    /// LostInTheWoods = 8 is a member distinct from LostInWoods = 5, so the two names do not
    /// compare equal.
    /// </summary>
    LostInTheWoods = 8,
    RunningOneHandedBulldog = 9,
    KnuckleShuffle = 10,
    PeoplesElbow_Rope_Part_1 = 11,
    PeoplesElbow_Rope_Part_2 = 12,
    RopeHungDDT = 13,
    Salida_del_Sol = 14,
    Handspring_HeadScissors = 15,
    Kinshasa = 16,
    PowerSlam = 17,
    Technician_Left = 18,
    Technician_Right = 19,
    SuperSig_HighFlyer = 20,
    NO_DQ_RunningSenton = 21,
    No_DQ_ElbowDrop = 22,
    Coast_To_Coast = 23,
    Headsmashing_Entry = 24,
    Headsmashing_Exit = 25,
    Headsmashing_Hit = 26,
    Headsmashing_Idle = 27,
    MudholeStomp_Entry = 28,
    MudholeStomp_Exit = 29,
    MudholeStomp_Hit = 30,
    MudholeStomp_Idle = 31,
    Etrain = 32,
    Slingblade = 33,
    /// <summary>
    /// The three No_DQ ladder entries take 34 to 36; the ladder elbow drop entry sits apart at 84.
    /// </summary>
    No_DQ_RunningSenton_Ladder = 34,
    No_DQ_GutwrenchSuplex_Ladder = 35,
    No_DQ_JumpingClothesline_Ladder = 36,
    UpUpDownDown_NewDay = 37,
    Rope_Bounce_Heavy = 38,
    NaturalSelection = 39,
    JackKnifeSplash = 40,
    DoubleDoink = 41,
    Edgeucation = 42,
    The_Spear = 43,
    DivingBackElbowDrop_Right = 44,
    DivingBackElbowDrop_Back = 45,
    Powerbomb_F = 46,
    TiltAWhirl_F = 47,
    MonkeyFlip_F_Right = 48,
    MonkeyFlip_F_Front = 49,
    NaturalSelection_Sig = 50,
    StrikingShoulder_Back_Dense = 51,
    StrikingShoulder_Left_Dense = 52,
    LegDrop_F_Back = 53,
    LegDrop_F_Right = 54,
    LouThezPress_F = 55,
    RunningKneeStrike_F = 56,
    RackAttack_RopeAnim = 57,
    Alabama_Slam_RopeAnim = 58,
    DivingBellaBuster_RopeAnim = 59,
    NiaJax_Legdrop_RopeAnim = 60,
    Popup_SamoanDrop_F = 61,
    TheClaymore_RopeAnim = 62,
    Bexploder_RopeAnim = 63,
    Irish_Whip_Female = 64,
    TheClaymore_RopeAnim_Left = 65,
    Armbar_RopeAnim = 66,
    Figure8LegLock_RopeAnim = 67,
    SplittedLegMoonsaultRope_Anim_Back = 68,
    SplittedLegMoonsaultRope_Anim_Right = 69,
    DivingDoubleKneeDrop_Rope_Anim_Back = 70,
    DivingDoubleKneeDrop_Rope_Anim_Right = 71,
    RoyalRumble_Throw_Rope_Anim = 72,
    TheRearVeiw_Rope_Anim = 73,
    KendoStrike_Beatdown_Rope_Anim = 74,
    GermanSuplex_Rope_Anim = 75,
    RunningDropkick_F_Rope_anim = 76,
    SomerSaultSenton_F_Rope_Anim = 77,
    WestCoastPop_Rope_Anim = 78,
    Six_One_Nine_Back_Rope_Anim = 79,
    Six_One_Nine_Front_Rope_Anim = 80,
    DeadlyNightShade_Rope_Anim_Front = 81,
    DeadlyNightShade_Rope_Anim_Right = 82,
    JumpingKneeDrop_RopeAnim = 83,
    No_DQ_Ladder_ElbowDrop_Rope_Anim = 84,
    HandSpringElbowSmash_Rope_Anim = 85,


    /// <summary>
    /// MAX has no explicit value, so it is one past the entry above it: 86 now, and it moves up by
    /// itself when a new numbered entry is added above it.
    /// </summary>
    MAX
}
