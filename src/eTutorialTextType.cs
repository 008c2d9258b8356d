/*
 * Four TH_ entries take 0 to 3, then three VM_ entries 4 to 6.
 */
using UnityEngine;

public enum eTutorialTextType
{
    TH_TALKING = 0,
    TH_SMIRK,
    TH_ANGRY,
    TH_SERIOUS,
    VM_TALKING,
    VM_SMIRK,
    VM_SERIOUS
}
