/*
 * Drives one slot of a horizontally scrolling vault display and draws the vault entry placed in
 * it. InitItem places slot i at x = -256 + 256·i, and MoveItem moves it and wraps it across a
 * 768-unit span, calling the owner's callback with the slot index and a direction so the owner can
 * load a new entry. SetItem then shows the texture, sprite or gacha view for that entry, plus
 * rarity stars and a count badge. HideItem and ResetItem fade the whole slot out and back in.
 */
using UnityEngine;
using System;


using I2.Loc;

public class PanelMenuVaultMonitorObject : MonoBehaviour
{
	/// <summary>
	/// Wrap limit: a slot past ±384 jumps by 2·384 = 768, the width of three 256-unit slots.
	/// </summary>
	public const int OFFSET_MAX = 384;

	public GameObject objTexture;
	public UITexture textureItem;
	
	public GameObject objSprite;
	public UISprite spriteItem;
	public UISprite spriteItemOverlay;
	
	public GameObject objGacha;
	public UISprite spriteGacha;
	public UISprite spriteGachaOverlay;
	public UISprite spriteGachaOverlay2;
	
	public GameObject objRarity;
	public UIGrid gridRarity;
	public UISprite[] spriteRarity;
	public GameObject objHero;

	public GameObject objOutfit;
	
	public GameObject objCount;
	public UILabel labelCount;
	public UISprite spriteCount;

	/// <summary>
	/// _index is the slot's fixed position number; _indexItem is whatever entry index SetItem last
	/// received.
	/// </summary>
	int _index;
	int _indexItem;

	Vector3 _offset;
	Action<int, int> _callback;
	Transform _transform;

	public int Index
	{
		get { return _index; }
	}

	public int IndexItem
	{
		get { return _indexItem; }
	}

	public float Offset
	{
		get { return _offset.x; }
	}

	public void InitItem(int i, Action<int, int> callback)
	{
		_index = i;
		_callback = callback;
		
		// Slots 0, 1 and 2 start at -256, 0 and 256.
		_offset.x = -256+256*i;

		_transform = transform;
		_transform.localPosition = _offset;
	}

	/// <summary>
	/// Example: offset -300 moved by -100 gives -400, which is below -384, so it becomes 368 and
	/// the callback gets +1. A single move larger than the span is wrapped only once.
	/// </summary>
	public void MoveItem(float distance)
	{
		_offset.x += distance;

		if (_offset.x < -OFFSET_MAX)
		{
			_offset.x += 2*OFFSET_MAX;

			if (_callback != null)
			{
				_callback(_index, +1);
			}
		}
		else if (_offset.x > OFFSET_MAX)
		{
			_offset.x -= 2*OFFSET_MAX;
			
			if (_callback != null)
			{
				_callback(_index, -1);
			}
		}
		
		_transform.localPosition = _offset;
	}

	public void HideItem(float time)
	{
		// Fades to fully transparent over the given time; ResetItem sets full opacity at once
		// because its duration is zero.
		TweenAlpha.Begin(gameObject, time, 0f, 0f);
	}

	public void ResetItem()
	{
		TweenAlpha.Begin(gameObject, 0f, 1f, 0f);
	}
	
