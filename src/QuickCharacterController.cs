/////////////////////////////////////////////////////////////////////////////////////////
// Description:This script is attached with game character. Execute Weapon functionalities for specified character.
/////////////////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Quick character controller.
/// </summary>
public class QuickCharacterController : MonoBehaviour
{
    /// <summary>
    /// The m_renderers.
    /// </summary>
    public SkinnedMeshRenderer[] m_renderers = null;

    /// <summary>
    /// The m_my hit box script.
    /// </summary>
    public HitBoxesScript m_myHitBoxScript = null;

    /// <summary>
    /// The m_menu controller.
    /// </summary>
    public MenuCharacterController m_menuController = null;

    /// <summary>
    /// The m_acc enable list.
    /// </summary>
    public List<GameObject> m_accEnableList = null;

    /// <summary>
    /// The m_acc disable list.
    /// </summary>
    public List<GameObject> m_accDisableList = null;

    /// <summary>
    /// The weapon nodes.
    /// </summary>
    public List<Transform> m_weaponNodes = new List<Transform>();

    /// <summary>
    /// The weapons list.
    /// </summary>
    private List<GameObject> m_weaponsList = new List<GameObject>();

    /// <summary>
    /// The coroutine.
    /// </summary>
    private IEnumerator m_coroutine = null;

    /// <summary>
    /// The name of the weapon the pending coroutine will disable.
    /// </summary>
    private string m_coroutineWeaponName = null;

    /// <summary>
    /// The m_is player.
    /// </summary>
    public bool m_isPlayer;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor. It needs a
    /// HitBoxesScript on the same object and throws without one. The hitbox script and menu
    /// controller are left disabled.
    /// </summary>
    private void Reset()
    {
        SetRenderers();
        m_myHitBoxScript = gameObject.GetComponent<HitBoxesScript>();
        m_myHitBoxScript.enabled = false;

        m_menuController = gameObject.GetComponent<MenuCharacterController>();

        if (m_menuController == null)
        {
            m_menuController = gameObject.AddComponent<MenuCharacterController>();
        }

        m_menuController.enabled = false;

        SetWeaponBones();
    }

