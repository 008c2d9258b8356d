using UnityEngine;

/// <summary>
/// The quick-time panel of pins and submissions; tells the level which submission is running.
/// </summary>
public class PanelGameQTE : PanelBase
{
    public static System.Action<PanelGameQTEMatch> OnQTESubmissionActiveEvent;
    public GameObject panelSwing;
    public PanelGameQTEMatch panelMatch;

    public void ShowSubmission(bool a_show)
    {
        if (OnQTESubmissionActiveEvent != null) OnQTESubmissionActiveEvent(a_show ? panelMatch : null);
    }
}
