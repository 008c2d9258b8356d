/// <summary>
/// Gacha content is either NOT_APPLICABLE at 0 or OUTFITS at 1.
/// </summary>
public enum eGachaContentType
{
    NOT_APPLICABLE = 0,
    OUTFITS = 1
}
