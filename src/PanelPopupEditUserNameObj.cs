/*
 * Shows one selectable username entry. While it is enabled, a click flips its check mark and
 * reports its Index through PanelPopUpEditUserName.OnUserNameEvent.
 */
using UnityEngine;

public class PanelPopupEditUserNameObj : MonoBehaviour
{
    public UILabel userNameLabel;
    public UISprite checkMark;
    public UISprite circle;
    public Collider ButtonCollider;
    private bool isChecked;
    private bool isEnabled = true;
    /// <summary>
    /// Stays -1 until the owner assigns a position through Index.
    /// </summary>
    private int index = -1;

    public bool IsEnabled { get { return isEnabled; } }

    public int Index { get { return index; } set { index = value; } }

    public void SetEnable(bool enabled, bool changeAlpha = true)
    {
        isEnabled = enabled;
        if (enabled)
        {
            userNameLabel.alpha = 1f;
            checkMark.alpha = 1f;
            circle.alpha = 1f;
            ButtonCollider.enabled = true;
        }
        else
        {
            // When changeAlpha is false, the entry keeps full opacity but still stops taking
            // clicks because its collider is turned off.
            if (changeAlpha)
            {
                userNameLabel.alpha = 0.5f;
                checkMark.alpha = 0.5f;
                circle.alpha = 0.5f;
            }

            ButtonCollider.enabled = false;
        }
    }

    public void SetUserName(string userName)
    {
        userNameLabel.text = userName;
    }

    public void SetChecked(bool isChecked)
    {
        this.isChecked = isChecked;
        checkMark.enabled = isChecked;
    }

    private void OnButtonClicked()
    {
        if (!IsEnabled)
        {
            return;
        }

        // The check state flips locally before the index is reported, and nothing is raised when
        // the event has no handlers.
        isChecked = !isChecked;
        checkMark.enabled = isChecked;

        if (PanelPopUpEditUserName.OnUserNameEvent != null)
        {
            PanelPopUpEditUserName.OnUserNameEvent(Index);
        }
    }
}
