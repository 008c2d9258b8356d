/*
 * Drives one item slot in the NGUI menu. Given an ItemInfo, it shows one of three widget groups: a
 * plain icon, a character portrait, or gacha loot art. It also fills the count badge and the info
 * strip, then places the info label by pivot. InitItem must run first, because it caches the label
 * position, the type-icon position and the info background size that SetItem and Frame later
 * restore. EnableItem(info) and InitItemInfo store the info and call SetItem; Inactive, Frame and
 * Overdrive restyle the built widgets afterwards, and DisableItem clears the info and hides the
 * slot. Public static helpers map a category plus two subtypes to sprite names, tints, scales and
 * localized title, description and source texts, and SetItem uses several of them itself.
 */
using UnityEngine;

public class PanelMenuItemObject : MonoBehaviour
{
	/// <summary>
	/// Frame sprite names. SPRITE_DEFAULT is used for ordinary items and SPRITE_NONE for an empty
	/// NONE slot, both chosen in SetItem. SPRITE_TITLE and SPRITE_MDM are only applied through the
	/// Frame setter.
	/// </summary>
	private const string SPRITE_DEFAULT = "SquadFrame1";
	private const string SPRITE_NONE = "SquadFrame3";
	private const string SPRITE_TITLE = "SquadFrame7";
	private const string SPRITE_MDM = "SquadFrame8";

	/// <summary>
	/// Info-strip background sprites, paired one to one with the frame constants above by the Frame
	/// setter.
	/// </summary>
	private const string SPRITE_INFO_DEFAULT = "SquadFrameInfo";
	private const string SPRITE_INFO_TITLE = "SquadFrameInfo3";
	private const string SPRITE_INFO_MDM = "SquadFrameInfo4";

	/// <summary>
	/// Frame style applied by the Frame setter. DEFAULT keeps a sliced, gradient info background at
	/// its cached size; TITLE and MDM switch to simple art at its native size.
	/// </summary>
	public enum eItemFrame
	{
		DEFAULT = 0,
		TITLE,
		MDM
	}

	/// <summary>
	/// Selects which widget group SetItem shows: MAIN shows objIcon, CHARACTER shows objCharacter
	/// and LOOT shows objLoot. After SetItem exactly one of the three is active.
	/// </summary>
	private enum eItemState
	{
		MAIN = 0,
		CHARACTER,
		LOOT
	}

	/// <summary>
	/// Frame around the slot. SetItem resets its sprite and enabled flag for every item, and the
	/// Frame setter can replace the sprite afterwards.
	/// </summary>
	public UISprite spriteFrame;
	/// <summary>
	/// Quantity badge. objCount and labelCount are each null-checked before use, while spriteCount
	/// is resized whenever labelCount exists.
	/// </summary>
	public GameObject objCount;
	public UILabel labelCount;
    public UISprite spriteCount;

    /// <summary>
    /// Widgets of the MAIN state: one icon sprite, plus an optional overlay mask or badge
    /// positioned by GetOverlayOffset.
    /// </summary>
    [Header("Icon")]
	public GameObject objIcon;
	public UISprite spriteIcon;
	public UISprite spriteIconOverlay;

	/// <summary>
	/// Widgets of the CHARACTER state: the portrait texture, a row of star sprites laid out by
	/// gridStars, a single hero badge shown instead of the stars, and the outfit badge overlay.
	/// </summary>
	[Header("Character")]
	public GameObject objCharacter;
	public UITexture textureCharacter;
	public UIGrid gridStars;
	public UISprite[] spriteStars;
	public GameObject objHero;
	public UISprite spriteHero;
	public UISprite spriteCharacterOverlay;

	/// <summary>
	/// Widgets of the LOOT state, tinted from the Gacha reference. There is a base sprite and up to
	/// two overlays, and each overlay is disabled when the gacha has no path for it.
	/// </summary>
	[Header("Loot")]
	public GameObject objLoot;
	public UISprite spriteLoot;
	public UISprite spriteLootOverlay1;
	public UISprite spriteLootOverlay2;

	/// <summary>
	/// Info strip below the icon: a background, a text label, and a small type icon whose parent
	/// transform is moved and scaled per item.
	/// </summary>
	[Header("Info")]
	public GameObject objInfo;
	public UISprite spriteInfoBkg;
	public UILabel labelInfo;
	public UISprite spriteInfo;

    int infoWidth;
    /// <summary>
    /// Layout captured by InitItem before any item is shown. SetItem restores or mirrors infoPos
    /// and typePos for each pivot, and Frame uses infoSize to restore the sliced background.
    /// </summary>
    Vector3 infoPos;
	Vector3 typePos;
	Vector2 infoSize;

    /// <summary>
    /// _state is recomputed on every SetItem. _item mirrors _info.Item but is not cleared by
    /// DisableItem, so Item still reports the last category after the slot is hidden.
    /// </summary>
    eItemState _state = eItemState.MAIN;
	eItemCategory _item;
	ItemInfo _info;
	bool _inactive;

	/// <summary>
	/// Read-only views. After DisableItem, Info returns null while Item keeps its last value.
	/// </summary>
	public eItemCategory Item					{ get { return _item; } }
	public ItemInfo Info						{ get { return _info; } }

	/// <summary>
	/// Greys the slot out or restores it. The setter returns early when the value is unchanged;
	/// since _inactive starts false, setting false on a fresh slot does nothing. It reads
	/// _info.Item, so an item must have been assigned through InitItemInfo or EnableItem(info)
	/// first.
	/// </summary>
	public bool Inactive
	{
		get { return _inactive; }
		set
		{
			if (_inactive == value) return;

			// Shared widgets get plain mid-grey (0.5, 0.5, 0.5, 1) when inactive and white
			// otherwise. Their tint is therefore replaced outright, not scaled, and white brings
			// back the untinted look.
			Color c = (value == true) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;

			spriteIconOverlay.color = 
				spriteFrame.color =
				spriteInfo.color =
				labelInfo.color =
				spriteCount.color = c;

			// The outline effect is removed while inactive and restored to Outline8 when active
			// again.
			if(labelCount != null)
				labelCount.effectStyle = (value == true) ? UILabel.Effect.None : UILabel.Effect.Outline8;

			// Category-specific widgets carry their own tints. For them the inactive look is made
			// by halving their base colour rather than by overwriting it with grey.
			switch(_info.Item)
			{
			case eItemCategory.GACHA:
			case eItemCategory.GACHA_SHARDS:
				// The lookup matches the one in SetItem. If no gacha is found, SetItem fell back
				// to drawing a plain icon, so the default branch darkens spriteIcon instead of the
				// loot sprites.
				Gacha gacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)_info.Subtype1);
				if (gacha == null) goto default;

				// Multiplying a Color by 0.5 halves alpha too, so alpha is put back to 1. Example:
				// base (1, 0.8, 0.2, 1) becomes (0.5, 0.4, 0.1, 0.5) and then (0.5, 0.4, 0.1, 1).
				c = gacha.m_ColorBase;
				if (value == true)
				{
					c *= 0.5f;
					c.a = 1f;
				}
				spriteLoot.color = c;

				c = gacha.m_ColorOverlay;
				if (value == true)
				{
					c *= 0.5f;
					c.a = 1f;
				}
				spriteLootOverlay1.color = c;

				// SetItem never gives the second overlay a gacha colour, so it toggles between
				// grey and white like the shared widgets.
				spriteLootOverlay2.color = (value == true) ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
				break;
			// Stars and portrait reuse the grey or white c computed above.
			case eItemCategory.CHARACTERS:
				foreach(UISprite s in spriteStars)
					s.color = c;

				textureCharacter.color = c;
				break;
			default:
				// The tint is recomputed from GetIconColor, the same source SetItem used, so
				// switching Inactive off restores the icon's original colour exactly.
				c = GetIconColor(_info.Item, _info.Subtype1, _info.Subtype2);
				if (value == true)
				{
					c *= 0.5f;
					c.a = 1f;
				}
				spriteIcon.color = c;
				break;
			}

