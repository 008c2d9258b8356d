/*
 * Wraps one alliance chat entry into fields and text properties that a chat view can bind to: a
 * plain message, an activity, a join request or a card donation request. Each constructor fills
 * only the fields its kind of entry needs and leaves the rest at their defaults. For donation
 * requests, the code parses the requested item's name into id and copies the quantity and received
 * counts. It then works out from the alliance donor limits whether the local player may still
 * donate, and the two Refresh overloads redo that work from the activity's current data. The time
 * properties measure age and remaining time against the multiplayer clock.
 */
using System;
using UnityEngine;
using I2.Loc;
using BriviTec;

[Serializable]
public class UIChatMessage
{
    public string displayName;

    public string level;

    public string userName;

    public string id;

    public string message;

    public int receivedCard;

    public int donationCount;

    public eChatType type;

    public Texture pic;

    /// <summary>
    /// Holds the cards the local player has given to this request, except on the player's own
    /// request, where it holds the total received instead.
    /// </summary>
    private int donationCountYou;

    private ulong timeStamp;

    private TimeSpan timeSpan;

    public ClanRole thisClanRole;

    public RG_ClanActivity thisActivity;

    public RG_ClanJoinRequest thisJoinRequest;

    public bool IsMyMessage;

    public bool IsDisabled;

    public int maxCard = 1;

    /// <summary>
    /// Starts true, so entries that are not donation requests report that donating is allowed; the
    /// donation paths recompute it.
    /// </summary>
    private bool canDonate = true;

    public RG_ClanActivityItemRequested thisRequest { get; private set; }

    public string CardsReceived
    {
        get
        {
            return receivedCard.ToString() + "/" + maxCard.ToString();
        }
    }

    public float CardReceivedPercent
    {
        get
        {
            // Guards against a zero maxCard; for example, 3 received out of 5 gives 0.6.
            return (maxCard == 0) ? 0f : ((float)receivedCard / maxCard);
        }
    }

    public long TimeRemaining
    {
        get
        {
            return (thisRequest == null) ? 0L : thisRequest.timeRemaining;
        }
    }

    public string TimeLeftTxt
    {
        get
        {
            return (thisRequest == null) ? string.Empty : BriviTecMultiplayer.FormattedTime(thisRequest.timeRemaining);
        }
    }

    public string TimeAgoTxt
    {
        get
        {
            ulong now = Convert.ToUInt64(BriviTecMultiplayer.Instance.TimeInSeconds);
            // An attached activity's creation time takes priority over the constructor's
            // timestamp. The subtraction is guarded because a ulong would wrap to a huge value if
            // the stored time were ahead of the clock; such cases become 0, which GetTimeAgo turns
            // into the 'now' text.
            ulong created = (thisActivity != null) ? thisActivity.creationTimeStamp : timeStamp;
            return GetTimeAgo((now > created) ? now - created : 0);
        }
    }

    public ulong TimeStamp
    {
        get
        {
            return timeStamp;
        }
    }

    public bool IsCanDonate
    {
        get
        {
            return canDonate;
        }
    }

    public UIChatMessage(string msg, eChatType t, RG_User user, string player, ulong time)
    {
        message = msg;
        type = t;
        userName = (user != null) ? user.userName : null;
        displayName = (user != null) ? user.name : null;
        // Ownership comes from the user's match check against the given player, and a null user
        // never counts as the local player.
        IsMyMessage = user != null && user.IsMatched(player);
        timeStamp = time;
        thisActivity = null;
    }

    public UIChatMessage(string msg, eChatType t, string uName, string name, string player, ulong time)
    {
        message = msg;
        type = t;
        userName = uName;
        displayName = name;
        // Here ownership is a plain string comparison of the user name with the player.
        IsMyMessage = uName == player;
        timeStamp = time;
        thisActivity = null;
    }

    public UIChatMessage(string msg, eChatType t, RG_ClanActivity a)
    {
        message = msg;
        type = t;
        thisActivity = a;
    }

    public UIChatMessage(string msg, eChatType t, RG_User user, string playerName, RG_ClanActivity a)
    {
        userName = (user != null) ? user.userName : null;
        IsMyMessage = user != null && user.IsMatched(playerName);
        message = msg;
        type = t;
        thisActivity = a;
        if (user != null)
        {
            displayName = user.name;
            thisClanRole = user.clanRole;
        }
        else
        {
            // Without a user, the entry still renders, with a placeholder name and no role.
            displayName = "???";
            thisClanRole = ClanRole.none;
        }
    }

