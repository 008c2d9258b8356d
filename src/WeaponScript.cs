using UnityEngine;
using System.Collections;

/// <summary>
/// Weapon prop attached to a fighter's bone, with its animation sampled by hand in FixedUpdate.
/// </summary>
public class WeaponScript : MonoBehaviour
{
    public Animation m_animation;   //the animation playing the weapon anims
    public string m_boneName;   //the name of the bond this gets attached to
    public string m_oppBone;
    public MeshRenderer[] m_meshes;
    public bool m_allowMirror = true;
    private bool m_isPlayer;    //is this attached to the player
    private float m_AnimTime;   //keeps track of the current anim time
    private bool m_isPlaying;   //is the anim playing
    private string m_strAnimName = string.Empty;

    [ContextMenu("Find Meshes")]
    void FindMeshes()
    {
        m_meshes = this.gameObject.GetComponentsInChildren<MeshRenderer>();
    }

    /// <summary>
    /// Sets the weapon up to a characters node
    /// </summary>
    public void SetParent(QuickCharacterController a_controller, bool a_isPlayer)
    {
        MeshVisible(false);
        this.m_isPlayer = a_isPlayer;
        // The player and the opponent attach to different bone names.
        string l_strBonename = m_isPlayer ? m_boneName : m_oppBone;
        Transform l_parentBone = a_controller.GetNodeForWeapon(l_strBonename);
        // Stops when the bone is missing, leaving the weapon unparented with its meshes hidden.
        if (l_parentBone == null)
            return;
        this.transform.SetParent(l_parentBone,false);

        //rotate
        transform.localRotation = !m_isPlayer && m_allowMirror   ?  Quaternion.Euler(180f, 180f, 0f) : Quaternion.Euler(0f, 0f, 0f) ;            
        
        this.transform.localPosition = Vector3.zero;

        transform.localScale = Vector3.one * (!m_isPlayer && m_allowMirror ? -1 : 1);
    }

    /// <summary>
    /// Converts the user input button to the anim name
    /// </summary>
    /// <param name="a_myButtom"></param>
    /// <returns></returns>
    private string TranslateToAnimNames(eMyButton a_myButtom)
    {
        return "default";
    }

    public void PlayAnim(eMyButton a_myButtom)
    {
        m_AnimTime = 0;
        m_isPlaying = true;
        // The "default_opp" clip is used only for opponents where mirroring is disabled.
        m_strAnimName = !this.m_isPlayer && !m_allowMirror ? "default_opp" : "default";

        StartCoroutine(SetVisible(true));
    }

    public void StopAnim()
    {
        m_animation.Stop();
        m_AnimTime = 0;
        m_isPlaying = false;
        m_strAnimName = string.Empty;
    }

    /// <summary>
    /// Because we are usig the animation component we need to update the anims ourselves
    /// </summary>
    public void FixedUpdate()
    {
        if (string.IsNullOrEmpty(m_strAnimName))
            return;
        m_AnimTime += Time.fixedDeltaTime;
        // Time is set and Sample is called by hand so the pose follows the physics step; enabling
        // happens only for the sample.
        m_animation[m_strAnimName].time = m_AnimTime;
        m_animation[m_strAnimName].enabled = true; // Just before Sample
        m_animation[m_strAnimName].weight = 1f;

        m_animation.Sample();

        m_animation[m_strAnimName].enabled = false; // Just after Sample

    }

    /// <summary>
    /// turns on the mesh after 2 fixed updates so we dont see the weapon 
    /// flash in the world before snapping to the character
    /// </summary>
    /// <returns></returns>
    IEnumerator SetVisible(bool a_status)
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        MeshVisible(true);       
    }

    public void MeshVisible(bool a_status)
    {
        if (m_meshes == null || m_meshes.Length <= 0)
            return;
        for (int i = 0; i < m_meshes.Length; i++)
            m_meshes[i].enabled = a_status;
        
    }

}
