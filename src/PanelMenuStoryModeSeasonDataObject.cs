/*
 * One season button inside an expanded story card, showing its title, a character portrait, and
 * either a completion percentage or a locked badge. InitSeason takes the character item once,
 * EnableSeason dresses the button from a progress value whose sign and size choose the look, and a
 * tap either opens a tooltip for a locked season or reports the story and season pair.
 */
using UnityEngine;
using I2.Loc;

public class PanelMenuStoryModeSeasonDataObject : MonoBehaviour
{
    #region DECLARATION
    const string SPRITE_BUTTON_DEFAULT = "ButtonMetalBlack";
    const string SPRITE_BUTTON_COMPLETE = "ButtonMetalGreen";
    const string KEY_SEASON_TITLE = "k_STORY_SEASON_EX_SEASON_{0}_{1}";

    public UILabel labelTitle;
    public UISprite spriteButton;
    public GameObject objCharacter;
    public GameObject objProgress;
    public UILabel labelProgress;
    public GameObject objLocked;

    int _story, _index;
    bool _locked;
    PanelMenuItemObject characterObj;
    #endregion

    #region METHODS
    public void InitSeason(PanelMenuItemObject itemObj)
    {
        characterObj = itemObj;
        characterObj.InitItem(true);
        // Turning off the portrait's collider keeps the character item itself from being pressed.
        characterObj.GetComponent<Collider>().enabled = false;
        DisableSeason();
    }

    public void EnableSeason(int story, int season, SquadInfo character, float progress)
    {
        _story = story;
        _index = season;
        // A negative progress means locked; 1.0 or more picks the completed sprite. For example,
        // 0.421 shows 43% after rounding up, and 1.0 shows 100% on the green sprite.
        _locked = (progress < 0.0f);
        // Season numbers are shown one-based: story 1, season 0 reads "1: " followed by the text
        // for key k_STORY_SEASON_EX_SEASON_1_0.
        labelTitle.text = $"{season + 1}: {ScriptLocalization.Get(string.Format(KEY_SEASON_TITLE, story, season))}";
        spriteButton.spriteName = (progress >= 1.0f) ? SPRITE_BUTTON_COMPLETE : SPRITE_BUTTON_DEFAULT;
        labelTitle.color = spriteButton.color = (_locked) ? new Color(0.35f, 0.35f, 0.35f, 1.0f) : Color.white;
        characterObj.EnableItem(new ItemInfo(eItemCategory.CHARACTERS, (int)character.ID, (int)character.Rarity));
        characterObj.Inactive = _locked;

        if (!_locked)
        {
            if (!objProgress.activeSelf)
                objProgress.SetActive(true);
            if (objLocked.activeSelf)
                objLocked.SetActive(false);
            labelProgress.text = $"{Mathf.CeilToInt(progress * 100.0f)}%";
        }
        else
        {
            if (objProgress.activeSelf)
                objProgress.SetActive(false);
            if (!objLocked.activeSelf)
                objLocked.SetActive(true);
        }
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void DisableSeason()
    {
        _story = _index = -1;
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    void OnButton_Select()
    {
        // The locked tooltip names the season before this one by key, so season 2 uses key
        // k_STORY_SEASON_EX_SEASON_0_1.
        if (_locked)
            PanelTooltip.OnShowTooltipEvent(transform, true, string.Format(ScriptLocalization.Get("k_STORY_LOCKED_SEASON"), ScriptLocalization.Get("k_STORY_SEASON_EX_SEASON_0_" + (_index - 1))), 64.0f);
        else
            PanelMenuStory.OnStoryModeSelectEvent(_story, _index);
    }
    #endregion
}
