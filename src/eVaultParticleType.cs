/*
 * Three vault particle kinds at 0 to 2; CHARACTER is the default.
 */
using UnityEngine;

public enum eVaultParticleType
{
    CHARACTER = 0,
    ITEMS,
    CASH
}
