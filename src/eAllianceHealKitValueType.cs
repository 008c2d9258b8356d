/// <summary>
/// alliance healkit and revivekit
/// </summary>
public enum eAllianceHealKitValueType
{
	/// <summary>
	/// There is no NONE entry, so an unset value reads as ALLIANCE_HEALTH_PERCENTAGE.
	/// </summary>
	ALLIANCE_HEALTH_PERCENTAGE,		// alliance healtkit value % based
	ALLIANCE_HEALTH_UNITS,			// alliance healtkit value  as static units

	MAX
}
