/*
 * A component on a rope animation prefab that pairs an animation id with its clip.
 */
using UnityEngine;

public class RopeAnim : MonoBehaviour
{
    public eRopeAnimations m_ropeAnimationType;
    public AnimationClip m_aninClip;
}
