/*
 * Keeps one instance per stage modifier type under this object and forwards state changes to it.
 * SetModifier first looks for a loaded instance by name. If none is found, it loads the prefab
 * from Resources, using a holiday folder in ARENA_9, and parents it here inactive. It then passes
 * the state to that instance's ModifierController. DisableAllModifiers hides every loaded
 * instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class ModifierManager : MonoBehaviour {       
    /// <summary>
    /// Each entry is named with its eModifierTypes string by LoadModifier, and GetModifier relies
    /// on that name for lookup.
    /// </summary>
    private List<GameObject> m_modifiers = new List<GameObject>();    //it also loads data    

    public void SetModifier(ModifierObject a_modObject, ModifierState a_modState, ControlsScript a_controlScript)
    {
        GameObject l_gameObjectToSearch = GetModifier(a_modObject.m_type);
        if (l_gameObjectToSearch == null)
        {
            l_gameObjectToSearch = LoadModifier(a_modObject.m_type);
        }
        // If the prefab could not be loaded, the state is dropped.
        if (l_gameObjectToSearch == null)
        {
            return;
        }
        // The guard keeps an instance from being listed twice when it was found by GetModifier
        // rather than freshly loaded.
        if (!m_modifiers.Contains(l_gameObjectToSearch))
        {
            m_modifiers.Add(l_gameObjectToSearch);
        }
        l_gameObjectToSearch.GetComponent<ModifierController>().SetState(a_modObject, a_modState, a_controlScript);
    }

    private GameObject GetModifier(eModifierTypes a_modifierType)
    {
        // Returns the first instance whose name equals the type string, or null when none is
        // loaded yet.
        List<GameObject> l_modifier = m_modifiers.Where(q => q.name == a_modifierType.ToString()).ToList();
        if (l_modifier != null && l_modifier.Count > 0)
        {
            return l_modifier[0];
        }
        else return null;
    }

    private GameObject LoadModifier(eModifierTypes a_modifier)
    {
        GameObject l_modifierGameObject = null;
        // ARENA_9 loads its modifiers from a separate holiday folder; every other arena uses the
        // shared folder.
        if (UFE.MyLevelManager.m_currentArena == eScene.ARENA_9)
        {
            l_modifierGameObject = Instantiate(Resources.Load("18_ModifierAssets/Modifiers_Holiday/" + a_modifier.ToString()) as GameObject);

        }
        else
        {
            l_modifierGameObject = Instantiate(Resources.Load("18_ModifierAssets/Modifiers/" + a_modifier.ToString()) as GameObject);
        }
        if (l_modifierGameObject != null)
        {
            // Naming the instance after the type is what lets GetModifier find it next time.
            l_modifierGameObject.name = a_modifier.ToString();
            l_modifierGameObject.transform.SetParent(gameObject.transform, true);
            // It starts hidden; ControllerScript EnableModifier activates it when an ENABLE state
            // arrives.
            l_modifierGameObject.SetActive(false);
        }
        return l_modifierGameObject;
    }

    public void DisableAllModifiers()
    {
        for(int l_iCounter = 0; l_iCounter < m_modifiers.Count; l_iCounter++)
        {
            // The null check skips entries whose objects have been destroyed.
            if (m_modifiers[l_iCounter] != null)
            {
                m_modifiers[l_iCounter].SetActive(false);
            }
        }
    }
    void OnDestroy()
    {
        m_modifiers.Clear();
        m_modifiers = null;
    }

}
