/*
 * Sets up one reward slot of the upgrade offer popup. InitItem attaches the given
 * PanelMenuItemObject, fills it from the ItemInfo, and styles its frame and glow by tier. It then
 * covers the slot through ResetItem. ToggleItem later removes the cover and fades the item in.
 */
using UnityEngine;

public class PanelPopupTitleOfferItemObject : MonoBehaviour
{
	public GameObject objHidden;
	public GameObject objItem;

	public UISprite spriteGlow;
	public UISprite spriteGlowBorder;
	public UISprite spriteGlowRay;

	public Color colorInfo2;
	public Color colorGlow2;
	public Color colorInfo3;
	public Color colorGlow3;

	private PanelMenuItemObject _item;

	public PanelMenuItemObject Item
	{
		get { return _item; }
	}

	public void InitItem(int tier, PanelMenuItemObject itemObj, ItemInfo info)
	{
		_item = itemObj;
		_item.InitItem(true);
		_item.EnableItem(info);

		// Tier 3 or higher gets the fourth frame and all three glow sprites. Tier 2 gets the third
		// frame and only the border glow. Lower tiers leave the frame and glows as they are.
		if(tier >= 3)
		{
			_item.spriteFrame.spriteName 			= "SquadFrame4";
			
			_item.spriteInfoBkg.applyGradient		= false;
			_item.spriteInfoBkg.color				= colorInfo3;
			
			spriteGlowBorder.color					= colorGlow3;
			spriteGlow.enabled = spriteGlowBorder.enabled = spriteGlowRay.enabled = true;
		}
		else if(tier == 2)
		{
			_item.spriteFrame.spriteName 			= "SquadFrame3";

			_item.spriteInfoBkg.applyGradient		= false;
			_item.spriteInfoBkg.color				= colorInfo2;

			spriteGlowBorder.color					= colorGlow2;
			spriteGlowBorder.enabled				= true;
		}

		ResetItem();
	}

	public void ResetItem()
	{
		if(objHidden.activeSelf == false)
		{
			objHidden.SetActive(true);
		}
		
		// Duration 0 sets the item's alpha to 0 at once, so the slot starts fully covered.
		TweenAlpha.Begin(objItem, 0, 0, 0);
	}

	public void ToggleItem()
	{
		if(objHidden.activeSelf == true)
		{
			objHidden.SetActive(false);
		}
		
		// Duration 0 makes the item fully opaque at once; any pacing comes from the caller.
		TweenAlpha.Begin(objItem, 0, 1, 0);
	}
}
