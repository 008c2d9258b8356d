/*
 * One player row for the node players popup, filled either from an RG_GameScore or from
 * CoopPlayerStats. Both fill methods set the name, damage and defeats, and mark the row online by
 * shifting the name and showing the online marker. They also show or hide the country flag and
 * activate the row. DisablePlayer hides the row.
 */
using BriviTec;
using UnityEngine;

public class PanelPopupNodePlayerObject : MonoBehaviour
{
    public GameObject objOnline;
    public GameObject objName;
    public UILabel labelName;
    public UILabel labelDamage;
    public UILabel labelDefeats;
    public UISprite spriteCountry;

    #region Function
    public void EnablePlayer(string name,RG_GameScore score, bool online)
    {
        labelName.text = name;
        // The score is truncated to an int for display. Plain scores carry no defeats count, so a
        // dash is shown.
        labelDamage.text = ((int)score.score).ToString();
        labelDefeats.text = "-";

        // Online rows shift the name 32 units right to make room for the marker. A false value
        // leaves the marker and name position as they were.
        if (online)
        {
            objName.transform.localPosition = new Vector3(32f, 0f);
            objOnline.SetActive(online);
        }

        // The country code is lowercased to form the flag sprite name. With no country the sprite
        // is disabled, but its object's active state stays as it is.
        if (!string.IsNullOrEmpty(score.country))
        {
            if(!spriteCountry.gameObject.activeSelf)
            {
                spriteCountry.gameObject.SetActive(true);
            }

            spriteCountry.enabled = true;
            spriteCountry.spriteName = score.country.ToLower();
        }
        else
        {
            spriteCountry.enabled = false;
        }

        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void EnablePlayerWithScore(CoopPlayerStats a_playerStat, bool online)
    {
        labelName.text = a_playerStat.Name; 
        labelDamage.text = a_playerStat.TotalScore.ToString();
        labelDefeats.text = a_playerStat.UGEDefeats.ToString();

        if (online)
        {
            objName.transform.localPosition = new Vector3(32f, 0f);
            objOnline.SetActive(online);
        }

        if (!string.IsNullOrEmpty(a_playerStat.Country))
        {
            if (!spriteCountry.gameObject.activeSelf)
            {
                spriteCountry.gameObject.SetActive(true);
            }

            spriteCountry.enabled = true;
            spriteCountry.spriteName = a_playerStat.Country.ToLower();
        }
        else
        {
            spriteCountry.enabled = false;
        }

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void DisablePlayer()
    {
        if(gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }
    #endregion
}
