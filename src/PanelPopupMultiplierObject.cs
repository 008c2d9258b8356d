/*
 * One row in the multiplier popup, holding an activation flag, an expiry timestamp in seconds and
 * a callback for its Use button. EnableMultiplier sets the state and visuals. UpdateMultiplier is
 * called with the current time to refresh the countdown and report whether the row is still live.
 * DisableMultiplier resets the state and hides the row.
 */
using BriviTec;
using System;
using UnityEngine;

public class PanelPopupMultiplierObject : MonoBehaviour
{
    public UISprite spriteBkg;
    public UILabel labelName;
    public GameObject objActive;
    public GameObject objInactive;
    public GameObject buttonUse;
    public UILabel labelTimer;

    private bool _activated;
    private long _time;
    private Action _callback;

    #region Property
    public bool Activated
    {
        get { return _activated; }
    }

    /// <summary>
    /// Exposes the expiry timestamp as a float; it reads -1 after DisableMultiplier.
    /// </summary>
    public float Time
    {
        get { return _time; }
    }
    #endregion

    #region Function
    public void EnableMultiplier(bool player, string name, bool activated, long timeStamp, Action callback)
    {
        _activated = activated;
        _time = timeStamp;
        _callback = callback;

        // The player's own rows get the silver background and the Use button; other rows get black
        // and no button.
        spriteBkg.spriteName = player ? "ButtonMetalSilver" : "ButtonMetalBlack";
        labelName.text = name;
        objActive.SetActive(activated);
        objInactive.SetActive(!activated);
        buttonUse.SetActive(player);
        labelTimer.text = BriviTecMultiplayer.FormattedTime(timeStamp - GameManager.TimeInSeconds);
    }

    public bool UpdateMultiplier(long timeCurrent)
    {
        // Returns false only once the current time is past the expiry. At exactly the expiry it
        // still returns true and shows zero remaining.
        if (timeCurrent > _time)
        {
            labelTimer.text = BriviTecMultiplayer.FormattedTime(0);
            return false;
        }

        labelTimer.text = BriviTecMultiplayer.FormattedTime(_time - timeCurrent);

        return true;
    }

    public void DisableMultiplier()
    {
        _activated = false;
        _time = -1;
        _callback = null;

        if(gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    #endregion

    #region On
    private void OnButton_Select()
    {
        if (_callback != null)
        {
            _callback.Invoke();
        }
    }
    #endregion
}