    public void ManageAccessories()
    {
        //Manage Accessories for character
        if (m_accEnableList != null)
        {
            for (int i = 0; i < m_accEnableList.Count; i++)
            {
                if (m_accEnableList[i] != null)
                {
                    m_accEnableList[i].SetActive(true);
                }
            }
        }

        if (m_accDisableList != null)
        {
            for (int i = 0; i < m_accDisableList.Count; i++)
            {
                if (m_accDisableList[i] != null)
                {
                    m_accDisableList[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// m_renderers must be filled by SetRenderers beforehand, or the loop throws. Textures are
    /// cleared and materials destroyed when this object is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        foreach (Renderer ren in m_renderers)
        {
            for (int j = 0; j < ren.materials.Length; j++)
            {
                ren.materials[j].mainTexture = null;
                UnityEngine.Object.Destroy(ren.materials[j]);
                ren.materials[j] = null;
            }

            for (int j = 0; j < ren.sharedMaterials.Length; j++)
            {
                ren.sharedMaterials[j].mainTexture = null;
                UnityEngine.Object.Destroy(ren.sharedMaterials[j]);
                ren.sharedMaterials[j] = null;
            }
        }

        m_renderers = null;
    }

    /// <summary>
    /// Enables the weapon.
    /// </summary>
    /// <param name="a_controlScript"> The a_control script.</param>
    /// <param name="a_currentMove"> The a_current move.</param>
    /// <param name="a_param"> The a_param.</param>
    /// <param name="a_myButton"> The a_my button.</param>
    /// <param name="a_character"> The a_character.</param>
    /// <param name="a_mirror"> The a_mirror.</param>
    /// <param name="a_weaponOnGuest"></param>
    public void EnableWeapon(ControlsScript a_controlScript, MoveInfo a_currentMove, CustomEventParam a_param,
        eMyButton a_myButton, GameObject a_character, int a_mirror, bool a_weaponOnGuest = false)
    {
        // Only STAR_1 through STAR_4 and HERO have a weapon name. Any other rarity leaves the name
        // empty.
        string finalWeaponName = string.Empty;
        if (a_param.m_isRaritySpecificWeapon)
        {
            if (a_controlScript.CharacterDetailsRef.CharacterRarity == eRarity.STAR_1)
            {
                finalWeaponName = a_param.m_Star_1;
            }
            else if (a_controlScript.CharacterDetailsRef.CharacterRarity == eRarity.STAR_2)
            {
                finalWeaponName = a_param.m_Star_2;
            }
            else if (a_controlScript.CharacterDetailsRef.CharacterRarity == eRarity.STAR_3)
            {
                finalWeaponName = a_param.m_Star_3;
            }
            else if (a_controlScript.CharacterDetailsRef.CharacterRarity == eRarity.STAR_4)
            {
                finalWeaponName = a_param.m_Star_4;
            }
            else if (a_controlScript.CharacterDetailsRef.CharacterRarity == eRarity.HERO)
            {
                finalWeaponName = a_param.m_Hero;
            }
        }
        else
        {
            finalWeaponName = a_param.m_strValue;
        }
        EnableWeapon(a_controlScript, a_currentMove, finalWeaponName, a_myButton, a_character, a_mirror, a_weaponOnGuest);
    }

    /// <summary>
    /// Enables the weapon.
    /// </summary>
    /// <param name="a_controlScript"> The a_control script.</param>
    /// <param name="a_currentMove"> The a_current move.</param>
    /// <param name="a_name">The a_name.</param>
    /// <param name="a_myButton">The a_my button.</param>
    /// <param name="a_character">The a_character.</param>
    /// <param name="a_mirror">The a_mirror.</param>
    /// <param name="a_weaponOnGuest"></param>
    private void EnableWeapon(ControlsScript a_controlScript, MoveInfo a_currentMove, string a_name, eMyButton a_myButton, GameObject a_character, int a_mirror, bool a_weaponOnGuest)
    {
        // A cached instance with this name is reused before a new one is loaded.
        GameObject t = FindWeapon(a_name);

        if (t == null)
        {
            t = LoadWeapon(a_name);
        }

        if (t == null)
        {
            return;
        }

        if (!m_weaponsList.Contains(t))
        {
            m_weaponsList.Add(t);
        }

        // Stops the pending auto-disable timer so only one timer runs at a time.
        if (m_coroutine != null)
        {
            DisableWeapon(m_coroutineWeaponName);
        }

        t.SetActive(true);

        WeaponScript script = t.GetComponent<WeaponScript>();
        // The mesh starts hidden; WeaponScript animations decide when it shows.
        script.MeshVisible(false);

        // The weapon goes on the guest only when both the guest object and its controller exist.
        // Otherwise it falls back to this character.
        if (a_weaponOnGuest)
        {
            GameObject guestPtr = UFE.MyLevelManager.m_guestController.GetGuestObject(a_controlScript.GetCurrentCard());
            if (guestPtr != null)
            {
                QuickCharacterController guestPlayer = guestPtr.GetComponent<QuickCharacterController>();

                if (guestPlayer != null)
                {
                    script.SetParent(guestPlayer, m_isPlayer);
                }
                else
                {
                    script.SetParent(this, m_isPlayer);
                }
            }
            else
            {
                script.SetParent(this, m_isPlayer);
            }
        }
        else
        {
            script.SetParent(this, m_isPlayer);
        }

        script.PlayAnim(a_myButton);

        // Remaining move frames become seconds at 30 frames per second. Example: 60 total, frame
        // 15 gives 45/30 = 1.5 s.
        int diff = a_currentMove.totalFrames - a_currentMove.currentFrame;
        float fTime = (float)diff / 30f;

        m_coroutine = DisableWeapon(a_name, fTime);
        m_coroutineWeaponName = a_name;
        StartCoroutine(m_coroutine);
    }

    /// <summary>
    /// Disables the weapon.
    /// </summary>
    /// <param name="a_name"> The a_name.</param>
    public void DisableWeapon(string a_name)
    {
        GameObject t = FindWeapon(a_name);

        if (t != null)
        {
            t.GetComponent<WeaponScript>().StopAnim();
            t.SetActive(false);

            if (m_coroutine != null)
            {
                StopCoroutine(m_coroutine);
                m_coroutine = null;
            }
        }
    }

    /// <summary>
    /// Disables the weapon.
    /// </summary>
    /// <param name="a_name">A_name.</param>
    /// <param name="a_time">A_time.</param>
    /// <returns></returns>
    IEnumerator DisableWeapon(string a_name, float a_time)
    {
        yield return new WaitForSeconds(a_time);
        // The field is cleared before DisableWeapon runs, so that method does not try to stop this
        // coroutine while it is running.
        m_coroutine = null;
        DisableWeapon(a_name);
    }

    /// <summary>
    /// Finds the weapon.
    /// </summary>
    /// <returns>The weapon.</returns>
    /// <param name="a_name">A_name.</param>
    private GameObject FindWeapon(string a_name)
    {
        // Matches by exact name. LoadWeapon renames each instance to its resource name so this
        // lookup finds it, since Instantiate appends "(Clone)".
        List<GameObject> reqWeapon = m_weaponsList.Where(q => q.name == a_name).ToList();

        GameObject finalWeaponOut = null;

        if (reqWeapon != null && reqWeapon.Count > 0)
        {
            finalWeaponOut = reqWeapon[0];
        }

        return finalWeaponOut;
    }

    /// <summary>
    /// Loads the weapon.
    /// </summary>
    /// <returns>The weapon.</returns>
    /// <param name="a_name">A_name.</param>
    private GameObject LoadWeapon(string a_name)
    {
        GameObject weapon = null;

        // ARENA_9 loads from a separate folder, so each weapon name must exist in both folders.
        if (UFE.MyLevelManager.m_currentArena == eScene.ARENA_9)
        {
            weapon = Instantiate(Resources.Load("18_ModifierAssets/Weapons_Holiday/" + a_name) as GameObject);
        }
        else
        {
            weapon = Instantiate(Resources.Load("18_ModifierAssets/Weapons/" + a_name) as GameObject);
        }

        if (weapon != null)
        {
            weapon.name = a_name;
        }

        return weapon;
    }

    /// <summary>
    /// Gets the node for weapon.
    /// </summary>
    /// <returns>The node for weapon.</returns>
    /// <param name="a_boneName">A_bone name.</param>
    public Transform GetNodeForWeapon(string a_boneName)
    {
        List<Transform> bonesList = m_weaponNodes.Where(q => q.name == a_boneName).ToList();

        Transform bone = null;

        if (bonesList != null && bonesList.Count > 0)
        {
            bone = bonesList[0];
        }
        return bone;
    }

    /// <summary>
    /// Sets the weapon bones.
    /// </summary>
    [ContextMenu("Set Weapon Bones")]
    private void SetWeaponBones()
    {
        // Only these two hand bones become weapon nodes. Bones already listed are skipped, so
        // repeated calls add no duplicates.
        List<string> boneNames = new List<string>
        {
            "dortedex L Hand",
            "dortedex R Hand"
        };

        Transform[] allBones = gameObject.GetComponentsInChildren<Transform>();
        if (allBones != null && allBones.Length > 0)
        {
            for (int i = 0; i < allBones.Length; i++)
            {
                if (boneNames.Contains(allBones[i].name))
                {
                    if (!m_weaponNodes.Contains(allBones[i]))
                    {
                        m_weaponNodes.Add(allBones[i]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sets the renderers.
    /// </summary>
    [ContextMenu("Set Renderers")]
    private void SetRenderers()
    {
        m_renderers = transform.GetComponentsInChildren<SkinnedMeshRenderer>();
    }

    /// <summary>
    /// Disables weapons.
    /// </summary>
    public void DisableAllWeapons()
    {
        // Weapons are hidden but kept in the list for reuse, and the auto-disable timer is left
        // running.
        int i = 0;

        while (i < m_weaponsList.Count)
        {
            GameObject weapon = m_weaponsList[i];

            if (weapon != null)
            {
                weapon.GetComponent<WeaponScript>().StopAnim();
                weapon.SetActive(false);
            }

            i = i + 1;
        }
    }
}
