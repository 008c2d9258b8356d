/*
 * Base card for one character in the squad menus. It stores the character's id, rarity and
 * ownership, switches among display states, and redraws the portrait, name, class sprite, frame,
 * stars or hero marker, tint and rating from a CharacterDetails. Each EnableSquad* method first
 * calls ChangeState to show or hide the info and hidden widgets, and then refreshes. RefreshSquad
 * reads _state to choose the frame, the tint and which rating to show, so the state must be set
 * before the refresh. Subclasses widen the layout through SquadLarge, add overlays by overriding
 * the refresh, and fill in the empty hooks. Static helpers map rarities, classes, shows and
 * genders to sprites and colours, and compare cards for sorting.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PanelMenuSquadObject : MonoBehaviour
{
	public const string SPRITE_STAR 			= "SquadStar";
	public const string SPRITE_STAR_OVERDRIVE	= "SquadStarOverdrive";
	public const string SPRITE_HERO 			= "StarHero";
	public const string SPRITE_HERO_OVERDRIVE	= "StarHeroOverdrive";

	[Header( "Base" )]
	public UIWidget widgetCard;
	public UISprite spriteFrame;
	public UITexture textureCharacter;
	public UIWidget widgetInfo;
	public UISprite spriteInfoBkg;
	public UILabel labelRating;
	public UISprite spriteType;
	public UIGrid gridStars;
	public UISprite[] spriteStars;
	public GameObject objHero;
	public UISprite spriteHero;
	public UILabel labelName;
	public UIWidget widgetHidden;
	
	protected bool highlighted;
	
	protected bool _activeDef;
	protected bool _owned;
	
	private int _level;
	
	private int _rating;
	private int _ratingAdjusted;
	
	private eRarity _rarity;
	private eCharacterColors _type;
	
	private eCharacterNames _id;
	
	/// <summary>
	/// NONE means the card is hidden; ChangeState is the only place this field changes.
	/// </summary>
	protected eSquadState _state = eSquadState.NONE;
	
	public bool Owned
	{
		get { return _owned; }
		set { _owned = value; }
	}
	
	public int Rating
	{
		get { return _rating; }
	}
	
	public int RatingAdjusted
	{
		get { return _ratingAdjusted; }
	}

	public eRarity Rarity
	{
		get { return _rarity; }
	}
	
	public eCharacterColors Type
	{
		get { return _type; }
	}
	
	public eCharacterNames CharID
	{
		get { return _id; }
	}

	public eSquadState State
	{
		get { return _state; }
	}
	
	/// <summary>
	/// List cards return true here, which picks the Large frame sprites, raises the portrait by 44,
	/// and keeps the portrait Simple instead of Advanced.
	/// </summary>
	protected virtual bool SquadLarge
	{
		get { return false; }
	}
	
	/// <summary>
	/// This only stores the identity; nothing is drawn until an EnableSquad* call.
	/// </summary>
	public void InitSquad( eCharacterNames e, eRarity r, bool owned = false )
	{
		_id = e;
		_rarity = r;
		_owned = owned;		
	}
	
	public void InitSquad( CharacterDetails details, bool owned = false )
	{
		_id = details.CharNameEnum;
		_rarity = details.CharacterRarity;
		_owned = owned;
		
		// The card is drawn with whatever state it already has, because no state change happens
		// here.
		RefreshSquad( details );
	}

	public void DisableSquad()
	{
		ChangeState( eSquadState.NONE );	
	}

	/// <summary>
	/// Undoes the widgets of the old state, then applies those of the new one. For example, going
	/// from HIDDEN to INFO hides widgetHidden and shows widgetInfo. Entering the current state
	/// again does nothing, except that NONE still deactivates the object if it is active.
	/// </summary>
	private void ChangeState( eSquadState newState )
	{
		if( _state == newState )
		{
			if( newState == eSquadState.NONE )
			{
				if( gameObject.activeSelf )
				{
					gameObject.SetActive(false);
				}
			}
				
			return;
		}
		
		switch( _state )
		{
			// Leaving NONE is what reactivates the object, so the first state change out of NONE
			// shows the card.
			case eSquadState.NONE:
				if( !gameObject.activeSelf )
				{
					gameObject.SetActive(true);
				}
				break;
			case eSquadState.ALL:
			case eSquadState.INFO:
			case eSquadState.INFO_TAG:
			case eSquadState.SELECT:
			case eSquadState.DEFENSE:
				if( widgetInfo != null )
				{
					widgetInfo.cachedGameObject.SetActive(false);
				}
				break;
			case eSquadState.HIDDEN:
				if( widgetHidden != null )
				{
					widgetHidden.cachedGameObject.SetActive(false);
				}
				if( widgetInfo != null )
				{
					widgetInfo.cachedGameObject.SetActive( true );
				}
				break;
			case eSquadState.INACTIVE:
				if( widgetInfo != null )
				{
					widgetInfo.cachedGameObject.SetActive( true );
				}
				break;
		}
		
		switch( newState )
		{
			case eSquadState.NONE:
				if( gameObject.activeSelf )
				{
					gameObject.SetActive(false);
				}
				break;
			case eSquadState.ALL:
			case eSquadState.INFO:
			case eSquadState.INFO_TAG:
			case eSquadState.SELECT:
			case eSquadState.DEFENSE:
				if( widgetInfo != null )
				{
					widgetInfo.cachedGameObject.SetActive( true );
				}
				break;
			case eSquadState.HIDDEN:
				if( widgetHidden != null )
				{
					widgetHidden.cachedGameObject.SetActive( true );
				}
				if( widgetInfo != null )
				{
					widgetInfo.cachedGameObject.SetActive( false );
				}
				break;
			case eSquadState.INACTIVE:
				if( widgetInfo != null )
				{
					widgetInfo.cachedGameObject.SetActive( false );
				}
				break;
		}
		
		_state = newState;	
	}

	private void RefreshSquad()
	{
		RefreshSquad( GameManager.Instance.MyPlayerData.GetOwnedCharacter( _id, _rarity ) );
	}

	/// <summary>
	/// Converts an owned record to its details; subclasses override this to add owned-only display
	/// before calling it.
	/// </summary>
	protected virtual void RefreshSquad( COwnedCharacter ownedData )
	{
		RefreshSquad( ownedData != null ? ownedData.Character : null );
	}
	
	public virtual void RefreshSquad( CharacterDetails data )
	{		
		// Null data logs an error and falls back to NONE, which hides the card.
		if( data == null )
		{
			Debug.LogError( "No CharacterDetails!" );
			DisableSquad();
			return;
		}

		textureCharacter.mainTexture = data.GetCharacterTexture();
		
		if (textureCharacter.mainTexture == null)
		{
			textureCharacter.mainTexture = CharacterDetails.GetNoneCharacterTexture();
		}
		
		// MakePixelPerfect runs while the type is Simple; small cards switch to Advanced only
		// afterwards.
		textureCharacter.type = UIBasicSprite.Type.Simple;
		textureCharacter.cachedTransform.localPosition = GetCharacterPosition( data.CharNameEnum, data.CharacterRarity, SquadLarge );
		textureCharacter.MakePixelPerfect();
		
		if( !SquadLarge )
		{
			textureCharacter.type = UIBasicSprite.Type.Advanced;
		}

		if( labelName != null )
		{
			labelName.text = data.GetNameDisplay();
		
			if( !string.IsNullOrEmpty( labelName.text ) )
			{
				labelName.text = labelName.text.ToUpper();
			}
		}
		
		spriteType.spriteName = GetTypeSprite( data.CharacterColor );
		spriteType.MakePixelPerfect();

		// In SELECT, RefreshSquadSelect has already called this hook with the opponent data before
		// this refresh runs, so the hook is called here with no opponent only in other states.
		if( _state != eSquadState.SELECT )
		{
			ShowClassAdvantageOnPreFight( data, null );
		}
		
		// A HIDDEN card always uses SquadFrame3, the sprite GetCharacterFrame gives for STAR_3 on
		// small cards, whatever its rarity or size.
		spriteFrame.spriteName = _state == eSquadState.HIDDEN ? "SquadFrame3" : GetCharacterFrame( data.CharacterRarity, SquadLarge );
		spriteFrame.MakePixelPerfect();

		// Heroes show a single hero marker in place of the stars. An overdrive level above zero
		// swaps in the overdrive sprites, both here and for the stars.
		if( data.CharacterRarity == eRarity.HERO )
		{
			spriteHero.spriteName = data.OverDriveLevel > 0 ? SPRITE_HERO_OVERDRIVE : SPRITE_HERO;
			spriteHero.MakePixelPerfect();
			
			if( !objHero.activeSelf )
			{
				objHero.SetActive(true);
			}

			if( gridStars.gameObject.activeSelf )
			{
				gridStars.gameObject.SetActive(false);
			}
		}
		else
		{
			int i;
			// The star count is the rarity's numeric value plus one. A rarity whose value is 2
			// turns on the first three stars and hides the rest.
			int stars = (int)data.CharacterRarity + 1;
			
			for( i = 0; i < spriteStars.Length; i++ )
			{
				spriteStars[i].spriteName = data.OverDriveLevel > 0 ? SPRITE_STAR_OVERDRIVE : SPRITE_STAR;
				spriteStars[i].cachedGameObject.SetActive(i < stars);
			}

			if( objHero.activeSelf )
			{
				objHero.SetActive(false);
			}

			if( !gridStars.gameObject.activeSelf )
			{
				gridStars.gameObject.SetActive(true);
			}
			
			// The grid is re-enabled and repositioned so the visible stars are laid out again
			// after the count changes.
			gridStars.enabled = true;
			gridStars.Reposition();
		}
		
		// INACTIVE fades the portrait and frame to dark grey over half a second. HIDDEN snaps the
		// portrait to a black silhouette. Every other state snaps both to white, which undoes any
		// earlier tint.
		if( _state == eSquadState.INACTIVE )
		{
			TweenColor.Begin( textureCharacter.cachedGameObject, 0.5f, new Color( 0.25f, 0.25f, 0.25f, 1 ) );
			TweenColor.Begin( spriteFrame.cachedGameObject, 0.5f, new Color( 0.25f, 0.25f, 0.25f, 1 ) );
		}
		else if( _state == eSquadState.HIDDEN )
		{
			TweenColor.Begin( textureCharacter.cachedGameObject, 0, new Color( 0, 0, 0, 1 ) );
			TweenColor.Begin( spriteFrame.cachedGameObject, 0, Color.white );
		}
		else
		{
			TweenColor.Begin( textureCharacter.cachedGameObject, 0, Color.white );
			TweenColor.Begin( spriteFrame.cachedGameObject, 0, Color.white );
		}
		
		// The rating source depends on the state: the class-bonus rating for SELECT and INFO_TAG,
		// the synergy rating for INFO, and the plain rating otherwise. Subtracting 0.01 before
		// rounding up keeps a tiny float excess from adding a point: 87.004 shows 87, while 87.3
		// shows 88.
		if( _state == eSquadState.SELECT || _state == eSquadState.INFO_TAG )
		{
			_rating = Mathf.CeilToInt( data.m_CharRatingClassBonus - 0.01f);
		}
		else if( _state == eSquadState.INFO )
		{
			_rating = Mathf.CeilToInt( data.m_CharRatingSynergy - 0.01f);
		}
		else
		{
			_rating = Mathf.CeilToInt( data.CharRating - 0.01f);
		}
		
		// In SELECT the label is left to RefreshSquadSelect.
		if( _state != eSquadState.SELECT )
		{
			labelRating.text = _rating.ToString();
		}
	}

	public void EnableSquadAll()
	{
		ChangeState( eSquadState.ALL );
		
		if( _owned )
		{
			RefreshSquad( GameManager.Instance.MyPlayerData.GetOwnedCharacter( _id, _rarity ) );
		}
		else
		{
			RefreshSquad( GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter( _id, _rarity ) );
		}
	}
	
	public void EnableSquadInfo()
	{
		ChangeState( eSquadState.INFO );
		
		if( _owned )
		{
			RefreshSquad( GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails( _id, _rarity ) );
		}
		else
		{
			RefreshSquad( GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter( _id, _rarity ) );
		}
	}
	
	public void EnableSquadInfo( CharacterDetails details )
	{
		ChangeState( eSquadState.INFO );
		RefreshSquad( details );
	}
	
	public void EnableSquadInfoTag( CharacterDetails details )
	{
		ChangeState( eSquadState.INFO_TAG );
		RefreshSquad( details );
	}
	
	public void EnableSquadSelect( CharacterDetails details, OpponentData oppData )
	{
		ChangeState( eSquadState.SELECT );
		
		RefreshSquadSelect( details, oppData );
	}
	
	/// <summary>
	/// The label is written here because RefreshSquad skips it in SELECT. RefreshSquad still
	/// recomputes _rating afterwards.
	/// </summary>
	public void RefreshSquadSelect( CharacterDetails details, OpponentData oppData )
	{		
		_rating = Mathf.CeilToInt( _state == eSquadState.SELECT ? details.m_CharRatingClassBonus : details.CharRating );
		
		labelRating.text = _rating.ToString();

		ShowClassAdvantageOnPreFight( details, oppData );
		
		RefreshSquad( details );
	}
	
	/// <summary>
	/// Empty hook; subclasses fill it in.
	/// </summary>
	protected virtual void ShowClassAdvantageOnPreFight( CharacterDetails details, OpponentData oppData )
	{
	}
	
	public void EnableSquadDefense( bool active, bool owned )
	{
		ChangeState( eSquadState.DEFENSE );
		
		_activeDef = active;
		
		// Owned cards use the player's owned copy, looked up by id and rarity; other cards use the
		// master collection.
		if( owned )
		{
			RefreshSquad();
		}
		else
		{
			RefreshSquad( GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter( _id, _rarity ) );
		}
	}
	
	public void EnableSquadInactive( CharacterDetails details )
	{
		ChangeState( eSquadState.INACTIVE );	
		RefreshSquad( details );
	}

	/// <summary>
	/// Dims the card to 0.5 grey by colour alone, without changing the state; the INACTIVE state
	/// instead tweens the portrait and frame.
	/// </summary>
	public virtual void EnableSquadInactive( bool inactive )
	{
		Color c1 = inactive ? new Color( 0.5f, 0.5f, 0.5f, 1 ) : Color.white;
		
		spriteFrame.color = spriteHero.color = spriteType.color = labelRating.color = labelName.color = textureCharacter.color = spriteInfoBkg.color = c1;

		for( int i = 0 ; i < spriteStars.Length ; i++ )
		{
			spriteStars[i].color = c1;
		}
	}

	public void EnableSquadHidden( CharacterDetails details )
	{
		ChangeState( eSquadState.HIDDEN );	
		RefreshSquad( details );
	}
	
	public virtual void UpdateHeal( float heal )
	{
	}
	
	public virtual void UpdateHealth( float health, float healthMax, bool defeated )
	{
	}

	/// <summary>
	/// The id and rarity are ignored: list cards raise the portrait to y = 44, and other cards
	/// centre it.
	/// </summary>
	public static Vector3 GetCharacterPosition( eCharacterNames id, eRarity rarity, bool list = false )
	{
		return list ? new Vector3( 0, 44 ) : Vector3.zero;
	}
	
	/// <summary>
	/// Unmatched rarities fall back to the first-rarity frame.
	/// </summary>
	public static string GetCharacterFrame( eRarity rarity, bool list = false )
	{
		switch( rarity )
		{
			case eRarity.STAR_1:
				return list ? "SquadFrameLarge1" : "SquadFrame1";
			case eRarity.STAR_2:
				return list ? "SquadFrameLarge2" : "SquadFrame2";
			case eRarity.STAR_3:
				return list ? "SquadFrameLarge3" : "SquadFrame3";
			case eRarity.STAR_4:
				return list ? "SquadFrameLarge4" : "SquadFrame4";
			case eRarity.HERO:
				return list ? "SquadFrameLarge5" : "SquadFrame5";
		}
		
		return list ? "SquadFrameLarge1" : "SquadFrame1";
	}

	public static string GetShowSprite( eShowType type )
	{
		switch( type )
		{
			case eShowType.RAW:
			case eShowType.RAW_ANNIVERSARY:
				return "IconRAWSmall";
			case eShowType.SMACKDOWN:
				return "IconSmackdownSmall";
			case eShowType.ICONS:
				return "IconLegendsSmall";
			case eShowType.FREE_AGENTS:
				return "IconMayhemSmall";
			default:
				return string.Empty;
		}
	}

	public static string GetGenderSprite( eFightGender gender )
	{
		return gender == eFightGender.FEMALE ? "IconFemaleWhite" : "IconMaleWhite";
	}

	public static string GetGenderSprite( eMoveGender gender )
	{
		return gender == eMoveGender.FEMALE_ONLY ? "IconFemaleWhite" : "IconMaleWhite";
	}
	
	/// <summary>
	/// Basic and advanced materials share the general class sprite. Any other unmatched value
	/// returns an empty string.
	/// </summary>
	public static string GetTypeSprite( eRankUpMaterialTypes type )
	{
		switch( type )
		{
			case eRankUpMaterialTypes.BASIC:
			case eRankUpMaterialTypes.ADVANCED:        
				return "ClassGeneral";
			case eRankUpMaterialTypes.BRAWLER:
				return "ClassBrawler";
			case eRankUpMaterialTypes.WILDCARD:        
				return "ClassWildcard";
			case eRankUpMaterialTypes.TECHNICAL:        
				return "ClassTechnical";
			case eRankUpMaterialTypes.POWERHOUSE:        
				return "ClassPowerhouse";
			case eRankUpMaterialTypes.HIGHFLYER:        
				return "ClassHighflyer";
			case eRankUpMaterialTypes.SHOWMAN:        
				return "ClassShowman";
		}
		
		return string.Empty;
	}
	
	public static string GetTypeSprite( eCharacterColors type )
	{
		switch( type )
		{
			case eCharacterColors.TRANSPERENT:        
				return "ClassGeneral";
			case eCharacterColors.BRAWLER:
				return "ClassBrawler";
			case eCharacterColors.WILDCARD:        
				return "ClassWildcard";
			case eCharacterColors.TECHNICAL:        
				return "ClassTechnical";
			case eCharacterColors.POWERHOUSE:        
				return "ClassPowerhouse";
			case eCharacterColors.HIGHFLYER:        
				return "ClassHighflyer";
			case eCharacterColors.SHOWMAN:        
				return "ClassShowman";
		}
		
		return string.Empty;
	}
	
	public static Color GetTypeColor( eRankUpMaterialTypes type )
	{
		switch( type )
		{
			case eRankUpMaterialTypes.BRAWLER:
				return Utility.ColorConvert( 0f, 255f, 84f );
			case eRankUpMaterialTypes.WILDCARD:
				return Utility.ColorConvert( 255f, 0f, 0f );
			case eRankUpMaterialTypes.TECHNICAL:        
				return Utility.ColorConvert( 255f, 216f, 0f );
			case eRankUpMaterialTypes.POWERHOUSE:        
				return Utility.ColorConvert( 0f, 168f, 255f );
			case eRankUpMaterialTypes.HIGHFLYER:        
				return Utility.ColorConvert( 255f, 99f, 0f );
			case eRankUpMaterialTypes.SHOWMAN:        
				return Utility.ColorConvert( 240f, 0f, 255f );
		}
		
		return Color.white;
	}
	
	/// <summary>
	/// The experience flag changes only the brawler colour, to a darker green; unmatched classes
	/// get white.
	/// </summary>
	public static Color GetTypeColor( eCharacterColors type, bool experience )
	{
		switch( type )
		{
			case eCharacterColors.BRAWLER:
				return experience ? Utility.ColorConvert( 0, 192, 63 ) : Utility.ColorConvert( 0, 255, 84 );
			case eCharacterColors.WILDCARD:
				return Utility.ColorConvert( 255, 0, 0 );
			case eCharacterColors.TECHNICAL:        
				return Utility.ColorConvert( 255, 216, 0 );
			case eCharacterColors.POWERHOUSE:        
				return Utility.ColorConvert( 0, 168, 255 );
			case eCharacterColors.HIGHFLYER:        
				return Utility.ColorConvert( 255, 99, 0 );
			case eCharacterColors.SHOWMAN:        
				return Utility.ColorConvert( 240, 0, 255 );
		}
		
		return Color.white;
	}

	private static Color GetAdvantageColor( int adv )
	{
		if( adv > 0 )
		{
			return Color.green;
		}
		else if( adv < 0 )
		{
			return Color.red;
		}
		
		return new Color( 0, 0, 0, 0 );
	}
	
	public static int GetWeaponSort( eCharacterColors type )
	{
		return (int)type;
	}
	
	/// <summary>
	/// Orders by v1 and v2 ascending, then by higher Rating first, then by lower CharID. With equal
	/// keys, a card rated 90 sorts before one rated 80.
	/// </summary>
	public static int Compare( PanelMenuSquadObject x, PanelMenuSquadObject y, int v1, int v2 )
	{
		if( v1 != v2 )
		{
			return v1.CompareTo( v2 );
		}

		return x.Rating != y.Rating ? y.Rating.CompareTo( x.Rating ) : ( (int)x.CharID ).CompareTo( (int)y.CharID );
	}
}
