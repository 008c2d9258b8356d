/*
 * Builds a character's card dictionary for a fight. GetDeckForKey loads the character's own deck
 * asset and appends the basic class deck, a colour deck and a match-type deck.
 * LoadAllCardsFromDeck then filters the combined list by rarity, gender, match rules and tutorial,
 * and copies each entry's cost and tier onto the card. When stealing applies,
 * LoadSignatureFromDeck picks one signature card from the opponent's deck to add. Initialize and
 * SetCurrentDeck form a separate path that loads a dictionary of whole decks and selects one by
 * key. isMale is shared state: GetDeckForKey sets it, and the loaders and asset paths read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerDeck
{
	/// <summary>
	/// Filled by Initialize; while it is null, SetCurrentDeck returns false.
	/// </summary>
	private Dictionary<string, Deck> m_deckDict;

	private Deck m_currentDeck;

	/// <summary>
	/// Starts true. GetDeckForKey sets it from the character, so a later Initialize loads from the
	/// path matching the last character built.
	/// </summary>
	private bool isMale = true;

	private DeckObjectCollection m_playerDeckInfo;

	private List<DeckObject> m_deckObject;

	public Deck CurrentDeck
	{
		get
		{
			return this.m_currentDeck;
		}
	}

	public void Initialize()
	{
		this.m_deckDict = (Dictionary<string, Deck>)new iSOResource().GetObject(StringIdentifier.Get_Path_PlayerDeck(this.isMale) + "Player_1_Deck", typeof(Dictionary<string, Deck>));
	}

	/// <summary>
	/// Returns true only when the dictionary is loaded, the key is not the literal "NULL", and the
	/// key is present; otherwise the current deck is left unchanged.
	/// </summary>
	public bool SetCurrentDeck(string a_deckKey)
	{
		bool result = false;
		if (this.m_deckDict != null && a_deckKey != "NULL" && this.m_deckDict.ContainsKey(a_deckKey))
		{
			result = true;
			this.m_currentDeck = this.m_deckDict[a_deckKey];
		}
		return result;
	}

	/// <summary>
	/// Lists are concatenated in this order: own deck, basic deck, colour deck, match deck. When
	/// the combined list is filtered, an entry appearing later cannot replace a card whose key was
	/// already added.
	/// </summary>
	public Deck GetDeckForKey(CharacterDetails a_character, bool a_isPlayer = true, bool a_checkMatch = false, CharacterDetails a_oppCharacter = null)
	{
		string deckKey = TutorialManager.Instance.GetDeckKey(a_character.m_currentDeckKey, a_isPlayer);
		this.isMale = a_character.m_IsMale;
		NewDeck newDeck = UnityEngine.Object.Instantiate<NewDeck>(Resources.Load<NewDeck>(StringIdentifier.Get_Path_PlayerDeck(isMale) + deckKey));
		// m_playerDeckInfo points at the instantiated asset's first collection, and its list is
		// replaced by each concatenation below.
		this.m_playerDeckInfo = newDeck.m_characterDeckCollection[0];
		NewDeck newDeck2 = UnityEngine.Object.Instantiate<NewDeck>(Resources.Load<NewDeck>(StringIdentifier.Get_Path_PlayerClassDeck(isMale) + "Deck_BASIC"));
		if (a_checkMatch && GameManager.Instance.CurrentFight != null && GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.HIAC)
		{
			// In a HIAC match the basic list replaces the character's own list, and the next step
			// then appends the basic list to itself.
			this.m_playerDeckInfo = newDeck2.m_characterDeckCollection[0];
		}
		if (newDeck2 != null)
		{
			this.m_playerDeckInfo.m_playerDeckList = this.m_playerDeckInfo.m_playerDeckList.Concat(newDeck2.m_characterDeckCollection[0].m_playerDeckList).ToList<DeckObject>();
		}
		NewDeck newDeck3 = UnityEngine.Object.Instantiate<NewDeck>(Resources.Load<NewDeck>(StringIdentifier.Get_Path_PlayerClassDeck(isMale) + "Deck_" + a_character.CharacterColor.ToString()));
		// The colour deck is added when match checks are off, or when there is a fight that is not
		// HIAC; with checks on and no current fight it is skipped.
		if (newDeck3 != null && (!a_checkMatch || (GameManager.Instance.CurrentFight != null && GameManager.Instance.CurrentFight.CurrentMatchType != eMatchType.HIAC)))
		{
			this.m_playerDeckInfo.m_playerDeckList = this.m_playerDeckInfo.m_playerDeckList.Concat(newDeck3.m_characterDeckCollection[0].m_playerDeckList).ToList<DeckObject>();
		}
		// MITB reuses the LADDER deck; match types not listed add no extra cards.
		if (a_checkMatch && GameManager.Instance.CurrentFight != null)
		{
			NewDeck newDeck4 = null;
			switch (GameManager.Instance.CurrentFight.CurrentMatchType)
			{
			case eMatchType.NoDQ:
			case eMatchType.RUMBLE:
			case eMatchType.CAGE:
			case eMatchType.LADDER:
			case eMatchType.ELIMINATION:
			case eMatchType.HIAC:
				newDeck4 = UnityEngine.Object.Instantiate<NewDeck>(Resources.Load<NewDeck>(StringIdentifier.Get_Path_FightSpecificDeck(isMale) + "Deck_" + GameManager.Instance.CurrentFight.CurrentMatchType.ToString()));
				break;
			case eMatchType.MITB:
				newDeck4 = UnityEngine.Object.Instantiate<NewDeck>(Resources.Load<NewDeck>(StringIdentifier.Get_Path_FightSpecificDeck(isMale) + "Deck_LADDER"));
				break;
			}
			if (newDeck4 != null)
			{
				this.m_playerDeckInfo.m_playerDeckList = this.m_playerDeckInfo.m_playerDeckList.Concat(newDeck4.m_characterDeckCollection[0].m_playerDeckList).ToList<DeckObject>();
			}
		}
		Deck deck = new Deck();
		deck.m_cardDict = this.LoadAllCardsFromDeck(this.m_playerDeckInfo.m_playerDeckList, a_character, a_isPlayer, a_checkMatch);
		RemoveMultipleTaunts(deck.m_cardDict);
		// Stealing needs at least one applied steal skill, match checks, and an opponent.
		bool flag = a_character.m_iCountAppliedStealSkill >= 1;
		flag = flag && true;
		if (a_checkMatch && a_oppCharacter != null && flag)
		{
			// The opponent's deck key is resolved with this character's a_isPlayer and loaded from
			// the path for this character's gender.
			string deckKey2 = TutorialManager.Instance.GetDeckKey(a_oppCharacter.m_currentDeckKey, a_isPlayer);
			NewDeck newDeck5 = UnityEngine.Object.Instantiate<NewDeck>(Resources.Load<NewDeck>(StringIdentifier.Get_Path_PlayerDeck(isMale) + deckKey2));
			KeyValuePair<string, Card> keyValuePair = this.LoadSignatureFromDeck(newDeck5.m_characterDeckCollection[0].m_playerDeckList, a_character, a_isPlayer);
			// The stolen card is added only if none with the same key is already in the deck, and
			// only then is the opponent's ability for that button granted.
			if (keyValuePair.Value != null && !deck.m_cardDict.ContainsKey(keyValuePair.Key))
			{
				deck.m_cardDict.Add(keyValuePair.Key, keyValuePair.Value);
				a_character.SetStealSignatureAbility(a_oppCharacter.GetSignatureAbilityByButton(keyValuePair.Value.m_myButton));
			}
		}
		return deck;
	}

	/// <summary>
	/// Applies skip rules in order; the first rule that matches drops the entry. Surviving entries
	/// overwrite fields on the Card from GetCardBy, and each key is kept only once.
	/// </summary>
	private Dictionary<string, Card> LoadAllCardsFromDeck(List<DeckObject> a_deckInfo, CharacterDetails a_char, bool isPlayer, bool checkMatch)
	{
		Dictionary<string, Card> dictionary = new Dictionary<string, Card>();
		// One roll per call decides, for every smash-skill entry, whether a non-player gets them:
		// with a chance of 0.25, a roll of 0.1 includes all of them.
		bool flag = UnityEngine.Random.Range(0f, 1f) < GameVariables.Instance.GameplayVariables.aiSmashSkillChancePercent;
		// num counts SP_CHARGE cards and num2 counts SP_SHARED cards under the NoDQ and
		// LADDER/MITB limits below.
		int num = 0;
		int num2 = 0;
		foreach (DeckObject deckObject in a_deckInfo)
		{
			if (deckObject.m_rarityList.Contains(a_char.CharacterRarity))
			{
				Card cardBy = GameManager.Instance.MyWareHouse.MyCardCollection.GetCardBy(deckObject.m_cardType);
				if (cardBy != null)
				{
					// With match checks on, weapon moves survive only in NoDQ.
					if (checkMatch && GameManager.Instance.CurrentFight != null && cardBy.m_isWeaponMove && GameManager.Instance.CurrentFight.CurrentMatchType != eMatchType.NoDQ)
					{
						continue;
					}
					if (this.isMale && cardBy.m_cardGender == eMoveGender.FEMALE_ONLY)
					{
						continue;
					}
					if (!this.isMale && cardBy.m_cardGender == eMoveGender.MALE_ONLY)
					{
						continue;
					}
					if (!isPlayer && deckObject.m_isSmashingSkillMove && !flag)
					{
						continue;
					}
					if (isPlayer && deckObject.m_isSmashingSkillMove && a_char.m_iCountAppliedSmashSkill <= 0)
					{
						continue;
					}
					if (deckObject.m_overrideMatchSpecific != eMatchType.NONE)
					{
						cardBy.m_isMatchSpecificMove = deckObject.m_overrideMatchSpecific;
					}
					if (checkMatch && GameManager.Instance.CurrentFight != null)
					{
						eMatchType currentMatchType = GameManager.Instance.CurrentFight.CurrentMatchType;
						if (currentMatchType == eMatchType.RUMBLE || currentMatchType == eMatchType.CAGE)
						{
							// RUMBLE and CAGE drop signature-tier entries whose card is specific
							// to another match type, and drop every submission.
							if (deckObject.m_tier == eCardTier.SP_SIGNATURE && cardBy.m_isMatchSpecificMove != currentMatchType)
							{
								continue;
							}
							if (cardBy.m_isSubmission)
							{
								continue;
							}
						}
						else if (currentMatchType == eMatchType.ELIMINATION)
						{
							if (deckObject.m_tier == eCardTier.SP_SUPER && cardBy.m_isMatchSpecificMove != currentMatchType)
							{
								continue;
							}
							if (cardBy.m_isSubmission)
							{
								continue;
							}
							if (cardBy.m_myButton == eMyButton.Leap_Of_Faith)
							{
								continue;
							}
						}
						else if (currentMatchType == eMatchType.LADDER || currentMatchType == eMatchType.MITB)
						{
							if (cardBy.m_isSubmission)
							{
								continue;
							}
							if (cardBy.m_myButton == eMyButton.Leap_Of_Faith)
							{
								continue;
							}
						}
						else if (currentMatchType == eMatchType.SUBMISSION)
						{
							if (deckObject.m_tier == eCardTier.SP_SUPER)
							{
								continue;
							}
							// A shared-tier submission is promoted to super tier with a cost one
							// below the submission energy maximum; for a maximum of 5 the cost is
							// 4. The promotion runs after the SP_SUPER check, so the promoted
							// entry is kept. The change is written into the DeckObject itself.
							if (deckObject.m_tier == eCardTier.SP_SHARED && cardBy.m_isSubmission)
							{
								deckObject.m_tier = eCardTier.SP_SUPER;
								deckObject.m_cost = GameVariables.Instance.GameplayVariables.m_MaxEnergySubmission - 1f;
							}
						}
					}
					// The first three gameplay tutorials drop submissions in every match type.
					if (cardBy.m_isSubmission && (TutorialManager.Tutorial == eTutorial.GAMEPLAY_1 || TutorialManager.Tutorial == eTutorial.GAMEPLAY_2 || TutorialManager.Tutorial == eTutorial.GAMEPLAY_3))
					{
						continue;
					}
					if (cardBy.m_isTandemTagMove)
					{
						if (checkMatch && GameManager.Instance.CurrentFight != null && !FightBase.GetFightTagAny(GameManager.Instance.CurrentFight.CurrentFightType))
						{
							continue;
						}
						cardBy.m_tandemTagCat = deckObject.m_tandemTagCat;
						cardBy.m_teamMate = deckObject.m_teamMate;
					}
					// The entry's values are copied before the tier limits below, so those limits
					// use the entry's tier.
					cardBy.m_cost = deckObject.m_cost;
					cardBy.m_specialTier = deckObject.m_tier;
					cardBy.m_chargeType = deckObject.m_chargeType;
					cardBy.m_blockableType = deckObject.m_blockableType;
					if (checkMatch && GameManager.Instance.CurrentFight != null && GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.NoDQ && !cardBy.m_isWeaponMove)
					{
						// In NoDQ, the first unmodified SP_CHARGE card raises num to 1, and a
						// second unmodified one is skipped. Cards with m_hasModifier pass, but
						// they still raise the count.
						if (cardBy.m_specialTier == eCardTier.SP_CHARGE && num >= 1 && !cardBy.m_hasModifier)
						{
							continue;
						}
						if (cardBy.m_specialTier == eCardTier.SP_SHARED && num2 >= 1 && !cardBy.m_hasModifier)
						{
							continue;
						}
						if (cardBy.m_specialTier == eCardTier.SP_CHARGE)
						{
							num++;
						}
						if (cardBy.m_specialTier == eCardTier.SP_SHARED)
						{
							num2++;
						}
					}
					if (checkMatch && GameManager.Instance.CurrentFight != null && (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.LADDER || GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.MITB) && !cardBy.m_isWeaponMove)
					{
						if (cardBy.m_specialTier == eCardTier.SP_CHARGE && num >= 1 && !cardBy.m_hasModifier)
						{
							continue;
						}
						if (cardBy.m_specialTier == eCardTier.SP_SHARED && num2 >= 1 && !cardBy.m_hasModifier)
						{
							continue;
						}
						if (cardBy.m_specialTier == eCardTier.SP_CHARGE)
						{
							num++;
						}
						if (cardBy.m_specialTier == eCardTier.SP_SHARED)
						{
							num2++;
						}
					}
					if (!dictionary.ContainsKey(cardBy.m_key))
					{
						dictionary.Add(cardBy.m_key, cardBy);
						// A charge-tier card also brings in its companion card from
						// GetChargeTypeForLoop, tagged with that charge type unless the key is
						// already present.
						if (cardBy.m_specialTier == eCardTier.SP_CHARGE)
						{
							Card cardByCharge = GameManager.Instance.MyWareHouse.MyCardCollection.GetCardByCharge(GameManager.Instance.MyWareHouse.MyMoveRelation.GetChargeTypeForLoop(cardBy, a_char.m_IsMale));
							if (cardByCharge != null)
							{
								cardByCharge.m_chargeType = GameManager.Instance.MyWareHouse.MyMoveRelation.GetChargeTypeForLoop(cardBy, a_char.m_IsMale);
								if (!dictionary.ContainsKey(cardByCharge.m_key))
								{
									dictionary.Add(cardByCharge.m_key, cardByCharge);
								}
							}
						}
					}
				}
				else
				{
					// A card type with no matching card is logged and skipped.
					Debug.LogError("Card Not Found For: " + deckObject.m_cardType);
				}
			}
		}
		return dictionary;
	}

	/// <summary>
	/// Collects at most two eligible signature-tier cards in list order and marks them stolen. It
	/// returns one of them with even odds, the only one if just one is found, or an empty key with
	/// a null card if none is found.
	/// </summary>
	private KeyValuePair<string, Card> LoadSignatureFromDeck(List<DeckObject> a_deckInfo, CharacterDetails a_char, bool isPlayer)
	{
		var dictionary = new Dictionary<string, Card>();
		Card card2 = null;
		Card card3 = null;
		int num = 2;
		int num2 = 0;
		using (List<DeckObject>.Enumerator enumerator = a_deckInfo.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				DeckObject deckObject = enumerator.Current;
				if (deckObject.m_rarityList.Contains(a_char.CharacterRarity))
				{
					Card cardBy = GameManager.Instance.MyWareHouse.MyCardCollection.GetCardBy(deckObject.m_cardType);
					if (cardBy != null)
					{
						if (num2 < num && !deckObject.m_isSmashingSkillMove && !cardBy.m_isTandemTagMove && deckObject.m_tier == eCardTier.SP_SIGNATURE)
						{
							if (this.isMale && cardBy.m_cardGender == eMoveGender.FEMALE_ONLY)
							{
								continue;
							}
							if (!this.isMale && cardBy.m_cardGender == eMoveGender.MALE_ONLY)
							{
								continue;
							}
							if (GameManager.Instance.CurrentFight != null)
							{
								eMatchType currentMatchType = GameManager.Instance.CurrentFight.CurrentMatchType;
								// This match check reads CurrentFight directly, so no signature is
								// taken in these match types.
								if (currentMatchType == eMatchType.LADDER || currentMatchType == eMatchType.CAGE || currentMatchType == eMatchType.RUMBLE || currentMatchType == eMatchType.MITB || currentMatchType == eMatchType.HIAC)
								{
									continue;
								}
								if (currentMatchType == eMatchType.ELIMINATION && (cardBy.m_myButton == eMyButton.Leap_Of_Faith || cardBy.m_isSubmission))
								{
									continue;
								}
							}
							if (!dictionary.ContainsKey(cardBy.m_key))
							{
								cardBy.m_cost = deckObject.m_cost;
								cardBy.m_specialTier = deckObject.m_tier;
								cardBy.m_chargeType = deckObject.m_chargeType;
								cardBy.m_blockableType = deckObject.m_blockableType;
								cardBy.SetIsStolenSignature(true);
								if (num2 == 0)
								{
									card2 = cardBy;
									num2++;
								}
								else if (num2 == 1)
								{
									card3 = cardBy;
									num2++;
								}
							}
						}
					}
					else
					{
						Debug.LogError("Card Not Found For: " + deckObject.m_cardType);
					}
				}
			}
		}
		if (card2 == null)
		{
			return new KeyValuePair<string, Card>(string.Empty, null);
		}
		if (card2 != null && card3 != null)
		{
			// With two candidates, a roll below 0.5 picks the first one.
			if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
			{
				return new KeyValuePair<string, Card>(card2.m_key, card2);
			}
			return new KeyValuePair<string, Card>(card3.m_key, card3);
		}
		else
		{
			return new KeyValuePair<string, Card>(card2.m_key, card2);
		}

	}

	/// <summary>
	/// When the deck holds more than one TAUNT card, the entry keyed "taunt" is removed and the
	/// other taunts stay; with one taunt or none, nothing changes.
	/// </summary>
	private void RemoveMultipleTaunts(Dictionary<string, Card> a_deck)
	{
		List<KeyValuePair<string, Card>> list = a_deck.Where((KeyValuePair<string, Card> q) => q.Value.m_type == eMoveType.TAUNT).ToList<KeyValuePair<string, Card>>();
		if (list != null && list.Count > 1 && a_deck.ContainsKey("taunt"))
		{
			a_deck.Remove("taunt");
		}
	}
}
