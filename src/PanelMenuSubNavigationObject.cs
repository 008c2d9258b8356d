/*
 * One sub-navigation button with selected and deselected looks and two badge variants, one for
 * each look. The owning row gives it an index once and shows or hides it with a label, and the
 * button reports taps back through the row's static attempt event.
 */
using UnityEngine;

/// <summary>
/// Responsible for Menu Navigatino Button Logic
/// </summary>
public class PanelMenuSubNavigationObject : MonoBehaviour
{
    public UILabel labelSelected, labelDeselected;
    public GameObject objSelected, objDeselected;
    public UIWidget widgetBadge;
    public UILabel labelBadge;
    public UISprite spriteBadge;
    //in active badge
    public UIWidget inActwidgetBadge;
    public UILabel inActlabelBadge;
    public UISprite inActspriteBadge;
    public bool Valid { get { return _valid; } }
    protected int _index;
    protected bool _valid;

    public void InitializeNav(int i)
    {
        _index = i;
        HighlightNav(false, 0.0f);
        SetBadge(0);
    }

    public void SetBadge(int amt)
    {
        // Does nothing unless all six badge references are set.
        if (widgetBadge == null || labelBadge == null || spriteBadge == null ||
            inActwidgetBadge == null || inActlabelBadge == null || inActspriteBadge == null)
            return;
        // Badges show for positive counts and for -1, and hide at 0. The text caps at 999+, so 5
        // reads x5 and 1200 reads 999+, and the backing sprite is 24 wider than the label.
        widgetBadge.alpha = (amt > 0 || amt == -1) ? 1.0f : 0.0f;
        labelBadge.text = (amt > 999) ? "999+" : "x" + amt;
        spriteBadge.width = labelBadge.width + 24;

        inActwidgetBadge.alpha = (amt > 0 || amt == -1) ? 1.0f : 0.0f;
        inActlabelBadge.text = (amt > 999) ? "999+" : "x" + amt;
        inActspriteBadge.width = inActlabelBadge.width + 24;

    }

    public void EnableNav(string text)
    {
        labelSelected.text = labelDeselected.text = text;
        _valid = true;

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void DisableNav()
    {
        _valid = false;
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    public void HighlightNav(bool active, float delay)
    {
        objSelected.SetActive(active);
        objDeselected.SetActive(!active);
    }

    protected virtual void OnButton_Select()
    {
        PanelMenuSubNavigation.OnAttemptSubNavigationEvent(_index);
    }
}
