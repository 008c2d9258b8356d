/*
 * Shows one versus event as a menu card. EnableEvent stores the mode and event data, places the
 * card, loads its banner, and then fills either the sponsored-reward layout or the entry
 * requirements and milestone reward, before setting the locked or available look. While the league
 * has time left, a coroutine updates the countdown every quarter second and asks PanelMenuVersus
 * to refresh when the time runs out or the league status changes. InitEvent must run first,
 * because it builds the reward widget that the requirement layout fills. DisableEvent clears the
 * data and the texture references, and the button handlers pass the current data to
 * PanelMenuVersus.
 */
using UnityEngine;
using BriviTec;
using ZalreLia.Utilities;
using System.Collections.Generic;
using System.Collections;

public class PanelMenuVersusEventObject : PanelMenuVersusModeObject
{
	const string PATH_TEXTURE = "03_UI_Assets/Textures/Events/";
	const string PATH_TEXTURE_DEFAULT = "03_UI_Assets/Textures/Events/PvpBannerTag";
    const string PATH_TEXTURE_SPONSOR = "03_UI_Assets/Textures/SponsoredEvents";

	[Header("Timer")]
	public GameObject objTimer;
	public UILabel labelTimer;

	[Header("Rarity")]
	public GameObject objRarity;
    public GameObject objStars;
    public UISprite[] spriteStars;
    public UISprite[] spriteStarsPulse;
    public GameObject objHero;

    [Header("Class")]
    public GameObject objClass;
    public UIGrid gridClass;
    public UISprite[] spriteClasses;

    [Header("Show")]
    public GameObject objShow;
	public UISprite spriteShow;

	[Header("Character")]
	public GameObject objCharacter;
	public UIGrid gridCharacters;
    public GameObject[] objCharacterBases;
    public UISprite[] spriteCharacterFrames;
	public UITexture[] textureCharacter;

	[Header("Reward")]
	public GameObject objReward;
	public UILabel labelReward;
	public GameObject objScore;
	public UISprite spriteScore;
	public UILabel labelScore;
	public GameObject objRewardItem;

    [Header("Sponsor")]
    public GameObject objSponsor;
    public UIGrid gridSponsorItems;
    public GameObject objSponsorItem1;
    public UILabel labelSponsorRank1;
    public UITexture textureSponsorReward1;
    public GameObject objSponsorItem2;
    public UILabel labelSponsorRank2;
    public UITexture textureSponsorReward2;

	[Header("Misc")]
	public UIGrid gridData;
	public GameObject objUnavailable;
	public GameObject buttonLeaderboard;
	
	/// <summary>
	/// Reward widget built once in InitEvent and reused for every event this card shows;
	/// LoadEventRequirements calls it, so InitEvent has to run before any EnableEvent.
	/// </summary>
	PanelMenuRewardObject _item;
    /// <summary>
    /// Event currently shown; null after DisableEvent, which the timer coroutine and the button
    /// handlers also read.
    /// </summary>
    EventData _data;

    /// <summary>
    /// Builds the reward widget and then puts the card into its empty state.
    /// </summary>
    public override void InitEvent()
	{
		base.InitEvent();

		// Reward
		GameObject objMenuReward = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuRewardObject");
		GameObject objMenuItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		// The reward prefab goes under objRewardItem, and an item prefab goes under the reward's
		// own objItem slot; InitReward receives that inner item.
		_item = NGUITools.AddChild(objRewardItem, objMenuReward).GetComponent<PanelMenuRewardObject>();
		_item.InitReward(NGUITools.AddChild(_item.objItem, objMenuItem).GetComponent<PanelMenuItemObject>());

		// Clears any data and textures, so the card starts blank until EnableEvent is called.
		DisableEvent();
	}
    
	/// <summary>
	/// Fills and shows the card, with offset used as its local x position in the menu.
	/// </summary>
	public void EnableEvent(eVersusMode m, EventData data, float offset)
    {
		_mode = m;
        // _data must be assigned before LoadEvent, because parts of LoadEventRequirements read the
        // field rather than the parameter.
        _data = data;
		LoadEvent(data);
		transform.localPosition = new Vector3(offset, 0f);

		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

        // Stops the timer of any event this card showed before, so only one countdown loop ever
        // writes labelTimer.
        StopAllCoroutines();
		// No countdown starts for a null event or one with no time left, so labelTimer keeps
		// whatever text it already had.
		if(_data != null && _data.league.timeRemaining > 0d)
        {
            StartCoroutine("DelayedUpdateEvent");
        }
	}

