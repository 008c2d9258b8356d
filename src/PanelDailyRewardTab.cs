/*
 * Drives a tab button that can be drawn as a left, centre or right piece, each with a selected and
 * an unselected object. SetButtonDirection picks the piece and must come first. SetButtonState
 * then swaps between that piece's two objects.
 */
using UnityEngine;

public class PanelDailyRewardTab : MonoBehaviour
{
    public PanelDailyRewardGrid ItemGrid { get; set; }
    public GameObject LeftActive, LeftInactive;
    public GameObject RightActive, RightInactive;
    public GameObject CenterActive, CenterInactive;

    public UILabel ButtonLabel;

    public enum ButtonDirection
    {
        LEFT,
        CENTER,
        RIGHT
    }
    /// <summary>
    /// Defaults to LEFT, the first enum value, until SetButtonDirection is called.
    /// </summary>
    private ButtonDirection m_ButtonDirection;

    public void SetButtonDirection(ButtonDirection a_Direction)
    {
        LeftActive.SetActive(false);
        LeftInactive.SetActive(false);
        RightActive.SetActive(false);
        RightInactive.SetActive(false);
        CenterActive.SetActive(false);
        CenterInactive.SetActive(false);

        m_ButtonDirection = a_Direction;

        // Both objects of the chosen piece are turned on here; only SetButtonState shows one
        // without the other.
        switch(m_ButtonDirection)
        {
            case ButtonDirection.CENTER:
                CenterActive.SetActive(true);
                CenterInactive.SetActive(true);
                break;

            case ButtonDirection.LEFT:
                LeftActive.SetActive(true);
                LeftInactive.SetActive(true);
                break;

            case ButtonDirection.RIGHT:
                RightActive.SetActive(true);
                RightInactive.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Selected shows the active object and hides the inactive one; the other two pieces are left
    /// as they are.
    /// </summary>
    public void SetButtonState(bool a_Selected)
    {
        switch(m_ButtonDirection)
        {
            case ButtonDirection.CENTER:
                CenterActive.SetActive(a_Selected);
                CenterInactive.SetActive(!a_Selected);
                break;

            case ButtonDirection.LEFT:
                LeftActive.SetActive(a_Selected);
                LeftInactive.SetActive(!a_Selected);
                break;

            case ButtonDirection.RIGHT:
                RightActive.SetActive(a_Selected);
                RightInactive.SetActive(!a_Selected);
                break;
        }
    }
}
