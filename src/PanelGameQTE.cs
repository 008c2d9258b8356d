using UnityEngine;

/// <summary>
/// The quick-time panel of pins and submissions; tells the level which submission is running. Its
/// pin swing shows only while a pin runs.
/// </summary>
public class PanelGameQTE : PanelBase
{
    public static System.Action<PanelGameQTEMatch> OnQTESubmissionActiveEvent;
    public GameObject panelSwing;

    public override void PrepareEnablePanel(bool instant)
    {
        panelSwing.SetActive(false);
    }
}
