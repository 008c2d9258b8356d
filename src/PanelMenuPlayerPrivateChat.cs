/*
 * Shows a private chat with one selected user. The panel subscribes to the multiplayer chat,
 * channel-refresh and network-failure events when initialized and unsubscribes when destroyed.
 * EnableChatWithUser stores the partner and opens the panel. PrepareEnablePanel then rebuilds the
 * message buffer from the "#Private" channel and resets the unread counter, and
 * CompleteEnablePanel draws the buffer onto pooled chat rows. Incoming user-to-user messages are
 * filtered, checked for duplicates, trimmed to the channel limit and drawn only while the panel is
 * active. Every filter drops messages while _user is null, so the partner must be set before
 * enabling.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using BriviTec;

public class PanelMenuPlayerPrivateChat : PanelBase
{

    /// <summary>
    /// Shared by all instances. PrepareEnablePanel resets it to zero and raises OnChatUnreadEvent
    /// only when it was nonzero, so listeners are not told about an unchanged count.
    /// </summary>
    private static int countUnread;
    public static System.Action<int> OnChatUnreadEvent = null;

    public UIScrollView scrollChat;
    public UITable tableChat;
    public UIInput inputChat;
    public UILabel labelName;

    /// <summary>
    /// Number of rows built up front by InitChatObjects; GetChatObject adds more rows when a
    /// refresh needs them.
    /// </summary>
    private const int INIT_CHAT = 15;
    private const int MAX_CHAT = 20;



    private string playerName;
    private List<UIChatMessage> chatMessages;
    private List<PanelMenuAllianceChatObject> chatObjects;

    private RG_User _user;

    private const string PRIVATE_CHANNEL_NAME = "#Private";

    public static int CountUnread { get { return countUnread; } }

    /// <summary>
    /// A message counts as present when a buffered entry has the same timestamp and the same text.
    /// A non-empty messageToSend is compared instead of msg.message. Returns false for a null msg
    /// or an empty buffer. Example: with a buffered entry (100, "hi"), an incoming message at 100
    /// with text "hi" returns true, so AddChatMessage skips it.
    /// </summary>
    private bool IsMessagePresent(RG_ChatMessage msg, string messageToSend = "")
    {
        if (string.IsNullOrEmpty(messageToSend))
        {
            if (msg != null && chatMessages != null && chatMessages.Count > 0)
            {
                return (chatMessages.Find(x => x.TimeStamp == msg.timeStampSec && x.message == msg.message) != null);
            }
        }
        else
        {
            if (msg != null && chatMessages != null && chatMessages.Count > 0)
            {
                return (chatMessages.Find(x => x.TimeStamp == msg.timeStampSec && x.message == messageToSend) != null);
            }
        }
        return false;
    }

    public override void InitializePanel()
    {
        // Initialize the chat object
        InitChatObjects();

        // These events are reached through the type, so the handlers stay registered until
        // DestroyPanel removes them. Without that removal they would keep calling into a destroyed
        // panel.
        BriviTecMultiplayer.OnChatMessageReceivedEvent += OnChatMessageReceivedEvent;
        BriviTecMultiplayer.OnChatChannelsRefreshedEvent += OnChatChannelsRefreshedEvent;
        BriviTecMultiplayer.OnNetworkFailureEvent += OnNetworkFailureEvent;
    }

    public override void DestroyPanel()
    {
        BriviTecMultiplayer.OnChatMessageReceivedEvent -= OnChatMessageReceivedEvent;
        BriviTecMultiplayer.OnChatChannelsRefreshedEvent -= OnChatChannelsRefreshedEvent;
        BriviTecMultiplayer.OnNetworkFailureEvent -= OnNetworkFailureEvent;

        _user = null;
    }

    /// <summary>
    /// A null user is ignored. _user is stored before Enable runs so that PrepareEnablePanel's
    /// filter can match messages from the partner.
    /// </summary>
    public void EnableChatWithUser(RG_User user)
    {
        if (user == null)
            return;
        labelName.text = user.name;
        _user = user;

        Enable(false);
    }

    public override void PrepareEnablePanel(bool instant)
    {
        // The buffer is rebuilt from channel history on every open rather than added to.
        chatMessages.Clear();
        playerName = BriviTecMultiplayer.Instance.IsUserLoggedIn ? AsyncGameManager.GetInstance.asyncLoginhandler.player.userName : string.Empty;

        if (BriviTecMultiplayer.Instance.IsUserLoggedIn)
        {
            RG_ChatChannel chan = BriviTecMultiplayer.Instance.ChatHandler.GetChannel(PRIVATE_CHANNEL_NAME);
            if (chan != null)
            {
                if (chan.messages != null && chan.messages.Count > 0)
                {
                    // Sorts the channel's own list in place, oldest first, so RemoveAt(0) below
                    // drops the oldest entry. Example: with a limit of 50 and 60 matching
                    // messages, the buffer keeps the newest 50.
                    chan.messages.Sort((x, y) => x.timeStampSec.CompareTo(y.timeStampSec));
                    foreach (RG_ChatMessage message in chan.messages)
                    {
                        if (_user != null && message.msgType == RG_ChatMessage.ChatMessageType.CHAT && 
                            (message.fromName == _user.userName || message.fromName == BriviTecMultiplayer.Instance.CurrentPlayer.userName))
                        {
                            string msg = message.message;
                            if (!string.IsNullOrEmpty(msg))
                            {
                                // Add message to chat buffer (for use when scrolling up)
                                chatMessages.Add(new UIChatMessage(msg, eChatType.MESSAGE, _user, playerName, message.timeStampSec));

                                // Cleanup any overflow
                                if (chatMessages.Count > chan.MessagesMaxLimit)
                                {
                                    chatMessages.RemoveAt(0);
                                }
                            }
                        }
                    }
                    chatMessages.OrderBy(x => x.TimeStamp);
                }
            }
        }

        // none since opening
        if(countUnread != 0)
        {
            countUnread = 0;
            if (OnChatUnreadEvent != null)
                OnChatUnreadEvent(countUnread);
        }
    }

    /// <summary>
    /// With _user cleared, later incoming messages are dropped until EnableChatWithUser sets a
    /// partner again.
    /// </summary>
    public override void PrepareDisablePanel(bool instant)
    {
        _user = null;
    }

    public override void CompleteEnablePanel()
    {
        // Refresh Chat is the last part of Enable
        RefreshChat();
    }

    /// <summary>
    /// Returns false when there is no chat handler or no partner, and then sends nothing.
    /// </summary>
    private bool SendMessageToUser(string msg)
    { 

        if (BriviTecMultiplayer.Instance.ChatHandler != null && _user != null)
        {
            return BriviTecMultiplayer.Instance.SendChatMessage(_user.userName, "", msg); 
        }
        return false;
    }

    /// <summary>
    /// Loads the row prefab from Resources and creates INIT_CHAT (15) rows under the table, named
    /// Chat_000 to Chat_014. It also creates both lists, so it must run before anything else reads
    /// chatMessages.
    /// </summary>
    private void InitChatObjects()
    {
        int i = 0;
        int count = 0;
        GameObject chatPrefab = null;
        PanelMenuAllianceChatObject chatObj = null;

        count = INIT_CHAT;

        chatPrefab = Resources.Load("03_UI_Assets/Prefabs/Menu/" + "PanelMenuAllianceChatObject") as GameObject;

        chatMessages = new List<UIChatMessage>();
        chatObjects = new List<PanelMenuAllianceChatObject>();

        for (i = 0; i < count; i++)
        {
            chatObj = NGUITools.AddChild(tableChat.gameObject, chatPrefab).GetComponent<PanelMenuAllianceChatObject>();
            chatObj.name = "Chat_" + i.ToString("000");
            chatObj.InitChat(true);

            chatObjects.Add(chatObj);
        }
    }

    /// <summary>
    /// Row i shows message i, and rows past the message count are disabled. Example: 18 messages
    /// with 15 rows makes GetChatObject create Chat_015 to Chat_017. A row's online mark is on for
    /// the player's own messages, or when the clan reports the sender online.
    /// </summary>
    private void RefreshChat()
    {
        int i = 0;
        int objIdx = 0;
        PanelMenuAllianceChatObject chatObj = null;
        RG_Clan clan = BriviTecMultiplayer.Instance.Clan;
        for (i = 0; i < chatMessages.Count; i++)
        {
            chatObj = GetChatObject(objIdx);
            if (chatObj != null)
            {
                chatObj.EnableChat(chatMessages[i], false);
                chatObj.ToggleOnline(
                    chatMessages[i].IsMyMessage ||
                    (clan != null && clan.IsMemberOnline(chatMessages[i].userName)));
            }
            objIdx++;
        }
        // Disable remaining message objects
        for (i = objIdx; i < chatObjects.Count; i++)
        {
            chatObjects[i].DisableChat();
        }

        // Update table and scrollview
        tableChat.Reposition();
        // Runs after Reposition so the scroll view is clamped to the new content size.
        scrollChat.RestrictWithinBounds(false);
    }

    /// <summary>
    /// Updates only the online marks, without re-laying out the rows. Rows with no message get
    /// their mark turned off.
    /// </summary>
    private void RefreshOnline()
    {
        int i = 0;
        int objCount = 0;
        int msgCount = 0;
        RG_Clan clan = BriviTecMultiplayer.Instance.Clan;

        if (chatMessages != null)
            msgCount = chatMessages.Count;

        // Update the Chat Objects
        for (i = 0; i < chatObjects.Count; i++)
        {
            if (i < msgCount)
            {
                chatObjects[i].ToggleOnline(
                    chatMessages[i].IsMyMessage ||
                    (clan != null && clan.IsMemberOnline(chatMessages[i].userName)));
            }
            else
            {
                chatObjects[i].ToggleOnline(false);
            }
        }
    }

    /// <summary>
    /// Returns the pooled row when one exists, or otherwise creates one with InitChat(false) and
    /// appends it. RefreshChat asks for indices in order, so a new row's index equals its position
    /// and its name matches it.
    /// </summary>
    private PanelMenuAllianceChatObject GetChatObject(int index)
    {
        if (chatObjects.Count > index)
        {
            return chatObjects[index];
        }
        GameObject chatPrefab = Resources.Load("03_UI_Assets/Prefabs/Menu/" + "PanelMenuAllianceChatObject") as GameObject;
        PanelMenuAllianceChatObject chatObj = NGUITools.AddChild(tableChat.gameObject, chatPrefab).GetComponent<PanelMenuAllianceChatObject>();
        chatObj.name = "Chat_" + index.ToString("000");
        chatObj.InitChat(false);

        chatObjects.Add(chatObj);
        return chatObj;
    }

    /// <summary>
    /// Applies the same partner-and-CHAT filter as PrepareEnablePanel, then skips empty or
    /// already-buffered text. The message is added only when the logged-in player's name is
    /// non-empty. The buffer is then trimmed at the channel's limit and re-sorted by timestamp.
    /// </summary>
    private void AddChatMessage(RG_ChatChannel chatChannel, RG_ChatMessage message)
    {
        if (_user == null || message.msgType != RG_ChatMessage.ChatMessageType.CHAT || 
            (message.fromName != _user.userName && message.fromName != BriviTecMultiplayer.Instance.CurrentPlayer.userName))
            return;

        string msg = message.message;
        if (!string.IsNullOrEmpty(msg) && IsMessagePresent(message, msg) == false)
        {
            if (_user == null)
                return;
            playerName = BriviTecMultiplayer.Instance.IsUserLoggedIn ? BriviTecMultiplayer.Instance.CurrentPlayer.userName : string.Empty;

            // Append as a Message
            if (string.IsNullOrEmpty(playerName) == false)
                chatMessages.Add(new UIChatMessage(msg, eChatType.MESSAGE, _user, playerName, message.timeStampSec));

            // Cleanup any overflow
            if (chatMessages.Count > chatChannel.MessagesMaxLimit)
            {
                chatMessages.RemoveAt(0);
            }
            chatMessages.Sort((x, y) => x.TimeStamp.CompareTo(y.TimeStamp));
        }
    }

    /// <summary>
    /// Only the channel's last message is handled. Events that arrive before Init, before the
    /// buffer exists, or for other channel types are ignored. The rows are redrawn only while the
    /// panel is active.
    /// </summary>
    private void OnChatMessageReceivedEvent(RG_ChatChannel chatChannel)
    {
        if (Init == false || chatMessages == null || chatChannel.channelType != RG_ChatChannel.ChannelType.UserToUser)
            return;
       
        if (chatChannel.messages != null && chatChannel.messages.Count > 0)
        {
            // Append the new messages
            RG_ChatMessage message = chatChannel.messages[chatChannel.messages.Count - 1];
            if (_user == null || message.msgType != RG_ChatMessage.ChatMessageType.CHAT || 
                (message.fromName != _user.userName && message.fromName != BriviTecMultiplayer.Instance.CurrentPlayer.userName))
                return;

            AddChatMessage(chatChannel, message);

            if (Active)
            {
                RefreshChat();
            }
            else
            {
                if (chatMessages != null && chatMessages.Count > 0)
                {
                    if (!chatMessages[chatMessages.Count - 1].IsMyMessage)
                    {
                    }
                }
            }
        }
    } 

    /// <summary>
    /// Refreshes the online marks when the current player has joined a clan and the list holds any
    /// user-to-user channel.
    /// </summary>
    private void OnChatChannelsRefreshedEvent(List<RG_ChatChannel> channels)
    {
        if (Init == false || chatMessages == null)
            return;
            
        if (channels != null && BriviTecMultiplayer.Instance.CurrentPlayer.HasJoinedClan)
        {
            RG_ChatChannel chan = channels.Find(x => x.channelType == RG_ChatChannel.ChannelType.UserToUser);
            if (chan != null)
            {
                RefreshOnline();
            }
        }
    }

    /// <summary>
    /// A network failure closes the panel if it is open.
    /// </summary>
    private void OnNetworkFailureEvent(int errCode, string msg, string tag)
    {
        if (Active)
            Disable(true);
    }
    #region Functions

    /// <summary>
    /// Ignored during a transition. When the chat handler is not available at the current time in
    /// seconds, a localized wait text shows for 3 seconds and the method returns with the input
    /// kept. Otherwise trimmed, non-empty text is sent and the input is cleared.
    /// </summary>
    public void OnButton_Chat()
    {
        if (InTransition)
        {
            return;
        }

        string send_txt = string.Empty;

        if (!BriviTecMultiplayer.Instance.ChatHandler.IsAvailable((ulong)BriviTecMultiplayer.Instance.TimeInSeconds)) { FloatingText.Show(I2.Loc.ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_WAIT"), 3.0f); return; }
        string txt = this.inputChat.value.Trim();
        send_txt += txt;

        if (!string.IsNullOrEmpty(send_txt))
        {
            SendMessageToUser(send_txt);
        }

        this.inputChat.Set(string.Empty, false);

    }

    private void OnButton_Members()
    {
        if (InTransition)
        {
            return;
        }

    }

    private void OnButton_Close()
    {
        if (InTransition)
            return;
        if (Active)
        {
            Disable(true);
        }

    }

    public void OnChatInputChange()
    {
        // TrimStart with an empty array strips leading white space. The result is then filtered by
        // the multi-language-and-spaces pattern.
        inputChat.value = inputChat.value.TrimStart(new char[0]);
        inputChat.value = AsyncSetting.PatternValidate(inputChat.value, RegexPatternType.pattern_multi_language_and_spaces);
    }
    #endregion
}
