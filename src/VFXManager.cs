/******************************************************
*This class is used to control the VFX Memory & Pooling
*/

using UnityEngine;
using System;
using System.Collections.Generic;

/****************************************************** 
*VFXManager class is attached to the VFX Manager game object in the different game scene
*It handle the VFX Pooling, VFX Memory handling, VFX playing & removing Life Cicle
*/
public class VFXManager : MonoBehaviour
{

	//VFX POOLING
	List<VFXObject> m_VFXPool;

	public static VFXManager Instance;

	//EDITOR VARIABLES: They are edited in the Unity Inspector
	public StructVFXData[] m_VFXList; //LIST OF EXPOLSION

	/// <summary>
	/// VFX list for low-end devices
	/// </summary>
	public StructVFXData[] m_VFXList_LD; //LIST OF EXPOLSION


	/*
	 * IT MANAGE THE INITIAL SETUP AND DATA INITIALIZATION FOR THIS OBJECT
	 */
	void Start()
	{
		// Instance is set in Start, so calls made earlier in the same frame still see the previous
		// value or null.
		Instance = this;

		if (m_VFXPool == null)
		{
			m_VFXPool = new List<VFXObject>();
		}
	}

	/*
	 * It spawns the impact vfx where provided in the argument
	 */
	public void PlayVFX(eVFXName a_vfxName, Transform startPoint)
	{
		PlayVFX(a_vfxName, startPoint, -1, Vector3.zero);
	}

	public void PlayVFX(eVFXName a_vfxName, Transform startPoint, int a_mirror, Vector3 a_positionOffset, bool isSticky = false, float _overriddenKillTime = -1)
	{
		StructVFXData l_vfxData = GetVFX(a_vfxName);

		if (l_vfxData == null)
			return;

		if (l_vfxData.m_VFXPrefab == null)
			return;

		//CHECK IF IT AVAILABLE IN THE POOLED OBJECTS
		VFXObject availableVFXObject = isVFXAvailableInPool(l_vfxData.m_VFXPrefab.name);

		// The pool grows by one object each time every match for this prefab is busy; pooled
		// objects are never removed.
		if (availableVFXObject==null)
		{//IF NOT FOUND HERE IN THE POOLED OBJECTS
			GameObject prefabObject = Instantiate(l_vfxData.m_VFXPrefab) as GameObject;
			if (prefabObject != null)
			{
				// The name is reset to the prefab name because pool lookup matches by name and
				// Instantiate adds a "(Clone)" suffix.
				prefabObject.name = l_vfxData.m_VFXPrefab.name;
				availableVFXObject = prefabObject.GetComponent<VFXObject>();
				if(availableVFXObject!=null)
				{
					availableVFXObject.Init(gameObject.transform, a_vfxName);
					availableVFXObject.Play(startPoint, a_mirror, a_positionOffset, isSticky, _overriddenKillTime);
					m_VFXPool.Add(availableVFXObject);
				}
			}
		}
		else
		{
			// Init runs again on reuse, so the rotations captured come from the object's current
			// pose.
			availableVFXObject.Init(gameObject.transform, a_vfxName);
			availableVFXObject.Play(startPoint,a_mirror,a_positionOffset,isSticky,_overriddenKillTime);
		}
	}

	/******************************************************
	 * It returns the VFX data registered for the requested VFX name
	 */
	StructVFXData GetVFX(eVFXName name)
	{
		// The first entry with a matching name wins; the low-end list is not searched here.
		for (int i = 0; i < m_VFXList.Length; i++)
		{
			if (m_VFXList[i].m_strVFXName == name)
			{
				return m_VFXList[i];
			}
		}

		return null;
	}


	/******************************************************
	 * This function is used to see if there is any unused VFX in the pooled vfx objects
	 */
	VFXObject isVFXAvailableInPool(string name)
	{
		if (m_VFXPool != null)
		{
			for (int i = 0; i < m_VFXPool.Count; ++i)
			{
				if(m_VFXPool[i].IsAvailable() && m_VFXPool[i].gameObject.name == name)
				{
					return m_VFXPool[i];
				}
			}
		}
		return null;
	}

	// Stop all the active pooled VFX of the given type
	public void StopAllActiveVFXOfType(eVFXName _VFXType)
	{
		for (int i = 0; i < m_VFXPool.Count; i++)
		{
			// Inactive objects are skipped even when they are still not marked available.
			if (m_VFXPool[i] != null && m_VFXPool[i].isActiveAndEnabled)
			{
				VFXObject obj = m_VFXPool[i].GetComponent<VFXObject>();
				if(obj != null && obj.m_VFXName == _VFXType)
				{
					obj.StopVFX();
				}

			}
		}
	}

	void OnDestroy()
	{
		Instance = null;

		if (m_VFXPool != null)
		{
			m_VFXPool.Clear();
		}
	}
}//END OF CLASS

[Serializable]
public class StructVFXData
{
	public eVFXName m_strVFXName;
	public GameObject m_VFXPrefab;
}
