/*
 * Shows two player profiles side by side. PrepareEnablePanel hides both sides and subscribes to
 * the BriviTecMultiplayer profile events, and DestroyPanel undoes both. ShowPopup requests the two
 * profiles with the tags "LEFT" and "RIGHT", and the success handler routes each reply by its tag
 * to the matching PopupProfileStats. Each side is filled on its own, so replies can arrive in
 * either order. PopupProfileStats parses the user's custom data, fills its labels and best
 * character, and shows its loaded object.
 */
using I2.Loc;
using BriviTec;
using UnityEngine;
using System;

/// <summary>
/// Serializable so each side's references can be set as nested fields on the panel in the Unity
/// inspector.
/// </summary>
[Serializable]
public class PopupProfileStats
{
    public GameObject objLoaded;
    public UISprite spriteCharacterBkg;
    public UITexture textureCharacter;
    public UIGrid gridCharacterStars;
    public UISprite[] spriteCharacterStars;
    public GameObject objCharacterHero;
    public UILabel labelName;
    public UILabel labelLevel;
    public UILabel labelXP;
    public UILabel labelGold;

    public void Enable(RG_User user)
    {
        ProfileSelectData details = new ProfileSelectData();
        // customData is cast with "as", so anything that is not a string reaches Load as null.
        details.Load(user.customData as string);

        labelName.text = AsyncGameManager.GetInstance.GetUserName(user);
        labelLevel.text = string.Format("LVL {0}", details.PlayerLevel);
        labelXP.text = string.Format(I2.Loc.ScriptLocalization.Get("k_POP_PROFILE_SELECT_OWNED"), details.SuperstarCount);
        labelGold.text = details.GoldCurrency.ToString();

        if (!string.IsNullOrEmpty(details.BestCharacter))
        {
            // BestCharacter holds a name and a rarity joined by '^'; both parts must parse to
            // values other than None/NONE, otherwise the placeholder is shown.
            string[] character = details.BestCharacter.Split(new char[] { '^' });
            eCharacterNames name = Utility.ParseEnum(eCharacterNames.None, character[0]);
            eRarity rarity = Utility.ParseEnum(eRarity.NONE, character[1]);
            if (name != eCharacterNames.None && rarity != eRarity.NONE)
            {
                SetCharacter(GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(name, rarity));
            }
            else
            {
                SetCharacter(null);
            }
        }
        else
        {
            SetCharacter(null);
        }

        if (!objLoaded.activeSelf)
            objLoaded.SetActive(true);
    }

    public void Disable()
    {
        textureCharacter.mainTexture = null;

        if (objLoaded.activeSelf)
            objLoaded.SetActive(false);
    }

    /// <summary>
    /// Null shows the "None" texture with no stars. A star count of -1 marks a hero, which hides
    /// all stars and shows the hero object instead.
    /// </summary>
    void SetCharacter(CharacterDetails details)
    {
        if (details != null)
        {
            textureCharacter.mainTexture = details.GetCharacterTexture();

            int charStars = details.GetCharacterStars();
            if (charStars != -1)
            {
                for (int i = 0; i < spriteCharacterStars.Length; i++)
                {
                    spriteCharacterStars[i].cachedGameObject.SetActive(i < charStars);
                }
                gridCharacterStars.Reposition();
                objCharacterHero.SetActive(false);
            }
            else
            {
                for (int i = 0; i < spriteCharacterStars.Length; i++)
                {
                    spriteCharacterStars[i].cachedGameObject.SetActive(false);
                }
                objCharacterHero.SetActive(true);
            }
        }
        else
        {
            textureCharacter.mainTexture = Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Characters/{0}", "None"));
            for (int i = 0; i < spriteCharacterStars.Length; i++)
            {
                spriteCharacterStars[i].cachedGameObject.SetActive(false);
            }
            gridCharacterStars.Reposition();
        }
    }
}

public class PanelPopupProfileSelect : PopUpBase
{
    public UILabel labelInfo;
    public PopupProfileStats profileLeft;
    public PopupProfileStats profileRight;

    bool loadedLeft = false;
    bool loadedRight = false;

    /// <summary>
    /// Both sides are cleared before subscribing, so nothing from an earlier use shows until the
    /// new replies arrive.
    /// </summary>
    public override void PrepareEnablePanel(bool instant)
    {
        profileLeft.Disable();
        profileRight.Disable();

        BriviTecMultiplayer.OnGetProfileSuccessEvent += OnGetProfileSuccess;
        BriviTecMultiplayer.OnGetProfileFailureEvent += OnGetProfileFailure;
    }

    /// <summary>
    /// The events are reached through the type, so unsubscribing is needed to stop them calling
    /// this panel after it is destroyed.
    /// </summary>
    public override void DestroyPanel()
    {
        profileLeft.Disable();
        profileRight.Disable();

        BriviTecMultiplayer.OnGetProfileSuccessEvent -= OnGetProfileSuccess;
        BriviTecMultiplayer.OnGetProfileFailureEvent -= OnGetProfileFailure;
    }

    public void ShowPopup(string infoKey, string left_user, string right_user)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        labelInfo.text = infoKey;
        BriviTecMultiplayer.Instance.GetProfile(left_user, "LEFT");
        BriviTecMultiplayer.Instance.GetProfile(right_user, "RIGHT");
    }

    /// <summary>
    /// Replies with any tag other than "LEFT" or "RIGHT" are ignored.
    /// </summary>
    private void OnGetProfileSuccess(RG_User user, string tag)
    {
        switch (tag)
        {
            case "LEFT":
                profileLeft.Enable(user);
                break;
            case "RIGHT":
                profileRight.Enable(user);
                break;
        }
    }

    /// <summary>
    /// On failure that side stays hidden, as left by Disable in PrepareEnablePanel.
    /// </summary>
    private void OnGetProfileFailure(int err, string ermsg, string tag)
    {

    }
}
