/*
 * A Unity card widget that draws one event in a list and lets the player select it. InitEvent must
 * run first, because it gives the card its own copy of the background material, which LoadInfo
 * writes into. EnableEvent then stores the EventData, positions and shows the card, and runs five
 * loaders in order: banner, mode icon or character, enter button, status tint with progress bar,
 * and requirement panel. After that, a coroutine redraws the countdown until the event changes
 * state and then asks the list to refresh. Selecting a location-gated event first runs popups and
 * a device-location range check.
 */
using I2.Loc;
using BriviTec;
using static BriviTec.BriviTecMultiplayer;
using ZalreLia.Location;
using ZalreLia.Utilities;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

public class PanelMenuEventsObject : MonoBehaviour
{
    /// <summary>
    /// Resources folder prefixes that have an asset name appended to them; the default entry is
    /// already a full asset path.
    /// </summary>
    protected const string PATH_TEXTURE = "03_UI_Assets/Textures/Events/";
    protected const string PATH_TEXTURE_CHARACTERS = "03_UI_Assets/Textures/Menu/Vault/";
    protected const string PATH_TEXTURE_DEFAULT = "03_UI_Assets/Textures/Events/PveBannerCommonBg";

    public UILabel labelCategory;
    public UISprite spriteDivider;
    public UISprite spriteReqBkg;

    [Header("Card")]
    public UITexture textureBkg;
    public UITexture textureIcon;
    public UILabel labelName;
    public UILabel labelDesc;

    [Header("Timer")]
    public GameObject objTimer;
    public UILabel labelTimer;

    [Header("Class")]
    public GameObject objClass;
    public UITexture textureClass;

    [Header("Character")]
    public GameObject objCharacter;
    public UITexture textureCharacter;
    public UIGrid gridStars;
    public UISprite[] spriteStars;

    [Header("Status")]
    public GameObject objCompleted;
    public GameObject objLocked;
    public UILabel labelLocked;
    public GameObject objUnavailable;
    public GameObject objProgress;
    public UIProgressBar barProgress;
    public UILabel labelProgress;

    [Header("Requirements")]
    public GameObject objReqRarity;
    public GameObject objReqStars;
    public UISprite[] spriteReqStars;
    public UISprite[] spriteReqStarsPulse;
    public GameObject objReqHero;
    public GameObject objReqClass;
    public UIGrid gridReqClass;
    public UISprite[] spriteReqClasses;
    public GameObject objReqShow;
    public UISprite spriteReqShow;
    public GameObject objReqCharacters;
    public UIGrid gridReqCharacters;
    public GameObject[] objReqCharactersBase;
    public UISprite[] spriteReqCharacterFrames;
    public UITexture[] textureReqCharacters;

    [Header("Buttons")]
    public GameObject objButtons;
    public GameObject buttonEnter;
    public GameObject buttonEnterCost;
    public UILabel labelCost;
    public UISprite spriteCost;

    /// <summary>
    /// The event currently shown, or null after DisableEvent. Every loader dereferences it without
    /// a check, so the loaders only run from EnableEvent after it is set.
    /// </summary>
    protected EventData _data;
    /// <summary>
    /// This card's own copy of the background material, created in InitEvent; LoadInfo assigns the
    /// banner texture to it.
    /// </summary>
    protected Material _mat;

    #region INIT
    /// <summary>
    /// Must be called before EnableEvent, because LoadInfo writes to _mat without a null check.
    /// Passing true also hides the card and clears _data.
    /// </summary>
    public void InitEvent(bool disable)
    {
        // instances to prevent conflicts
        _mat = new Material(textureBkg.material);
        textureBkg.material = _mat;

        if (disable)
            DisableEvent();
    }

