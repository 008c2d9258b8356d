/// <summary>
/// Base of the alliance screen's sub-panels; they show and hide inside PanelMenuAlliance.
/// </summary>
public class PanelMenuAllianceBase : PanelBase
{
}
