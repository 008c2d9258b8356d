using UnityEngine;

/// <summary>
/// Component mirror controller.
/// Attach to - head, hand, heart etc.
/// Take the child mesh object.
/// Mirror using the position value and rotation values.
/// </summary>
public class ComponentMirrorController : MonoBehaviour
{
	public GameObject m_meshObject;
	
	// Use this for initialization
	void Start ()
	{	
		
	}
	
	/// <summary>
	/// A mirror of -1 negates all three local position axes and the world Y angle; 1 leaves both
	/// unchanged.
	/// </summary>
	public void DoSomeMagic(int a_mirror)
	{
		Vector3 tempVec = m_meshObject.transform.localPosition;
		// World angles, not local, are read and written back, so the parent's rotation affects the
		// result.
		Vector3 tempAng = m_meshObject.transform.eulerAngles;
		
		tempVec.x *= a_mirror;
		tempVec.y *= a_mirror;
		tempVec.z *= a_mirror;
		
		m_meshObject.transform.localPosition = tempVec;
		
		tempAng.y *= a_mirror;
		
		m_meshObject.transform.eulerAngles = tempAng;
	}
}
