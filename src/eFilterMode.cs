/// <summary>
/// Three filter modes with implicit numbers: SQUAD 0, SQUAD_SELECT 1 and INVENTORY 2.
/// </summary>
public enum eFilterMode
{
    SQUAD = 0,
    SQUAD_SELECT,
    INVENTORY,
}
