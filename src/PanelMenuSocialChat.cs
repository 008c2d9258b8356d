/*
 * Shows the player's private conversations as one row per chat partner in a scrollable grid, and
 * opens a private chat view for a chosen user. Rows are built from the "#Private" channel when the
 * panel is enabled and from incoming private-channel messages. chatHistroy is keyed by partner
 * name, so each partner gets a single row across both paths. Guests see a locked overlay and a
 * login prompt instead, and a successful login re-runs the enable path. Multiplayer events and the
 * static OnChatWithUser action are subscribed in InitializePanel and removed in DestroyPanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMenuSocialChat : PanelBase
{
    public static System.Action<BriviTec.RG_User> OnChatWithUser;

    private const string USER_TEMPLATE_PATH = "03_UI_Assets/Prefabs/Menu/PanelMenuSocialUserObject";
    
    public GameObject objLocked;
    public GameObject objChat;
    public GameObject objNoChats;

    public PanelMenuPlayerPrivateChat objPrivateChat;

    public UIGrid gridChats;
    public UIScrollView scrollChats;

    /// <summary>
    /// Maps a partner's username to its row in gridChats. Entries are only ever added here, and a
    /// name already present never gets a second row.
    /// </summary>
    private Dictionary<string, PanelMenuSocialUserObject> chatHistroy = new Dictionary<string, PanelMenuSocialUserObject>();

    /// <summary>
    /// Initializes the panel.
    /// </summary>
    public override void InitializePanel()
    {
        this.objPrivateChat.Initialize (true);

        BriviTec.BriviTecMultiplayer.OnChatMessageReceivedEvent += OnChatMessageReceivedEvent;
        BriviTec.BriviTecMultiplayer.OnChatChannelsRefreshedEvent += OnChatChannelsRefreshedEvent;
        BriviTec.BriviTecMultiplayer.OnNetworkFailureEvent += OnNetworkFailureEvent;

        OnChatWithUser += OnChatWithUserEvent;
    }

    /// <summary>
    /// Prepares to enable panel.
    /// </summary>
    public override void PrepareEnablePanel (bool instant)
    {
        // Chat content is built only for non-guest players; otherwise the locked overlay and login
        // popup are shown.
        if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsNoTGuest)
        {
            this.objLocked.SetActive (false);
            this.objChat.SetActive (true);
            // The empty-list notice is shown only while no rows exist, and hidden as soon as any row is added below.
            this.objNoChats.SetActive (this.chatHistroy.Count == 0);
            
            PanelMenuLocked.OnHideLockedEvent (instant);

            if (BriviTec.BriviTecMultiplayer.Instance.ChatHandler != null)
            {
                BriviTec.RG_ChatChannel privateChannel = BriviTec.BriviTecMultiplayer.Instance.ChatHandler.GetChannel("#Private");

                if (privateChannel != null && privateChannel.messages != null && privateChannel.messages.Count > 0)
                {
                    // Sorts the channel's own message list in place by timeStampSec, oldest first,
                    // so rows are added in the order each partner first appears.
                    privateChannel.messages.Sort((BriviTec.RG_ChatMessage x, BriviTec.RG_ChatMessage y) =>
                    {
                        return x.timeStampSec.CompareTo(y.timeStampSec);
                    });

                    for (int i = 0; i < privateChannel.messages.Count; ++ i)
                    {
                        // The partner is whichever side is not the current player: a message sent
                        // by the player uses toName, and any other message uses fromName.
                        string username = (privateChannel.messages [i].fromName == BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.userName) ? privateChannel.messages [i].toName : privateChannel.messages [i].fromName;

                        if (!chatHistroy.ContainsKey(username))
                        {
                            // The row prefab is loaded from Resources and parented under the grid,
                            // so Reposition lays it out with the other rows.
                            GameObject temp = Resources.Load<GameObject>(USER_TEMPLATE_PATH);
                            PanelMenuSocialUserObject member = NGUITools.AddChild(gridChats.gameObject, temp).GetComponent<PanelMenuSocialUserObject>();

                            if (member != null)
                            {
                                member.EnableMember(username);
                            }

                            if (member != null)
                            {
                                member.gameObject.SetActive(true);
                            }
                          
                            this.chatHistroy.Add(username, member);

                            objNoChats.SetActive(false);
                        }
                    }

                    // Laying out once after the loop, instead of once per row, keeps the grid and
                    // scroll position consistent with all the added rows.
                    gridChats.Reposition ();
                    scrollChats.ResetPosition ();
                }
            }
        }
        else
        {
            this.objLocked.SetActive (true);
            PanelMenuLocked.OnShowLoginEvent (PanelMenuNavigation.NavigationState.SOCIAL, instant, OnPopupLogin);
        }
    }

    /// <summary>
    /// Prepares to disable panel.
    /// </summary>
    public override void PrepareDisablePanel (bool instant)
    {
        // Only the locked overlay is hidden on disable. The rows in chatHistroy and the grid are
        // kept for the next show.
        PanelMenuLocked.OnHideLockedEvent (instant);
    }

    /// <summary>
    /// Destroys the panel.
    /// </summary>
    public override void DestroyPanel ()
    {
        BriviTec.BriviTecMultiplayer.OnChatMessageReceivedEvent -= OnChatMessageReceivedEvent;
        BriviTec.BriviTecMultiplayer.OnChatChannelsRefreshedEvent -= OnChatChannelsRefreshedEvent;
        BriviTec.BriviTecMultiplayer.OnNetworkFailureEvent -= OnNetworkFailureEvent;

        OnChatWithUser -= OnChatWithUserEvent;
    }

    /// <summary>
    /// Toggles the user search.
    /// </summary>
    private void OnButton_Search ()
    {
        // The toggle itself lives in PanelMenuSocial, which owns both the search and chat panels
        // and swaps between them.
        PanelMenuSocial.OnSocialSearchUser();
    }

    /// <summary>
    /// Raises the popup login event.
    /// </summary>
    /// <param name="success">If set to <c>true</c> success.</param>
    private void OnPopupLogin (bool success)
    {
        // After a successful login the enable path runs again, non-instant, so the chat content
        // replaces the locked view. A failed login leaves the overlay up.
        if (success)
        {
            this.PrepareEnablePanel (false);
        }
    }
    
    /// <summary>
    /// Raises the chat message received event.
    /// </summary>
    /// <param name="chatChannel">Chat channel.</param>
    private void OnChatMessageReceivedEvent(BriviTec.RG_ChatChannel chatChannel)
    {
        if (AsyncGameManager.GetInstance != null && AsyncGameManager.GetInstance.IsNoTGuest)
        {
            if (BriviTec.BriviTecMultiplayer.Instance.ChatHandler != null)
            {
                // A null channel, or a channel of any other type, is ignored because rows are only
                // made for private conversations.
                if (chatChannel == null || chatChannel.channelType != BriviTec.BriviTecConstant.ChatType.Private)
                    return;

                if (chatChannel.messages != null && chatChannel.messages.Count > 0)
                {
                    chatChannel.messages.Sort((BriviTec.RG_ChatMessage x, BriviTec.RG_ChatMessage y) =>
                    {
                        return x.timeStampSec.CompareTo(y.timeStampSec);
                    });

                    for (int i = 0; i < chatChannel.messages.Count; ++ i)
                    {
                        // Uses the same partner rule as the enable path, so a partner already
                        // listed from the private channel is not added twice.
                        string username = (chatChannel.messages [i].fromName == BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.userName) ? chatChannel.messages [i].toName : chatChannel.messages [i].fromName;

                        if (!chatHistroy.ContainsKey(username))
                        {
                            GameObject temp = Resources.Load<GameObject>(USER_TEMPLATE_PATH);
                            PanelMenuSocialUserObject member = NGUITools.AddChild(gridChats.gameObject, temp).GetComponent<PanelMenuSocialUserObject>();

                            if (member != null)
                            {
                                member.EnableMember(username);
                            }

                            if (member != null)
                            {
                                member.gameObject.SetActive(true);
                            }
                            
                            this.chatHistroy.Add(username, member);

                            objNoChats.SetActive(false);
                        }
                    }

                    // New rows are laid out and the scroll view reset, as on the enable path.
                    gridChats.Reposition ();
                    scrollChats.ResetPosition ();
                }
            }
        }
    }

    private void OnChatChannelsRefreshedEvent(List<BriviTec.RG_ChatChannel> channels)
    {

    }

    private void OnNetworkFailureEvent(int errCode, string msg, string tag)
    {

    }

    /// <summary>
    /// Raised through the static OnChatWithUser action. A null user is ignored; otherwise the
    /// private chat view opens for that user.
    /// </summary>
    private void OnChatWithUserEvent(BriviTec.RG_User user)
    {
        if (user != null)
        {
            this.objPrivateChat.EnableChatWithUser (user);
        }
    }
}