			// Stored last, so the early-return check compares against the state that was actually
			// applied.
			_inactive = value;
		}
	}

	/// <summary>
	/// Write-only frame style switch. Each case sets the frame sprite and the info background's
	/// sprite, slicing mode and gradient; the sizes are fixed after the switch. An undefined value
	/// changes no sprites but still runs the sizing below.
	/// </summary>
	public eItemFrame Frame
	{
		set
		{
			switch(value)
			{
			case eItemFrame.DEFAULT:
				spriteFrame.spriteName = SPRITE_DEFAULT;

				spriteInfoBkg.spriteName = SPRITE_INFO_DEFAULT;
				spriteInfoBkg.type = UIBasicSprite.Type.Sliced;
				spriteInfoBkg.applyGradient = true;
				break;
			case eItemFrame.TITLE:
				spriteFrame.spriteName = SPRITE_TITLE;

				spriteInfoBkg.spriteName = SPRITE_INFO_TITLE;
				spriteInfoBkg.type = UIBasicSprite.Type.Simple;
				spriteInfoBkg.applyGradient = false;
				break;
			case eItemFrame.MDM:
				spriteFrame.spriteName = SPRITE_MDM;

				spriteInfoBkg.spriteName = SPRITE_INFO_MDM;
				spriteInfoBkg.type = UIBasicSprite.Type.Simple;
				spriteInfoBkg.applyGradient = false;
				break;
			}
			// MakePixelPerfect resizes the frame to the native size of its new sprite.
			spriteFrame.MakePixelPerfect();

			// Simple backgrounds take their native size. The sliced DEFAULT background is instead
			// set back to the size InitItem cached, so InitItem must have run first or the
			// background becomes 0 by 0.
			if (value != eItemFrame.DEFAULT)
				spriteInfoBkg.MakePixelPerfect();
			else
			{
				spriteInfoBkg.width = (int)infoSize.x;
				spriteInfoBkg.height = (int)infoSize.y;
			}
		}
	}

	/// <summary>
	/// Write-only. It swaps every star sprite, shown or hidden, between the overdrive and normal
	/// art, and does not change how many stars SetItem activated.
	/// </summary>
	public bool Overdrive
	{
		set
		{
			string sName;
			for (int i = 0; i < spriteStars.Length; i++)
			{
				sName = (value) ? "SquadStarOverdrive" : "SquadStar";

				spriteStars[i].spriteName = sName;
			}
		}
	}

	/// <summary>
	/// Must be called once before any item is shown. It caches the label position, the info
	/// background size and the type icon's parent position, which SetItem and Frame restore later.
	/// It is virtual so subclasses can add setup. With disable true, the slot starts hidden and has
	/// no info.
	/// </summary>
	public virtual void InitItem(bool disable)
	{
		infoPos = labelInfo.cachedTransform.localPosition;
		infoSize = new Vector2(spriteInfoBkg.width, spriteInfoBkg.height);
		typePos = spriteInfo.cachedTransform.parent.localPosition;

		if (disable == true)
			DisableItem();
	}

	/// <summary>
	/// Only makes the GameObject visible. It does not refresh any widget, so the info must already
	/// have been applied through SetItem.
	/// </summary>
	public virtual void EnableItem()
	{
		if(gameObject.activeSelf == false)
			gameObject.SetActive(true);
	}

	/// <summary>
	/// Applies the info without changing visibility, for slots that are already active or will be
	/// enabled later.
	/// </summary>
	public void InitItemInfo(ItemInfo info)
	{
		_info = info;
		SetItem();
	}
	
	/// <summary>
	/// Stores and applies the info before activating, so the slot never becomes visible with
	/// widgets from a previous item.
	/// </summary>
	public void EnableItem(ItemInfo info)
	{
		_info = info;
		SetItem();
		EnableItem();
	}

	/// <summary>
	/// Clears _info, so Inactive and OnButton_Select cannot be used until new info is set. _item
	/// keeps its previous value.
	/// </summary>
	public virtual void DisableItem()
	{
		_info = null;

		if(gameObject.activeSelf == true)
			gameObject.SetActive(false);
	}

	/// <summary>
	/// Rebuilds the whole slot from _info, which must be non-null. Order: count badge; a category
	/// switch that picks the state, info text, type sprite, pivot and overlay; a state switch that
	/// fills one widget group; then group visibility and info-strip layout by pivot.
	/// </summary>
	protected void SetItem()
	{
		// The state defaults to MAIN; only the category switch below moves it to CHARACTER or
		// LOOT.
		_state = eItemState.MAIN;
		_item = _info.Item;

		// The badge is shown for stacks larger than one or whenever a maximum is set. A single
		// item with no maximum shows no badge.
		if (objCount != null)
			objCount.SetActive((_info.Quantity > 1 || _info.QuantityMax > 0));

        if(labelCount != null)
		{
			// Examples: QuantityMax 5 with Quantity 2 gives "2/5". With no maximum, 3 gives "x3"
			// and 12000 gives "9999+".
			if (_info.QuantityMax > 0)
				labelCount.text = string.Format("{0}/{1}", _info.Quantity, _info.QuantityMax);
			else
			    labelCount.text = (_info.Quantity > 9999) ? "9999+" : "x" + _info.Quantity;

            // The badge background is the label's width plus 24. It is read after the text change
            // so the new width is used.
            spriteCount.width = labelCount.width + 24;
		}

		// Defaults for categories that set nothing: info strip hidden, left pivot, no type sprite
		// and no overlay.
		bool infoActive = false;
		UIWidget.Pivot infoPivot = UIWidget.Pivot.Left;
		string spriteInfoName = string.Empty;
		string spriteIconOverlayName = string.Empty;

		// The scale is taken before the switch and applied later to objIcon or objLoot, depending
		// on the final state.
		float iconScale = GetIconScale(_info.Item);

		switch (_info.Item)
		{
		case eItemCategory.NONE:
			spriteInfoName = string.Empty;
			infoActive = false;
			break;
		case eItemCategory.CURRENCY:
        case eItemCategory.SPONSORED_EV_POINTS:
        case eItemCategory.ALLIANCE_LOYALTY_POINTS:
            // Points and currencies show only the amount, centred, with no type sprite.
            labelInfo.text = _info.Value.ToString();
			spriteInfoName = string.Empty;
			infoActive = true;
			infoPivot = UIWidget.Pivot.Center;
			break;
		case eItemCategory.XP:
			// When an XP boost is active, the bonus is appended in NGUI green colour markup.
			// Example: Value 200 with m_Param1 25 gives 200 * 0.25 = 50, shown as "200 +
			// [00FF00]50". The int cast drops any fraction.
			BoostBase xpBoost = GameManager.Instance.MyPlayerData.MyPlayerInventory.GetActiveBoostOfType(eBoostType.XP_BOOST);
			if (xpBoost != null)
				labelInfo.text = string.Format("{0} + [00FF00]{1}", _info.Value, (int)(_info.Value * ((float)xpBoost.m_Param1 / 100f)));
			else
				labelInfo.text = _info.Value.ToString();
			spriteInfoName = string.Empty;
			infoActive = true;
			infoPivot = UIWidget.Pivot.Center;
			break;
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
            labelInfo.text = _info.Value.ToString();
			// The type sprite comes from the character colour in Subtype2. Subtype1 picks the
			// numbered icon and mask in GetIcon and GetIconOverlay.
			spriteInfoName = PanelMenuSquadObject.GetTypeSprite((eCharacterColors)_info.Subtype2);
			spriteIconOverlayName = GetIconOverlay(_info.Item, _info.Subtype1, _info.Subtype2);
			infoActive = true;
			break;
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			// Rank-up materials show the tier text for Subtype1 and a type sprite chosen from the
			// material type in Subtype2.
			labelInfo.text = GetTier((eTierType)_info.Subtype1);
			spriteInfoName = PanelMenuSquadObject.GetTypeSprite((eRankUpMaterialTypes)_info.Subtype2);
			spriteIconOverlayName = GetIconOverlay(_info.Item, _info.Subtype1, _info.Subtype2);
			infoActive = true;
			break;
		case eItemCategory.OVERDRIVE_MATERIAL:
		case eItemCategory.SKILL_MATERIAL_SMASH:
		case eItemCategory.SKILL_MATERIAL_STEAL:
			// The rarity name for Subtype1 is upper-cased. The type sprite comes from the class
			// colour in Subtype2.
			labelInfo.text = GameVariables.GetRarityName((eRarity)_info.Subtype1).ToUpper();
			spriteInfoName = PanelMenuSquadObject.GetTypeSprite((eCharacterColors)_info.Subtype2);
			infoActive = true;
			break;
		case eItemCategory.BOOSTS:
			// Shows the boost's m_Param1 as a percentage; for example, 25 gives "+25%". The
			// looked-up boost must exist, since its field is read directly.
			labelInfo.text = string.Format("+{0}%", GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostByKey((eBoostID)_info.Subtype1).m_Param1);
			infoActive = true;
			infoPivot = UIWidget.Pivot.Center;
			break;
		case eItemCategory.HEAL_REVIVE_KIT:
			// Subtype2 decides whether Value is a percentage or a flat amount. Both use the health
			// icon and the right pivot, so the layout below mirrors the label to the right. Any
			// other Subtype2 leaves the previous label text while the strip is still shown.
			switch ((eHealKitValueType)_info.Subtype2)
			{
			case eHealKitValueType.PERCENTAGE:
				labelInfo.text = string.Format("+{0}%", _info.Value);
				spriteInfoName = "IconHealth";
				break;
			case eHealKitValueType.FLAT:
				labelInfo.text = string.Format("+{0}", _info.Value);
				spriteInfoName = "IconHealth";
				break;
			}
			infoActive = true;
			infoPivot = UIWidget.Pivot.Right;
			break;
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			// Alliance kits follow the same rule with their own value-type enum, and also get the
			// alliance badge overlay.
			switch ((eAllianceHealKitValueType)_info.Subtype2)
			{
			case eAllianceHealKitValueType.ALLIANCE_HEALTH_PERCENTAGE:
				labelInfo.text = string.Format("+{0}%", _info.Value);
				spriteInfoName = "IconHealth";
				break;
			case eAllianceHealKitValueType.ALLIANCE_HEALTH_UNITS:
				labelInfo.text = string.Format("+{0}", _info.Value);
				spriteInfoName = "IconHealth";
				break;
			}
			infoActive = true;
			infoPivot = UIWidget.Pivot.Right;
			spriteIconOverlayName = GetIconOverlay(_info.Item, _info.Subtype1, _info.Subtype2);
			break;
		case eItemCategory.ENERGY_REFILLS:
			// Subtype1 picks the label: "+amount" for unit refills or the localized max text. Any
			// other value leaves the label unchanged.
			switch ((eEnergyRefillsTypes)_info.Subtype1)
			{
			case eEnergyRefillsTypes.ENERGY_REFILLS_UNITS:
				labelInfo.text = string.Format("+{0}", _info.Value);
				break;
			case eEnergyRefillsTypes.ENERGY_REFILLS_MAX:
				labelInfo.text = I2.Loc.ScriptLocalization.Get("k_MAX");
				break;
			}

			// Subtype2 is the energy mode. Alliance events and wars use the alliance stamina icon,
			// and every other mode uses the small stamina icon. GetIcon makes the same split for
			// the main icon.
			switch ((eEnergyMode)_info.Subtype2)
			{
			case eEnergyMode.ALLIANCE_EVENTS:
			case eEnergyMode.ALLIANCE_WAR:
				spriteInfoName = "IconStaminaAlliance";
				break;
			default:
				spriteInfoName = "IconStaminaSmall";
				break;
			}

			infoActive = true;
			infoPivot = UIWidget.Pivot.Right;
			break;
		// Bundles stay in MAIN with no info strip. The MAIN branch also hides the frame for them.
		case eItemCategory.ITEM_BUNDLE:
			_state = eItemState.MAIN;
			spriteInfoName = string.Empty;
			infoActive = false;
			break;
		// Gacha items go to LOOT with no info. Shards also go to LOOT but label the strip with the
		// title for the same gacha type.
		case eItemCategory.GACHA:
			_state = eItemState.LOOT;
			spriteInfoName = string.Empty;
			infoActive = false;
			break;
		case eItemCategory.GACHA_SHARDS:
			_state = eItemState.LOOT;
			spriteInfoName = string.Empty;
			infoActive = true;
			// Calling GetTitle with GACHA builds the loot name key from the gacha type, not the
			// shard title.
			labelInfo.text = PanelMenuItemObject.GetTitle(eItemCategory.GACHA, _info.Subtype1, _info.Subtype2);
			infoPivot = UIWidget.Pivot.Center;
			break;
		// Characters and outfits both use the portrait group; the CHARACTER branch tells them
		// apart.
		case eItemCategory.CHARACTERS:
			_state = eItemState.CHARACTER;
			break;
		case eItemCategory.CHAR_OUTFIT:
			_state = eItemState.CHARACTER;
			break;
        case eItemCategory.AUTO_WIN_TICKET:
            // The difficulty's enum name, upper-cased and not localized.
            labelInfo.text = ((eEpisodeDifficulty)_info.Subtype1).ToString().ToUpper();
            spriteInfoName = string.Empty;
            infoActive = true;
            break;
        case eItemCategory.REWARD_BOX:
            // Centred tier text from GetTier; the NONE and MAX tiers read "NONE".
            labelInfo.text = PanelMenuItemObject.GetTier((eTierType)_info.Subtype1);
            spriteInfoName = string.Empty;
            infoActive = true;
            infoPivot = UIWidget.Pivot.Center;
            break;
        default:
			// Unlisted categories clear the label and keep infoActive false, so the strip stays
			// hidden.
			labelInfo.text = string.Empty;
			break;
        }

		switch(_state)
        {
		case eItemState.MAIN:
			// In MAIN the frame is hidden for bundles and for GACHA, which only reaches MAIN
			// through the LOOT fallback. An empty NONE slot gets its own frame sprite.
			spriteFrame.enabled = (_info.Item != eItemCategory.GACHA && _info.Item != eItemCategory.ITEM_BUNDLE);
			spriteFrame.spriteName = ((_info.Item != eItemCategory.NONE) ? SPRITE_DEFAULT : SPRITE_NONE);

			// The icon's name, tint and native size come from the static helpers, so Inactive can
			// later rebuild the same tint.
			spriteIcon.spriteName = PanelMenuItemObject.GetIcon(_info.Item, _info.Subtype1, _info.Subtype2);
			spriteIcon.color = PanelMenuItemObject.GetIconColor(_info.Item, _info.Subtype1, _info.Subtype2);
			spriteIcon.MakePixelPerfect();
			// The icon is raised by GetIconOffset when the info strip is visible (24 with it, 0
			// without) and then scaled. For example, materials and XP use 1.35 and boosts use 0.6.
			objIcon.transform.localPosition = new Vector3(0f, GetIconOffset(_info.Item, infoActive));
			objIcon.transform.localScale = Vector3.one * iconScale;

			// The overlay is shown only when the category switch produced a name. It is positioned
			// through the virtual GetOverlayOffset, so subclasses can move it.
			if (string.IsNullOrEmpty(spriteIconOverlayName) == false)
			{
				spriteIconOverlay.enabled = true;
				spriteIconOverlay.spriteName = spriteIconOverlayName;
				spriteIconOverlay.MakePixelPerfect();
				spriteIconOverlay.cachedTransform.localPosition = GetOverlayOffset(_item);
			}
            else
            {
                spriteIconOverlay.enabled = false;
            }
			break;
        case eItemState.CHARACTER:
			// For an outfit, the texture is loaded from Resources by its m_strIcon name. If that
			// name is empty, the empty character texture is used.
			if (_info.Item == eItemCategory.CHAR_OUTFIT)
			{
				CharOutfit co = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID((eCharOutFitIDs)_info.Subtype1);
				if (co != null)
				{
					textureCharacter.mainTexture = (string.IsNullOrEmpty(co.m_strIcon) == false)
						? Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Characters/{0}", co.m_strIcon))
						: CharacterDetails.GetNoneCharacterTexture();

					// The type is switched to Simple so that MakePixelPerfect takes the texture's
					// native size, then set back to Advanced. The same sequence is repeated in the
					// other portrait branches.
					textureCharacter.type = UIBasicSprite.Type.Simple;
					textureCharacter.cachedTransform.localPosition = Vector3.zero;
					textureCharacter.MakePixelPerfect();
					textureCharacter.type = UIBasicSprite.Type.Advanced;
				}
				else
				{
					// If no outfit is found, cd is null here, so this branch shows the empty
					// character texture.
					CharacterDetails cd = (co != null) ? GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterOfLowestRarity(co.m_eCharName) : null;

					textureCharacter.mainTexture = (cd != null) ? cd.GetCharacterTexture() : CharacterDetails.GetNoneCharacterTexture();
					textureCharacter.type = UIBasicSprite.Type.Simple;
					textureCharacter.cachedTransform.localPosition = Vector3.zero;
					textureCharacter.MakePixelPerfect();
					textureCharacter.type = UIBasicSprite.Type.Advanced;
				}

				// Outfits always use the default frame, show no stars or hero badge, and place the
				// outfit badge at its fixed corner.
				spriteFrame.enabled = true;
				spriteFrame.spriteName = SPRITE_DEFAULT;
				spriteFrame.MakePixelPerfect();

				gridStars.gameObject.SetActive(false);
				objHero.SetActive(false);

				spriteCharacterOverlay.enabled = true;
				// GetIconOverlay ignores the subtypes for outfits, so -1 is passed for both.
				spriteCharacterOverlay.spriteName = PanelMenuItemObject.GetIconOverlay(eItemCategory.CHAR_OUTFIT, -1, -1);
				spriteCharacterOverlay.MakePixelPerfect();
				spriteCharacterOverlay.cachedTransform.localPosition = GetOverlayOffset(eItemCategory.CHAR_OUTFIT);
			}
			else
			{
				// Subtype1 is the character name and Subtype2 the rarity. A failed lookup draws
				// the empty texture, the 1-star frame and no stars.
				CharacterDetails character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)_info.Subtype1, (eRarity)_info.Subtype2);

				textureCharacter.mainTexture = (character != null) ? character.GetCharacterTexture() : CharacterDetails.GetNoneCharacterTexture();
				textureCharacter.type = UIBasicSprite.Type.Simple;
				// The portrait offset depends on the character and rarity and is taken from
				// PanelMenuSquadObject.
				textureCharacter.cachedTransform.localPosition = (character != null)
					? PanelMenuSquadObject.GetCharacterPosition(character.CharNameEnum, character.CharacterRarity)
					: Vector3.zero;
				textureCharacter.MakePixelPerfect();
				textureCharacter.type = UIBasicSprite.Type.Advanced;

				spriteFrame.enabled = true;
				spriteFrame.spriteName = PanelMenuSquadObject.GetCharacterFrame((character != null) ? character.CharacterRarity : eRarity.STAR_1);
				spriteFrame.MakePixelPerfect();

				spriteCharacterOverlay.enabled = false;

				// A missing character counts as 0 stars, which takes the star branch and hides
				// every star. Only an existing character with a negative star count selects the
				// hero badge, so character is never null in the else branch.
				int stars = (character != null) ? character.GetCharacterStars() : 0;
				if (stars > -1)
				{
					// Example: 3 stars with 5 star sprites activates indices 0 to 2 and hides 3
					// and 4. Reposition then packs the visible ones.
					for (int i = 0; i < spriteStars.Length; i++)
						spriteStars[i].cachedGameObject.SetActive((i < stars));

					gridStars.Reposition();

					objHero.SetActive(false);
					gridStars.gameObject.SetActive(true);
				}
				else
				{
					// The hero badge uses the overdrive art when OverDriveLevel is above 0.
					spriteHero.spriteName = ((character.OverDriveLevel > 0)
						? "StarHeroOverdrive"
						: "StarHero");
					spriteHero.MakePixelPerfect();

					objHero.SetActive(true);
					gridStars.gameObject.SetActive(false);
				}
			}
			break;
		case eItemState.LOOT:
			// The gacha is looked up from Subtype1. If it is missing, the slot falls back to MAIN
			// and is drawn with the generic icon helpers.
			Gacha gacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)_info.Subtype1);
			if (gacha == null)
			{
				_state = eItemState.MAIN;
				// goto case re-enters the MAIN branch with _state already changed, so the
				// visibility step at the end shows objIcon. _info.Item is still GACHA or
				// GACHA_SHARDS there, so the icon comes from Gacha.GetSprite or GetShardSprite.
				goto case eItemState.MAIN;
			}

			// GACHA and GACHA_SHARDS read different path sets of the same gacha: the 2D paths
			// versus the shard paths. The frame is hidden for full gacha art and shown for shards.
			switch(_info.Item)
			{
			case eItemCategory.GACHA:
				spriteFrame.enabled = false;

				spriteLoot.spriteName = gacha.m_Path2DBase;
				spriteLoot.color = gacha.m_ColorBase;
				spriteLoot.MakePixelPerfect();

				// Each overlay is enabled only when its path is non-empty. Overlay 1 takes the
				// gacha's overlay colour, and overlay 2 keeps whatever colour it already has.
				if (string.IsNullOrEmpty(gacha.m_Path2DOverlay1) == false)
				{
					spriteLootOverlay1.enabled = true;
					spriteLootOverlay1.spriteName = gacha.m_Path2DOverlay1;
					spriteLootOverlay1.color = gacha.m_ColorOverlay;
					spriteLootOverlay1.MakePixelPerfect();
				}
                else
                {
                    spriteLootOverlay1.enabled = false;
                }

                if (string.IsNullOrEmpty(gacha.m_Path2DOverlay2) == false)
				{
					spriteLootOverlay2.enabled = true;
					spriteLootOverlay2.spriteName = gacha.m_Path2DOverlay2;
					spriteLootOverlay2.MakePixelPerfect();
				}
                else
                {
                    spriteLootOverlay2.enabled = false;
                }
				break;
			case eItemCategory.GACHA_SHARDS:
				spriteFrame.enabled = true;

				spriteLoot.spriteName = gacha.m_PathShardBase;
				spriteLoot.color = gacha.m_ColorBase;
				spriteLoot.MakePixelPerfect();

				// Shards follow the same overlay rules, using the shard paths.
				if (string.IsNullOrEmpty(gacha.m_PathShardOverlay1) == false)
				{
					spriteLootOverlay1.enabled = true;
					spriteLootOverlay1.spriteName = gacha.m_PathShardOverlay1;
					spriteLootOverlay1.color = gacha.m_ColorOverlay;
					spriteLootOverlay1.MakePixelPerfect();
				}
				else
				{
					spriteLootOverlay1.enabled = false;
				}

				if (string.IsNullOrEmpty(gacha.m_PathShardOverlay2) == false)
				{
					spriteLootOverlay2.enabled = true;
					spriteLootOverlay2.spriteName = gacha.m_PathShardOverlay2;
					spriteLootOverlay2.MakePixelPerfect();
				}
				else
				{
					spriteLootOverlay2.enabled = false;
				}
				break;
			}
			// The loot group gets the same offset and scale rules as the MAIN icon.
			objLoot.transform.localPosition = new Vector3(0f, GetIconOffset(_info.Item, infoActive));
			objLoot.transform.localScale = Vector3.one * iconScale;
			break;
		}

		// Exactly one group stays active, matching the final state, including a LOOT state that
		// fell back to MAIN.
		objIcon.SetActive(_state == eItemState.MAIN);
		objCharacter.SetActive(_state == eItemState.CHARACTER);
		objLoot.SetActive(_state == eItemState.LOOT);

		// The type icon is set up only while the strip is visible. An empty name hides the icon
		// but keeps the label.
		objInfo.SetActive(infoActive);
		if (infoActive == true)
		{
			if (string.IsNullOrEmpty(spriteInfoName) == false)
			{
				spriteInfo.spriteName = spriteInfoName;
				spriteInfo.MakePixelPerfect();
				// The scale goes on the parent transform, the same transform whose position the
				// pivot layout below sets.
				spriteInfo.cachedTransform.parent.localScale = Vector3.one * GetInfoScale(_info.Item);

				spriteInfo.enabled = true;
			}
			else
			{
				spriteInfo.enabled = false;
			}
		}

		// Layout by pivot. Left restores the positions captured by InitItem. Right mirrors their x
		// coordinates; for example, an infoPos.x of -40 becomes 40. Center puts the label at x 0
		// with a wider 160 box and leaves the type icon where it is.
		labelInfo.pivot = infoPivot;
		switch(infoPivot)
		{
		case UIWidget.Pivot.Left:
			labelInfo.width = 108;
			labelInfo.cachedTransform.localPosition = infoPos;
			spriteInfo.cachedTransform.parent.localPosition = typePos;
			break;
		case UIWidget.Pivot.Right:
			labelInfo.cachedTransform.localPosition = new Vector3(-infoPos.x, infoPos.y);
			labelInfo.width = 108;
			spriteInfo.cachedTransform.parent.localPosition = new Vector3(-typePos.x, typePos.y);
			break;
		case UIWidget.Pivot.Center:
			labelInfo.cachedTransform.localPosition = new Vector3(0f, infoPos.y);
			labelInfo.width = 160;
			break;
		}
	}

	/// <summary>
	/// Maps a currency to its icon, using the Small variant when small is true. Unknown currencies
	/// return an empty name.
	/// </summary>
	public static string GetCurrencyIcon(NorneRex.eCurrency type, bool small = false)
	{
		switch (type)
		{
			case NorneRex.eCurrency.Cash: return (small) ? "IconCashSmall" : "IconCash";
			case NorneRex.eCurrency.Gold: return (small) ? "IconGoldSmall" : "IconGold";
        case NorneRex.eCurrency.Hustle: return (small) ? "IconCurrencyVersusSmall" : "IconCurrencyVersus";
        case NorneRex.eCurrency.Stable: return (small) ? "IconCurrencyAllianceSmall" : "IconCurrencyAlliance";
        default:
			return string.Empty;
		}
	}
	
	/// <summary>
	/// Returns the main icon sprite for a category and two subtypes. Categories not listed, and kit
	/// or boost subtypes missing from their tables, fall through to the "Check" sprite. Several
	/// tables return directly instead of breaking.
	/// </summary>
	public static string GetIcon(eItemCategory item, int subType1, int subType2 = 0)
	{
		string spriteName = "Check";

		switch(item)
		{
		case eItemCategory.NONE:
			spriteName = "ItemNone";
			break;
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			// The name is built from subType1; for example, 2 gives "LevelMatMisc2".
			spriteName = string.Format("LevelMatMisc{0}", subType1);
			break;
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			// Advanced rank-up materials use their own numbered sprite family, and every other
			// type uses the misc family. Both are numbered by subType1.
			spriteName = (eRankUpMaterialTypes)subType2 == eRankUpMaterialTypes.ADVANCED
				? "RankMatAdvance{0}"
				: "RankMatMisc{0}";

			spriteName = string.Format(spriteName, subType1);
			break;
		case eItemCategory.OVERDRIVE_MATERIAL:
			spriteName = string.Format("OverdriveMat{0}", subType1);
			break;
		case eItemCategory.SKILL_MATERIAL_SMASH:
			spriteName = string.Format("SkillMatSmash1", subType1);
			break;
		case eItemCategory.SKILL_MATERIAL_STEAL:
			spriteName = string.Format("SkillSteal", subType1);
			break;
		case eItemCategory.HEAL_REVIVE_KIT:
			// Regular kits and alliance kits map onto the same 16 sprites, numbered 1 to 4 for the
			// base, XL, XXL and 3XL sizes.
			switch ((eHealKitType)subType1)
			{
			case eHealKitType.HEAL_KIT: return "HealKit1";
			case eHealKitType.HEAL_KIT_XL: return "HealKit2";
			case eHealKitType.HEAL_KIT_XXL: return "HealKit3";
			case eHealKitType.HEAL_KIT_3XL: return "HealKit4";
			case eHealKitType.REVIVE_KIT: return "ReviveKit1";
			case eHealKitType.REVIVE_KIT_XL: return "ReviveKit2";
			case eHealKitType.REVIVE_KIT_XXL: return "ReviveKit3";
			case eHealKitType.REVIVE_KIT_3XL: return "ReviveKit4";
			case eHealKitType.TEAM_HEAL_KIT: return "HealTeamKit1";
			case eHealKitType.TEAM_HEAL_KIT_XL: return "HealTeamKit2";
			case eHealKitType.TEAM_HEAL_KIT_XXL: return "HealTeamKit3";
			case eHealKitType.TEAM_HEAL_KIT_3XL: return "HealTeamKit4";
			case eHealKitType.TEAM_REVIVE_KIT: return "ReviveTeamKit1";
			case eHealKitType.TEAM_REVIVE_KIT_XL: return "ReviveTeamKit2";
			case eHealKitType.TEAM_REVIVE_KIT_XXL: return "ReviveTeamKit3";
			case eHealKitType.TEAM_REVIVE_KIT_3XL: return "ReviveTeamKit4";
			}
			break;
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			switch ((eAllianceHealKitType)subType1)
			{
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT: return "HealKit1";
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL: return "HealKit2";
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL: return "HealKit3";
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL: return "HealKit4";
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT: return "ReviveKit1";
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL: return "ReviveKit2";
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL: return "ReviveKit3";
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL: return "ReviveKit4";
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT: return "HealTeamKit1";
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XL: return "HealTeamKit2";
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XXL: return "HealTeamKit3";
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_3XL: return "HealTeamKit4";
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT: return "ReviveTeamKit1";
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL: return "ReviveTeamKit2";
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL: return "ReviveTeamKit3";
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL: return "ReviveTeamKit4";
			}
			break;
		case eItemCategory.BOOSTS:
			switch ((eBoostID)subType1)
			{
			case eBoostID.ATK_BOOST_1: return "BoostAttack1";
			case eBoostID.ATK_BOOST_XL_1: return "BoostAttack2";
			case eBoostID.HP_BOOST_1: return "BoostHealth1";
			case eBoostID.HP_BOOST_XL_1: return "BoostHealth2";
			case eBoostID.SUPER_BOOST_1: return "BoostSuper1";
			case eBoostID.SUPER_BOOST_XL_1: return "BoostSuper2";
			case eBoostID.XP_BOOST_1: return "BoostXP1";
			case eBoostID.XP_BOOST_XL_1: return "BoostXP2";
			case eBoostID.SUPER_BOOST_BRAWLER_1: return "BoostBrawler";
			case eBoostID.SUPER_BOOST_HIGHFLYER_1: return "BoostHighflyer";
			case eBoostID.SUPER_BOOST_POWERHOUSE_1: return "BoostPowerhouse";
			case eBoostID.SUPER_BOOST_SHOWMAN_1: return "BoostShowman";
			case eBoostID.SUPER_BOOST_TECHNICAL_1: return "BoostTechnical";
			case eBoostID.SUPER_BOOST_WILDCARD_1: return "BoostWildcard";
			}
			break;
		case eItemCategory.CURRENCY:
			// The currency icon in its large form.
			spriteName = PanelMenuItemObject.GetCurrencyIcon((NorneRex.eCurrency)subType1, false);
			break;
		case eItemCategory.ENERGY_REFILLS:
			// Energy refills always return here. Modes other than alliance events and wars get the
			// standard refill sprite.
			switch((eEnergyMode)subType2)
			{
			case eEnergyMode.ALLIANCE_EVENTS: case eEnergyMode.ALLIANCE_WAR:
				return "EnergyRefillAlliance";
			default:
				return "EnergyRefill1";
			}
		case eItemCategory.XP:
			spriteName = "IconXP";
			break;
		case eItemCategory.GACHA:
			// Gacha, shard and bundle sprites come from their own static helpers.
			spriteName = Gacha.GetSprite((GachaType)subType1);
			break;
		case eItemCategory.GACHA_SHARDS:
			spriteName = Gacha.GetShardSprite((GachaType)subType1);
			break;
		case eItemCategory.ITEM_BUNDLE:
			spriteName = BundlePack.GetSprite((eBundleCollectionType)subType1);
			break;
		case eItemCategory.AUTO_WIN_TICKET:
			// Auto-win tickets reuse the standard energy refill sprite.
			spriteName = "EnergyRefill1";
			break;
        case eItemCategory.SPONSORED_EV_POINTS:
            spriteName = "SponsorValneZoPoints";
            break;
        case eItemCategory.ALLIANCE_LOYALTY_POINTS:
            spriteName = "IconLoyalty";
            break;
        case eItemCategory.REWARD_BOX:
            // Reward boxes are shifted by one: TIER_1 uses box 2 up to TIER_5 using box 6. Any
            // other tier, including NONE, uses box 1.
            switch ((eTierType)subType1)
            {
            case eTierType.TIER_1: return "EventRewardBox2";
            case eTierType.TIER_2: return "EventRewardBox3";
            case eTierType.TIER_3: return "EventRewardBox4";
            case eTierType.TIER_4: return "EventRewardBox5";
            case eTierType.TIER_5: return "EventRewardBox6";
            default: return "EventRewardBox1";
            }
		}

		return spriteName;
	}

	/// <summary>
	/// Returns the mask or badge drawn over the icon, or an empty string when there is none.
	/// SetItem treats an empty result as "no overlay".
	/// </summary>
	public static string GetIconOverlay(eItemCategory item, int subType1, int subType2)
	{
		switch(item)
		{
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			// Level-up materials get a numbered mask for every colour except TRANSPERENT and MAX;
			// for example, subType1 3 gives "LevelMatMask3".
			switch ((eCharacterColors)subType2)
			{
			case eCharacterColors.TRANSPERENT: case eCharacterColors.MAX: return string.Empty;
			default:
				return string.Format("LevelMatMask{0}", subType1);
			}
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			// Rank-up materials get a mask only for types other than ADVANCED and BASIC.
			switch ((eRankUpMaterialTypes)subType2)
			{
			case eRankUpMaterialTypes.ADVANCED: case eRankUpMaterialTypes.BASIC: return string.Empty;
			default:
				return string.Format("RankMatMask{0}", subType1);
			}
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			return "ItemBadgeAlliance";
		case eItemCategory.CHAR_OUTFIT:
			return "ItemBadgeOutfit";
		}

		return string.Empty;
	}

	/// <summary>
	/// Icon tint. Materials take the colour of their class or type from Subtype2, and everything
	/// else is white. SetItem and Inactive both start from this value.
	/// </summary>
	public static Color GetIconColor(eItemCategory item, int subType1, int subType2)
	{
		switch(item)
		{
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			return PanelMenuSquadObject.GetTypeColor((eCharacterColors)subType2, false);
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			return PanelMenuSquadObject.GetTypeColor((eRankUpMaterialTypes)subType2);
		case eItemCategory.OVERDRIVE_MATERIAL: case eItemCategory.SKILL_MATERIAL_SMASH: case eItemCategory.SKILL_MATERIAL_STEAL:
			return PanelMenuSquadObject.GetTypeColor((eCharacterColors)subType2, false);
		}

		return Color.white;
	}

	/// <summary>
	/// Icon scale per category. Anything not listed, such as materials, XP and currency, uses 1.35.
	/// </summary>
	public static float GetIconScale(eItemCategory item)
	{
		switch(item)
		{
		case eItemCategory.BOOSTS:
		case eItemCategory.ENERGY_REFILLS:
        case eItemCategory.AUTO_WIN_TICKET:
            return 0.6f;
		case eItemCategory.HEAL_REVIVE_KIT: case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			return 0.7f;
		case eItemCategory.GACHA: case eItemCategory.GACHA_SHARDS: case eItemCategory.ITEM_BUNDLE: case eItemCategory.CHARACTERS:
			return 1f;
        case eItemCategory.REWARD_BOX:
            return 1.2f;
		}

		return 1.35f;
	}

	/// <summary>
	/// Virtual vertical offset: 24 units up when the info strip is shown, 0 otherwise. The category
	/// is ignored here, which leaves subclasses free to use it.
	/// </summary>
	protected virtual float GetIconOffset(eItemCategory item, bool infoActive)
	{
		return (infoActive) ? 24f : 0f;
	}

	/// <summary>
	/// Virtual overlay position: toward the top-left for alliance kits, toward the bottom-right for
	/// outfits, and the centre for everything else.
	/// </summary>
	protected virtual Vector3 GetOverlayOffset(eItemCategory item)
	{
		switch(item)
		{
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			return new Vector3(-108f, 78f);
		case eItemCategory.CHAR_OUTFIT:
			return new Vector3(102f, -88f);
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Virtual scale for the type icon's parent: 0.6 for energy refills and 0.35 for all other
	/// categories.
	/// </summary>
	protected virtual float GetInfoScale(eItemCategory item)
	{
		switch (item)
		{
		case eItemCategory.ENERGY_REFILLS: return 0.6f;
		}

		return 0.35f;
	}

	/// <summary>
	/// Localized tier text, with the tier's integer value inserted into the k_TIER_VAL format. NONE
	/// and MAX return the literal "NONE" without localization.
	/// </summary>
	public static string GetTier(eTierType tier)
	{
		switch (tier)
		{
		case eTierType.NONE: case eTierType.MAX:
			return "NONE";
		}

        return string.Format(I2.Loc.ScriptLocalization.Get("k_TIER_VAL"), (int)tier);
	}

    /// <summary>
    /// Formats hours, minutes and seconds with two digits each. TimeSpan.Hours excludes whole days,
    /// so 90061 seconds (1 day, 1 h, 1 min, 1 s) prints "01:01:01".
    /// </summary>
    public static string GetTimer(long seconds)
    {
        System.TimeSpan t = System.TimeSpan.FromSeconds(seconds);
        
        return string.Format("{0}:{1}:{2}", t.Hours.ToString("00"), t.Minutes.ToString("00"), t.Seconds.ToString("00"));
    }

    /// <summary>
    /// Virtual hook that returns false here; nothing in this class calls it.
    /// </summary>
    protected virtual bool GetTimerActive()
    {
        return false;
    }

    /// <summary>
    /// Convenience overload that reads the category and subtypes from an ItemInfo.
    /// </summary>
    public static string GetTitle(ItemInfo item)
	{
		return GetTitle(item.Item, item.Subtype1, item.Subtype2);
	}

	/// <summary>
	/// Localized display name for a category and two subtypes, or an empty string when nothing
	/// matches. Most names use fixed keys. Some keys are built from enum names, so renaming an enum
	/// member changes the key that is looked up.
	/// </summary>
	public static string GetTitle(eItemCategory item, int subType1, int subType2 = 0)
	{
		string subType;

		switch (item)
		{
		case eItemCategory.BOOSTS:
			switch ((eBoostID)subType1)
			{
			case eBoostID.ATK_BOOST_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_ATK_BOOST");
			case eBoostID.ATK_BOOST_XL_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_ATK_BOOST_XL");
			case eBoostID.HP_BOOST_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_HP_BOOST");
			case eBoostID.HP_BOOST_XL_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_HP_BOOST_XL");
			case eBoostID.SUPER_BOOST_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST");
			case eBoostID.SUPER_BOOST_BRAWLER_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_BRAWLER");
			case eBoostID.SUPER_BOOST_HIGHFLYER_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_HIGHFLYER");
			case eBoostID.SUPER_BOOST_POWERHOUSE_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_POWERHOUSE");
			case eBoostID.SUPER_BOOST_SHOWMAN_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_SHOWMAN");
			case eBoostID.SUPER_BOOST_TECHNICAL_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_TECHNICIAN");
			case eBoostID.SUPER_BOOST_WILDCARD_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_WILDCARD");
			case eBoostID.SUPER_BOOST_XL_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_XL");
			case eBoostID.XP_BOOST_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_XP_BOOST");
			case eBoostID.XP_BOOST_XL_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_XP_BOOST_XL");
			}
			break;
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			// The class key is "k_CLASS_" plus the upper-cased colour name from subType2, followed
			// by a space and the tier's level-up text. Tiers outside 1 to 5 return an empty
			// string.
			subType = ((eCharacterColors)subType2).ToString().ToUpper();
			switch ((eTierType)subType1)
			{
			case eTierType.TIER_1: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T1");
			case eTierType.TIER_2: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T2");
			case eTierType.TIER_3: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T3");
			case eTierType.TIER_4: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T4");
			case eTierType.TIER_5: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T5");
			}
			break;
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			// Rank-up names build the class key from the material type name in the same way.
			subType = ((eRankUpMaterialTypes)subType2).ToString().ToUpper();
			switch ((eTierType)subType1)
			{
			case eTierType.TIER_1: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T1");
			case eTierType.TIER_2: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T2");
			case eTierType.TIER_3: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T3");
			case eTierType.TIER_4: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T4");
			case eTierType.TIER_5: return I2.Loc.ScriptLocalization.Get("k_CLASS_" + subType) + " " + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T5");
			}
			break;
		case eItemCategory.OVERDRIVE_MATERIAL:
			// Material names put the class name into the localized pattern, then upper-case the
			// whole result.
			return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_OVERDRIVE_MATERIAL"), GameVariables.GetClassName((eCharacterColors)subType2)).ToUpper();
		case eItemCategory.SKILL_MATERIAL_SMASH:
			return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SKILL_SMASH_MATERIAL"), GameVariables.GetClassName((eCharacterColors)subType2)).ToUpper();
		case eItemCategory.SKILL_MATERIAL_STEAL:
			return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SKILL_STEAL_MATERIAL"), GameVariables.GetClassName((eCharacterColors)subType2)).ToUpper();
		case eItemCategory.CHARACTERS:
			// The character's display name comes from the master collection. A failed lookup
			// returns an empty string.
			CharacterDetails cd = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)subType1, (eRarity)subType2);
			if (cd != null)
				return cd.GetNameDisplay();
			break;
		case eItemCategory.CHAR_OUTFIT:
			CharOutfit co = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID((eCharOutFitIDs)subType1);
			if (co != null)
				return I2.Loc.ScriptLocalization.Get(co.m_strOutfitName);
			break;
		case eItemCategory.CURRENCY:
			switch ((NorneRex.eCurrency)subType1)
			{
			case NorneRex.eCurrency.Cash: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_CASH");
			case NorneRex.eCurrency.Gold: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_GOLD");
            case NorneRex.eCurrency.Hustle: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_HUSTLE");
            case NorneRex.eCurrency.Stable: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_STABLE");
            }
			break;
		case eItemCategory.ENERGY_REFILLS:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_ENERGY_REFILL");
            case eItemCategory.AUTO_WIN_TICKET:
            // Auto-win tickets return the enum member name itself, not a localized string.
            return eItemCategory.AUTO_WIN_TICKET.ToString();
        case eItemCategory.HEAL_REVIVE_KIT:
			switch ((eHealKitType)subType1)
			{
			case eHealKitType.HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH");
			case eHealKitType.HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_XL");
			case eHealKitType.HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_XXL");
			case eHealKitType.HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_3XL");
			case eHealKitType.REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE");
			case eHealKitType.REVIVE_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE_XL");
			case eHealKitType.REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE_XXL");
			case eHealKitType.REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE_3XL");
			case eHealKitType.TEAM_HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH");
			case eHealKitType.TEAM_HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH_XL");
			case eHealKitType.TEAM_HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH_XXL");
			case eHealKitType.TEAM_HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH_3XL");
			case eHealKitType.TEAM_REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE");
			case eHealKitType.TEAM_REVIVE_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE_XL");
			case eHealKitType.TEAM_REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE_XXL");
			case eHealKitType.TEAM_REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE_3XL");
			}
			break;
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			switch((eAllianceHealKitType)subType1)
			{
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_XL");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_XXL");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_3XL");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE_XL");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE_XXL");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE_3XL");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH_XL");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH_XXL");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH_3XL");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE_XL");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE_XXL");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE_3XL");
			}
			break;
		case eItemCategory.XP:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_XP");
		case eItemCategory.GACHA:
			// The loot key is built from the gacha type name; for example, a type named STAR1
			// gives "k_LOOT_STAR1".
			return I2.Loc.ScriptLocalization.Get("k_LOOT_" + ((GachaType)subType1).ToString().ToUpper());
		case eItemCategory.GACHA_SHARDS:
			// Shard titles: a base type and its shard type share one key, and any type not listed
			// gets the generic shard key.
			switch ((GachaType)subType1)
			{
			case GachaType.STORY_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STORY");
			case GachaType.EVENT_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_EVENT");
			case GachaType.VERSUS_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_VERSUS");
			case GachaType.ALLIANCE_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_ALLIANCE");
			case GachaType.STAR1_SHARDS: case GachaType.STAR1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_1");
			case GachaType.STAR2_SHARDS: case GachaType.STAR2: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_2");
			case GachaType.STAR3_SHARDS: case GachaType.STAR3: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_3");
			case GachaType.STAR4_SHARDS: case GachaType.STAR4: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_4");
			case GachaType.PREMIUM_SHARDS: case GachaType.PREMIUM: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_PREMIUM");
            case GachaType.PREMIUM_SUPER_SHARDS: case GachaType.PREMIUM_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SUPER_PREMIUM");
            case GachaType.PPV_MAIN: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_PPV_MAIN");
            case GachaType.RAW: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_RAW");
            case GachaType.SMACKDOWN: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SMACKDOWN");
            case GachaType.OVERDRIVE: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_OVERDRIVE");
            case GachaType.OVERDRIVE_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_OVERDRIVE_SUPER");
            case GachaType.SKILLS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SKILLS");
            case GachaType.SKILLS_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SKILLS_SUPER");
            case GachaType.LEGEND: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_LEGEND");
            case GachaType.ROYAL_RUMBLE: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_ROYAL_RUMBLE");
            case GachaType.NXT: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_NXT");
            case GachaType.NXT_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_NXT_SUPER");
            case GachaType.RANK_UP_WEIGHTS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_RANK_UP_WEIGHTS");
            case GachaType.RANK_UP_WEIGHTS_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_RANK_UP_WEIGHTS_SUPER");
            default: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD");
            }
		case eItemCategory.SPONSORED_EV_POINTS:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_SPONSORED_EV_POINTS");
		case eItemCategory.ALLIANCE_LOYALTY_POINTS:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_AL_LOYALTY");
        }

		return string.Empty;
	}

	/// <summary>
	/// Localized description text. alt selects the second wording for skill materials. Returns an
	/// empty string when nothing matches.
	/// </summary>
	public static string GetDesc(ItemInfo item, bool alt = false)
	{
		string subType;

		switch (item.Item)
		{
		case eItemCategory.BOOSTS:
			eBoostID eItem = (eBoostID)item.Subtype1;
			// Each boost description gets two values: m_Param1, and m_ActiveDuration divided by 60
			// (for example, 5400 gives 90). The lookup must return a boost for the id, since its
			// fields are read directly.
			BoostBase boost = GameManager.Instance.MyWareHouse.BoostMasterCollection.GetBoostByKey(eItem);
			switch (eItem)
			{
			case eBoostID.ATK_BOOST_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ATK_BOOST_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.ATK_BOOST_XL_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ATK_BOOST_XL_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.HP_BOOST_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_HP_BOOST_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.HP_BOOST_XL_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_HP_BOOST_XL_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_BRAWLER_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_BRAWLER_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_HIGHFLYER_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_HIGHFLYER_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_POWERHOUSE_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_POWERHOUSE_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_SHOWMAN_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_SHOWMAN_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_TECHNICAL_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_TECHNICAL_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_WILDCARD_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_WILDCARD_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.SUPER_BOOST_XL_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_SUPER_BOOST_XL_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.XP_BOOST_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_XP_BOOST_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			case eBoostID.XP_BOOST_XL_1:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_XP_BOOST_XL_desc"), boost.m_Param1, (float)boost.m_ActiveDuration / 60f);
			}
			break;
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			// The description is the tier text, a blank line, then the class text built from the
			// colour name, as "k_ITEM_CHAR_LEVELUP_" + colour + "_desc". Tiers outside 1 to 5 give
			// an empty string.
			subType = ((eCharacterColors)item.Subtype2).ToString().ToUpper();
			switch ((eTierType)item.Subtype1)
			{
			case eTierType.TIER_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T1_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_" + subType + "_desc");
			case eTierType.TIER_2: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T2_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_" + subType + "_desc");
			case eTierType.TIER_3: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T3_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_" + subType + "_desc");
			case eTierType.TIER_4: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T4_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_" + subType + "_desc");
			case eTierType.TIER_5: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_T5_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_LEVELUP_" + subType + "_desc");
			}
			break;
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			// Rank-up descriptions follow the same two-paragraph layout, keyed by the material
			// type name.
			subType = ((eRankUpMaterialTypes)item.Subtype2).ToString().ToUpper();
			switch ((eTierType)item.Subtype1)
			{
			case eTierType.TIER_1: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T1_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_" + subType + "_desc");
			case eTierType.TIER_2: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T2_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_" + subType + "_desc");
			case eTierType.TIER_3: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T3_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_" + subType + "_desc");
			case eTierType.TIER_4: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T4_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_" + subType + "_desc");
			case eTierType.TIER_5: return I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_T5_desc") + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_CHAR_RANKUP_" + subType + "_desc");
			}
			break;
		case eItemCategory.OVERDRIVE_MATERIAL:
			// The rarity from Subtype1 and the class from Subtype2 fill the format.
			return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_OVERDRIVE_MATERIAL_desc"), GameVariables.GetRarityName((eRarity)item.Subtype1), GameVariables.GetClassName((eCharacterColors)item.Subtype2));
		case eItemCategory.SKILL_MATERIAL_SMASH:
			return string.Format(I2.Loc.ScriptLocalization.Get((alt) ? "k_ITEM_SKILL_SMASH_MATERIAL_desc2" : "k_ITEM_SKILL_SMASH_MATERIAL_desc"), GameVariables.GetRarityName((eRarity)item.Subtype1), GameVariables.GetClassName((eCharacterColors)item.Subtype2));
		case eItemCategory.SKILL_MATERIAL_STEAL:
			return string.Format(I2.Loc.ScriptLocalization.Get((alt) ? "k_ITEM_SKILL_STEAL_MATERIAL_desc2" : "k_ITEM_SKILL_STEAL_MATERIAL_desc"), GameVariables.GetRarityName((eRarity)item.Subtype1), GameVariables.GetClassName((eCharacterColors)item.Subtype2));
		case eItemCategory.CHAR_OUTFIT:
			CharOutfit co = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID((eCharOutFitIDs)item.Subtype1);
			if(co != null)
			{
				// An outfit with an empty rarity list, or one that contains MAX, is described for
				// the character in general. Otherwise the listed rarities are named.
				if (co.m_lstCharRarity.Count == 0 || co.m_lstCharRarity.Contains(eRarity.MAX))
					return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_OUTFIT_desc"), I2.Loc.ScriptLocalization.Get(co.m_strOutfitName), CharacterDetails.GetNameDisplay(co.m_eCharName));
				else
				{
					int i;
					int length = co.m_lstCharRarity.Count;
					string rarities = string.Empty;
					// Rarity names are joined with "/" and no trailing slash; three entries give
					// "A/B/C".
					for (i = 0; i < length; i++)
					{
						rarities += GameVariables.GetRarityName(co.m_lstCharRarity[i]);
						if (i < length - 1)
							rarities += "/";
					}

					return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_OUTFIT_RARITY_desc"), I2.Loc.ScriptLocalization.Get(co.m_strOutfitName), rarities, CharacterDetails.GetNameDisplay(co.m_eCharName));
				}
			}
			break;
		case eItemCategory.CURRENCY:
			switch ((NorneRex.eCurrency)item.Subtype1)
			{
			case NorneRex.eCurrency.Cash: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_CASH_desc");
			case NorneRex.eCurrency.Gold: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_GOLD_desc");
            case NorneRex.eCurrency.Hustle: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_HUSTLE_desc");
            case NorneRex.eCurrency.Stable: return I2.Loc.ScriptLocalization.Get("k_ITEM_CURRENCY_STABLE_desc"); 
            }
			break;
		case eItemCategory.ENERGY_REFILLS:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_ENERGY_REFILL_desc");
            case eItemCategory.AUTO_WIN_TICKET:
            // The auto-win description is the enum name plus " desc", not localized.
            return eItemCategory.AUTO_WIN_TICKET + " desc";
        case eItemCategory.HEAL_REVIVE_KIT:
			eHealKitType eMode = (eHealKitType)item.Subtype1;
			// The kit's heal value fills the first paragraph, and every kit shares the second
			// paragraph. The kit reference must exist, since its value is read directly.
			HealReviveKit hrkr = GameManager.Instance.MyWareHouse.MyHealKitMasterCollection.GetHealReviveKitRef(eMode);
			switch (eMode)
			{
			case eHealKitType.HEAL_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.HEAL_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.HEAL_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_XXL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.HEAL_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_3XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.REVIVE_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.REVIVE_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE_XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.REVIVE_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE_XXL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.REVIVE_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_REVIVE_3XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_HEAL_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_HEAL_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH_XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_HEAL_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH_XXL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_HEAL_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_HEALTH_3XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_REVIVE_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_REVIVE_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE_XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_REVIVE_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE_XXL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			case eHealKitType.TEAM_REVIVE_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_TEAM_REVIVE_3XL_desc"), hrkr.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_HEALTH_REVIVE_desc");
			}
			break;
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			eAllianceHealKitType eAllianceMode = (eAllianceHealKitType)item.Subtype1;
			// Alliance kits use their own collection and their own shared second paragraph.
			AllianceHealReviveKit ah = GameManager.Instance.MyWareHouse.MyAllianceHealKitMasterCollection.GetAllianceHealReviveKitRef(eAllianceMode);
			switch(eAllianceMode)
			{
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_XXL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_3XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE_XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE_XXL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_REVIVE_3XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH_XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH_XXL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_HEALTH_3XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE_XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE_XXL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL:
				return string.Format(I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_TEAM_REVIVE_3XL_desc"), ah.m_HealValue) + "\n\n" + I2.Loc.ScriptLocalization.Get("k_ITEM_ALLIANCE_HEALTH_REVIVE_desc");
			}
			break;
		case eItemCategory.XP:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_XP_desc");
		case eItemCategory.GACHA_SHARDS:
			// Shard descriptions follow the GetTitle table, using "_desc" keys.
			switch ((GachaType)item.Subtype1)
			{
            case GachaType.STORY_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STORY_desc");
            case GachaType.EVENT_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_EVENT_desc");
            case GachaType.VERSUS_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_VERSUS_desc");
            case GachaType.ALLIANCE_SHARDS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_ALLIANCE_desc");
            case GachaType.STAR1_SHARDS: case GachaType.STAR1: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_1_desc");
            case GachaType.STAR2_SHARDS: case GachaType.STAR2: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_2_desc");
            case GachaType.STAR3_SHARDS: case GachaType.STAR3: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_3_desc");
            case GachaType.STAR4_SHARDS: case GachaType.STAR4: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_STAR_4_desc");
            case GachaType.PREMIUM_SHARDS: case GachaType.PREMIUM: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_PREMIUM_desc");
            case GachaType.PREMIUM_SUPER_SHARDS: case GachaType.PREMIUM_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SUPER_PREMIUM_desc");
            case GachaType.PPV_MAIN: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_PPV_MAIN_desc");
            case GachaType.RAW: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_RAW_desc");
            case GachaType.SMACKDOWN: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SMACKDOWN_desc");
            case GachaType.OVERDRIVE: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_OVERDRIVE_desc");
            case GachaType.OVERDRIVE_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_OVERDRIVE_SUPER_desc");
            case GachaType.SKILLS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SKILLS_desc");
            case GachaType.SKILLS_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_SKILLS_SUPER_desc");
            case GachaType.LEGEND: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_LEGEND_desc");
            case GachaType.ROYAL_RUMBLE: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_ROYAL_RUMBLE_desc");
            case GachaType.NXT: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_NXT_desc");
            case GachaType.NXT_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_NXT_SUPER_desc");
            case GachaType.RANK_UP_WEIGHTS: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_RANK_UP_WEIGHTS_desc");
            case GachaType.RANK_UP_WEIGHTS_SUPER: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_RANK_UP_WEIGHTS_SUPER_desc");
            default: return I2.Loc.ScriptLocalization.Get("k_ITEM_SHARD_desc");
            }
		case eItemCategory.SPONSORED_EV_POINTS:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_SPONSORED_EV_POINTS_desc");
		case eItemCategory.ALLIANCE_LOYALTY_POINTS:
			return I2.Loc.ScriptLocalization.Get("k_ITEM_AL_LOYALTY_desc");
        }

		return string.Empty;
	}

	/// <summary>
	/// Localized text naming where an item is obtained. Categories not listed default to the
	/// Playing source and outfits return empty. Subtypes missing from a table fall through to an
	/// empty string.
	/// </summary>
	public static string GetSource(ItemInfo item)
	{
		switch(item.Item)
		{
		case eItemCategory.BOOSTS:
			// Boosts whose Subtype2 equals the XP or NORMAL pack content value name Playing as the
			// source; any other value gives the daily event source.
			if (item.Subtype2 == (int)eBoostsPackContentType.XP || item.Subtype2 == (int)eBoostsPackContentType.NORMAL)
				return I2.Loc.ScriptLocalization.Get("k_SOURCE_Playing");
			else
				return I2.Loc.ScriptLocalization.Get("k_SOURCE_EventDaily");
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			// The same Subtype2 test applies here. If it passes, tiers 1 to 3 name the story gacha
			// and tiers 4 and 5 name Playing; other tiers fall out to an empty string.
			if (item.Subtype2 == (int)eBoostsPackContentType.XP || item.Subtype2 == (int)eBoostsPackContentType.NORMAL)
			{
				switch ((eTierType)item.Subtype1)
				{
				case eTierType.TIER_1: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaStory");
				case eTierType.TIER_2: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaStory");
				case eTierType.TIER_3: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaStory");
				case eTierType.TIER_4: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Playing");
				case eTierType.TIER_5: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Playing");
				}
			}
			else
				return I2.Loc.ScriptLocalization.Get("k_SOURCE_EventDaily");

			break;
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			// When the test passes, rank-up materials of tiers 1 to 5 all name the event gacha.
			if (item.Subtype2 == (int)eBoostsPackContentType.XP || item.Subtype2 == (int)eBoostsPackContentType.NORMAL)
			{
				switch ((eTierType)item.Subtype1)
				{
				case eTierType.TIER_1: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaEvent");
				case eTierType.TIER_2: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaEvent");
				case eTierType.TIER_3: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaEvent");
				case eTierType.TIER_4: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaEvent");
				case eTierType.TIER_5: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaEvent");
				}
			}
			else
				return I2.Loc.ScriptLocalization.Get("k_SOURCE_EventDaily");

			break;
		case eItemCategory.CURRENCY:
			switch ((NorneRex.eCurrency)item.Subtype1)
			{
			case NorneRex.eCurrency.Cash: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Fight");
			case NorneRex.eCurrency.Gold: return I2.Loc.ScriptLocalization.Get("k_SOURCE_EpisodeEnd");
            case NorneRex.eCurrency.Hustle: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightVersus");
            case NorneRex.eCurrency.Stable: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent"); 
            }
			break;
		case eItemCategory.ENERGY_REFILLS:
			return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
		case eItemCategory.HEAL_REVIVE_KIT:
			// Base kits come from the hourly gacha, the heal kit XL names episodes, and all the
			// larger sizes name the store.
			switch ((eHealKitType)item.Subtype1)
			{
			case eHealKitType.HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaHourly");
			case eHealKitType.HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Episode");
			case eHealKitType.HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaHourly");
			case eHealKitType.REVIVE_KIT_XL:return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.TEAM_HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaHourly");
			case eHealKitType.TEAM_HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.TEAM_HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.TEAM_HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.TEAM_REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaHourly");
			case eHealKitType.TEAM_REVIVE_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.TEAM_REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			case eHealKitType.TEAM_REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Store");
			}
			break;
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			// Alliance kits: base sizes from the alliance gacha, XL from alliance fights, and XXL
			// and 3XL from alliance events.
			switch((eAllianceHealKitType)item.Subtype1)
			{
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaAlliance");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightAlliance");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			case eAllianceHealKitType.ALLIANCE_HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaAlliance");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightAlliance");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			case eAllianceHealKitType.ALLIANCE_REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaAlliance");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightAlliance");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			case eAllianceHealKitType.ALLIANCE_TEAM_HEAL_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaAlliance");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightAlliance");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_XXL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			case eAllianceHealKitType.ALLIANCE_TEAM_REVIVE_KIT_3XL: return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
			}
			break;
		case eItemCategory.XP:
			return I2.Loc.ScriptLocalization.Get("k_SOURCE_Fight");
		case eItemCategory.GACHA_SHARDS:
			// All three PPV types share one source. Shard types not listed default to Playing.
			switch ((GachaType)item.Subtype1)
			{
			case GachaType.PPV_MAIN: case GachaType.PPV_RAW: case GachaType.PPV_SMACKDOWN:
				return I2.Loc.ScriptLocalization.Get("k_SOURCE_PPV");
			case GachaType.STAR1_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Quests");
			case GachaType.STAR2_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaVersus");
			case GachaType.STAR3_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_GachaEvent");
			case GachaType.STAR4_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Playing");
			case GachaType.STORY_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightStory");
			case GachaType.EVENT_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightEvent");
			case GachaType.VERSUS_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_FightVersus");
			case GachaType.ALLIANCE_SHARDS: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Playing");
			default: return I2.Loc.ScriptLocalization.Get("k_SOURCE_Playing");
			}
		case eItemCategory.SPONSORED_EV_POINTS:
			return I2.Loc.ScriptLocalization.Get("k_SOURCE_Event");
		case eItemCategory.ALLIANCE_LOYALTY_POINTS:
			return I2.Loc.ScriptLocalization.Get("k_SOURCE_AllianceEvent");
		case eItemCategory.CHAR_OUTFIT:
			return string.Empty;
		default:
			return I2.Loc.ScriptLocalization.Get("k_SOURCE_Playing");
		}

		return string.Empty;
	}

	/// <summary>
	/// Click handler. It does nothing for an empty NONE slot; otherwise it activates the item-info
	/// popup and passes it the current info. _info must be set.
	/// </summary>
	void OnButton_Select()
	{
		if (_info.Item == eItemCategory.NONE) return;

		PanelPopupItemInfo popup = PopupManager.GetInstance.ActivatePopUp<PanelPopupItemInfo>("PanelPopupItemInfo");
		popup.ShowPopup(_info);
	}
}
