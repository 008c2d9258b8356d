/*
 * Restarts every child UITweener from its start each time Enable is called, and resets and
 * switches them off on Disable.
 */
using UnityEngine;

// Replays the home screen's entry tweens each time the screen is shown.
public class Replay : MonoBehaviour
{
    private UITweener[] _tweens;

    public void Init()
    {
        // The search includes inactive children, so tweens on hidden objects are also replayed.
        _tweens = GetComponentsInChildren<UITweener>(true);
        Disable();
    }

    public void Enable()
    {
        if (_tweens == null) Init();
        for (int i = 0; i < _tweens.Length; i++)
        {
            _tweens[i].ResetToBeginning();
            _tweens[i].PlayForward();
        }
    }

    public void Disable()
    {
        // Disable before any Init does nothing. Enable runs Init itself when needed.
        if (_tweens == null) return;
        for (int i = 0; i < _tweens.Length; i++)
        {
            _tweens[i].ResetToBeginning();
            _tweens[i].enabled = false;
        }
    }
}
