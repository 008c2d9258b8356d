/// <summary>
/// Holds a placement id, its numeric value, and whether it is enabled.
/// </summary>
public class MONETIZATION_DATA
{
	public bool IsEnable;

	public float param_1;

	public string Placement = string.Empty;
}
