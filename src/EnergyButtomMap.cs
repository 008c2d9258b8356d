/*
 * Shows one card slot with an energy cost. SetButtonValue fills the slot's name, cost and icons
 * from a Card; given null, it hides the slot and marks it used. HasEnoughEnergy compares the
 * stored cost with the level manager's player energy, so Start must have cached that manager
 * first. RefreshSpecialDisplay_AI takes the card for this object from the second player's AI move
 * map and builds that map on first use.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyButtomMap : MonoBehaviour
{
    private LevelManager m_levelManager = null;

    public Button m_button;
    public Image m_buttonImage;
    public Image m_baseImage;
    public Text m_nameText;
    public Text m_energyText;
    public Image m_normalImage;
    /// <summary>
    /// Cost of the shown card, or -1 once a null card has marked the slot used.
    /// </summary>
    public float m_energyValue;
    public bool m_isPlayerButton = false;

    public Card m_nextCard;
    private eReversalResult m_buttonState = eReversalResult.REVERSE;
    private float m_myRefSliderValue = 0;

    private void Start()
    {
        m_levelManager = UFE.MyLevelManager;
    }

    public void RefreshSpecialDisplay_AI()
    {
        // Builds the AI move map on first use so the lookup below has a map to read.
        if (((RalletecRandomAI)UFE.GetPlayer2Controller().cpuController).m_moveMap == null)
        {
            ((RalletecRandomAI)UFE.GetPlayer2Controller().cpuController).InitializeMoveMapAI();
        }

        // The lookup parses this GameObject's name as a button, so the object must be named after
        // one of the map's buttons.
        Card a_card = ((RalletecRandomAI)UFE.GetPlayer2Controller().cpuController).m_moveMap.GetCardForUiButton(this.gameObject);
        SetButtonValue(a_card);
    }

    public void SetButtonValue(Card a_card, bool a_reverse = false)
    {
        if (a_card == null)
        {
            m_nameText.text = "Used";
            m_energyValue = -1;
            m_energyText.text = "0";
            m_button.gameObject.SetActive(false);
            this.gameObject.SetActive(false);

            return;
        }
        else
        {
            m_button.gameObject.SetActive(true);
            this.gameObject.SetActive(true);
        }

        if (m_baseImage != null)
        {
            // Sprites are loaded by path from a Resources folder, using the card's sprite name
            // plus a suffix; the button-image sprite below is set only when there is no base
            // image.
            m_baseImage.sprite = Resources.Load<Sprite>("03_UI_Assets/SpIcons/" + a_card.m_spriteName + "_diasable");
        }

        if (m_baseImage == null && m_buttonImage != null)
        {
            m_buttonImage.sprite = Resources.Load<Sprite>("03_UI_Assets/SpIcons/CTA");
        }

        if (m_normalImage)
        {
            m_normalImage.sprite = Resources.Load<Sprite>("03_UI_Assets/SpIcons/" + a_card.m_spriteName + "_normal");
        }

        if (a_reverse)
        {
            m_nameText.text = "REVERSE \n" + a_card.GetLocalizedCardName();
        }
        else
        {
            m_nameText.text = a_card.GetLocalizedCardName();
        }

        m_nameText.text = m_nameText.text;
        m_energyValue = a_card.m_cost;
        m_energyText.text = (m_energyValue).ToString();
    }

    private void SetButtonInteraction(bool a_value)
    {
        // Clickable only when enabling and this is a player's button, so a non-player button never
        // becomes interactive.
        m_button.interactable = a_value & m_isPlayerButton;

        if (m_normalImage)
        {
            m_normalImage.gameObject.SetActive(a_value);
        }

        // The button image is hidden only when disabling with its fill at 1 or more; in every
        // other case it is shown.
        if (!(a_value) && m_buttonImage.fillAmount >= 1.0f)
        {
            m_buttonImage.gameObject.SetActive(a_value);
        }
        else
        {
            m_buttonImage.gameObject.SetActive(true);
        }
    }

    public void SetButtonState(eReversalResult a_state)
    {
        m_buttonState = a_state;
    }

    /// <summary>
    /// Gets a value indicating whether this instance has enough energy.
    /// </summary>
    /// <returns><c>true</c> if this instance has enough energy; otherwise, <c>false</c>.</returns>
    public bool HasEnoughEnergy()
    {
        // Greater or equal: energy equal to the cost is enough. A used slot (cost -1) passes
        // for any energy of 0 or more.
        return m_levelManager.m_playerEnergySystem.m_energy >= m_energyValue;
    }
}
