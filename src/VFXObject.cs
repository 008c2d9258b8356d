using UnityEngine;
using System;
using System.Collections;


/// <summary>
/// VFX object identifies the active VFX in the scene. The no. of particles spawned in the scene 
/// from any VFX is limited. It disables after a fixed time and ready to be spawned again.
/// This class attached to all the VFX prefab are attached to the "VFXObject" class.
/// </summary>
public class VFXObject : MonoBehaviour
{
	/// <summary>
	/// VFX Type
	/// </summary>
	[HideInInspector]
	public eVFXName m_VFXName;

	/// <summary>
	/// Total life time of VFXs
	/// </summary>
	public float m_KillTime;

	/// <summary>
	/// Does it sticky to the parent
	/// </summary>
	public bool m_isSticky = false;

	/// <summary>
	/// Different color shades of the VFx (Particles list) & their piv object, in the sub-prefab
	/// </summary>
	public StructEmissiondata[] m_EmissionList;
	
	/// <summary>
	/// VFX type for the prefab f.ex. type BIG or Type NORMAL
	/// </summary>
	public eVFXType m_type;

	/// <summary>
	/// Should VFX keep local rotation fixed all the time. This can be used in the explosion rings
	/// </summary>
	public bool m_keepRotationFixed = false;

	/// <summary>
	/// Should VFX keep world rotation fixed all the time. This can be used in the textures which should face camera
	/// </summary>
	public bool m_keepWorldRotationFixed = false;

	Vector3 m_localRot;

	Vector3 m_WorldRot;

	Transform m_originalTransform;
	bool m_IsAvailable = true;

	public void SetparticalPointers()
	{
	}

	/// <summary>
	/// Takes the rotations to hold from the object's current pose, and records the manager as the
	/// parent to return to on stop.
	/// </summary>
	public void Init(Transform managerParent, eVFXName a_vfxName)
	{
		SetparticalPointers();
		m_originalTransform = managerParent;
		m_localRot = transform.localEulerAngles;
		m_WorldRot = transform.eulerAngles;
		m_VFXName = a_vfxName;
	}
	/// <summary>
	/// This function Initializes the vfx prefab
	/// </summary>
	void Start()
	{
		m_localRot = transform.localEulerAngles;
		m_WorldRot = transform.eulerAngles;
		SetparticalPointers();
		// Start runs after the first Init of a new instance, so it clears the name only when Init
		// has not set it, and takes the rotations again.
		if (m_originalTransform == null)
			m_VFXName = eVFXName.None;
	}


	/// <summary>
	/// This function is called every frame
	/// </summary>
	void Update()
	{
		if (m_keepRotationFixed)
		{
			SetConstantRotation ();
		}

		if (m_keepWorldRotationFixed)
		{
			SetConstantWorldRotation();
		}
	}

	void SetConstantRotation ()
	{
		transform.localEulerAngles = m_localRot;
	}

	void SetConstantWorldRotation()
	{
		transform.eulerAngles = m_WorldRot;
	}

	/// <summary>
	/// This function plays the VFX prefab in the scene
	/// </summary>
	public void Play(Transform startPoint, int a_mirror, Vector3 a_positionOffset, bool isSticky = true, float _overriddenKillTime = -1)
	{
		m_IsAvailable = false;
		// Ground impacts snap to y 0 and ignore the offset.
		if (m_VFXName == eVFXName.FX_Ground_Impact_Normal || m_VFXName == eVFXName.FX_Ground_Impact_Heavy || m_VFXName == eVFXName.FX_Ground_Impact_Light)
		{
			gameObject.transform.position = new Vector3(startPoint.position.x, 0, startPoint.position.z);
		}
		else
		{
			//SET A POSITION
			if (a_mirror == 1)
			{
				// When mirrored, only x is flipped; otherwise the whole offset is scaled by
				// -a_mirror, so -1 adds it unchanged and 0 drops it.
				gameObject.transform.position = startPoint.position + new Vector3(-a_positionOffset.x, a_positionOffset.y, a_positionOffset.z);
			}
			else
			{
				gameObject.transform.position = startPoint.position + (a_positionOffset * (float)(-a_mirror));
			}
		}

		if (a_mirror == 1)
		{
			gameObject.transform.rotation = Quaternion.Euler(0, 180, 0);
		}
		else
		{
			gameObject.transform.rotation = Quaternion.Euler(0, 0, 0);
		}

		//SET IT STICKY TO THE PARENT?
		if (m_isSticky | isSticky)
			gameObject.transform.parent = startPoint;

		//ACTIVATE THE VFX 
		gameObject.SetActive(true);

		//LOOP THROUGH ALL THE EMISSIONS
		if (m_EmissionList != null)
		{
			for (int i = 0; i < m_EmissionList.Length; ++i)
			{
				//GET THE STRUCT
				StructEmissiondata emissionData = m_EmissionList[i];

				//LOOP THROUGH A PARTICALS OF EACH COLOR
				for (int j = 0; j < emissionData.m_ParicalObjectList.Length; ++j)
				{
					//THE PARTICAL OBJECT
					//CALL PLAY FUNCTION ON THE EACH PARTICAL IN THIS COLOR LIST
					emissionData.m_ParicalObjectList[j].Play();
				}
			}
		}

		// -1 means use the prefab's own kill time.
		if(_overriddenKillTime == -1)
			StartCoroutine("TimerToDeac", m_KillTime);
		else
			StartCoroutine("TimerToDeac", _overriddenKillTime);
	}

	/// <summary>
	/// Called from outside to stop the vfx manually
	/// </summary>
	public void StopVFX()
	{
		gameObject.SetActive(false);
		m_IsAvailable = true;
		transform.parent = m_originalTransform;

		if (m_keepRotationFixed)
		{
			SetConstantRotation ();
		}
		if (m_keepWorldRotationFixed)
		{
			SetConstantWorldRotation();
		}

		m_VFXName=eVFXName.None;
	}

	/// <summary>
	/// THIS FUNCTION IS USED TO DISABLE THE VFX AFTER THE TIME DELAY. THIS WLL REMOVE THE VFX LIFE CYCLE.
	/// </summary>
	/// <returns>The deac.</returns>
	/// <param name="seconds">Seconds.</param>
	IEnumerator TimerToDeac(float seconds)
	{
		// Runs the same reset as StopVFX once the delay ends.
		yield return new WaitForSeconds(seconds);

		gameObject.transform.gameObject.SetActive(false);
		m_IsAvailable = true;
		transform.parent = m_originalTransform;

		if (m_keepRotationFixed)
		{
			SetConstantRotation ();
		}
		if (m_keepWorldRotationFixed)
		{
			SetConstantWorldRotation();
		}
		m_VFXName=eVFXName.None;
	}


	/// <summary>
	/// Determines whether this vfx prefab is available.
	/// </summary>
	/// <returns><c>true</c> if this instance is available; otherwise, <c>false</c>.</returns>
	public bool IsAvailable()
	{
		return m_IsAvailable;
	}


	
}//END CLASS

[Serializable]
public class StructEmissiondata
{
	public GameObject m_objColorParent;
	public ParticleSystem[] m_ParicalObjectList;
}
