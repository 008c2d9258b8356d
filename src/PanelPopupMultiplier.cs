/*
 * Popup that lists multiplier rows split into active and inactive grids, with an empty-state
 * object shown when neither grid has entries. LoadMultipliers sets the section labels from counts
 * and lays out the table through RefreshMultipliers. DelayedUpdateMultipliers is a coroutine that
 * ticks each row's timer once per second. It removes a row whose time has run out, then recounts
 * and re-lays out the popup after each removal.
 */
using BriviTec;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PanelPopupMultiplier : PopUpBase
{
    public UIScrollView scrollview;
    public UITable tableMultipliers;
    public UILabel labelActive;
    public UIGrid gridActive;
    public UILabel labelInactive;
    public UIGrid gridInactive;
    public GameObject objEmpty;

    private List<PanelPopupMultiplierObject> multiplierObjects;

    /// <summary>
    /// Cached once so the per-second coroutine reuses one wait object instead of allocating a new
    /// one each tick.
    /// </summary>
    WaitForSeconds delay = new WaitForSeconds(1f);

    #region Function
    public void ShowPopup(RG_Clan clan)
    {
        LoadMultipliers();
    }

    void LoadMultipliers()
    {
        int active = 0;
        int inactive = 0;

        GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupMultiplierObject");

        // Without the row prefab the popup closes itself instead of showing.
        if (objPrefab == null)
        {
            ClosePopup(true);
            return;
        }

        labelActive.enabled = active > 0;
        labelInactive.enabled = inactive > 0;
        objEmpty.SetActive(!(active > 0) && !(inactive > 0));

        RefreshMultipliers(true);
    }

    /// <summary>
    /// With init true the recount is skipped, since the caller has already set the labels. Layout
    /// runs either way: the grids first, then the table that contains them, and then the scroll
    /// view resets to its start.
    /// </summary>
    void RefreshMultipliers(bool init)
    {
        if (!init)
        {
            int active = multiplierObjects.FindAll(x => x.Activated).Count;
            int inactive = multiplierObjects.FindAll(x => !x.Activated).Count;

            labelActive.enabled = active > 0;
            labelInactive.enabled = inactive > 0;
            objEmpty.SetActive(!(active > 0) && !(inactive > 0));
        }

        gridActive.Reposition();
        gridInactive.Reposition();
        tableMultipliers.Reposition();
        scrollview.ResetPosition();
    }

    IEnumerator DelayedUpdateMultipliers()
    {
        while (true)
        {
            long time = GameManager.TimeInSeconds;

            for (int i = 0; i < multiplierObjects.Count; i++)
            {
                if (!multiplierObjects[i].UpdateMultiplier(time))
                {
                    multiplierObjects[i].DisableMultiplier();
                    // Only the first expired row is removed per tick. The break keeps the loop
                    // from stepping over the element that shifts into index i; rows after it are
                    // updated on the next tick.
                    multiplierObjects.RemoveAt(i);
                    RefreshMultipliers(false);
                    break;
                }
            }

            yield return delay;
        }
    }
    #endregion

    #region On 
    void OnMultiplierUse()
    {

    }
    #endregion
}