    /// <summary>
    /// The index i is not read here. A null event, or one whose league is Completed, hides the card
    /// instead of drawing it.
    /// </summary>
    public void EnableEvent(int i, string category, bool divider, EventData data, Vector3 pos)
    {
        if (data == null || (data != null && data.league.Status == RG_LeagueStatus.Completed))
        {
            DisableEvent();
            return;
        }

        _data = data;

        transform.localPosition = pos;

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        if (labelCategory != null) labelCategory.text = category;
        if (spriteDivider != null) spriteDivider.enabled = divider;

        // The order matters: LoadStatus can hide both enter buttons that LoadCost chose, and
        // LoadRequirements moves the progress bar only if LoadProgress (called from LoadStatus)
        // left it active.
        LoadInfo();
        LoadData();
        LoadCost();
        LoadStatus();
        LoadRequirements();

        // Stops the countdown loop from any previous EnableEvent, and any running location check,
        // so that only one loop updates labelTimer for the new data.
        StopAllCoroutines();
        // Started by name, so Unity looks up the DelayedUpdateEvent method at run time.
        StartCoroutine("DelayedUpdateEvent");
    }
    #endregion

    #region LOADERS
    /// <summary>
    /// Picks the banner through a chain of fallbacks: the texture held in the data, then a
    /// Resources image named by modeData.bgName (the common banner when modeData is null), then the
    /// default path. It also hides the icon, which LoadData may show again.
    /// </summary>
    protected virtual void LoadInfo()
    {
        labelName.text = _data.league.name;
        labelDesc.text = _data.league.description;

        // Cleared first, so a texture from a previously shown event does not stay on the card when
        // the new event has none.
        _mat.mainTexture = null;
        // TEXTURE
        if (_data.eventBgTextureURL != null)
            _mat.mainTexture = _data.eventBgTextureURL;

        // Resources.Load returns null when no asset exists at the path, for example for an unknown
        // bgName, and that null leads to the next fallback.
        if (_mat.mainTexture == null)
        {
            // NAMED IMAGES
            _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + (_data.modeData != null ? (_data.modeData.bgName) : ("PveBannerCommonBg")));
        }

