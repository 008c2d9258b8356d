/*
 * A static registry keeps one list of PostProcessingScriptable components and switches them all on
 * or off together. Register adds a component only if its m_bIsRegistered flag is clear. Unregister
 * clears the flag and drops the component from the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps track of post process components and enables or disables them all at once.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof (Camera))]
[AddComponentMenu("PostProcessing")]
[ImageEffectAllowedInSceneView]
public static class PostProcessingRegistry
{
    public static void Register(PostProcessingScriptable pp)
    {
        // Duplicates are prevented by the component's own flag, not by searching the list.
        if (!pp.m_bIsRegistered )
        {
            pps.Add(pp);
            pp.m_bIsRegistered = true;
        }
    }
    public static void Unregister(PostProcessingScriptable pp)
    {
        pp.m_bIsRegistered = false;
        pps.Remove(pp);
    }

    public static void EnableAllPPs()
    {
        for (int i = 0; i < pps.Count; i++)
        {
            // Destroyed Unity objects compare equal to null, so their entries are skipped here,
            // though they stay in the list.
            if (pps[i] != null)
                pps[i].enabled = true;
        }
    }
    public static void DisableAllPPs()
    {
        for (int i = 0; i < pps.Count; i++)
        {
            if (pps[i] != null)
                pps[i].enabled = false;
        }
    }
    static List<PostProcessingScriptable> pps = new List<PostProcessingScriptable>();

}
