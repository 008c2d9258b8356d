/*
 * A member row in a search list that holds an RG_User. DisableMember clears that user and hides
 * the row. Selecting the row plays the Button UI sound and passes the stored user, which is null
 * after DisableMember, to PanelMenuAlliance.OnAllianceUserInfoEvent.
 */
using UnityEngine;
using BriviTec;
using I2.Loc;



public class PanelMenuSearchMemberObject : MonoBehaviour
{
    public UISprite spritePlayer;
    public UILabel labelRank;
    public UISprite spriteBkg;
    public UISprite spriteInfo;
    public UISprite spriteLevel;
    public UILabel labelName;
    public UILabel labelLevel;
    public UILabel labelTrophy;

    private RG_User _user;

    public void EnableMember(RG_User user, int rank, bool player, bool isVersesPlayable = true)
    {
        
    }

    public void DisableMember()
    {
        _user = null;
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    private void OnButton_Select()
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI, "Button", false);
        PanelMenuAlliance.OnAllianceUserInfoEvent(_user);
    }

}
