/*
 * Drives a single stage modifier object through states sent by the caller. SetState picks the
 * action: ENABLE places and shows the object, DISABLE hides it, a clip state plays an animation,
 * and every state plays its sound and VFX. EnableModifier mirrors the x position and sets an
 * animation-name prefix when the controls are mirrored, and PlayAnim later uses that prefix. The
 * renderer material is cloned on the first enable and destroyed with the component.
 */
using UnityEngine;

public class ModifierController : MonoBehaviour {
    public eModifierTypes m_type; //set in editor
    public Animation m_animation; //set in editor

    /// <summary>
    /// This is the clone made on the first EnableModifier; OnDestroy destroys it.
    /// </summary>
    private Material m_mat;
    private string m_animIdentifier = string.Empty;
    /// <summary>
    /// Keeps the material from being cloned again on later enables.
    /// </summary>
    private bool m_firstTime = true;

    public void SetState(ModifierObject a_modObject, ModifierState a_modState, ControlsScript a_controlsScript)
    {
        switch (a_modState.m_state)
        {
            case eModifierState.ENABLE:
                // The object is enabled and placed before the effects play, so the VFX attach to
                // an active, positioned transform.
                EnableModifier(a_modObject.m_position, a_modObject.m_rotation, a_controlsScript);
                PlayEffects(a_modState);
                break;
            case eModifierState.DISABLE:
                // The effects play first because DisableModifier deactivates the object they are
                // attached to.
                PlayEffects(a_modState);
                DisableModifier();                
                break;
            case eModifierState.Clip_1:
            case eModifierState.Clip_2:
            case eModifierState.Clip_3:
            case eModifierState.Clip_4:
            case eModifierState.Clip_5:
            case eModifierState.Clip_6:
                PlayAnim(a_modState);
                PlayEffects(a_modState);
                break;
            case eModifierState.EFFECT_ONLY:
                PlayEffects(a_modState);
                break;
        }
    }

    public void EnableModifier(Vector3 a_position, Vector3 a_rotation, ControlsScript a_controlsScript)
    {
        if(m_firstTime) {
            Material m = (Material)Object.Instantiate(gameObject.GetComponentInChildren<Renderer>(true).material);
            gameObject.GetComponentInChildren<Renderer>(true).material = m;
            this.m_mat = m;
            m_firstTime = false;
        }

        gameObject.SetActive(true);

        // A mirror value of 1 flips the x position. For example, (2, 1, 0) becomes (-2, 1, 0),
        // while y, z and the rotation are kept.
        if (a_controlsScript.mirror == 1)
        {
            gameObject.transform.position = new Vector3(-a_position.x, a_position.y, a_position.z);
        }
        else
        {
            gameObject.transform.position = new Vector3(a_position.x, a_position.y, a_position.z);
        }

        gameObject.transform.eulerAngles = new Vector3(a_rotation.x, a_rotation.y, a_rotation.z);

        if (a_controlsScript.mirror == 1)
        {
            // PlayAnim prefixes clip names with this, so Clip_2 plays as Opp_Clip_2 while
            // mirrored.
            m_animIdentifier = "Opp_";
        }
        else
        {
            m_animIdentifier = string.Empty;
        }
    }
    
    private void PlayAnim(ModifierState a_modState)
    {
        m_animation.Play(m_animIdentifier + a_modState.m_state.ToString());

        if (a_modState.m_disableOnFinish) {
            // DisableModifier runs by name after the clip length in seconds, looked up under the
            // state name without the prefix.
            Invoke("DisableModifier", m_animation.GetClip(a_modState.m_state.ToString()).length);
        }
    }

    private void PlayEffects(ModifierState a_modState)
    {

        if (a_modState.m_audioChannel != eAudioSource.NONE)
        {
            string l_Sound = a_modState.m_audioKey;

            // On an HIAC match, a non-empty cage-specific audio key replaces the default key.
            if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.HIAC && a_modState.m_audioKey_OnCage != string.Empty)
            {
                l_Sound = a_modState.m_audioKey_OnCage;
            }

            AudioManager.Instance.PlayAudio(a_modState.m_audioChannel, l_Sound);
        }
        // VFX are skipped when the state names eVFXName.None, and audio is skipped when the
        // channel is NONE.
        if (a_modState.m_hitVfx != eVFXName.None)
        {

            VFXManager.Instance.PlayVFX(a_modState.m_hitVfx, gameObject.transform, -1, a_modState.m_hitEffectOffset);
        }
    }

    private void DisableModifier()
    {
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        Object.Destroy(m_mat);
   }

}
