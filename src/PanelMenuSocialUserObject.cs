/*
 * One alliance member row that shows a name. Its message button requests that user's profile by
 * the displayed name and opens a chat with the returned user. The profile handlers are subscribed
 * on each click, and either outcome removes the pair.
 */
using BriviTec;
using UnityEngine;

public class PanelMenuSocialUserObject : MonoBehaviour
{
    #region Fields

    private const string SPRITE_OTHER = "ButtonMetalBlack";

    public UISprite spriteBkg;
    public UILabel labelName;
    public GameObject objChat;
    public GameObject objChatCount;

    #endregion Fields

    #region Functions

    public void EnableMember(string userName)
    {
        labelName.text = userName;
        spriteBkg.spriteName = SPRITE_OTHER;
        objChat.SetActive(true);

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void DisableMember()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    #endregion Functions

    #region OnButton

    private void OnButton_Invite()
    {

    }

    /// <summary>
    /// The profile is looked up by the label text, so the label must still hold the name set by
    /// EnableMember.
    /// </summary>
    private void OnButton_Message()
    {
        BriviTecMultiplayer.OnGetProfileSuccessEvent += OnGetProfileSuccess;
        BriviTecMultiplayer.OnGetProfileFailureEvent += OnGetProfileFailure;
        BriviTecMultiplayer.Instance.GetProfile(labelName.text, "CHAT_PAYLOAD_ALLIANCE_USER_DETAIL_TAG");
    }

    private void OnGetProfileFailure(int errCode, string errMessage, string tag)
    {
        BriviTecMultiplayer.OnGetProfileSuccessEvent -= OnGetProfileSuccess;
        BriviTecMultiplayer.OnGetProfileFailureEvent -= OnGetProfileFailure;
    }

    /// <summary>
    /// Unsubscribes before opening the chat; when the user is null or no chat listener is set,
    /// nothing else happens.
    /// </summary>
    private void OnGetProfileSuccess(RG_User user, string tag)
    {
        BriviTecMultiplayer.OnGetProfileSuccessEvent -= OnGetProfileSuccess;
        BriviTecMultiplayer.OnGetProfileFailureEvent -= OnGetProfileFailure;

        if (user != null && PanelMenuSocialChat.OnChatWithUser != null)
            PanelMenuSocialChat.OnChatWithUser(user);
    }

    #endregion OnButton
}
