/*
 * Searches player profiles by username and lists the results in a pooled grid of rows.
 * InitializePanel creates INIT_MEMBERS hidden rows. The search button sends a query and shows a
 * loading indicator. The success handler fills one row per returned user other than the current
 * player, grows the pool as needed and hides leftover rows. Both result handlers hide the loading
 * indicator and unsubscribe themselves.
 */
using BriviTec;
using System.Collections.Generic;
using UnityEngine;

public class PanelMenuSocialSearch : PanelBase
{
    #region Fields

    /// <summary>
    /// Rows created up front; GetMemberObject adds more when a search returns more users.
    /// </summary>
    private const int INIT_MEMBERS = 10;

    public UIInput inputUserName;
    public UIGrid gridUsers;
    public UIScrollView scrollUsers;
    public GameObject objLoading;

    private List<PanelMenuSocialSearchObject> userObjects;

    #endregion Fields

    #region Functions

    #region Init

    /// <summary>
    /// Rows start hidden and are named User_0, User_1 and so on; rows added later by
    /// GetMemberObject are named Member_n instead.
    /// </summary>
    public override void InitializePanel()
    {
        int init = INIT_MEMBERS;

        GameObject userObjectPrefab = Resources.Load("03_UI_Assets/Prefabs/Menu/PanelMenuSocialSearchObject", typeof(GameObject)) as GameObject;
        
        userObjects = new List<PanelMenuSocialSearchObject>();
        for (int i = 0; i < init; i++)
        {
            GameObject child = NGUITools.AddChild(gridUsers.gameObject, userObjectPrefab);
            child.name = "User_" + i.ToString();
            PanelMenuSocialSearchObject member = child.GetComponent<PanelMenuSocialSearchObject>();
            member.DisableMember();
            userObjects.Add(member);
        }
    }
    
    /// <summary>
    /// Hides the loading indicator when the panel opens or closes, so a search still pending from
    /// before doesn't leave it showing.
    /// </summary>
    public override void PrepareEnablePanel(bool instant)
    {
        objLoading.SetActive(false);
    }

    public override void PrepareDisablePanel(bool instant)
    {
        objLoading.SetActive(false);
    }

    public override void DestroyPanel()
    {
    }

    /// <summary>
    /// Returns the pooled row at index, or instantiates and appends one; the success handler asks
    /// for indexes in increasing order, so new rows are added at the end.
    /// </summary>
    private PanelMenuSocialSearchObject GetMemberObject(int index)
    {
        if (userObjects.Count > index)
            return userObjects[index];

        GameObject memberObjectPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSocialSearchObject");
        PanelMenuSocialSearchObject memberObject = NGUITools.AddChild(gridUsers.gameObject, memberObjectPrefab).GetComponent<PanelMenuSocialSearchObject>();
        memberObject.name = "Member_" + index.ToString();
        userObjects.Add(memberObject);
        return memberObject;
    }

    #endregion Init

    #region UI

    /// <summary>
    /// Builds a one-entry query on the username field with the "~=" prefix before the entered text,
    /// subscribes the result handlers and sends the request.
    /// </summary>
    private void SearchUsername(string name)
    {
        Dictionary<string, string> _query = new Dictionary<string, string>();
        _query.Add("username", "~=" + name);
        BriviTecMultiplayer.OnSearchProfilesSuccessEvent += OnSearchProfileSuccess;
        BriviTecMultiplayer.OnSearchProfilesFailureEvent += OnSearchProfileFailure;
        BriviTecMultiplayer.Instance.SeachProfiles(_query, null);

        objLoading.SetActive(true);
    }

    #endregion UI

    #region OnClick

    /// <summary>
    /// Empty input sends no request.
    /// </summary>
    private void OnButton_Search()
    {
        if (!string.IsNullOrEmpty(inputUserName.value))
            SearchUsername(inputUserName.value);
    }
    

    /// <summary>
    /// Notifies PanelMenuSocial before closing this panel.
    /// </summary>
    private void OnButton_Close()
    {
        if (InTransition)
            return;

        PanelMenuSocial.OnSocialSearchUser();
        Disable(false);
    }

    public void OnUserNameInputChanged()
    {
    }
    #endregion OnClick

    #region Search Profile

    /// <summary>
    /// Skips null entries and the current player, compared by userName, so count only advances for
    /// shown rows. Each shown row gets the user and whether IsMatched finds the current player's
    /// name.
    /// </summary>
    private void OnSearchProfileSuccess(List<RG_Login> logins, string tag)
    {
        objLoading.SetActive(false);
        
        int count = 0;
        if (logins != null && logins.Count > 0)
        {
            PanelMenuSocialSearchObject obj = null;
            for (int i = 0; i < logins.Count; i++)
            {
                if (logins[i] != null)
                {
                    RG_User user = logins[i].CreateUser();
                    if (user.userName == BriviTecMultiplayer.Instance.CurrentPlayer.userName)
                        continue;

                    obj = GetMemberObject(count);
                    if (obj != null)
                        obj.EnableMember(user, user.IsMatched(BriviTecMultiplayer.Instance.CurrentPlayer.userName));
                    if (obj != null)
                        obj.gameObject.SetActive(true);
                    count++;
                }
            }
        }

        // All other objects should be disabled
        for (int i = count; i < userObjects.Count; i++)
            userObjects[i].DisableMember();

        // When nothing is found, the grid is still repositioned and the previous rows are
        // hidden.
        gridUsers.Reposition();
        scrollUsers.ResetPosition();

        BriviTecMultiplayer.OnSearchProfilesSuccessEvent -= OnSearchProfileSuccess;
    }

    /// <summary>
    /// Hides the indicator and removes the failure handler; rows from the previous search stay
    /// visible.
    /// </summary>
    private void OnSearchProfileFailure(int errCode, string errMsg, string tag)
    {
        objLoading.SetActive(false);
        BriviTecMultiplayer.OnSearchProfilesFailureEvent -= OnSearchProfileFailure;
    }

    #endregion Search Profile

    #region Login

    private void OnPopupLogin(bool success)
    {
        if (success)
            PrepareEnablePanel(false);
    }
    
    #endregion Login

    #endregion Functions
}
