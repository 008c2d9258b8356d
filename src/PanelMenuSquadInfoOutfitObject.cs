/*
 * Fills one outfit tile with a portrait, a rarity frame, a localized name and an active marker,
 * and shows the unlocked, locked or selected state objects. A null outfit represents the
 * character's default look. Tapping the tile sends the stored outfit id to
 * PanelMenuSquadInfoDetails.OnOutfitSelectEvent.
 */
using UnityEngine;

public class PanelMenuSquadInfoOutfitObject : MonoBehaviour
{
    [Header("Base")]
    public UISprite spriteCharacterBkg;
    public UITexture textureCharacter;

    public UILabel labelName;
    public UISprite spriteActive;

    [Header("States")]
    public GameObject objUnlocked;
    public GameObject objLocked;
    public GameObject objSelected;

    /// <summary>
    /// Sent on select; it is None when the tile shows the default outfit.
    /// </summary>
    eCharOutFitIDs _id;

    #region Methods
    public void EnableOutfit(CharacterDetails details, CharOutfit outfit, bool selected, bool locked, bool active)
    {
        _id = (outfit != null) ? outfit.m_eOutFitID : eCharOutFitIDs.None;

        // Character.

        string bkg = PanelMenuSquadObject.GetCharacterFrame(details.CharacterRarity, false);

        // An outfit with no icon falls back to the resource name "None", and a null outfit uses
        // the character's own icon.
        string icon = (outfit != null) ? ((!string.IsNullOrEmpty(outfit.m_strIcon)) ? outfit.m_strIcon : "None") : 
            details.GetCharacterIcon(false);
        
        SetCharacter(bkg, icon, locked);

        // Name.

        labelName.text = I2.Loc.ScriptLocalization.Get((outfit != null) ? outfit.m_strOutfitName : "k_SQUAD_OUTFITS_DEFAULT").ToUpper();

        // Active.

        spriteActive.enabled = active;

        // States.

        if (objUnlocked.activeSelf != (!locked && !selected))
        {
            // Unlocked is shown only when the tile is neither locked nor selected, whereas locked
            // and selected can be shown together; each SetActive runs only when the state actually
            // changes.
            objUnlocked.SetActive(!locked && !selected);
        }

        if (objLocked.activeSelf != locked)
        {
            objLocked.SetActive(locked);
        }

        if (objSelected.activeSelf != selected)
        {
            objSelected.SetActive(selected);
        }

        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void DisableOutfit()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loads the portrait from the Characters textures folder under Resources using the icon name,
    /// and greys both the portrait and the frame to half brightness for locked outfits.
    /// </summary>
    void SetCharacter(string bkg, string icon, bool locked)
    {

        // Load.
        textureCharacter.mainTexture = Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Characters/{0}", icon));

        // Background.

        spriteCharacterBkg.spriteName = bkg;

        // Tint.

        Color colorTint = (locked) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;

        textureCharacter.color = colorTint;
        spriteCharacterBkg.color = colorTint;
    }
    #endregion

    #region Callbacks
    void OnButton_Select()
    {
        PanelMenuSquadInfoDetails.OnOutfitSelectEvent(_id);
    }
    #endregion
}