    public UIChatMessage(string name, string l, eChatType t, RG_ClanJoinRequest joinRequest, bool playerMessage, RG_ClanActivity a)
    {
        message = ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_JOIN");
        thisJoinRequest = joinRequest;
        IsMyMessage = playerMessage;
        // joinRequest and its user must not be null. For the local player's own request, the
        // localized text under its own key replaces the user's name.
        userName = joinRequest.user.userName;
        displayName = playerMessage ? ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_YOU") : joinRequest.user.name;
        level = l;
        type = t;
        thisActivity = a;
        pic = thisJoinRequest.user.GetPic();
    }

    public UIChatMessage(RG_ClanActivity activity)
    {
        thisActivity = activity;
    }

    public UIChatMessage(RG_ClanActivityItemRequested requesteditem, RG_ClanActivity activity, string uName)
    {
        userName = requesteditem.user.userName;
        IsMyMessage = requesteditem.user.IsMatched(uName);
        displayName = IsMyMessage ? ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_YOU") : requesteditem.user.name;
        thisActivity = activity;
        thisRequest = requesteditem;
        string[] parts = requesteditem.item.name.Split('_');
        // Splits the item name on underscores: 'a_b_c_d' gives id 'b_c', 'a_b' gives 'b', and a
        // name with no underscore gives null.
        id = (parts.Length > 2) ? (parts[1] + "_" + parts[2]) : ((parts.Length > 1) ? parts[1] : null);
        type = eChatType.DONATE;
        maxCard = (int)requesteditem.item.quantity;
        // On the player's own request this tracks the total received; otherwise it tracks what the
        // local player has donated so far.
        donationCountYou = IsMyMessage ? (int)requesteditem.itemsReceived : (int)requesteditem.YouDonated();
        receivedCard = (int)requesteditem.itemsReceived;
        // Nobody can donate to their own request.
        canDonate = requesteditem.CanDonate && !IsMyMessage;
        if (canDonate)
        {
            // DonorFilter is indexed by the local player's clan role value minus one, so that
            // value must be at least 1 and within the array. A negative limit means there is no
            // per-donor cap; otherwise, with a limit of 3, a player who has already donated 3
            // cards can no longer donate.
            int donorLimit = PanelMenuAlliance.Instance.DonationData.DonorConfig.DonorFilter[(int)BriviTecMultiplayer.Instance.CurrentPlayer.clanRole - 1];
            if (donorLimit >= 0)
            {
                canDonate = donationCountYou < donorLimit;
            }
        }
        message = ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_REQUEST");
    }

    public string GetTimeAgo(ulong timeAgo)
    {
        // Raises zero to one second so that every input goes through the same unit checks.
        if (timeAgo < 1)
        {
            timeAgo = 1;
        }
        try
        {
            // FromSeconds throws OverflowException for values beyond TimeSpan's range; the
            // fallback reads the number as milliseconds instead, so a span is still produced.
            timeSpan = TimeSpan.FromSeconds(timeAgo);
        }
        catch (OverflowException)
        {
            timeSpan = TimeSpan.FromMilliseconds(timeAgo);
        }
        string agoFormat = ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_AGO");
        // Only the largest nonzero unit is shown, taken from the span's components. For example,
        // 90000 seconds is 1 day 1 hour and gives 1 with 'd', 3725 seconds gives 1 with 'h', and
        // anything under 60 seconds returns the localized 'now' text.
        if (timeSpan.Days > 0)
        {
            return string.Format(agoFormat, timeSpan.Days, "d");
        }
        if (timeSpan.Hours > 0)
        {
            return string.Format(agoFormat, timeSpan.Hours, "h");
        }
        if (timeSpan.Minutes > 0)
        {
            return string.Format(agoFormat, timeSpan.Minutes, "m");
        }
        return ScriptLocalization.Get("k_ALLIANCE_AL_CHAT_NOW");
    }

