/*
 * Animates a row of splash progress bars from a static progress value that other code sets between
 * 0 and 1. Enabling the panel resets the value and the bars and restarts the coroutine. The
 * coroutine lights bars in turn as progress climbs and fades everything out once it reaches 1.
 */
using System;
using UnityEngine;
using System.Collections;

public class PanelSplash : PanelBase
{
    public UILabel labelIntro;
    public UIWidget widgetBars;
    public UISprite[] spriteBars;
    public Color colorActive;
    public Color colorInactive;
    private static float _progress = 0;
    /// <summary>
    /// Shared across instances; the splash finishes only after it reaches 1.
    /// </summary>
    public static float Progress { get { return _progress; } set { _progress = value; } }


    public override void PrepareEnablePanel(bool instant)
    {
        _progress = 0f;
        ResetBars ();
        StopAllCoroutines ();
        StartCoroutine ("DelayedUpdateProgress");
    }

    IEnumerator DelayedUpdateProgress()
    {
        float displayedProgress = _progress;
        int displayedIndex = 0;
        int targetIndex = 0;

        while (_progress < 1f)
        {
            // Example: 10 bars at progress 0.35 give index 3, so bars 0 to 2 light up, 0.025 real
            // seconds apart.
            targetIndex = Mathf.FloorToInt(_progress * spriteBars.Length);
            // Reaching 1 mid-sequence stops the staggered lighting; the loop below lights the rest
            // at once.
            while (displayedIndex < targetIndex && _progress < 1f)
            {
                ToggleBar(spriteBars[displayedIndex]);
                yield return StartCoroutine(Utility.WaitForRealSeconds(0.025f));
                displayedIndex++;
            }

            yield return 0;
        }

        for (int i = displayedIndex; i < spriteBars.Length; i++)
        {
            ToggleBar(spriteBars[i]);
        }

        TweenAlpha.Begin(widgetBars.cachedGameObject, 0.25f, 0f, 0f);
        TweenAlpha.Begin(labelIntro.cachedGameObject, 0.25f, 0f, 0f);
        yield break;
    }

    void ResetBars()
    {
        // Zero duration restores full alpha right away, undoing the fade from an earlier run.
        TweenAlpha.Begin(widgetBars.cachedGameObject, 0f, 1f, 0f);
        TweenAlpha.Begin(labelIntro.cachedGameObject, 0f, 1f, 0f);
        for (int i = 0; i < spriteBars.Length; i++)
        {
            spriteBars[i].color = colorInactive;
            spriteBars[i].cachedTransform.localScale = Vector3.one;
        }
    }

    void ToggleBar(UISprite sprite)
    {
        sprite.color = colorActive;
        // Pops the bar to 1.1 scale and tweens it back to 1 over 0.125 seconds.
        sprite.cachedTransform.localScale = (Vector3.one * 1.1f);
        TweenScale.Begin(sprite.cachedGameObject, 0.125f, Vector3.one);
    }
}
