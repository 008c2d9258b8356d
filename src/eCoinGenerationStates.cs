/// <summary>
/// Three coin generation states numbered 0 to 2, with None at -1 and Max at 3.
/// </summary>
public enum eCoinGenerationStates
{
    None = -1,
    Active = 0,
    Wait = 1,
    Claim = 2,
    Max = 3
}
