/*
 * Drives the four ring ropes of one controller type with clips chosen per attack move.
 * ExtractRopeAnimInfo walks every attack move of every player on a team and caches, per rope
 * animation id, the clip from a RopeAnim prefab under Resources. SetAnimatorsToValue later plays
 * the cached clip on the sides that a RopeObject marks. Start gives all four RopeScripts the
 * shared animator controller before resetting them, because PlayAnimation builds its override on
 * that controller. The cache is cleared and dropped when the component is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RopeController : MonoBehaviour
{
    public eRopeControllerType m_ropeControllerType;

    public RopeScript m_rightRope;
    public RopeScript m_leftRope;
    public RopeScript m_frontRope;
    public RopeScript m_backRope;

    public RuntimeAnimatorController m_animatorController;

    /// <summary>
    /// Maps each animation id to its clip, or to null when the prefab or its RopeAnim component was
    /// missing.
    /// </summary>
    private Dictionary<eRopeAnimations, AnimationClip> m_ropeAnimDict = new Dictionary<eRopeAnimations, AnimationClip>();

    void Start()
    {
        m_rightRope.SetRuntimeController(m_animatorController);
        m_leftRope.SetRuntimeController(m_animatorController);
        m_frontRope.SetRuntimeController(m_animatorController);
        m_backRope.SetRuntimeController(m_animatorController);

        ResetAnimators();
    }

    void OnDestroy()
    {
        m_ropeAnimDict.Clear();
        m_ropeAnimDict = null;
    }

    public void ExtractRopeAnimInfo(TagTeam a_team)
    {
        MoveSetScript moveSet = null;

        foreach (TagPlayer tagPlayer in a_team.PlayerList)
        {
            moveSet = tagPlayer.GetControlScript().MoveSet;

            if (moveSet.attackMoves != null && moveSet.attackMoves.Length > 0)
            {

                for (int i = 0; i < tagPlayer.GetControlScript().MoveSet.attackMoves.Length; i++)
                {
                    if (moveSet.attackMoves[i].ropes != null && moveSet.attackMoves[i].ropes.Length > 0)
                    {
                        for (int j = 0; j < moveSet.attackMoves[i].ropes.Length; j++)
                        {
                            // Each id is loaded only once, so the first rope entry seen fixes both
                            // the folder and the cached clip, even if a later entry names the
                            // other controller type.
                            if (!m_ropeAnimDict.ContainsKey(moveSet.attackMoves[i].ropes[j].m_ropeAnim))
                            {
                                GameObject ropeAnimAsset = null;
                                RopeAnim ropeAnim = null;

                                string path = "11_RopeAnimations/StandardRopes/";

                                // The folder follows the rope entry's type, not this controller's
                                // type, so every controller on a team caches the same clips.
                                if (moveSet.attackMoves[i].ropes[j].m_ropeControllerType == eRopeControllerType.ROPES_DENSE)
                                    path = "11_RopeAnimations/DenseRopes/";

                                var a_prefab = Resources.Load(path + moveSet.attackMoves[i].ropes[j].m_ropeAnim);

                                if (a_prefab != null)
                                {
                                    ropeAnimAsset = (GameObject)(a_prefab);
                                    ropeAnim = ropeAnimAsset.GetComponent<RopeAnim>();
                                }

                                m_ropeAnimDict.Add(moveSet.attackMoves[i].ropes[j].m_ropeAnim, ropeAnim != null ? ropeAnim.m_aninClip : null);
                            }
                        }
                    }
                }
            }
        }

        // Non-default controllers hide themselves after extracting;
        // MultiRopeController.SetAnimatorsToValue reactivates the type that is asked for.
        if (m_ropeControllerType != eRopeControllerType.ROPES_DEFAULT)
            gameObject.SetActive(false);
    }

    IEnumerator LoadAllRopeAnims_Delay()
    {
        GameObject ropeAnimAsset = null;
        foreach (KeyValuePair<eRopeAnimations, AnimationClip> item in m_ropeAnimDict)
        {
            if (item.Value == null)
            {
                var a_prefab = Resources.Load("11_RopeAnimations/StandardRopes/" + item.Key);
                if (a_prefab != null)
                {
                    ropeAnimAsset = (GameObject)(a_prefab);
                    RopeAnim ropeAnim = ropeAnimAsset.GetComponent<RopeAnim>();
                    Debug.LogError(ropeAnim.m_ropeAnimationType);
                    if (ropeAnim.m_aninClip != null)
                        m_ropeAnimDict[item.Key] = ropeAnim.m_aninClip;
                    else
                        Debug.LogError("RopeAnim Clip Not Found: " + item.Key);
                }
            }
        }
        yield return null;
    }

    void ResetAnimators()
    {
        m_rightRope.ResetAnimator();
        m_leftRope.ResetAnimator();
        m_frontRope.ResetAnimator();
        m_backRope.ResetAnimator();
    }

    public void SetAnimatorsToValue(eRopeAnimations a_value, ControlsScript a_character, RopeObject a_ropeObject = null)
    {
        // A RESET request resets all ropes; otherwise nothing happens without a rope object.
        if (a_value == eRopeAnimations.RESET)
        {
            ResetAnimators();
            return;
        }

        else if (a_ropeObject == null)
            return;

        // Works on a new RopeObject, so the side swap below changes its fields and not those of
        // a_ropeObject.
        RopeObject ropeObject = new RopeObject(a_ropeObject);
        // For player 2 with m_switchSide set, right and left trade places. For example, right true
        // and left false ends up playing on the left rope only.
        if (a_character != null && a_character.playerNum == 2 && ropeObject.m_switchSide)
        {
            bool l_tmp = ropeObject.m_rightSide;
            ropeObject.m_rightSide = ropeObject.m_leftSide;
            ropeObject.m_leftSide = l_tmp;
        }

        // The dictionary indexer throws KeyNotFoundException if ExtractRopeAnimInfo never cached
        // a_value; a cached null is passed on as the clip.
        if (ropeObject.m_rightSide)
        {
            m_rightRope.ResetAnimator();
            m_rightRope.PlayAnimation(m_ropeAnimDict[a_value]);
        }

        if (ropeObject.m_frontSide)
        {
            m_frontRope.ResetAnimator();
            m_frontRope.PlayAnimation(m_ropeAnimDict[a_value]);
        }

        if (ropeObject.m_leftSide)
        {
            m_leftRope.ResetAnimator();
            m_leftRope.PlayAnimation(m_ropeAnimDict[a_value]);
        }

        if (ropeObject.m_backSide)
        {
            m_backRope.ResetAnimator();
            m_backRope.PlayAnimation(m_ropeAnimDict[a_value]);
        }

        ropeObject.m_rightSide = false;
        ropeObject.m_leftSide = false;
    }
}
