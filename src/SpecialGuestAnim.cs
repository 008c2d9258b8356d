/*
 * Carries one animation clip for prefabs that the guest and tandem loaders read.
 */
using UnityEngine;

public class SpecialGuestAnim : MonoBehaviour
{
    public AnimationClip m_animClip;
}