    /// <summary>
    /// Picks the banner through a fallback chain: the event's own texture if present, then a
    /// resource named by modeData.bgName, then the default banner. Each step runs only while
    /// mainTexture is still null.
    /// </summary>
    void LoadEventTexture(EventData _data)
    {
        // Clears the previous event's banner first, so a failed lookup below falls back instead of
        // keeping the old image.
        if (_mat.mainTexture != null)
        {
            _mat.mainTexture = null;
        }

		if (_data.eventBgTextureURL != null)
        {
            _mat.mainTexture = _data.eventBgTextureURL;
        }

        if(_mat.mainTexture == null)
        {
            _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + 
                (_data.modeData != null ? _data.modeData.bgName : "PvpBannerTag"));
        }

        if (_mat.mainTexture == null)
        {
            _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_DEFAULT);
        }

    }

    /// <summary>
    /// Does nothing for null data or data without modeData, so the card keeps its previous contents
    /// in that case; otherwise it sets the name and banner, fills one of the two layouts, and
    /// applies the status look.
    /// </summary>
    void LoadEvent(EventData data)
	{
		if (data == null || data.modeData == null)
		{
			return;
		}

        labelName.text = data.league.name;
        LoadEventTexture(data);

		if (data.IsSponsored)
        {
            LoadEventSponsoredRewards(data);
        }
        else
        {
            LoadEventRequirements(data);
        }

		LoadEventStatus(data);
	}
    /// <summary>
    /// Sponsored layout: shows the first reward of rank 0 in slot 1 and the first reward of rank 1
    /// in slot 2, and hides every requirement and milestone panel.
    /// </summary>
    void LoadEventSponsoredRewards(EventData data)
    {
        if (objSponsor.activeSelf == false)
            objSponsor.SetActive(true);

        // With no rank rewards at all, both sponsor slots are hidden, but the sponsor container
        // stays visible.
        if (data.rankRewards == null || data.rankRewards.Count == 0)
        {
            objSponsorItem1.SetActive(false);
            objSponsorItem2.SetActive(false);
        }
        else
        {
            RwdData rwd = data.rankRewards[0];
            if (rwd != null && rwd.Rewards != null && rwd.RewardCount > 0)
                LoadEventSponsorRewardItem(rwd.Rewards[0], objSponsorItem1, textureSponsorReward1);
            else
                LoadEventSponsorRewardItem(null, objSponsorItem1, textureSponsorReward1);

            // A single rank entry leaves rwd null here, so slot 2 gets hidden through the null
            // path below.
            rwd = data.rankRewards.Count > 1 ? data.rankRewards[1] : null;
            if (rwd != null && rwd.Rewards != null && rwd.RewardCount > 0)
                LoadEventSponsorRewardItem(rwd.Rewards[0], objSponsorItem2, textureSponsorReward2);
            else
                LoadEventSponsorRewardItem(null, objSponsorItem2, textureSponsorReward2);
        }
        
        if (objRarity.activeSelf == true)
            objRarity.SetActive(false);
        if (objShow.activeSelf == true)
            objShow.SetActive(false);
        if (objClass.activeSelf == true)
            objClass.SetActive(false);
        if (objReward.activeSelf == true)
            objReward.SetActive(false);
        if (objCharacter.activeSelf == true)
            objCharacter.SetActive(false);
    }
    /// <summary>
    /// Loads a sponsor reward icon into texture, then shows obj only if that texture ends up
    /// non-null. A null reward hides obj directly.
    /// </summary>
    void LoadEventSponsorRewardItem(RewardItem reward, GameObject obj, UITexture texture)
    {
        if (reward != null)
        {
            // Only the sponsored-event item category with the MT_DEW subtype loads a texture here;
            // any other reward leaves texture unchanged, so the visibility check below uses
            // whatever it already holds.
            eItemCategory itemCat = (eItemCategory)reward.ItemCat;
            if (itemCat == eItemCategory.SPONSORED_EV_ITEM)
            {
                eItemSponsoredCategory itemSubCat = (eItemSponsoredCategory)reward.SubType1;

                switch (itemSubCat)
                {
                    case eItemSponsoredCategory.MT_DEW:
                        EllaRexRwdItem dewItem = GameManager.Instance.MyWareHouse.EllaRexRwds.GetEllaRexRwdItem((eEllaRexRwdID)reward.SubType2);
                        // Returning here skips the visibility check, so obj keeps its current
                        // active state.
                        if (dewItem == null)
                            return;

                        if (texture.mainTexture != null)
                        {
                            texture.mainTexture = null;
                        }
                        // The icon comes from a URL when the image is uploaded on the server, and
                        // otherwise from a local resource under the sponsor texture folder.
                        if (dewItem.isImageUploadedOnServer(dewItem.m_Icon))
                        {
                            texture.mainTexture = RGImageUtil.GetImageFromUrl(dewItem.m_Icon);
                        }
                        else
                            texture.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_SPONSOR + "/EllaRexEvents/" + dewItem.m_Icon);

                        break;
                        
                    default:
                        break;
                }
            }
            
            if (texture.mainTexture != null)
            {
                if (obj.activeSelf == false)
                    obj.SetActive(true);
            }
            else
            {
                if (obj.activeSelf == true)
                    obj.SetActive(false);
            }
        }
        else
        {
            if (obj.activeSelf == true)
                obj.SetActive(false);
        }        
    }
    /// <summary>
    /// Non-sponsored layout: sets the rarity (or overdrive), class, show and character eligibility
    /// panels, then the next milestone reward, and repositions the data grid last so only the
    /// active panels are laid out.
    /// </summary>
    void LoadEventRequirements(EventData data)
    {
        int i;

        // Rarity
        if (data.modeData.GetEligibilityRarity())
        {
            // A HERO entry replaces the star row with the hero icon, whatever other rarities are
            // listed.
            if (data.modeData.rarityList.Contains(eRarity.HERO))
            {
                if (!objHero.activeSelf)
                {
                    objHero.SetActive(true);
                }

                if (objStars.activeSelf)
                {
                    objStars.SetActive(false);
                }
            }
            else
            {
                List<int> stars = new List<int>();
                bool enable = false;

                for (i = 0; i < data.modeData.rarityList.Count; i++)
                {
                    // Star count minus one gives the star sprite index; a rarity worth 3 stars
                    // lights spriteStars[2]. Stars not listed are drawn at 25% alpha with their
                    // pulse turned off.
                    stars.Add(CharacterDetails.GetCharacterStars(data.modeData.rarityList[i]) - 1);
                }
                for (i = 0; i < spriteStars.Length; i++)
                {
                    enable = stars.Contains(i);

                    spriteStars[i].alpha = enable ? 1f : 0.25f;
                    // spriteStarsPulse is indexed in step with spriteStars, so it needs at least
                    // as many entries.
                    spriteStarsPulse[i].enabled = enable;
                }

                if (objHero.activeSelf)
                {
                    objHero.SetActive(false);
                }

                if (!objStars.activeSelf)
                {
                    objStars.SetActive(true);
                }
            }

            if(!objRarity.activeSelf)
            {
                objRarity.SetActive(true);
            }
        }
        // OverDrive
        else if (data.modeData.GetEligibilityOverDrive())
        {
            Color c = new Color(0f, 217f, 255f);

            if (data.modeData.overDriveList.Contains(eRarity.HERO))
            {
                if (!objHero.activeSelf)
                {
                    objHero.SetActive(true);
                }

                if (objStars.activeSelf)
                {
                    objStars.SetActive(false);
                }
            }
            else
            {
                List<int> stars = new List<int>();
                bool enable = false;

                for (i = 0; i < data.modeData.overDriveList.Count; i++)
				{
                    stars.Add(CharacterDetails.GetCharacterStars(data.modeData.overDriveList[i]) - 1);
				}
                for (i = 0; i < spriteStars.Length; i++)
                {
                    enable = stars.Contains(i);
                   
                    spriteStars[i].alpha = enable ? 1f : 0.25f;
                    spriteStarsPulse[i].enabled = enable;
                    spriteStarsPulse[i].color = c;
                }

				if (objHero.activeSelf)
				{
					objHero.SetActive(false);
				}

				if (!objStars.activeSelf)
				{
					objStars.SetActive(true);
				}
            }

            if (!objRarity.activeSelf)
            {
                objRarity.SetActive(true);
            }
        }
		else
		{
			if (objRarity.activeSelf)
			{
				objRarity.SetActive(false);
			}
		}

		// Class
		if (data.modeData.GetEligibilityColor())
		{
			List<int> classes = new List<int>();

			for (i = 0; i < data.modeData.colorList.Count; i++)
			{
				// Each colour enum's integer value minus one picks its class sprite; a value of 1
				// shows spriteClasses[0], and sprites not listed are deactivated.
				classes.Add(((int)data.modeData.colorList[i])-1);
			}
			for (i = 0; i < spriteClasses.Length; i++)
			{
				spriteClasses[i].cachedGameObject.SetActive(classes.Contains(i));
			}

			// The grid is enabled and repositioned after the toggling, so the visible class icons
			// close up without gaps.
			gridClass.enabled = true;
            gridClass.Reposition();

			if (!objClass.activeSelf)
			{
				objClass.SetActive(true);
            }
        }
        else
        {
            if (objClass.activeSelf)
            {
                objClass.SetActive(false);
            }
        }

        // Show
        if (data.modeData.GetEligibilityShowType())
        {
            // Reads the field _data, which EnableEvent assigns before LoadEvent, so this is the
            // same event as data. Only the first show type is displayed.
            eShowType showType = _data.modeData.showTypeList[0];

            spriteShow.spriteName = PanelMenuSquadObject.GetShowSprite(showType);
            spriteShow.MakePixelPerfect();

            if (!objShow.activeSelf)
            {
                objShow.SetActive(true);
            }
        }
        else
        {
            if (objShow.activeSelf)
            {
                objShow.SetActive(false);
            }
        }

        // Character
        if (data.modeData.GetEligibilityCharacters())
        {
            List<eCharacterNames> characters = data.modeData.characterList;
            int charCount = characters.Count;

            CharMasterCollection cMaster = GameManager.Instance.MyWareHouse.MyCharMasterCollection;
            eRarity rarity = eRarity.STAR_1;

			// Fills one frame per slot. Slots past the list's end, or holding None or MAX, are
			// hidden. Each character is shown at its lowest rarity in the master collection, and
			// that rarity also picks the frame sprite.
			for (i = 0; i < spriteCharacterFrames.Length; i++)
			{
                if (i < charCount && characters[i] != eCharacterNames.None && characters[i] != eCharacterNames.MAX)
                {
                    rarity = cMaster.GetLowestRarityForID(characters[i]);
				    spriteCharacterFrames[i].spriteName = PanelMenuSquadObject.GetCharacterFrame(rarity, false);
				    textureCharacter[i].mainTexture = cMaster.GetCharacter(characters[i], rarity, false).GetCharacterTexture();
                    objCharacterBases[i].SetActive(true);
                }
                else
                {
                    objCharacterBases[i].SetActive(false);
                }
			}

			gridCharacters.enabled = true;
            gridCharacters.Reposition();

			if (!objCharacter.activeSelf)
			{
				objCharacter.SetActive(true);
            }
        }
        else
        {
            if (objCharacter.activeSelf)
            {
                objCharacter.SetActive(false);
            }
        }

        // Reward
        if(data.progressRewards != null && data.progressRewards.Count > 0)
        {
			// ProgressRewardIndex + 1 is the next milestone, and indexCheck clamps it to a valid
			// entry. For example, with 3 milestones and an index of -1, the next is 0. With an
			// index of 2, index 3 ≥ 3 means complete, and indexCheck 2 shows the last reward as
			// completed.
			int max = _data.progressRewards.Count;
            int index = _data.ProgressRewardIndex + 1;
			int indexCheck = Mathf.Clamp(index, 0, max-1);
            // A negative score is shown as 0. The value goes through float, so very large scores
            // can lose precision.
            long curScore = (long)Mathf.Max(0f, (float)_data.Score);
            bool complete = index >= max;

            if (!complete)
            {
                // The score text is only shown while a milestone remains, because
                // data.progressRewards[index] would be out of range once complete.
                labelScore.text = string.Format("{0} / {1}", curScore, data.progressRewards[index].Limit);

                // Places the icon and the label symmetrically around the centre, half of their
                // combined width plus a 5 unit gap on each side. For example, a label 60 wide and
                // an icon 30 wide give 95, so the icon sits at -47.5 and the label at 47.5.
                float addon = labelScore.width + spriteScore.width + 5f;
                spriteScore.cachedTransform.localPosition = new Vector3(-addon / 2f, 0f);
                labelScore.cachedTransform.localPosition = new Vector3(addon / 2f, 0f);

                if (!objScore.activeSelf)
                {
                    objScore.SetActive(true);
                }
            }
            else
            {
                if (objScore.activeSelf)
                {
                    objScore.SetActive(false);
                }
            }

            if (data.progressRewards[indexCheck].Rewards != null &&
                data.progressRewards[indexCheck].Rewards.Count > 0)
            {
                // Shows the first item of the selected milestone and passes complete so the widget
                // can mark it as already earned.
                _item.EnableReward(new ItemInfo(data.progressRewards[indexCheck].Rewards[0]), complete); // next reward
            }
            else
            {
                _item.DisableReward();
            }

            labelReward.text = I2.Loc.ScriptLocalization.Get(complete ? "k_VS_STAT_NEXT_MILESTONE_COMPLETE" : "k_VS_STAT_NEXT_MILESTONE_REWARD");

            if (!objReward.activeSelf)
            {
                objReward.SetActive(true);
            }
        }

        // The sponsor container belongs only to the sponsored layout, so it is hidden here.
        if (objSponsor.activeSelf)
            objSponsor.SetActive(false);

        gridData.enabled = true;
		gridData.Reposition();
	}
	/// <summary>
	/// Sets the card's look from the league status. An upcoming league is dimmed to 25% grey, shows
	/// the unavailable marker, hides the leaderboard button and turns off the collider so taps are
	/// ignored. Any other status restores white, shows the leaderboard and enables the collider.
	/// </summary>
	void LoadEventStatus(EventData data)
	{
		bool locked = false;

		// Locked : level lock
		if (locked)
		{
			labelLocked.text = string.Format(I2.Loc.ScriptLocalization.Get("k_EVENT_UNLOCKED_LEVEL"), 999);
			
			Color c = new Color(0.25f, 0.25f, 0.25f);
			labelName.color = c;
			textureBackground.color = c;

			if (!objLocked.activeSelf)
			{
				objLocked.SetActive(true);
			}
			if (objUnavailable.activeSelf)
			{
				objUnavailable.SetActive(false);
			}
			if (buttonLeaderboard.activeSelf)
			{
				buttonLeaderboard.SetActive(false);
			}

			GetComponent<Collider>().enabled = false;
		}
		// Locked : current status
		else if (data.league.Status == BriviTecMultiplayer.RG_LeagueStatus.UpComing)
		{
			Color c = new Color(0.25f, 0.25f, 0.25f);
			labelName.color = c;
			textureBackground.color = c;

			if (objLocked.activeSelf)
			{
				objLocked.SetActive(false);
			}
			if (!objUnavailable.activeSelf)
			{
				objUnavailable.SetActive(true);
			}
			if (buttonLeaderboard.activeSelf)
			{
				buttonLeaderboard.SetActive(false);
			}

			GetComponent<Collider>().enabled = false;
		}
		// Unlocked
		else
		{
			Color c = Color.white;
			labelName.color = c;
			textureBackground.color = c;

			if (objLocked.activeSelf)
			{
				objLocked.SetActive(false);
			}
			if (objUnavailable.activeSelf)
			{
				objUnavailable.SetActive(false);
			}
			if (!buttonLeaderboard.activeSelf)
			{
				buttonLeaderboard.SetActive(true);
			}

			GetComponent<Collider>().enabled = true;
		}
	}

	/// <summary>
	/// Sets _data to null first, which also makes a running countdown loop end at its next check.
	/// It then drops the sponsor and character textures before the base class does its own cleanup.
	/// </summary>
	public override void DisableEvent()
	{
        _data = null;

        if (textureSponsorReward1.mainTexture != null)
            textureSponsorReward1.mainTexture = null;
        if (textureSponsorReward2.mainTexture != null)
            textureSponsorReward2.mainTexture = null;

        foreach (UITexture texture in textureCharacter)
        {
            if (texture.mainTexture != null)
                texture.mainTexture = null;
        }

        base.DisableEvent();
    }

    #region COROUTINE
    /// <summary>
    /// Updates the countdown every 0.25 seconds. It stops when the data is cleared, the time runs
    /// out, or the league status differs from the one captured at the start, and then it asks
    /// PanelMenuVersus to refresh the events.
    /// </summary>
    IEnumerator DelayedUpdateEvent()
    {
        // The status is captured once here, so any change, such as upcoming becoming active, ends
        // the loop and triggers a refresh.
        BriviTecMultiplayer.RG_LeagueStatus status = _data.league.Status;

        while (_data != null && _data.league.timeRemaining > 0d && status == _data.league.Status)
        {
            labelTimer.text = BriviTecMultiplayer.FormattedTime((long)_data.league.timeRemaining);
            yield return new WaitForSeconds(0.25f);
        }

        PanelMenuVersus.OnVersusEventRefreshEvent(false);
    }
    #endregion
    
    /// <summary>
    /// The button handlers pass _data as it is, which is null if the card has been disabled.
    /// </summary>
    void OnButton_Rewards()
    {
        PanelMenuVersus.OnVersusEventRewardsEvent(_data);
	}
    void OnButton_Leaderboard()
    {
        PanelMenuVersus.OnVersusEventLeaderboardEvent(_data);
    }
    void OnButton_Select()
    {
        PanelMenuVersus.OnVersusEventSelectEvent(_data);
    }
}
