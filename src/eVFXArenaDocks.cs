/*
 * Numbers arena effect docks from Turnbuckles = 0; MAX is 36.
 */
using UnityEngine;

public enum eVFXArenaDocks
{
    Turnbuckles = 0,
    Ramp1,
    Ramp2,
    Ramp3,
    Ramp4,
    Stage_L1,
    Stage_L2,
    Stage_L3,
    Stage_L4,
    Stage_R1,
    Stage_R2,
    Stage_R3,
    Stage_R4,
    /// <summary>
    /// Ceiling lists L2 before L1, so Ceiling_L2 is 13 and Ceiling_L1 is 14; Jumbotron follows the
    /// same order at 29 and 30.
    /// </summary>
    Ceiling_L2,
    Ceiling_L1,
    Ceiling_C,
    Ceiling_R2,
    Ceiling_R1,
    Stadium_L,
    Stadium_R,
    LightRig_L1,
    LightRig_L2,
    LightRig_L3,
    LightRig_L4,
    LightRig_C,
    LightRig_R1,
    LightRig_R2,
    LightRig_R3,
    LightRig_R4,
    Jumbotron_L2,
    Jumbotron_L1,
    Jumbotron_C,
    Jumbotron_R2,
    Jumbotron_R1,
    Smoke,
    Ring_Up,

    MAX
}