        if (_mat.mainTexture == null)
        {
            // SO IF THE BACKGROUND IS STILL NULL THEN ASSIGN A BACKGROUND DEFAULT SO THAT THE BANNER IS VISIBLE OR OTHERWISE ITS A BLANK SPACE
            _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_DEFAULT);
        }

        // reset icon
        textureIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// SUPERSTAR and UNSTOPPABLE_GIANT events show a portrait with a star row. Every other
    /// objective shows the plain mode icon from the events folder. The class panel is hidden in
    /// both cases.
    /// </summary>
    protected virtual void LoadData()
    {
        switch (_data.pveModeObjective)
        {
            case ePvEEventMode.SUPERSTAR:
            case ePvEEventMode.UNSTOPPABLE_GIANT:

                // reset texture
                textureCharacter.mainTexture = null;
                // With no iconName, the portrait stays empty rather than keeping the previous
                // event's image.
                if(_data.modeData != null && !string.IsNullOrEmpty(_data.modeData.iconName))
                {
                    textureCharacter.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_CHARACTERS + _data.modeData.iconName);
                }
                
                // The rating in extra can be any object. It is converted to a string and parsed as
                // an eRarity name, ignoring case; Enum.Parse throws if the text matches no member.
                if (_data.extra.ContainsKey("starRating") && !string.IsNullOrEmpty(Convert.ToString(_data.extra["starRating"])))
                {
                    eRarity r = (eRarity)Enum.Parse(typeof(eRarity), Convert.ToString(_data.extra["starRating"]), true);
                    int numStars = CharacterDetails.GetCharacterStars(r);

                    // Example: if GetCharacterStars returns 3, stars 0 to 2 are activated and
                    // every later star is deactivated.
                    for (int i = 0; i < spriteStars.Length; i++)
                    {
                        if (i < numStars)
                            spriteStars[i].cachedGameObject.SetActive(true);
                        else
                            spriteStars[i].cachedGameObject.SetActive(false);
                    }

                    // The grid is re-enabled and repositioned so that it lays out the new set of
                    // active stars.
                    gridStars.gameObject.SetActive(true);
                    gridStars.enabled = true;
                    gridStars.Reposition();
                }
                else
                {
                    // When no rating is given, the whole star row is hidden.
                    gridStars.gameObject.SetActive(false);
                    gridStars.enabled = false;
                }

                objClass.SetActive(false);
                objCharacter.SetActive(true);

                break;
            default:

                objClass.SetActive(false);
                objCharacter.SetActive(false);

                textureIcon.mainTexture = null;
                // With an empty iconName the icon stays hidden; otherwise it is loaded from the
                // events folder, not the vault folder used for portraits.
                if (string.IsNullOrEmpty(_data.modeData.iconName))
                {
                    textureIcon.gameObject.SetActive(false);
                }
                else
                {
                    textureIcon.gameObject.SetActive(true);
                    textureIcon.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + _data.modeData.iconName);
                }
                
                break;
        }
    }
    /// <summary>
    /// Shows the plain enter button when the mode costs nothing (no currency, or a cost of 0 or
    /// less) or is already selected. Otherwise it shows the cost button with the amount and
    /// currency icon, centred by their measured widths.
    /// </summary>
    protected virtual void LoadCost()
    {
        if (_data.modeData.costType == NorneRex.eCurrency.None || _data.modeData.cost <= 0 || _data.bIsSelected)
        {
            // SHOW REGULAR BUTTON
            buttonEnter.SetActive(true);
            buttonEnterCost.SetActive(false);
        }
        else
        {
            // SHOW COST BUTTON
            buttonEnter.SetActive(false);
            buttonEnterCost.SetActive(true);

            labelCost.text = _data.modeData.cost.ToString();
            spriteCost.spriteName = PanelMenuItemObject.GetCurrencyIcon(_data.modeData.costType, true);
            // MakePixelPerfect resizes the sprite to the new icon's native size, so the width read
            // below matches that icon.
            spriteCost.MakePixelPerfect();

            // ADJUST START POSITION BY CONTENT WIDTH
            float totalW = labelCost.width + ((spriteCost.width) * spriteCost.cachedTransform.parent.localScale.x) + 10;
            labelCost.cachedTransform.localPosition = new Vector3(-totalW / 2.0f, 0);
            spriteCost.cachedTransform.parent.localPosition = new Vector3(totalW / 2.0f, 0);
        }
    }
    /// <summary>
    /// Tints the card and toggles its overlays and buttons according to _data.Status. Only UpComing
    /// and Started are handled; any other status leaves those objects as earlier calls set them,
    /// except objLocked, which is hidden on every path.
    /// </summary>
    protected virtual void LoadStatus()
    {
        bool locked = false;
        if (locked)
        {
            // locked
            textureBkg.color = new Color(0.25f, 0.25f, 0.25f, 1);
            labelLocked.text = string.Format("k_EVENT_UNLOCKED_LEVEL", 999);
            objUnavailable.SetActive(false);
            objLocked.SetActive(true);
            objButtons.SetActive(false);
            LoadProgress(false, false);
        }
        else
        {
            bool completed = false;
            float progress = -1;
            switch (_data.Status)
            {
                // Upcoming events are dimmed to a quarter of full brightness, marked unavailable,
                // and get no buttons or progress bar.
                case RG_LeagueStatus.UpComing:

                    textureBkg.color = new Color(0.25f, 0.25f, 0.25f, 1);
                    if (textureCharacter != null && textureCharacter.isActiveAndEnabled)
                        textureCharacter.color = Color.white;
                    objCompleted.SetActive(false);
                    objUnavailable.SetActive(true);
                    objButtons.SetActive(false);

                    LoadProgress(false, false);
                    break;

                case RG_LeagueStatus.Started:

                    // Completion is only checked once a difficulty has been chosen; otherwise
                    // completed stays false and the event is shown as playable.
                    if (_data.PvEModeData != null && _data.PvEModeData.CurrentDifficultyIndex != -1)
                    {
                        int totalNodes = _data.m_episodeData.m_difficulty[_data.PvEModeData.CurrentDifficultyIndex].GetTotalFights();
                        // Completion is read from the first episode's status only.
                        if (_data.PvEModeData.EpisodeData[0].Status == eStatus.COMPLETED)
                        {
                            completed = true;
                            progress = 1;
                        }
                        else
                        {
                            progress = (float)_data.m_episodeData.m_difficulty[_data.PvEModeData.CurrentDifficultyIndex].GetCurrentFightNodeIndex(_data.PvEModeData.CurrentNodeIndex) / (float)totalNodes;
                        }
                    }

                    // A completed event is dimmed and shows its completed marker. objButtons stays
                    // active, but both enter buttons are hidden, overriding what LoadCost chose.
                    if (completed)
                    {
                        // completed
                        textureBkg.color = new Color(0.25f, 0.25f, 0.25f, 1);
                        if (textureCharacter != null && textureCharacter.isActiveAndEnabled)
                            textureCharacter.color = new Color(0.25f, 0.25f, 0.25f, 1);
                        objCompleted.SetActive(true);

                        // disable buttons and show leaderboard
                        objButtons.SetActive(true);
                        buttonEnter.SetActive(false);
                        buttonEnterCost.SetActive(false);
                    }
                    else
                    {
                        // uncompleted
                        textureBkg.color = Color.white;
                        // The portrait tint is reset only while its widget is active and enabled;
                        // an inactive portrait keeps its last colour.
                        if (textureCharacter != null && textureCharacter.isActiveAndEnabled)
                            textureCharacter.color = Color.white;
                        objCompleted.SetActive(false);

                        // show buttons
                        objButtons.SetActive(true);
                    }

                    objUnavailable.SetActive(false);
                    // valid is true here, so the bar can appear whenever the event is not
                    // completed.
                    LoadProgress(completed, true);
                    break;
            }
            objLocked.SetActive(false);
        }
    }
    /// <summary>
    /// Shows the progress bar only for valid, uncompleted events whose episode is a branch node or
    /// has branching; in every other case the bar is hidden. Returns at once when no bar object is
    /// assigned.
    /// </summary>
    protected virtual void LoadProgress(bool completed, bool valid)
    {
        if (objProgress == null)
            return;

        if (completed == true || valid == false)
        {
            if (objProgress.activeSelf)
                objProgress.SetActive(false);
        }
        else
        {
            if (_data.m_episodeData != null)
            {
                if (_data.m_episodeData.m_IsBranchNode || _data.m_episodeData.GetBranching())
                {
                    float prog = 0;

                    if (_data.PvEModeData != null && _data.PvEModeData.EpisodeData != null && _data.PvEModeData.EpisodeData[0].DifficultyData != null)
                    {
                        int totalDif;
                        // SINGLE_DIFFICULTY counts only the first difficulty entry; other modes
                        // add up every difficulty of the first episode.
                        if (_data.pveModeObjective == ePvEEventMode.SINGLE_DIFFICULTY)
                            totalDif = 1;
                        else
                            totalDif = _data.PvEModeData.EpisodeData[0].DifficultyData.Count;

                        int totalCount = 0;
                        int totalMax = 0;
                        for (int i = 0; i < totalDif; i++)
                        {
                            totalCount += _data.PvEModeData.EpisodeData[0].DifficultyData[i].NodesCaptured;
                            totalMax += _data.PvEModeData.EpisodeData[0].DifficultyData[i].NodesCount;
                        }

                        // The ratio of captured to total nodes across those difficulties, or 0
                        // when there are no nodes. Example: 3 of 4 plus 1 of 6 gives 4/10 = 0.4.
                        prog = (totalMax > 0) ? ((float)totalCount / (float)totalMax) : 0;
                    }

                    barProgress.Set(prog);
                    // FloorToInt truncates, so 0.4 shows as 40 and 0.999 shows as 99, not 100.
                    labelProgress.text = string.Format(ScriptLocalization.Get("k_EVENT_COMPLETE_PROGRESS"), Mathf.FloorToInt(prog * 100));

                    // show and update progress bar
                    if (!objProgress.activeSelf)
                        objProgress.SetActive(true);
                }
                else
                {
                    if (objProgress.activeSelf)
                        objProgress.SetActive(false);
                }
            }
            else
            {
                if (objProgress.activeSelf)
                    objProgress.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Shows at most one requirement panel, taken from the first eligibility check that passes in
    /// this order: overdrive rarity, class colour, show type, listed characters, rarity. With none
    /// of them, the description text is shown instead. descHeight sets the height of the background
    /// band.
    /// </summary>
    protected virtual void LoadRequirements()
    {
        int descHeight = 128;

        if (_data.modeData.GetEligibilityOverDrive())
        {
            // A HERO entry replaces the star row with the hero badge.
            if (_data.modeData.overDriveList.Contains(eRarity.HERO))
            {
                if (!objReqHero.activeSelf)
                    objReqHero.SetActive(true);
                if (objReqStars.activeSelf)
                    objReqStars.SetActive(false);
            }
            else
            {
                List<int> toMatch = new List<int>();
                bool isActive = false;
                for (int i = 0; i < _data.modeData.overDriveList.Count; i++)
                {
                    // Turns each allowed rarity into a zero-based star index; for example, a
                    // 3-star rarity lights spriteReqStars[2].
                    toMatch.Add((CharacterDetails.GetCharacterStars(_data.modeData.overDriveList[i]) - 1));
                }

                // Stars not in the list stay visible at 25% alpha with no pulse, so the full row
                // of levels is always drawn. spriteReqStarsPulse must be at least as long as
                // spriteReqStars.
                for (int i = 0; i < spriteReqStars.Length; i++)
                {
                    isActive = toMatch.Contains(i);
                    spriteReqStars[i].alpha = (isActive) ? 1.0f : 0.25f;
                    spriteReqStarsPulse[i].enabled = isActive;
                }

                if (objReqHero.activeSelf)
                    objReqHero.SetActive(false);
                if (!objReqStars.activeSelf)
                    objReqStars.SetActive(true);
            }

            labelDesc.enabled = false;
            objReqRarity.SetActive(true);

            objReqClass.SetActive(false);
            objReqShow.SetActive(false);
            objReqCharacters.SetActive(false);

        }
        else if (_data.modeData.GetEligibilityColor())
        {
            List<int> toMatch = new List<int>();
            for (int i = 0; i < _data.modeData.colorList.Count; i++)
            {
                // Colour values are treated as one-based: enum value 1 shows spriteReqClasses[0].
                toMatch.Add((int)(_data.modeData.colorList[i]) - 1);
            }

            for (int i = 0; i < spriteReqClasses.Length; i++)
            {
                spriteReqClasses[i].cachedGameObject.SetActive(toMatch.Contains(i));
            }

            // Repositioning packs the shown class icons together after the others are deactivated.
            gridReqClass.enabled = true;
            gridReqClass.Reposition();

            labelDesc.enabled = false;

            objReqClass.SetActive(true);

            objReqRarity.SetActive(false);
            objReqShow.SetActive(false);
            objReqCharacters.SetActive(false);

        }
        else if (_data.modeData.GetEligibilityShowType())
        {
            // SET ONLY SHOW TO WRESTLE
            eShowType showToUse = _data.modeData.showTypeList[0];
            // Only the first entry of showTypeList is displayed, so that list must not be empty
            // when this branch runs.
            spriteReqShow.spriteName = PanelMenuSquadObject.GetShowSprite(showToUse);
            spriteReqShow.MakePixelPerfect();

            labelDesc.enabled = false;

            objReqShow.SetActive(true);

            objReqRarity.SetActive(false);
            objReqClass.SetActive(false);
            objReqCharacters.SetActive(false);

        }
        else if (_data.modeData.GetEligibilityCharacters())
        {
            var charlist = _data.modeData.characterList;
            int i;
            int length = charlist.Count;
            eRarity setRarity = eRarity.STAR_1;
            CharMasterCollection characterCollection = GameManager.Instance.MyWareHouse.MyCharMasterCollection;

            for (i = 0; i < spriteReqCharacterFrames.Length; i++)
            {
                // Slots beyond the list length, or holding None or MAX, are hidden. Entries beyond
                // the number of frames are not shown at all.
                if (i < length && charlist[i] != eCharacterNames.None && charlist[i] != eCharacterNames.MAX)
                {
                    // Each shown character uses its lowest rarity in the player's collection, for
                    // both the frame sprite and the portrait.
                    setRarity = characterCollection.GetLowestRarityForID(charlist[i]);
                    spriteReqCharacterFrames[i].spriteName = PanelMenuSquadObject.GetCharacterFrame(setRarity);

                    /// TEXTURE PATH
                    textureReqCharacters[i].mainTexture = characterCollection.GetCharacter(charlist[i], setRarity, false).GetCharacterTexture();

                    /// TEXTURE PATH END
                    objReqCharactersBase[i].SetActive(true);
                }
                else
                {
                    objReqCharactersBase[i].SetActive(false);
                }
            }

            gridReqCharacters.enabled = true;
            gridReqCharacters.Reposition();

            // The character portraits need a taller band: 174 instead of the default 128.
            descHeight = 174;
            labelDesc.enabled = false;

            objReqCharacters.SetActive(true);
            objReqRarity.SetActive(false);
            objReqClass.SetActive(false);
            objReqShow.SetActive(false);
        }
        else if (_data.modeData.GetEligibilityRarity())
        {
            // The same star or hero display as the overdrive branch, driven by rarityList instead.
            if (_data.modeData.rarityList.Contains(eRarity.HERO))
            {
                if (!objReqHero.activeSelf)
                    objReqHero.SetActive(true);
                if (objReqStars.activeSelf)
                    objReqStars.SetActive(false);
            }
            else
            {
                List<int> toMatch = new List<int>();
                bool isActive = false;
                for (int i = 0; i < _data.modeData.rarityList.Count; i++)
                {
                    toMatch.Add((CharacterDetails.GetCharacterStars(_data.modeData.rarityList[i]) - 1));
                }

                for (int i = 0; i < spriteReqStars.Length; i++)
                {
                    isActive = toMatch.Contains(i);
                    spriteReqStars[i].alpha = (isActive) ? 1.0f : 0.25f;
                    spriteReqStarsPulse[i].enabled = isActive;
                }

                if (objReqHero.activeSelf)
                    objReqHero.SetActive(false);
                if (!objReqStars.activeSelf)
                    objReqStars.SetActive(true);
            }

            labelDesc.enabled = false;
            objReqRarity.SetActive(true);

            objReqClass.SetActive(false);
            objReqShow.SetActive(false);
            objReqCharacters.SetActive(false);
        }
        else
        {
            // With no requirement, the band shrinks to 112 and the description label takes the
            // panel's place.
            descHeight = 112;
            labelDesc.enabled = true;

            objReqRarity.SetActive(false);
            objReqClass.SetActive(false);
            objReqShow.SetActive(false);
            objReqCharacters.SetActive(false);
        }

        // The progress bar below is then placed descHeight units above the band's origin, for
        // example 174 above it for the character list.
        spriteReqBkg.height = descHeight;
        // WORKAROUND: updating the progress bar position based on the red band, since that is dynamic
        if (objProgress != null && objProgress.activeSelf)
            objProgress.transform.localPosition = spriteReqBkg.cachedTransform.localPosition + new Vector3(0, descHeight);
    }
    #endregion

    #region COROUTINES
    /// <summary>
    /// Redraws the countdown roughly three times a second while time remains and the league status
    /// still equals the one captured at start. When either condition fails, it fires
    /// OnEventsRefreshEvent so the list is rebuilt. Deactivating the card in DisableEvent stops
    /// this coroutine, as Unity does for inactive objects.
    /// </summary>
    protected virtual IEnumerator DelayedUpdateEvent()
    {
        // Captured once, so that a status change during a wait, such as UpComing to Started, ends
        // the loop.
        RG_LeagueStatus myStatus = _data.league.Status;

        while (_data != null && (_data.league.timeRemaining > 0) && (myStatus == _data.league.Status))
        {
            labelTimer.text = BriviTecMultiplayer.FormattedTime((long)_data.league.timeRemaining);
            // WaitForSeconds uses scaled time, so the label stops updating while timeScale is 0.
            yield return new WaitForSeconds(0.33f);
        }

        // force refresh structure
        PanelMenuEvents.OnEventsRefreshEvent.Invoke();
    }
    /// <summary>
    /// Clears _data before hiding the card, so the countdown's null check also ends the loop.
    /// </summary>
    public void DisableEvent()
    {
        _data = null;
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// A location-gated event that is not already selected goes through DelayedCheckLocation, which
    /// fires the select event only when the player is in range. Every other event fires it
    /// directly.
    /// </summary>
    protected virtual void OnButton_Select()
    {
        if (_data.modeData.GetEligibilityLocation() && !_data.bIsSelected)
        {
            StartCoroutine(DelayedCheckLocation(_data));
            return;
        }
        PanelMenuEvents.OnSelectEventEvent.Invoke(_data);
    }
    /// <summary>
    /// Unloads the textures held by the material and the card's widgets, then clears the
    /// references.
    /// </summary>
    void OnDestroy()
    {
        if (_mat != null && _mat.mainTexture != null)
        {
            Resources.UnloadAsset(_mat.mainTexture);
            _mat.mainTexture = null;
        }
        if (textureClass != null)
        {
            Resources.UnloadAsset(textureClass.mainTexture);
            textureClass = null;
        }
        if (textureBkg != null)
        {
            Resources.UnloadAsset(textureBkg.mainTexture);
            textureBkg = null;
        }
        if (textureIcon != null)
        {
            Resources.UnloadAsset(textureIcon.mainTexture);
            textureIcon = null;
        }

        // Portrait textures in the character requirement slots are unloaded and cleared one by
        // one.
        foreach(UITexture t in textureReqCharacters)
        {
            if(t.mainTexture!= null)
            {
                Resources.UnloadAsset(t.mainTexture);
                t.mainTexture = null;
            }
        }
    }

    //Location base LTE
    #region Location Base Events
    private IEnumerator DelayedCheckLocation(EventData data)
    {
        // Runs a confirm popup, then permission and service checks with system prompts, then
        // repeated location reads, then a range test against modeData's coordinates and radius.
        // Each failure shows an OK popup and stops. canProceed is only set by the popup's right
        // button.
        bool canProceed = false;

        PanelPopupYesNo popUp = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>("PanelPopupYesNo",
            null, (System.String tag, PopupButtonClick buttonclicktype, System.Object typeobj) =>
            {
                PopUpBase page = (PopUpBase)typeobj;

                switch (buttonclicktype)
                {
                    case PopupButtonClick.LeftButtonClick:
                        {

                        }
                        break;
                    case PopupButtonClick.CenterButtonClick:
                        {

                        }
                        break;
                    case PopupButtonClick.RightButtonClick:
                        {
                            canProceed = true;
                        }
                        break;
                    case PopupButtonClick.CloseButtonClick:
                        break;
                }
                page.ClosePopup();
            });
        popUp.callbackOnEscape = true;
        popUp.ShowPopup(ScriptLocalization.Get("k_LOCATION_BASED_EVENT_TITLE"), string.Format(ScriptLocalization.Get("k_LOCATION_EVENT_Description"), data.modeData.locationStr), ScriptLocalization.Get("k_BUTTON_CLOSE"), ScriptLocalization.Get("k_BUTTON_PROCEED"), false);
        // Waits a frame at a time until no popup is open; by then the callback has closed it and
        // may have set canProceed.
        while (PopupManager.GetInstance.PopupActive)
        {
            yield return 0;
        }

        if (!canProceed)
            yield break;

        LocationPopupParams locationParams;
        locationParams.permissionDisabledTitle = ScriptLocalization.Get("k_LOCATION_PERMISSION_TITLE");
        locationParams.permissionDisabledMsg = ScriptLocalization.Get("k_LOCATION_EDUCATIONAL_MSG");
        locationParams.appSettingsEducationalMsg = ScriptLocalization.Get("k_LOCATION_SETTING_MSG");
        locationParams.serviceDisabledTitle = ScriptLocalization.Get("k_LOCATION_SERVICE_IOS_TITLE");
        locationParams.serviceDisabledMsg = ScriptLocalization.Get("k_LOCATION_SERVICE_IOS_MSG");
        locationParams.okText = ScriptLocalization.Get("k_BUTTON_OK");
        locationParams.cancelText = ScriptLocalization.Get("k_BUTTON_CANCEL");
        locationParams.settingsText = ScriptLocalization.Get("k_SET_NAV_SET");
        locationParams.appSettingText = ScriptLocalization.Get("k_SET_NAV_SET");

        // Prompts only when either permission or service is off, then waits in 0.1-second
        // real-time steps for the callback. The callback's results are ignored, and both states
        // are read again below.
        if (RGLocationManager.IsLocationPermissionGranted() == false || RGLocationManager.IsLocationServiceEnabled() == false)
        {
            bool gotCallBack = false;
            RGLocationManager.AskForLocationPermissionAndService(locationParams,
                (isServiceGranted, isPermissionGranted) => { gotCallBack = true; });
            while (gotCallBack == false)
            {
                yield return new WaitForSecondsRealtime(0.1f);
            }
        }

        if (RGLocationManager.IsLocationPermissionGranted() == false)
        {
            PanelPopupOk okPopUp1 =
                PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk",
                    string.Empty, OnPopupButtonOK);
            okPopUp1.ShowPopup(ScriptLocalization.Get("k_LOCATION_PPEMISSION_DENIED_TITLE"),
                ScriptLocalization.Get("k_LOCATION_PPEMISSION_DENIED_MSG"), false);
            yield break;
        }
        else if (RGLocationManager.IsLocationServiceEnabled() == false)
        {
            // On iPhone, a disabled location service ends the flow with no popup.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
                yield break;

            ZalreLiaLogs.Log("Game: Location Service Not Granted, Game Will show Popup");
            PanelPopupOk okPopUp2 =
                PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk",
                    string.Empty, OnPopupButtonOK);
            okPopUp2.ShowPopup(ScriptLocalization.Get("k_LOCATION_SERVICE_DENIED_TITLE"),
                ScriptLocalization.Get("k_LOCATION_SERVICE_DENIED_MSG"), false);
            yield break;
        }

        if (RGLocationManager.IsLocationServiceEnabled() && RGLocationManager.IsLocationPermissionGranted())
        {
            double myLatitude = 0;
            double myLongitude = 0;

            PanelConnecting.OnDisplayConnectEvent?.Invoke(ScriptLocalization.Get("k_CONNECT_MISC"));

            int timeToWait = 5;
            // Because && short-circuits, the counter only drops after a failed read. timeToWait--
            // >= 0 passes for 5 down to 0, so there are at most six waits of 2 seconds, about 12
            // seconds in total.
            while (HasGotLocation(out myLatitude, out myLongitude) == false && (timeToWait-- >= 0))
            {
                yield return new WaitForSecondsRealtime(2.0f);
            }
            PanelConnecting.OnHideConnectEvent?.Invoke();

            // Only a reading where both coordinates are exactly 0 counts as a timeout; a reading
            // with just one zero coordinate still goes to the range test.
            if (myLatitude == 0 && myLongitude == 0)
            {
                PanelPopupOk okPopUp1 =
                    PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk",
                        string.Empty, OnPopupButtonOK);
                okPopUp1.ShowPopup(ScriptLocalization.Get("k_LOCATION_TIMEOUT_TITLE"), ScriptLocalization.Get("k_LOCATION_TIMEOUT_DISC"), false);
            }
            else
            {
                // The distance from the device to the event's coordinates is compared with
                // modeData.radius; the event is selected only when it is within that radius.
                double distance = Utility.DistanceTo(myLatitude, myLongitude, data.modeData.latitude,
                    data.modeData.longitude, 'K');
                if (Mathf.Abs((float)distance) <= data.modeData.radius)
                {
                    PanelMenuEvents.OnSelectEventEvent.Invoke(_data);
                }
                else
                {
                    PanelPopupOk okPopUp =
                        PopupManager.GetInstance.ActivatePopUp<PanelPopupOk>("PanelPopupOk",
                            string.Empty, OnPopupButtonOK);

                    okPopUp.ShowPopup(ScriptLocalization.Get("k_EVENT_ELIGIBILITY_TITLE"),
                        ScriptLocalization.Get("k_EVENT_ELIGIBILITY_LOCATION"), false);
                }
            }
        }
    }

    /// <summary>
    /// A shared OK handler that only closes the popup passed in typeobj.
    /// </summary>
    private void OnPopupButtonOK(System.String tag, PopupButtonClick button, System.Object typeobj)
    {
        PopUpBase page = (PopUpBase)typeobj;
        page.ClosePopup();
    }

    /// <summary>
    /// Reads the current location once and logs it. A coordinate of exactly 0 on either axis counts
    /// as no fix.
    /// </summary>
    private bool HasGotLocation(out double myLatitude, out double myLongitude)
    {
        RGLocation location = RGLocationManager.GetUserLocation();
        myLatitude = location.latitude;
        myLongitude = location.longitude;
        ZalreLiaLogs.LogImportant(
            $"HasGotLocation myLatitude>{myLatitude} myLongitude>{myLongitude} {myLatitude != 0 && myLongitude != 0}");
        return myLatitude != 0 && myLongitude != 0;
    }
    #endregion
}
