/*
 * Builds the moves list for one character from its deck. LoadMoves filters the deck's cards, then
 * fills four grids (super, signature, tandem, special) with one item per card, each sorted by
 * ascending damage. A group with no cards disables its header label instead. The table and scroll
 * view are repositioned last, after every grid is filled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PanelPopupMoves : PopUpBase {
	public UILabel labelTitle;
	public UIScrollView scrollMoves;
	public UITable tableMoves;

	public UILabel labelPreferred;

	public UILabel labelSuper;
	public UIGrid gridSuper;

	public UILabel labelTandem;
	public UIGrid gridTandem;

	public UILabel labelSignature;
	public UIGrid gridSignature;

	public UILabel labelSpecial;
	public UIGrid gridSpecial;

	public void ShowPopup(CharacterDetails details) {
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

		labelTitle.text = details.NameDisplay.ToUpper()+" "+I2.Loc.ScriptLocalization.Get("k_MOVES");
		// The localization key is picked by the preferred move, and the text is formatted with
		// that move's multiplier as a percentage.
		labelPreferred.text = string.Format(I2.Loc.ScriptLocalization.Get("k_PREFERRED_MOVE_"+details.m_PreferredMove, false), GameVariables.GetGameplayAbilityValuePercent(details.GetPreferredMoveMultiplier()));
		
		LoadMoves(details,GameManager.Instance.MyWareHouse.MyDeckCollection.GetDeckForKey(details));
	}

	private void LoadMoves(CharacterDetails details, Deck deck) {
		GameObject objItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupMovesObject");
		GameObject objMove = null;
		PanelPopupMovesObject cardItem = null;
		List<Card> cards = new List<Card>();
		List<Card> cardsSplit = null;

		// Only the card values are used; the dictionary keys are ignored.
		foreach(KeyValuePair<string, Card> item in deck.m_cardDict){
			if(item.Value.m_isMatchSpecificMove == eMatchType.RUMBLE || item.Value.m_isMatchSpecificMove == eMatchType.LADDER || item.Value.m_isMatchSpecificMove == eMatchType.HIAC){
				continue;
			}

			// Keeps only tiers strictly between BASIC and TAG_TRANSITION (the specials); this relies
			// on the enum's numeric order.
			if(item.Value.m_specialTier > eCardTier.BASIC && item.Value.m_specialTier < eCardTier.TAG_TRANSITION) {
				cards.Add(item.Value);
			}
		}

		// Supers
		cardsSplit = cards.FindAll(x => x.m_specialTier == eCardTier.SP_SUPER && !x.m_isTandemTagMove);
		// OrderBy is stable, so cards with equal damage keep the dictionary's enumeration order.
		cardsSplit = cardsSplit.OrderBy(x => x.GetDamage(false,false,details)).ToList();
		if(cardsSplit.Count > 0) {
			for(int count=0;count < cardsSplit.Count;count++) {
				objMove = NGUITools.AddChild(gridSuper.gameObject, objItem);
				cardItem = objMove.GetComponent<PanelPopupMovesObject>();
				cardItem.EnableMove(details,cardsSplit[count]);
			}
			gridSuper.enabled = true;
			gridSuper.Reposition();
		}
		else {
			// Only the header label is disabled; the grid is left as is.
			labelSuper.enabled = false;
		}

		// Signature
		cardsSplit = cards.FindAll(x => x.m_specialTier == eCardTier.SP_SIGNATURE && !x.m_isTandemTagMove);
		cardsSplit = cardsSplit.OrderBy(x => x.GetDamage(false,false,details)).ToList();
		if(cardsSplit.Count > 0) {
			for(int count=0;count < cardsSplit.Count;count++) {
				objMove = NGUITools.AddChild(gridSignature.gameObject, objItem);
				cardItem = objMove.GetComponent<PanelPopupMovesObject>();
				cardItem.EnableMove(details,cardsSplit[count]);
			}
			gridSignature.enabled = true;
			gridSignature.Reposition();
		}
		else {
			labelSignature.enabled = false;
		}

		// Tandem
		cardsSplit = cards.FindAll(x => x.m_isTandemTagMove && (x.m_specialTier != eCardTier.TAG_TRANSITION));
		cardsSplit = cardsSplit.OrderBy(x => x.GetDamage(false,false,details)).ToList();
		if(cardsSplit.Count > 0) {
			for(int count=0;count < cardsSplit.Count;count++) {
				objMove = NGUITools.AddChild(gridTandem.gameObject, objItem);
				cardItem = objMove.GetComponent<PanelPopupMovesObject>();
				cardItem.EnableMove(details,cardsSplit[count]);
			}
			gridTandem.enabled = true;
			gridTandem.Reposition();
		}
		else {
			labelTandem.enabled = false;
		}

		// Special
		cardsSplit = cards.FindAll(x => (x.m_specialTier == eCardTier.SP_SHARED || x.m_specialTier == eCardTier.SP_CHARGE) && !x.m_isTandemTagMove);
		cardsSplit = cardsSplit.OrderBy(x => x.GetDamage(false,false,details)).ToList();
		if(cardsSplit.Count > 0) {
			for(int count=0;count < cardsSplit.Count;count++) {
				objMove = NGUITools.AddChild(gridSpecial.gameObject, objItem);
				cardItem = objMove.GetComponent<PanelPopupMovesObject>();
				cardItem.EnableMove(details,cardsSplit[count]);
			}
			gridSpecial.enabled = true;
			gridSpecial.Reposition();
		}
		else {
			labelSpecial.enabled = false;
		}

		tableMoves.Reposition();
		scrollMoves.ResetPosition();
	}
}
