/*
 * Holds no fields or methods yet.
 */
using UnityEngine;

public class PlayerProfileData
{
}
