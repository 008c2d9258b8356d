/*
 * Fills one row of a moves popup from a Card and the owning CharacterDetails: either the move icon
 * or, for tandem tag moves, teammate portraits, followed by the move name and a damage figure.
 * EnableMove is the only public entry point. It calls EnableCharacter once per portrait and the
 * static GetPreferredMove to decide whether the name gets its gradient. OnDestroy drops the
 * portrait texture references that EnableCharacter set.
 */
using UnityEngine;

public class PanelPopupMovesObject : MonoBehaviour
{
    public GameObject objMove;
    public UISprite spriteIcon;
    public UILabel labelName;
    public UITable tableDamage;
    public UILabel labelDamage;

    public GameObject objCharacters;
    public UIGrid gridCharacters;
    public UITexture textureCharacter;
    public UITexture textureCharacterAlt;

    #region Function
    public void EnableMove(CharacterDetails details, Card card)
    {
        // Tandem tag moves with at least one teammate hide the icon block and show portraits
        // instead; every other card shows its icon sprite at pixel-perfect size.
        if (card.m_isTandemTagMove && card.m_teamMate != null && card.m_teamMate.Count > 0)
        {
            objMove.SetActive(false);
            objCharacters.SetActive(true);

            // Only counts of 1 or 2 place portraits. With two, the second teammate goes in the alt
            // slot and the grid is halved in scale so both fit. Any other count leaves both
            // portrait slots unset but still repositions the grid.
            switch (card.m_teamMate.Count)
            {
                case 2:
                    EnableCharacter(textureCharacterAlt, card.m_teamMate[1]);
                    gridCharacters.transform.localScale = Vector3.one * 0.5f;
                    EnableCharacter(textureCharacter, card.m_teamMate[0]);
                    break;
                case 1:
                    EnableCharacter(textureCharacter, card.m_teamMate[0]);
                    break;
            }

            gridCharacters.Reposition();
        }
        else
        {
            spriteIcon.spriteName = PanelGameSpecialObject.GetIcon(card.m_icon);
            spriteIcon.MakePixelPerfect();
        }

        labelName.text = card.GetLocalizedCardName().ToUpper();
        // The gradient marks the move as matching the character's preferred move type.
        labelName.applyGradient = GetPreferredMove(details.m_PreferredMove, card);

        // Card damage is scaled by the character's damage stat plus its synergy damage boost, then
        // truncated. A card value of 10 with Damage 1.2 and boost 0.3 gives (int)(10 * 1.5) = 15.
        int damage = (int)(card.GetDamage(false, false, details) * ((float)details.Damage + (float)details.m_MySynergyBoost.m_fDamage));
        if (card.m_loopDamageMove)
        {
            // Looping moves show a range from one hit to CIRCLE_COUNT + 1 hits. With 15 damage and
            // a CIRCLE_COUNT of 2 this reads "15 - 45".
            labelDamage.text = string.Format("{0} - {1}", damage, damage * (GameVariables.Instance.GameplayVariables.CIRCLE_COUNT + 1));
        }
        else
        {
            labelDamage.text = damage.ToString();
        }

        tableDamage.Reposition();
    }

    /// <summary>
    /// Shows one teammate portrait, using the lowest-rarity copy of that character from the
    /// warehouse collection. A None id, or a character that is not found, returns early and leaves
    /// the slot and its parent untouched.
    /// </summary>
    private void EnableCharacter(UITexture tex, eCharacterNames id)
    {
        if (id == eCharacterNames.None)
        {
            return;
        }

        CharacterDetails character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterOfLowestRarity(id);
        if (character == null)
        {
            return;
        }

        tex.cachedTransform.parent.gameObject.SetActive(true);
        tex.mainTexture = character.GetCharacterTexture();
        // The texture is sized pixel-perfect while in Simple mode, then switched back to Advanced
        // drawing.
        tex.type = UIBasicSprite.Type.Simple;
        tex.cachedTransform.localPosition = PanelMenuSquadObject.GetCharacterPosition(character.CharNameEnum, character.CharacterRarity);
        tex.MakePixelPerfect();
        tex.type = UIBasicSprite.Type.Advanced;
    }

    private void OnDestroy()
    {
        if (textureCharacter.mainTexture != null)
        {
            textureCharacter.mainTexture = null;
        }

        if (textureCharacterAlt.mainTexture != null)
        {
            textureCharacterAlt.mainTexture = null;
        }
    }
    #endregion

    #region Static
    /// <summary>
    /// Maps a preferred move type to a test on the card. ALL matches every card. SPECIAL and
    /// SIGNATURE exclude tandem tag moves. SUBMISSION excludes looping damage moves. NODQ matches
    /// weapon moves, and any other value matches nothing.
    /// </summary>
    static bool GetPreferredMove(ePreferredMove move, Card card)
    {
        switch (move)
        {
            case ePreferredMove.ALL:
                return true;
            case ePreferredMove.CHARGE:
                return card.m_specialTier == eCardTier.SP_CHARGE;
            case ePreferredMove.SPECIAL:
                return card.m_specialTier == eCardTier.SP_SHARED && !card.m_isTandemTagMove;
            case ePreferredMove.SIGNATURE:
                return card.m_specialTier == eCardTier.SP_SIGNATURE && !card.m_isTandemTagMove;
            case ePreferredMove.SUBMISSION:
                return card.m_isSubmission && !card.m_loopDamageMove;
            case ePreferredMove.NODQ:
                return card.m_isWeaponMove;
            default:
                return false;
        }
    }
    #endregion
}
