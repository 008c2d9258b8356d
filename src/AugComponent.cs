using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Inspector data for one attachable add-on: the keys that select it, its prefab and its anchor.
/// </summary>
[System.Serializable]
public class AugComponent
{
	public string m_name;
	public List<string> m_augKeys; 			// Weapon Keys	
	public GameObject m_prefab; 			// The Prefab to be cloned with orientation precalculated	
	public Transform m_targetTransform;		// The object transform to which this component is to be anchored
	/// <summary>
	/// The offsets are not applied by SetAug in ComponentAttacher.
	/// </summary>
	public Vector3 m_positionOffSet;		// Fail safe: no need to change prefab
	public Vector3 m_rotationOffSet;		// Fail safe: no need to change prefab

	~AugComponent()
	{
	}
}
