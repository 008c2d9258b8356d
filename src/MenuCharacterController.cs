using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// MenuCharacterController.
/// </summary>
public class MenuCharacterController : MonoBehaviour
{
    /// <summary>
    /// Menu animation states. AnimUnit maps each one to an Animator trigger; MAX has no trigger and
    /// fires nothing.
    /// </summary>
    public enum eCharAnimStates
    {
        OnIdle = 0,     // Character Idle
        OnUpgrade,      // Level up character animation
        OnUnlock,       // Character Unlock animation playback
        MAX
    }

    /// <summary>
    /// The m_acc enable list.
    /// </summary>
    public List<GameObject> m_accEnableList;

    /// <summary>
    /// The m_acc disable list.
    /// </summary>
    public List<GameObject> m_accDisableList;

    /// <summary>
    /// The m_animator.
    /// </summary>
    public UnityEngine.Animator m_animator;

    /// <summary>
    /// The m_my anim controller.
    /// </summary>
    public RuntimeAnimatorController m_myAnimController;

    private string _mesh;
    private bool _player;

    #region Init 

    /// <summary>
    /// Inits the unit.
    /// </summary>
    /// <param name="mesh">Mesh.</param>
    /// <param name="player">If set to <c>true</c> player.</param>
    public void InitUnit(string mesh, bool player)
    {

        // _mesh is the key IsUnit compares against, and _player picks the player or opponent idle
        // trigger.
        _mesh = mesh;
        _player = player;

        // This overwrites any Animator set in the inspector, so this object must carry its own
        // Animator or AnimUnit will throw.
        m_animator = GetComponent<Animator>();

        //Manage Anim Controller for animation playback
        m_animator.runtimeAnimatorController = m_myAnimController;
        // The controller is assigned first so the idle trigger has a state machine to act on.
        AnimUnit(eCharAnimStates.OnIdle); ///<For default idle Animation playback.


        //Manage LightProbs and ReflectionProbes for renderers
        SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        // Light and reflection probes are turned off on every skinned renderer under this object.
        foreach (SkinnedMeshRenderer ren in renderers)
        {
            ren.lightProbeUsage = UnityEngine.Rendering.LightProbeUsage.Off;
            ren.reflectionProbeUsage = UnityEngine.Rendering.ReflectionProbeUsage.Off;
        }

        //Manage Accessories for character
        if (m_accEnableList != null)
        {
            // The enable list runs before the disable list, so an object listed in both ends up
            // inactive.
            for (int i = 0; i < m_accEnableList.Count; i++)
            {
                m_accEnableList[i].SetActive(true);
            }
        }

        if (m_accDisableList != null)
        {
            for (int i = 0; i < m_accDisableList.Count; i++)
            {
                m_accDisableList[i].SetActive(false);
            }
        }

        // Each call adds another TextureReleaseComponent, so calling InitUnit twice leaves two on
        // the object.
        TextureReleaseComponent comp = gameObject.AddComponent<TextureReleaseComponent>();
        comp.Reset();

        // Outside the story and events menus, textures are force-released. Inside them, neither
        // unloading nor forced release happens.
        if (UIManager.StateMenu != UIManager.MenuState.STORY && UIManager.StateMenu != UIManager.MenuState.EVENTS)
        {
            comp.m_forceRelease = true;
        }
        else
        {
            comp.m_isUnloadAssets = false;
            comp.m_forceRelease = false;
        }
    }

    #endregion 

    #region Public Functions

    /// <summary>
    /// Enables the unit.
    /// </summary>
    /// <param name="t">The i:Transform.</param>
    public void EnableUnit(Transform t, float scale)
    {
        // The unit is reparented before it is shown. Idle is replayed only when the unit was
        // hidden, so a unit that is already visible keeps its current animation.
        MoveUnit(t, scale);
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
            AnimUnit(eCharAnimStates.OnIdle);
        }
    }

    /// <summary>
    /// Moves the unit.
    /// </summary>
    /// <param name="t">The i:Transform.</param>
    public void MoveUnit(Transform t, float scale)
    {
        // Position, rotation and scale are reset relative to the new parent. Scale is uniform: 2
        // gives (2,2,2).
        transform.parent = t;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one * scale;
    }

    /// <summary>
    /// Disables the unit.
    /// </summary>
    public void DisableUnit()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Destroys the unit.
    /// </summary>
    public void DestroyUnit()
    {
        GameObject.Destroy(gameObject);
    }

    /// <summary>
    /// Determines whether this instance is the unit for the specified mesh.
    /// </summary>
    /// <returns><c>true</c> if this instance is the unit for the specified mesh; otherwise, <c>false</c>.</returns>
    /// <param name="mesh">Mesh.</param>
    public bool IsUnit(string mesh)
    {
        return _mesh == mesh;
    }

    /// <summary>
    /// Animates the unit.
    /// </summary>
    /// <param name="a_animState">A_anim state.</param>
    public void AnimUnit(eCharAnimStates a_animState)
    {
        // The trigger stays empty for MAX or any unmapped value, and then no trigger is set.
        string animTrigger = string.Empty;

        switch (a_animState)
        {
            case eCharAnimStates.OnIdle:
                // The player and the opponent use different idle triggers.
                animTrigger = _player ? "Idle" : "IdleOpp";
                break;
            case eCharAnimStates.OnUpgrade:
               animTrigger = "Upgrade";
                break;
            case eCharAnimStates.OnUnlock:
               animTrigger = "Unlock";
                break;
        }

        if (!string.IsNullOrEmpty(animTrigger))
        {
            m_animator.SetTrigger(animTrigger);
        }
    }
    #endregion 
}