    public void Refresh()
    {
        // Rebuilds the donation state from the activity's current data rather than from
        // thisRequest, which keeps the value the constructor set. Only data whose type is exactly
        // RG_ClanActivityItemRequested is handled; any other type, including a subclass, returns
        // with nothing changed.
        if (thisActivity == null || thisActivity.data == null)
        {
            return;
        }
        if (thisActivity.data.GetType() != typeof(RG_ClanActivityItemRequested))
        {
            return;
        }
        RG_ClanActivityItemRequested request = (RG_ClanActivityItemRequested)thisActivity.data;
        if (request == null)
        {
            return;
        }
        string[] parts = request.item.name.Split('_');
        id = (parts.Length > 2) ? (parts[1] + "_" + parts[2]) : ((parts.Length > 1) ? parts[1] : null);
        type = eChatType.DONATE;
        maxCard = (int)request.item.quantity;
        donationCountYou = IsMyMessage ? (int)request.itemsReceived : (int)request.YouDonated();
        receivedCard = (int)request.itemsReceived;
        canDonate = request.CanDonate && !IsMyMessage;
        if (canDonate)
        {
            int donorLimit = PanelMenuAlliance.Instance.DonationData.DonorConfig.DonorFilter[(int)BriviTecMultiplayer.Instance.CurrentPlayer.clanRole - 1];
            if (donorLimit >= 0)
            {
                canDonate = donationCountYou < donorLimit;
            }
        }
        // An entry is disabled only when the player cannot donate and their count has reached the
        // request's quantity. IsDisabled is only ever set to true here, so a later refresh does
        // not re-enable it.
        if (!canDonate && donationCountYou >= maxCard)
        {
            IsDisabled = true;
        }
    }

    public void Refresh(RG_Item modifiedItem)
    {
        if (thisActivity == null || thisActivity.data == null)
        {
            return;
        }
        if (thisActivity.data.GetType() != typeof(RG_ClanActivityItemRequested))
        {
            return;
        }
        RG_ClanActivityItemRequested request = (RG_ClanActivityItemRequested)thisActivity.data;
        if (request == null)
        {
            return;
        }
        string[] parts = request.item.name.Split('_');
        id = (parts.Length > 2) ? (parts[1] + "_" + parts[2]) : ((parts.Length > 1) ? parts[1] : null);
        type = eChatType.DONATE;
        maxCard = (int)request.item.quantity;
        // Unlike the parameterless Refresh, this overload always uses the local player's own
        // donation count and does not exclude the player's own requests. It also disables the
        // entry whenever donating is no longer allowed.
        donationCountYou = (int)request.YouDonated();
        receivedCard = (int)request.itemsReceived;
        canDonate = request.CanDonate;
        if (canDonate)
        {
            int donorLimit = PanelMenuAlliance.Instance.DonationData.DonorConfig.DonorFilter[(int)BriviTecMultiplayer.Instance.CurrentPlayer.clanRole - 1];
            if (donorLimit >= 0)
            {
                canDonate = donationCountYou < donorLimit;
            }
        }
        if (!canDonate)
        {
            IsDisabled = true;
        }
    }

    public bool CanDonate()
    {
        return canDonate;
    }

    /// <summary>
    /// Checks whether sending sentCards more would stay within the requested quantity: with 3 of 5
    /// received, 2 fits and 3 does not.
    /// </summary>
    public bool CanDonate(int sentCards)
    {
        return receivedCard + sentCards <= maxCard;
    }

    public bool ItsMyRequest(string currentUserName)
    {
        // Ownership is read from the activity, so thisActivity must be set before this is called.
        return thisActivity.IsMine;
    }

    public bool ItsMyRequestNotExpired(string username)
    {
        // True only for the player's own donation request that has an attached request which has
        // not expired.
        if (type == eChatType.DONATE && IsMyMessage && thisRequest != null)
        {
            return !thisRequest.IsExpired;
        }
        return false;
    }

    public ClanRole GetUserRole()
    {
        // Takes the role from a different source for each kind of entry: the stored role for
        // messages, the activity's user for activities and the request's user for donations,
        // falling back to none.
        switch (type)
        {
            case eChatType.MESSAGE:
                return thisClanRole;
            case eChatType.ACTIVITY:
                return (thisActivity != null && thisActivity.user != null) ? thisActivity.user.clanRole : ClanRole.none;
            case eChatType.DONATE:
                return (thisRequest != null && thisRequest.user != null) ? thisRequest.user.clanRole : ClanRole.none;
            default:
                return ClanRole.none;
        }
    }
}
