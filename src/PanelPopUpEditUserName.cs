/*
 * Lets the player choose whether their display name is the account user name (row index 0) or the
 * first name (row index 1). ShowPopup clones two rows and sets their names, checks and enablement
 * from guest and link status. The static OnUserNameEvent, subscribed in Awake and removed in
 * OnDestroy, routes a row index to OnChecked, which clears the other enabled row and records the
 * choice. The centre button sends the choice only when it differs from the setting read at
 * ShowPopup, then closes.
 */
using BriviTec;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class PanelPopUpEditUserName : PopUpBase
{
    /// <summary>
    /// Static, so raising it with an index reaches OnChecked on every popup instance alive at that
    /// moment.
    /// </summary>
    public static Action<int> OnUserNameEvent;

    public UIGrid grid;

    public GameObject templateObj;

    private List<PanelPopupEditUserNameObj> userNameObjs;

    /// <summary>
    /// Read when the popup opens and compared with changedDisplaySettings on confirm.
    /// </summary>
    private RG_ServerLayer.DisplayName currentDisplaySettings;

    private RG_ServerLayer.DisplayName changedDisplaySettings;

    public void Awake()
    {
        PanelPopUpEditUserName.OnUserNameEvent += new Action<int>(this.OnChecked);
    }

    public void OnDestroy()
    {
        PanelPopUpEditUserName.OnUserNameEvent -= new Action<int>(this.OnChecked);
    }

    public void ShowPopup()
    {
        userNameObjs = new List<PanelPopupEditUserNameObj>();
        currentDisplaySettings = BriviTecMultiplayer.Instance.PlayerDisplaySetting;
        userNameObjs.Clear();
        PanelPopupEditUserNameObj component = NGUITools.AddChild(grid.gameObject, templateObj).GetComponent<PanelPopupEditUserNameObj>();
        component.Index = 0;
        component.gameObject.SetActive(true);
        PanelPopupEditUserNameObj component2 = NGUITools.AddChild(grid.gameObject, templateObj).GetComponent<PanelPopupEditUserNameObj>();
        component2.Index = 1;
        component2.gameObject.SetActive(true);
        // Guests and unlinked accounts get a fixed layout: the account name is checked on row 0,
        // and row 1 shows a placeholder label.
        if (AsyncGameManager.GetInstance.IsGuest)
        {
            component.SetChecked(true);
            component.SetUserName("Guest");
            component.SetEnable(false, false);
            component2.SetChecked(false);
            component2.SetUserName("Facebook Name");
            component2.SetEnable(false, true);
        }
        else if (AsyncGameManager.GetInstance.IsNoTGuest)
        {
            if (!AsyncGameManager.GetInstance.IsFBLinked)
            {
                component.SetChecked(true);
                component.SetUserName(AsyncGameManager.GetInstance.GetUserName());
                component.SetEnable(false, false);
                component2.SetChecked(false);
                component2.SetUserName("Facebook Name");
                component2.SetEnable(false, true);
            }
            else
            {
                // Counting digit matches detects an all-digit user name. "12345" gives 5 matches
                // for length 5, so it counts as numeric. "ab12" gives 2 for length 4, so it does
                // not.
                Regex regex = new Regex("[0-9]");
                int count = regex.Matches(BriviTecMultiplayer.Instance.CurrentPlayer.userName).Count;
                bool isNumericName = count == BriviTecMultiplayer.Instance.CurrentPlayer.userName.Length;
                // An all-digit name the player is linked with flips the fixed layout: row 1 is
                // checked and shows the user name, while row 0 shows "Guest".
                if (isNumericName && BriviTecMultiplayer.Instance.CurrentPlayer.IsFBLinkedWith(BriviTecMultiplayer.Instance.CurrentPlayer.userName))
                {
                    component.SetChecked(false);
                    component.SetUserName("Guest");
                    component.SetEnable(false, true);
                    component2.SetChecked(true);
                    component2.SetUserName(AsyncGameManager.GetInstance.GetUserName());
                    component2.SetEnable(false, false);
                }
                else
                {
                    // Here both rows are selectable and the check follows the current setting:
                    // FirstName checks row 1, and any other value checks row 0.
                    component.SetUserName(BriviTecMultiplayer.Instance.CurrentPlayer.userName);
                    component.SetEnable(true, true);
                    component2.SetUserName(BriviTecMultiplayer.Instance.CurrentPlayer.firstName);
                    component2.SetEnable(true, true);
                    if (currentDisplaySettings == RG_ServerLayer.DisplayName.FirstName)
                    {
                        component.SetChecked(false);
                        component2.SetChecked(true);
                    }
                    else
                    {
                        component.SetChecked(true);
                        component2.SetChecked(false);
                    }
                }
            }
        }
        userNameObjs.Add(component);
        userNameObjs.Add(component2);
    }

    private void OnChecked(int i)
    {
        foreach (PanelPopupEditUserNameObj current in userNameObjs)
        {
            // Disabled rows keep their checked state. Only enabled rows other than the chosen
            // index are cleared.
            if (current.IsEnabled && i != current.Index)
            {
                current.SetChecked(false);
            }
        }
        Debug.LogError("i" + i);
        // Index 0 maps to Default and 1 to FirstName. Any other index leaves the pending choice
        // unchanged.
        if (i == 0)
        {
            changedDisplaySettings = RG_ServerLayer.DisplayName.Default;
        }
        else if (i == 1)
        {
            changedDisplaySettings = RG_ServerLayer.DisplayName.FirstName;
        }
    }

    protected override void OnButton_Center()
    {
        base.OnButton_Center();
        // An unchanged choice skips the server call; the popup closes either way.
        if (currentDisplaySettings != changedDisplaySettings)
        {
            BriviTecMultiplayer.Instance.UpdateDisplayName(changedDisplaySettings, null);
        }
        ClosePopup(true);
    }
}
