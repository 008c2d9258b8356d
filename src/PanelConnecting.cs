/*
 * Shows and hides a connecting indicator in response to two static actions that any code can
 * invoke. The panel subscribes in InitializePanel and unsubscribes in DestroyPanel.
 */
using System;
using UnityEngine;
using System.Collections;

public class PanelConnecting : PanelBase
{
    public static Action<string> OnDisplayConnectEvent;
    public static Action OnHideConnectEvent;
    /// <summary>
    /// Static flag that is set on each display request and cleared when a hide is issued.
    /// </summary>
    public static bool isActive = false;

    public GameObject objAnim;
    public UILabel labelConnect;

    public override void InitializePanel()
    {
        OnDisplayConnectEvent += OnDisplayConnect;
        OnHideConnectEvent += OnHideConnect;
    }

    public override void DestroyPanel()
    {
        OnDisplayConnectEvent -= OnDisplayConnect;
        OnHideConnectEvent -= OnHideConnect;
    }

    void OnDisplayConnect(string text)
    {
        labelConnect.text = text;
        // The animation sits at the centre with no text and 184 units up when text is shown.
        objAnim.transform.localPosition = new Vector3 (0f, (string.IsNullOrEmpty (text) ? 0f : 184f));
        // This only stops a coroutine started by name, so DelayedHide must keep being started with
        // its string name.
        StopCoroutine("DelayedHide");
        if (!Active)
        {
            Enable(false);
        }
        isActive = true;
    }

    void OnHideConnect()
    {
        if (Active)
        {
			if (gameObject.activeInHierarchy)
			{
                // Hiding waits for end of frame; a display request in the same frame cancels
                // the pending hide and leaves the panel up.
                StartCoroutine("DelayedHide");
            }
            else
            {
                Disable(false);
            }
            isActive = false;
        }
    }

    IEnumerator DelayedHide()
    {
        yield return new WaitForEndOfFrame();
        Disable(false);
    }
}
