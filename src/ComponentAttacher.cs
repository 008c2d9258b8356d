using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Clones weapon add-on prefabs from m_list onto a fighter and tracks them for removal.
/// </summary>
public class ComponentAttacher : MonoBehaviour
{	
	public UnityEngine.ControlSystem.ReferenceProperty m_reff;
	public List<AugComponent> m_list;

	private List<GameObject> m_AugCreatedList;

	private ControlsScript m_controlScript;

	// Use this for initialization
	void Start ()
	{			
		// Needs a parent with ControlsScript; without one this throws.
		m_controlScript = gameObject.transform.parent.GetComponent<ControlsScript>();
		// A mirror value of -1 selects the player path; any other value takes the opponent path.
		if(m_controlScript.mirror == -1)
		{
			DealWithPlayer();
		}
		else 
		{
			DealWithOpponent();
		}		
	}
	
	private void DealWithOpponent()
	{
	}
	
	private void DealWithPlayer()
	{
	}
	
	private void ValidateAndSetAug(string a_augKey)
	{
		AugComponent tempAug = GetAugObject(a_augKey);
		
		if(tempAug != null)
		{
			SetAug(tempAug);
		}
	}	
	
	public AugComponent GetAugObject(string a_key)
	{
		// Returns the first add-on whose key list holds the key; null when none match.
		List<AugComponent> rViewModel = m_list.Where(q => q.m_augKeys.Contains(a_key)).ToList();
		
		if(rViewModel != null && rViewModel.Count > 0 )
		{
			return rViewModel[0];
		}
		return null;		
	}
	
	/// <summary>
	/// Gets and Sets Aug of given Value
	/// </summary>
	/// <param name="a_key">A_key.</param>
	public void SetAug(string a_key)
	{
		AugComponent tempAug = GetAugObject(a_key);		
		// An unknown key passes null on, which the overload ignores.
		SetAug(tempAug);
	}
	
	/// <summary>
	/// SetS Aug for given item.
	/// Clones the Prefrab - attach to the appropirate location - Save In a Given List.
	/// </summary>
	/// <param name="a_aug">A_aug.</param>
	public void SetAug(AugComponent a_aug)
	{
		if (a_aug == null)
			return;
		
		GameObject tempObj = (GameObject)Instantiate(a_aug.m_prefab);
		// Parenting after instantiation and then zeroing local values snaps the clone onto the
		// target.
		tempObj.transform.parent = a_aug.m_targetTransform;
		tempObj.transform.localPosition = Vector3.zero;
		// All-zero quaternion as the local rotation.
		tempObj.transform.localRotation = new Quaternion(0f, 0f, 0f, 0f);
		tempObj.transform.localScale = Vector3.one;
		
		// Created lazily, so the list is null until the first add-on is attached.
		if (m_AugCreatedList == null)
		{
			m_AugCreatedList = new List<GameObject>();
		}
		
		m_AugCreatedList.Add(tempObj);		
	}
	
	/// <summary>
	/// Destroys all Augs.
	/// </summary>
	private void DestroyAllAugs()
	{
		// Throws if nothing was ever attached, since the list is then still null.
		foreach(GameObject tempObj in m_AugCreatedList)
		{
			Destroy(tempObj);
		}
		
		m_AugCreatedList.Clear();
	}
}
