/*
 * Looks up the transforms registered under an arena dock value, from entries set on the component.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaVfxDock : MonoBehaviour
{
	public List<ArenaVfxDockObject> m_dockList = null;

	public List<Transform> GetDockTransforms(eVFXArenaDocks a_dock)
	{
		for (int i = 0; i < m_dockList.Count; ++i)
		{
			if (m_dockList[i].m_vfxDock == a_dock)
			{
				return m_dockList[i].m_dockObjects;
			}
		}

		// A missing dock yields a fresh empty list rather than null.
		return new List<Transform>();
	}
}

[System.Serializable]
public class ArenaVfxDockObject
{
	public eVFXArenaDocks m_vfxDock;
	public List<Transform> m_dockObjects = null;
}
