/*
 * Drives one tab button of the navigation bar: it shows the tab's icon and localized label and a
 * count or "!" badge, and it switches between an active look at double slot width and an inactive
 * look at single width. PanelMenuNavigation calls InitializeNav once, then ShiftNav on each layout
 * change and SetBadge on refreshes. Clicks are sent back through the static navigation event.
 */
using UnityEngine;

public class PanelMenuNavigationObject : MonoBehaviour {
    const string SPRITE_ACTIVE = "NavButtonOnYellow";
    const string SPRITE_INACTIVE = "NavButtonOff";

    [Header("Nav Data")]
    public UILabel labelNav;
    public UILabel labelNavInactive;
    public UISprite spriteNav;
    public UISprite spriteNavInActive;
    public UIWidget widgetNav;
    public UISprite widgetSelect;
    public UISprite widgetTint;

    [Header("Badge Data")]
    public GameObject objBadge;
    public UIWidget widgetBadge;
    public UILabel labelBadge;

    PanelMenuNavigation.NavigationState state;
    int width;
    int widthCurrent;

    [Header("Other Components")]
    public GameObject objActive;
    public GameObject objInactive;

    public void InitializeNav(PanelMenuNavigation.NavigationState s, int widthMin)
    {
        state = s;
        // width is one slot; the selected look uses twice this value.
        width = widthMin;
        spriteNavInActive.spriteName = spriteNav.spriteName = PanelMenuNavigation.GetNavigationSprite(s);
        spriteNav.MakePixelPerfect();
        spriteNavInActive.MakePixelPerfect();
        labelNavInactive.text = labelNav.text = PanelMenuNavigation.GetNavigationText(s);
        labelNav.fontSize = (UIManager.LowWidth) ? 32 : 48;
        labelNavInactive.fontSize = (UIManager.LowWidth) ? 22 : 28;
        labelNavInactive.width = widthMin;
        widgetSelect.width = width;
        widthCurrent = labelNav.width + spriteNav.width + 10;
        // Keeps the active label inside the double-width background; with width 120 and a 40-wide
        // icon the limit is 240 - 40 - 20 = 180. A 200-wide label is then clamped to 180 and
        // shrunk, making widthCurrent 230.
        float maxWidth = width * 2 - spriteNav.width - 20;
        if (labelNav.width > maxWidth)
        {
            widthCurrent = (int)maxWidth + spriteNav.width + 10;
            labelNav.width = (int)maxWidth;
            labelNav.overflowMethod = UILabel.Overflow.ShrinkContent;
        }
        // Places the label and icon around the centre of widthCurrent, with the icon on the left
        // edge.
        labelNav.cachedTransform.localPosition = new Vector3(widthCurrent/2f - 20f, 0f);
        spriteNav.cachedTransform.localPosition = new Vector3(-widthCurrent / 2f, 0f);
        SetBadge(0);
    }

    public void SetBadge(int amt)
    {
        // A value of -1 shows "!", any positive count shows the number, and 0 or any other
        // negative value hides the badge.
        widgetBadge.alpha = (amt > 0 || amt == -1) ? 1f : 0f;
        labelBadge.text = (amt > 0) ? amt.ToString() : "!";
    }

    /// <summary>
    /// The delay argument is passed as the duration of the position and width tweens, so 0 snaps
    /// the button into place.
    /// </summary>
    public void ShiftNav(Vector3 pos, float delay, bool active)
    {
        if (active)
        {
            widgetSelect.spriteName = SPRITE_ACTIVE;
            widgetTint.enabled = false;
            TweenAlpha.Begin(objActive, 0.25f, 1f, 0f);
            TweenAlpha.Begin(objInactive,0f, 0f, 0f);
            // When active, the badge moves to the icon's right edge at once; when inactive it
            // returns to the button centre.
            TweenPosition.Begin(objBadge, 0f, spriteNav.cachedTransform.localPosition + new Vector3(spriteNav.width / 2f, 0f));
        }
        else
        {
            widgetSelect.spriteName = SPRITE_INACTIVE;
            widgetTint.enabled = true;
            TweenAlpha.Begin(objActive, 0f, 0f, 0f);
            TweenAlpha.Begin(objInactive, 0.25f, 1f, 0f);
            TweenPosition.Begin(objBadge, 0f, Vector3.zero);
        }

        objActive.SetActive(active);
        objInactive.SetActive(!active);

        TweenPosition.Begin(gameObject, delay, pos).method = UITweener.Method.EaseInOut;
        // The tint background is 6 units narrower than the select background, so a border of the
        // select sprite shows around it.
        TweenWidth.Begin(widgetSelect, delay, (active) ? width * 2 : width).method = UITweener.Method.EaseInOut;
        TweenWidth.Begin(widgetTint, delay, ((active) ? width * 2 : width) - 6).method = UITweener.Method.EaseInOut;

        // MarkAsChanged makes both labels refresh their drawing after the show and hide changes.
        labelNav.MarkAsChanged();
        labelNavInactive.MarkAsChanged();
    }

    void OnButton_Select()
    {
        // Sends this button's state to the bar; the request is ignored there if the tab is already
        // selected.
        PanelMenuNavigation.OnAttemptNavigationEvent(state);
    }
}
