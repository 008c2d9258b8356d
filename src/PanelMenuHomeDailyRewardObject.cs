/*
 * Shows one daily reward: SetupItem stores the reward's manager and fills the visuals from the
 * reward's item, and the UpdateTime setter switches between the timer and collect objects. SetItem
 * picks one of three displays by item category, a character portrait with stars, a gacha sprite
 * with up to two overlays, or a plain icon, then activates that container and hides the other two.
 */
using UnityEngine;
using RG_DailyRewards;

//------------------------------------------------------------------------
public class PanelMenuHomeDailyRewardObject : MonoBehaviour
{
	/// <summary>
	/// Read by the daily reward rotator to fill labelTimer with the time left to unlock.
	/// </summary>
	public RG_DailyRewardManager rewardManager { get; private set; }

	/// <summary>
	/// Set at the end of SetupItem; the list builder only sets up clones where this is still false.
	/// </summary>
	public bool HasSetup { get; private set; }


	// OBJ
	public GameObject objItem;
	public UISprite spriteItem;
	public UISprite spriteItemOverlay;

	public GameObject objCharacter;
	public UITexture textureCharacter;
	public UIGrid gridStars;
	/// <summary>
	/// Pool of star sprites; only the first N are shown, where N is the character's star count.
	/// </summary>
	public UISprite[] spriteStars;

	public GameObject objGacha;
	public UISprite spriteGacha;
	public UISprite spriteGachaOverlay;
	public UISprite spriteGachaOverlay2;

	public GameObject objCollect;
	public GameObject objTimer;
	public UILabel labelTimer;
	
	public GameObject objComingSoon;

	//------------------------------------------------------------------------
	public bool UpdateTime
	{
		get { return _timeUpdate; }
		// Keeps objCollect and objTimer opposite: true shows the timer, false shows the collect
		// object.
		set
		{
			_timeUpdate = value;
			objCollect.SetActive(!_timeUpdate);
			objTimer.SetActive(_timeUpdate);
		}
	}
	private bool _timeUpdate = false;

	/// <summary>
	/// Sets up the panel menu object with a specified daily reward structure
	/// </summary>
	/// <param name="a_RewardItem">the daily reward the panel object is to be populated with </param>
	/// <param name="a_RewardManager">the manager the daily reward belongs to</param>
	public void SetupItem(RG_RawRewardData a_RewardItem, RG_DailyRewardManager a_RewardManager)
	{
		rewardManager = a_RewardManager;
		SetItem(new ItemInfo(a_RewardItem.RewardItem));

		// The timer is switched on here regardless of status; the daily reward list sets
		// UpdateTime right after, which may hide it again.
		objTimer.SetActive(true);
		objComingSoon.SetActive(false);

		HasSetup = true;
	}

	/// <summary>
	/// Sets up the display state
	/// </summary>
	/// <param name="a_Item">info about the item</param>
	protected void SetItem(ItemInfo a_Item)
	{
		switch (a_Item.Item)
		{
			case eItemCategory.CHARACTERS:

				// The character is found by casting Subtype1 to a character name and Subtype2 to a
				// rarity.
				CharacterDetails characterDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter((eCharacterNames)a_Item.Subtype1, (eRarity)a_Item.Subtype2, false);
				textureCharacter.mainTexture = characterDetails.GetCharacterTexture();
				textureCharacter.MakePixelPerfect();

				for (int i = 0; i < spriteStars.Length; i++)
				{
					// Star i is shown only when i is below the star count, e.g. 3 stars with 5
					// sprites shows indices 0 to 2.
					spriteStars[i].cachedGameObject.SetActive(i < characterDetails.GetCharacterStars());
				}
				gridStars.enabled = true;
				// Repositioning after the toggles packs the visible stars together in the grid.
				gridStars.Reposition();

				objCharacter.SetActive(true);
				objItem.SetActive(false);
				objGacha.SetActive(false);
				break;
			case eItemCategory.GACHA:
			case eItemCategory.GACHA_SHARDS:

				Gacha gacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType)a_Item.Subtype1);
				// An unknown gacha type falls back to the plain icon display.
				if (gacha == null)
				{
					SetItemIcon(a_Item);
					break;
				}
				
