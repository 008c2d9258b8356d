/// <summary>
/// Belt kinds after NONE (0): four belts numbered 1 to 4, then MAX.
/// </summary>
public enum eBeltTypes
{
	NONE = 0,
	WC_Belt,
	TC_Belt,
	UC_Belt,
	ICC_Belt,
	MAX
}
