/// <summary>
/// Internal value type with two public int fields, copied whole on assignment.
/// </summary>
internal struct IntPair
{
	public int FirstValue;
	public int SecondValue;
}
