/*
 * Holds parameters for custom events as a ScriptableObject: a generic move, a float, an int and a
 * string, plus fields grouped under the section headings for position, health bar button, tier
 * cards, rope animation, visual sides, character logic and charms. The class only stores values
 * and has no logic besides its constructors and finalizer.
 */
using UnityEngine;

public class CustomEventParam : ScriptableObject
{
	//------------------------------------------------------------------------
	// GENERIC
	//------------------------------------------------------------------------
	public MoveInfo m_move;
	public float m_floatValue;	
	public int m_intValue;
	public string m_strValue;

	//------------------------------------------------------------------------
	// KEEPING POSITION ROTATION FOR THIS OBJECT	
	//------------------------------------------------------------------------
	public Vector3 m_position;
	public Vector3 m_rotation;
	
	//------------------------------------------------------------------------
	// HEALTH BAR
	//------------------------------------------------------------------------	
	public eMyButton m_myButton;
	
	//------------------------------------------------------------------------
	// GENERATE TIER CARD
	//------------------------------------------------------------------------
	public bool m_startMoveAtFrame;
	public bool m_chooseSpecificCard;
	public eCardTier m_chooseSpecialTier;
	public bool m_ignoreEnergy;
	
	//------------------------------------------------------------------------
	// ROPE ANIMATION
	//------------------------------------------------------------------------
	public eRopeAnimations m_ropeAnim;
	
	//------------------------------------------------------------------------
	// CHANGE VISUAL FOR ANIMATOR
	//------------------------------------------------------------------------
	public bool m_leftSide;
	public bool m_rightSide;
	public bool m_frontSide;
	public bool m_backSide;
	public bool m_switchSide;
	
	//------------------------------------------------------------------------
	// DEAL WITH CHARACTER / LOGIC	
	//------------------------------------------------------------------------
	public bool m_EnableAllRenderers;
	public bool m_weaponOnGuest;
	public bool m_isRaritySpecificWeapon;
	
	//------------------------------------------------------------------------
	// GOOD LUCK CHARMS	
	//------------------------------------------------------------------------
	public string m_Star_1;
	public string m_Star_2;
	public string m_Star_3;
	public string m_Star_4;
	public string m_Hero;
	
	/// <summary>
	/// Leaves every field at its default value.
	/// </summary>
	public CustomEventParam()
	{
	}
	
	/// <summary>
	/// Sets only the move, float value and rope animation; every other field keeps its default of
	/// false, 0, null or the zero enum value.
	/// </summary>
	public CustomEventParam(MoveInfo a_move, float a_float, eRopeAnimations a_ropeAnim)
	{
		m_move = a_move;
		m_floatValue = a_float;
		m_ropeAnim = a_ropeAnim;
	}
	
	/// <summary>
	/// Finalizer drops the move reference and changes no other field.
	/// </summary>
	~CustomEventParam()
	{
		m_move = null;
	}
}
