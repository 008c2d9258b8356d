/*
 * Animates a two-position settings switch by sliding the knob sprite over the On or Off label and
 * recoloring both labels so the selected side stands out. Toggle also fades the unselected label
 * to half alpha, while ToggleVariant2 mirrors the knob horizontally instead.
 */
using UnityEngine;

public class PanelMenuSettingsToggleObject : MonoBehaviour
{
    private const float TIME_TOGGLE = 0.1f;

    public UISprite spriteBkg;
    public UISprite spriteToggle;
    public UILabel  labelOn;
    public UILabel  labelOff;

    public Color    colorOn;
    public Color    colorOff;

	public void	Toggle (bool toggle, bool instant)
	{
        // Passing instant makes every tween zero-length, so the switch jumps straight to its final
        // look without animating.
        float duration = (instant) ? 0.0f : TIME_TOGGLE;

        // The toggle
        TweenPosition.Begin (this.spriteToggle.cachedGameObject, duration, (toggle) ? this.labelOn.cachedTransform.localPosition : this.labelOff.cachedTransform.localPosition).method = UITweener.Method.EaseInOut;

        // texts
        TweenAlpha.Begin    (this.labelOn.cachedGameObject, duration, (toggle) ? 1.0f : 0.5f, 0.0f);
        TweenAlpha.Begin    (this.labelOff.cachedGameObject, duration, (!toggle) ? 1.0f : 0.5f, 0.0f);
        TweenColor.Begin    (this.labelOn.cachedGameObject, duration, (toggle) ? this.colorOn : this.colorOff);
        TweenColor.Begin    (this.labelOff.cachedGameObject, duration, (!toggle) ? this.colorOn : this.colorOff);
    }

    public void ToggleVariant2(bool toggle, bool instant)
    {
        float duration = (instant) ? 0.0f : TIME_TOGGLE;

        // The toggle
        TweenPosition.Begin (this.spriteToggle.cachedGameObject, duration, (toggle) ? this.labelOn.cachedTransform.localPosition : this.labelOff.cachedTransform.localPosition).method = UITweener.Method.EaseInOut;
        // A scale of (-1,1,1) flips the knob along x when off, and (1,1,1) restores it when on.
        TweenScale.Begin (this.spriteToggle.cachedGameObject, duration, (toggle) ? new Vector3 (1, 1, 1) : new Vector3(-1, 1, 1)).method = UITweener.Method.EaseInOut;

        // texts
        TweenColor.Begin    (this.labelOn.cachedGameObject, duration, (toggle) ? this.colorOn : this.colorOff);
        TweenColor.Begin    (this.labelOff.cachedGameObject, duration, (!toggle) ? this.colorOn : this.colorOff);
    }
}
