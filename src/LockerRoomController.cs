using UnityEngine;

/// <summary>
/// The locker room behind the squad screens, which plays an effect for a character's progress.
/// </summary>
public class LockerRoomController : MonoBehaviour
{
    public enum eLockerRoomVFX { UNLOCK, LEVELUP, RANKUP, OVERDRIVE, TTL }
}
