/*
 * Numbers speakers from 0 upward, with NONE at -1 and MAX one past the last.
 */
using UnityEngine;

public enum eSpeakerType
{
    NONE = -1,

    KevinOwens = 0,
    BrockLesnar,
    AjStyles,
    TripleH,
    FinnBalor,
    RomanReigns,
    JohnCena,
    Goldberg,
    SethRollins,
    DeanAmbrose,
    TheRock,
    KofiKingston,
    RandyOrton,
    XavierWoods,
    EnzoAmore,
    SteveAustin,
    BigE,
    ChrisJericho,
    SamoaJoe,
    UndertakerNew,
    BigCass,
    BrayWyatt,
    Mankind,
    Kane,
    MachoMan,
    Sting,
    DanielBryan,
    ShawnMichaels,
    Kalisto,
    AndreGiant,
    UndertakerOldTTL,
    /// <summary>
    /// The two NPC_ entries take 31 and 32, and RIVAL and OPPONENT 33 and 34, between named
    /// entries.
    /// </summary>
    NPC_VINCE_McMAHON,
    NPC_TRIPLE_H,
    RIVAL,
    OPPONENT,
    ShaneMcmahon,
    JeffHardy,
    JimmyUso,
    JeyUso,
    Rusev,
    SinsukeNakamura,
    TheMiz,
    LukeHarper,
    ErickRowan,
    SheltonBenjamin,
    Sheamus,
    Cesaro,
    LukeGallows,
    KarlAnderson,

    /// <summary>
    /// MAX is 49, one past the last entry at 48.
    /// </summary>
    MAX
}
