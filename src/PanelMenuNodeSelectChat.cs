/*
 * InitializePanel subscribes to the display event and to incoming chat. Opening rebuilds the rows
 * from the alliance's channel and resets the unread count. Each message on that channel rebuilds
 * the rows when the panel is open or adds one unread when it is closed, and the count is reported
 * through OnChatUnreadEvent. Sending first checks that the chat handler allows it, then sends the
 * trimmed text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BriviTec;

// The alliance chat over the node map of a co-op event: the lines of the alliance's channel,
// an input to write to it, and the count of lines that came in while it was closed.
public class PanelMenuNodeSelectChat : PanelBase
{
    public static Action<bool, bool, EventData> OnDisplayChatEvent;
    public static Action<int> OnChatUnreadEvent;

    public UIScrollView scrollChat;
    public UITable tableChat;
    public UIInput inputChat;

    private int _unread;
    private List<PanelMenuAllianceChatObject> _objects = new List<PanelMenuAllianceChatObject>();

    public override void InitializePanel()
    {
        OnDisplayChatEvent += OnDisplayChat;
        BriviTecMultiplayer.OnChatMessageReceivedEvent += OnChatMessageReceived;
    }

    public override void DestroyPanel()
    {
        OnDisplayChatEvent -= OnDisplayChat;
        BriviTecMultiplayer.OnChatMessageReceivedEvent -= OnChatMessageReceived;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        RefreshChat();
        SetUnread(0);
    }

    private RG_ChatChannel Channel
    {
        get
        {
            RG_Clan clan = BriviTecMultiplayer.Instance.Clan;
            // Null without a valid clan or a chat handler, and callers then do nothing.
            return (clan != null && clan.IsValid && BriviTecMultiplayer.Instance.ChatHandler != null) ? BriviTecMultiplayer.Instance.ChatHandler.GetChannel(clan.id) : null;
        }
    }

    private void OnDisplayChat(bool show, bool instant, EventData data)
    {
        // Only show decides; closing an already closed panel does nothing.
        if (show) Enable(instant);
        else if (Active) Disable(instant);
    }

    private void RefreshChat()
    {
        RG_ChatChannel channel = Channel;
        int count = 0;
        if (channel != null)
        {
            string me = BriviTecMultiplayer.UserName;
            // Sorts the channel's own list in place, oldest first by seconds.
            channel.messages.Sort((x, y) => x.timeStampSec.CompareTo(y.timeStampSec));
            for (int i = 0; i < channel.messages.Count; i++)
            {
                RG_ChatMessage m = channel.messages[i];
                // Only non-empty CHAT messages get a row, so count is the row number, not the
                // message index.
                if (m.msgType != RG_ChatMessage.ChatMessageType.CHAT || string.IsNullOrEmpty(m.message)) continue;
                PanelMenuAllianceChatObject obj = GetChatObject(count++);
                RG_User from = BriviTecMultiplayer.Instance.Clan.GetMember(m.fromName);
                // A sender who is not a clan member is shown by the account name.
                string name = from != null ? from.name : m.fromName;
                obj.EnableChat(new UIChatMessage(m.message, eChatType.MESSAGE, m.fromName, name, me, m.timeStampSec), true);
                // The player's own lines always show as online.
                obj.ToggleOnline(m.fromName == me || BriviTecMultiplayer.Instance.Clan.IsMemberOnline(m.fromName));
            }
        }
        // Rows past the last message are hidden and kept for reuse.
        for (int i = count; i < _objects.Count; i++) _objects[i].DisableChat();
        tableChat.Reposition();
        scrollChat.RestrictWithinBounds(false);
    }

    private PanelMenuAllianceChatObject GetChatObject(int index)
    {
        if (index < _objects.Count) return _objects[index];
        PanelMenuAllianceChatObject obj = NGUITools.AddChild(tableChat.gameObject, Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuAllianceChatObject")).GetComponent<PanelMenuAllianceChatObject>();
        obj.name = "Chat_" + index.ToString("000");
        obj.InitChat(false);
        _objects.Add(obj);
        return obj;
    }

    private void SetUnread(int count)
    {
        _unread = count;
        if (OnChatUnreadEvent != null) OnChatUnreadEvent(_unread);
    }

    private void OnChatMessageReceived(RG_ChatChannel channel)
    {
        RG_ChatChannel mine = Channel;
        // Channels are compared by name; messages on other channels are ignored.
        if (mine == null || channel == null || channel.name != mine.name) return;
        // When open the rows are rebuilt; when closed the unread count goes up by one and is
        // reported at once.
        if (Active) RefreshChat();
        else SetUnread(_unread + 1);
    }

    private void OnButton_Chat()
    {
        RG_ChatChannel channel = Channel;
        if (InTransition || channel == null) return;
        // When sending is not allowed yet, a notice shows and the typed text is kept.
        if (!BriviTecMultiplayer.Instance.ChatHandler.IsAvailable((ulong)BriviTecMultiplayer.Instance.TimeInSeconds))
        {
            FloatingText.Show(I2.Loc.ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_WAIT"), 3.0f);
            return;
        }
        string txt = inputChat.value.Trim();
        if (!string.IsNullOrEmpty(txt)) BriviTecMultiplayer.Instance.SendChatMessage(string.Empty, channel.name, txt);
        // The input is cleared even when the text was empty.
        inputChat.Set(string.Empty, false);
    }

    private void OnButton_Close()
    {
        if (!InTransition) Disable(false);
    }
}