	/// <summary>
	/// Only characters and the material categories compute stars; other categories keep -2, so the
	/// rarity row is hidden for them.
	/// </summary>
	public void SetItem(int index, Texture t, VaultItem item)
	{
		int i;
		int stars = -2; //negative one is for no rarity to show, negative 2 is for no rarity handling
		
		_indexItem = index;
		
		switch (item.Item)
		{
		case eItemCategory.CHARACTERS:
			objTexture.SetActive(true);
			objSprite.SetActive(false);
			objGacha.SetActive(false);
			objOutfit.SetActive(false);
			
			textureItem.mainTexture = t;
			stars = CharacterDetails.GetCharacterStars((eRarity) item.Subtype2);
			break;

		case eItemCategory.CHAR_OUTFIT:
			objTexture.SetActive(true);
			objSprite.SetActive(false);
			objGacha.SetActive(false);
			objOutfit.SetActive(true);
			
			textureItem.mainTexture = t;
			break;
			
		case eItemCategory.GACHA:
		case eItemCategory.GACHA_SHARDS:
			Gacha gachaRef = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference((GachaType) item.Subtype);
			if (gachaRef == null)
			{
				// When no gacha definition exists for the subtype, the entry falls back to the
				// generic sprite view.
				goto default;
			}

			objGacha.SetActive(true);
			objSprite.SetActive(false);
			objTexture.SetActive(false);
			objOutfit.SetActive(false);
			
			objGacha.transform.localScale = Vector3.one*GetScale(item.Item);

			// Gachas and shards use different sprite paths from the same definition; the second
			// overlay keeps whatever color it already had.
			switch (item.Item)
			{
			case eItemCategory.GACHA:
				spriteGacha.spriteName = gachaRef.m_Path2DBase;
				spriteGacha.color = gachaRef.m_ColorBase;
				spriteGacha.MakePixelPerfect();

				if (!String.IsNullOrEmpty(gachaRef.m_Path2DOverlay1))
				{
					spriteGachaOverlay.enabled = true;
					spriteGachaOverlay.spriteName = gachaRef.m_Path2DOverlay1;
					spriteGachaOverlay.color = gachaRef.m_ColorOverlay;
					spriteGachaOverlay.MakePixelPerfect();
				}
				else
				{
					spriteGachaOverlay.enabled = false;
				}

				if (!String.IsNullOrEmpty(gachaRef.m_Path2DOverlay2))
				{
					spriteGachaOverlay2.enabled = true;
					spriteGachaOverlay2.spriteName = gachaRef.m_Path2DOverlay2;
					spriteGachaOverlay2.MakePixelPerfect();
				}
				else
				{
					spriteGachaOverlay2.enabled = false;
				}
				break;

			case eItemCategory.GACHA_SHARDS:
				spriteGacha.spriteName = gachaRef.m_PathShardBase;
				spriteGacha.color = gachaRef.m_ColorBase;
				spriteGacha.MakePixelPerfect();

				if (!String.IsNullOrEmpty(gachaRef.m_PathShardOverlay1))
				{
					spriteGachaOverlay.enabled = true;
					spriteGachaOverlay.spriteName = gachaRef.m_PathShardOverlay1;
					spriteGachaOverlay.color = gachaRef.m_ColorOverlay;
					spriteGachaOverlay.MakePixelPerfect();
				}
				else
				{
					spriteGachaOverlay.enabled = false;
				}

				if (!String.IsNullOrEmpty(gachaRef.m_PathShardOverlay2))
				{
					spriteGachaOverlay2.enabled = true;
					spriteGachaOverlay2.spriteName = gachaRef.m_PathShardOverlay2;
					spriteGachaOverlay2.MakePixelPerfect();
				}
				else
				{
					spriteGachaOverlay2.enabled = false;
				}
				break;
			}
			break;

//special handling for shards
		case eItemCategory.OVERDRIVE_MATERIAL:		
		case eItemCategory.SKILL_MATERIAL_SMASH:
		case eItemCategory.SKILL_MATERIAL_STYLE:
		case eItemCategory.SKILL_MATERIAL_STEAL:
			// Materials take their star count from Subtype and then share the generic sprite
			// display.
			stars = CharacterDetails.GetCharacterStars((eRarity) item.Subtype);
			goto default;
			
		default:
			objSprite.SetActive(true);
			objGacha.SetActive(false);
			objTexture.SetActive(false);
			objOutfit.SetActive(false);
			
			objSprite.transform.localScale = Vector3.one*GetScale(item.Item);

			spriteItem.spriteName = PanelMenuItemObject.GetIcon(item.Item, item.Subtype, item.Subtype2);
			spriteItem.color = PanelMenuItemObject.GetIconColor(item.Item, item.Subtype, item.Subtype2);
			spriteItem.MakePixelPerfect();

			string overlay = PanelMenuItemObject.GetIconOverlay(item.Item, item.Subtype, item.Subtype2);
			if (!String.IsNullOrEmpty(overlay))
			{
				spriteItemOverlay.enabled = true;
				spriteItemOverlay.spriteName = overlay;
				spriteItemOverlay.MakePixelPerfect();
			}
			else
			{
				spriteItemOverlay.enabled = false;
			}
			break;
		}
		
		if (stars > -2)
		{
			// The activeSelf checks call SetActive only when the visibility actually changes.
			if (!objRarity.activeSelf)
			{
				objRarity.SetActive(true);
			}

			if (stars > -1)
			{
				// With 5 rarity sprites and stars = 3, the first three are shown and the grid is
				// laid out again; stars = -1 shows objHero instead.
				for (i=0; i<spriteRarity.Length; i++)
				{
					spriteRarity[i].cachedGameObject.SetActive(i < stars);
				}

				gridRarity.Reposition();

				if (objHero.activeSelf)
				{
					objHero.SetActive(false);
				}
			}
			else if (!objHero.activeSelf)
			{
				objHero.SetActive(true);
			}
		}
		else if (objRarity.activeSelf)
		{
			objRarity.SetActive(false);
		}
		
		if (item.Count > 1)
		{
			if (!objCount.activeSelf)
			{
				objCount.SetActive(true);
			}
			
			// The badge widens with the text: a printed width of 40 gives (int)(52) + 64 = 116.
			labelCount.text = string.Format("x{0}", item.Count);
			spriteCount.width = (int) (labelCount.printedSize.x*1.3f)+64;
		}
		else if (objCount.activeSelf)
		{
			objCount.SetActive(false);
		}
	}

	/// <summary>
	/// Scale for the sprite or gacha view by category; categories not listed get 1.25.
	/// </summary>
	static float GetScale(eItemCategory item)
	{
		switch (item)
		{
		case eItemCategory.BOOSTS:
		case eItemCategory.ENERGY_REFILLS:
			return 0.75f;
			
		case eItemCategory.HEAL_REVIVE_KIT:
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			return 0.85f;
			
		case eItemCategory.GACHA:
		case eItemCategory.GACHA_SHARDS:
		case eItemCategory.CHARACTERS:
			return 1f;
			
		default:
			return 1.25f;
		}
	}
}
