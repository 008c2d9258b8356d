/*
 * One search result row. EnableMember shows the user's name and level and decides whether the
 * invite button appears; DisableMember clears the stored user and hides the row. The buttons pass
 * the stored user to the alliance invite and chat handlers.
 */
using BriviTec;
using UnityEngine;

public class PanelMenuSocialSearchObject : MonoBehaviour
{
    #region Fields

    public UILabel labelName;
    public UILabel labelLevel;
    public GameObject objInvite;
    public GameObject objChat;

    private RG_User _user;

    #endregion Fields

    #region Functions

    public void EnableMember(RG_User user, bool player)
    {
        DORTEDEXAllianceMemberStats stats = new DORTEDEXAllianceMemberStats(user);
        // Level stats are read from field 8 of the '|'-separated customData; with fewer fields,
        // the stats keep what the constructor set.
        string[] customData = user.customData.ToString().Split(new char[] { '|' });
        const int LEVEL_INDEX = 8;

        if (customData != null && customData.Length > LEVEL_INDEX)
            stats.Load(customData[LEVEL_INDEX]);
        
        labelName.text = user.name;
        labelLevel.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_UNLOCKED_LEVEL"), stats.GetMemberLevel.ToString());
        _user = user;
        // Invite appears only when the current player has a clan, the user is in another clan and
        // has reached AllianceUnlockLevel, and the current player is owner or co_leader.
        objInvite.SetActive(BriviTecMultiplayer.Instance.Clan != null
            && user.clanId != BriviTecMultiplayer.Instance.Clan.id
            && stats.GetMemberLevel >= GameManager.Instance.m_gameVariables.AllianceUnlockLevel
            && (BriviTecMultiplayer.Instance.CurrentPlayer.clanRole == ClanRole.co_leader ||
                BriviTecMultiplayer.Instance.CurrentPlayer.clanRole == ClanRole.owner));
        objChat.SetActive(true);

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void DisableMember()
    {
        _user = null;

        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    #endregion Functions

    #region OnButton

    private void OnButton_Invite()
    {
        PanelMenuAlliance.OnAllianceSendInviteEvent(_user);
    }

    private void OnButton_Message()
    {
        if (PanelMenuSocialChat.OnChatWithUser != null)
            PanelMenuSocialChat.OnChatWithUser(_user);
    }

    #endregion OnButton
}
