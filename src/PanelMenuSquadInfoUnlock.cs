/*
 * Shows an unlock notice with a title, text and optional icon that slides in from below. SetUnlock
 * fills the content, ShowUnlock starts the panel at y -2048 and tweens it to the origin over
 * delayOn, and disabling tweens it back down over delayOff, or at once when instant. UnlockActive
 * is set on show and cleared only by the skip button.
 */
using UnityEngine;


using Mathf = UnityEngine.Mathf;

public class PanelMenuSquadInfoUnlock : PanelBase
{
    public PanelMenuSquadInfo panelInfo;

    [Header("Unlock")]
    public GameObject objUnlock;
    public UILabel labelUnlockTitle;
    public UILabel labelUnlockInfo;
    public UISprite spriteUnlock;

    private bool _unlockActive;

    public bool UnlockActive
    {
        get { return _unlockActive; }
    } 
    
    public override void PrepareEnablePanel(bool instant)
    {
        PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
    }

    public override void PrepareDisablePanel(bool instant)
    {
        TweenPosition.Begin(objUnlock, instant ? 0f : delayOff, new Vector3(0f, -2048f)).method = UITweener.Method.EaseInOut;
    }

    public void SetUnlock(string title, string info, string icon, float scale)
    {
        labelUnlockTitle.text = title;
        labelUnlockInfo.text = info;
        if (!string.IsNullOrEmpty(icon))
        {
            spriteUnlock.spriteName = icon;
            spriteUnlock.MakePixelPerfect();
            spriteUnlock.enabled = true;
            // The scale goes on the icon's parent, after MakePixelPerfect has sized the sprite
            // itself.
            spriteUnlock.cachedTransform.parent.localScale = Vector3.one * scale;
        }
        else
        {
            spriteUnlock.enabled = false;
        }
    }

    public void ShowUnlock()
    {
        _unlockActive = true;
        objUnlock.transform.localPosition = new Vector3(0f, -2048f);
        TweenPosition.Begin(objUnlock, delayOn, Vector3.zero).method = UITweener.Method.EaseInOut;
    }

    private void OnButton_Skip()
    {
        _unlockActive = false;
    }
}
