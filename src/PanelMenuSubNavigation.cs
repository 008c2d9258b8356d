/*
 * Row of up to five pooled sub-navigation buttons driven through static events.
 * OnSubNavigationNavEvent fills the labels, selects an index and stores a callback, or clears and
 * hides the row when given an index of -1 or no labels. Button taps arrive through
 * OnAttemptSubNavigationEvent, and a new index is highlighted only if the stored callback returns
 * true, so the caller decides whether a switch is allowed. InitializePanel must run before any
 * event, since it builds the buttons and subscribes the handlers that DestroyPanel removes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Responsible for Menu Navigation Logic
/// </summary>
public class PanelMenuSubNavigation : PanelBase
{
    /// <summary>
    /// Returns whether switching to the given index is accepted; a false result leaves the
    /// highlight unchanged.
    /// </summary>
    public delegate bool SubNavigationCallback(int index);
    public static Action<int, int> OnRefreshSubNavigationBadgeCount;
    public static Action<int, List<string>, SubNavigationCallback> OnSubNavigationNavEvent;
    public static Action<int> OnAttemptSubNavigationEvent;

	const int INIT_NAV = 5;
    const float TIME_SHIFT = 0.125f;

    SubNavigationCallback _callback;

    public UIGrid gridNav;

	List<PanelMenuSubNavigationObject> navObjects;

    int navIndex = -1;

    /// <summary>
    /// Initializes the panel.
    /// </summary>
    public override void InitializePanel()
    {
        InitializeNav();

        // The events are static, so these handlers stay attached until DestroyPanel removes them.
        OnRefreshSubNavigationBadgeCount += RefreshSubNavigationBadgeCount;
        OnSubNavigationNavEvent += OnSubNavigationNav;
        OnAttemptSubNavigationEvent += OnAttemptSubNavigation;
    }

    /// <summary>
    /// Destroys the panel.
    /// </summary>
    public override void DestroyPanel()
    {
        OnRefreshSubNavigationBadgeCount -= RefreshSubNavigationBadgeCount;
        OnSubNavigationNavEvent -= OnSubNavigationNav;
        OnAttemptSubNavigationEvent -= OnAttemptSubNavigation;
    }

    /// <summary>
    /// Initializes the nav.
    /// </summary>
    void InitializeNav()
    {
        int i, max = INIT_NAV;

        GameObject res = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuSubNavigationObject", typeof(GameObject)) as GameObject;
        GameObject newObj = null;
        PanelMenuSubNavigationObject item = null;

        navObjects = new List<PanelMenuSubNavigationObject>();

        for (i = 0; i < max; i++)
        {
            newObj = NGUITools.AddChild(gridNav.gameObject, res);
            item = newObj.GetComponent<PanelMenuSubNavigationObject>();
            item.InitializeNav(i);
            navObjects.Add(item);
        }
    }

    /// <summary>
    /// Attempt to nav
    /// </summary>
    /// <param name="index">The index.</param>
    public void AttemptSubNavigation(int index)
    {
        // Re-selecting the current index does nothing and does not call the callback; with no
        // callback stored, every attempt is refused.
        if (navIndex == index)
            return;

        if (_callback != null && _callback(index))
        {
            SetNavigationObject(index);
            AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Toggle", false);
        }
    }

    /// <summary>
    /// Sets the navigation object.
    /// </summary>
    /// <param name="index">Index.</param>
    public void SetNavigationObject(int index)
    {
        // HIGHLIGHT CURRENT
        if (navIndex != -1)
            navObjects[navIndex].HighlightNav(false, TIME_SHIFT);

        // -1 means no selection, so passing -1 only clears the old highlight.
        if (index != -1)
            navObjects[index].HighlightNav(true, TIME_SHIFT);

        navIndex = index;
    }

    /// <summary>
    /// Refreshs the badge count
    /// </summary>
    /// <param name="count">Count.</param>
    void RefreshSubNavigationBadgeCount(int buttonIndex, int count)
    {
        // Indexes past the pooled buttons are ignored.
        if (buttonIndex >= navObjects.Count)
            return;

        navObjects[buttonIndex].SetBadge(count);
    }

    /// <summary>
    /// Ons the sub navigation nav.
    /// </summary>
    /// <param name="index">Index.</param>
    void OnSubNavigationNav(int index, List<string> nav, SubNavigationCallback callback)
    {
        int i;
        // nav must hold at most five entries, since each label is written straight into
        // navObjects[i]; for example, three labels show buttons 0-2 and hide 3-4.
        if (index > -1 && nav != null)
        {
            for (i = 0; i < nav.Count; i++)
            {
                navObjects[i].EnableNav(nav[i]);
            }

            for (i = 0; i < nav.Count; i++)
            {
                navObjects[i].SetBadge(0);
            }

            for (i = nav.Count; i < navObjects.Count; i++)
            {
                navObjects[i].DisableNav();
            }

            gridNav.enabled = true;
            gridNav.Reposition();

            // The initial selection is set directly, without consulting the callback.
            SetNavigationObject(index);

            _callback = callback;

            Enable();
        }
        else
        {
            for (i = 0; i < navObjects.Count; i++)
            {
                navObjects[i].DisableNav();
            }

            SetNavigationObject(-1);

            _callback = null;

            Disable();
        }
    }

    void OnAttemptSubNavigation(int index)
    {
        // Taps that arrive while the panel reports a transition are dropped.
        if (InTransition)
            return;

        AttemptSubNavigation(index);
    }
}