				// A whole gacha uses the 2D sprite paths and shards use the shard paths; both
				// share the base and overlay colors.
				switch (a_Item.Item) 
				{
				case eItemCategory.GACHA:
					spriteGacha.spriteName = gacha.m_Path2DBase;
					spriteGacha.color = gacha.m_ColorBase;
					spriteGacha.MakePixelPerfect();

					// A null or empty path disables the overlay sprite rather than leaving an
					// earlier sprite showing.
					if (!string.IsNullOrEmpty(gacha.m_Path2DOverlay1))
					{
						spriteGachaOverlay.enabled = true;
						spriteGachaOverlay.spriteName = gacha.m_Path2DOverlay1;
						spriteGachaOverlay.color = gacha.m_ColorOverlay;
						spriteGachaOverlay.MakePixelPerfect();
					}
					else
						spriteGachaOverlay.enabled = false;
					
					if (!string.IsNullOrEmpty(gacha.m_Path2DOverlay2))
					{
						spriteGachaOverlay2.enabled = true;
						spriteGachaOverlay2.spriteName = gacha.m_Path2DOverlay2;
						// The second overlay keeps its own color; only its sprite is changed.
						spriteGachaOverlay2.MakePixelPerfect();
					}
					else
						spriteGachaOverlay2.enabled = false;
						
					break;
				case eItemCategory.GACHA_SHARDS:
					spriteGacha.spriteName = gacha.m_PathShardBase;
					spriteGacha.color = gacha.m_ColorBase;
					spriteGacha.MakePixelPerfect();

					if (!string.IsNullOrEmpty(gacha.m_PathShardOverlay1))
					{
						spriteGachaOverlay.enabled = true;
						spriteGachaOverlay.spriteName = gacha.m_PathShardOverlay1;
						spriteGachaOverlay.color = gacha.m_ColorOverlay;
						spriteGachaOverlay.MakePixelPerfect();
					}
					else
						spriteGachaOverlay.enabled = false;
						
					// Same rule as the first shard overlay: no path disables the sprite.
					if (!string.IsNullOrEmpty(gacha.m_PathShardOverlay2))
					{
						spriteGachaOverlay2.enabled = true;
						spriteGachaOverlay2.spriteName = gacha.m_PathShardOverlay2;
						spriteGachaOverlay2.MakePixelPerfect();
					}
					else
						spriteGachaOverlay2.enabled = false;
						
					break;
				}
				objGacha.SetActive(true);
				objItem.SetActive(false);
				objCharacter.SetActive(false);
				break;

			default:
				SetItemIcon(a_Item);
				break;
		}
	}

	/// <summary>
	/// Shows the item as a plain icon
	/// </summary>
	/// <param name="a_Item">info about the item</param>
	private void SetItemIcon(ItemInfo a_Item)
	{
		spriteItem.spriteName = PanelMenuItemObject.GetIcon(a_Item.Item, a_Item.Subtype1, a_Item.Subtype2);
		spriteItem.color = PanelMenuItemObject.GetIconColor(a_Item.Item, a_Item.Subtype1, a_Item.Subtype2);
		spriteItem.MakePixelPerfect();
		// Scales the icon's parent transform by a factor chosen only from the item category.
		spriteItem.cachedTransform.parent.localScale = Vector3.one * PanelMenuItemObject.GetIconScale(a_Item.Item);

		string overlay = PanelMenuItemObject.GetIconOverlay(a_Item.Item, a_Item.Subtype1, a_Item.Subtype2);
		// A null or empty overlay name disables the overlay sprite.
		if (!string.IsNullOrEmpty(overlay))
		{
			spriteItemOverlay.enabled = true;
			spriteItemOverlay.spriteName = overlay;
			spriteItemOverlay.MakePixelPerfect();
		}
		else
			spriteItemOverlay.enabled = false;
		objItem.SetActive(true);
		objCharacter.SetActive(false);
		objGacha.SetActive(false);
	}
}
