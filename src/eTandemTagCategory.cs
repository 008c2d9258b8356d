/*
 * Two tag categories; Generic = 0 is the default value.
 */
using UnityEngine;

public enum eTandemTagCategory
{
    Generic = 0,
    CharacterSpecific
}
