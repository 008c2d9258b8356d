/*
 * Wraps one rope's Animator. Every play call builds a fresh AnimatorOverrideController on the
 * assigned controller, puts the given clip in its State_1 slot, installs it, and sets the
 * RopeControl and ForceExit flags.
 */
using UnityEngine;

public class RopeScript : MonoBehaviour
{
    public eRingSides m_ringSide;
    public Animator m_animator;
    public RuntimeAnimatorController m_animatorController;
    private SkinnedMeshRenderer m_mesh;

    void Awake()
    {
        m_mesh = GetComponentInChildren<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, which fills in the
    /// Animator on this object.
    /// </summary>
    void Reset()
    {
        m_animator = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Relies on Awake having found a SkinnedMeshRenderer among the children.
    /// </summary>
    public void ShowRopes(bool show)
    {
        m_mesh.enabled = show;
    }

    public void SetRuntimeController(RuntimeAnimatorController a_controller)
    {
        m_animatorController = a_controller;
    }

    public void ResetAnimator()
    {
        // Clears the clip, with RopeControl off and ForceExit on.
        PlayAnimation(null, false, true);
    }

    public void PlayAnimation(AnimationClip a_clip, bool a_ropeControl = true, bool a_forceExit = false)
    {
        AnimatorOverrideController overRider = new AnimatorOverrideController();
        overRider.runtimeAnimatorController = m_animatorController;

        overRider["State_1"] = a_clip;

        m_animator.runtimeAnimatorController = overRider;

        m_animator.SetBool("RopeControl", a_ropeControl);

        m_animator.SetBool("ForceExit", a_forceExit);
    }

    public void PlayAnimation(eRopeAnimations a_ropeAnim, AnimationClip a_clip)
    {
        AnimatorOverrideController overRider = new AnimatorOverrideController();
        overRider.runtimeAnimatorController = m_animatorController;

        overRider["State_1"] = a_clip;

        m_animator.runtimeAnimatorController = overRider;

        m_animator.SetBool("RopeControl", true);
        m_animator.SetBool("ForceExit", false);
    }
}
