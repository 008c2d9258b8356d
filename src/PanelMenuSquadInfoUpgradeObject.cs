/*
 * Shows one level-up material as a selectable slot. EnableUpgrade fills the icon, overlay, class
 * sprite and XP label from an OwnedLevelUpMaterial and activates the object, and DisableUpgrade
 * clears that data and hides it. The selection highlight and the dimmed, unselectable look are
 * toggled separately, through SelectUpgrade and EnableDisableUpgradeSelection. ClaimUpgrade tweens
 * the slot toward a target, then disables it and runs a callback; ResetUpgrade restores scale and
 * position before the slot is reused.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;

public class PanelMenuSquadInfoUpgradeObject : MonoBehaviour
{
	public UISprite spriteFrame;
	public UISprite spriteSelected;
	public UISprite spriteIcon;
	public UISprite spriteIconOverlay;
	public UILabel labelAmount;
	public UISprite spriteInfo;
	public UISprite spriteType;
	
	/// <summary>
	/// -1 marks a slot that holds no material; DisableUpgrade sets it back to this.
	/// </summary>
	private int _index = -1;
	private int _xp;
	
	private OwnedLevelUpMaterial _levelMat;
	
	private bool _selectable = true;
	private bool _selected;
	
	public int Index
	{
		get { return _index; }
	}
	
	public int XP
	{
		get { return _xp; }
	}
	
	public OwnedLevelUpMaterial LevelMat
	{
		get { return _levelMat; }
	}
	
	public bool Selected
	{
		get { return _selected; }
	}
	
	public bool Selectable
	{
		get { return _selectable; }
	}
	
	public void EnableUpgrade(int i, OwnedLevelUpMaterial levelMat)
	{
		_index = i;
		_xp = levelMat.m_LevelUpMaterial.m_xp;
		
		_levelMat = levelMat;
		
		spriteIcon.spriteName = PanelMenuItemObject.GetIcon( eItemCategory.CHAR_LEVELUP_MATERIAL, (int)levelMat.m_LevelUpMaterial.m_tier, (int)levelMat.m_LevelUpMaterial.m_color );
		spriteIcon.color = PanelMenuItemObject.GetIconColor( eItemCategory.CHAR_LEVELUP_MATERIAL, (int)levelMat.m_LevelUpMaterial.m_tier, (int)levelMat.m_LevelUpMaterial.m_color );
		spriteIcon.MakePixelPerfect();

		string icon = PanelMenuItemObject.GetIconOverlay( eItemCategory.CHAR_LEVELUP_MATERIAL, (int)levelMat.m_LevelUpMaterial.m_tier, (int)levelMat.m_LevelUpMaterial.m_color );
		
		// A material without an overlay sprite disables the overlay, so an overlay left enabled by
		// an earlier material on this slot does not stay visible.
		if( !string.IsNullOrEmpty( icon ) )
		{
			spriteIconOverlay.enabled = true;
			spriteIconOverlay.spriteName = icon;
			spriteIconOverlay.MakePixelPerfect();
		}
		else
		{
			spriteIconOverlay.enabled = false;
		}

		string typesprite = PanelMenuSquadObject.GetTypeSprite( levelMat.m_LevelUpMaterial.m_color );
		
		if( !string.IsNullOrEmpty( typesprite ) )
		{
			spriteType.spriteName = typesprite;
			spriteType.MakePixelPerfect();
			spriteType.enabled = true;
		}
		else
		{
			spriteType.enabled = false;
		}
		
		labelAmount.text = _xp.ToString();
		
		SelectUpgrade( false );
		
		if( !gameObject.activeSelf )
		{
			gameObject.SetActive(true);
		}
		
		// This runs last because it reads _levelMat, and it overwrites the icon colour set above
		// with the full-brightness tint.
		EnableDisableUpgradeSelection( true );
	}
	
	public void SelectUpgrade( bool select )
	{
		spriteSelected.enabled = select;
		_selected = select;
	}
	
	public void ClaimUpgrade( Vector3 pos, Vector3 scale, float time, Action callback )
	{
		// Stopping first keeps an earlier claim from finishing later, which would disable the slot
		// and fire its callback a second time.
		StopAllCoroutines();
		StartCoroutine( DelayedClaimUpgrade( pos, scale, time, callback ) );
	}
	
	private IEnumerator DelayedClaimUpgrade( Vector3 pos, Vector3 scale, float time, Action callback )
	{
		// The last argument makes the target a world-space position, whereas ResetUpgrade snaps
		// the slot back to local zero.
		TweenPosition.Begin( gameObject, time, pos, true ).method = UITweener.Method.EaseOut;
		TweenScale.Begin( gameObject, time, scale ).method = UITweener.Method.EaseOut;
		
		yield return new WaitForSeconds( time );
		
		AudioManager.Instance.PlayAudio( eAudioSource.UI, "Upgrade_Level", false );
		
		DisableUpgrade();
		
		callback();
	}
	
	public void ResetUpgrade()
	{
		// Zero-duration tweens snap the slot back to unit scale at the local origin and undo the
		// claim animation; DisableUpgrade does not do this.
		TweenScale.Begin( this.gameObject, 0, Vector3.one ).method = UITweener.Method.EaseOut;
		TweenPosition.Begin( this.gameObject, 0, Vector3.zero );
	}
	
	public void DisableUpgrade()
	{
		_index = -1;
		_xp = 0;
		
		_levelMat = null;
		
		SelectUpgrade( false );
		
		if( gameObject.activeSelf )
		{
			gameObject.SetActive(false);
		}
	}
	
	public void EnableDisableUpgradeSelection( bool selectable )
	{
		// Unselectable slots dim the frame, label, overlay, info and class sprites to 0.3 grey,
		// and dim the icon to half its tint with alpha restored to 1. For example, a tint of (1,
		// 0.8, 0.4, 1) becomes (0.5, 0.4, 0.2, 1).
		Color c1 = selectable ? Color.white : new Color( 0.3f, 0.3f, 0.3f, 1 );
		
		Color iconColor = _levelMat != null ? PanelMenuItemObject.GetIconColor( eItemCategory.CHAR_LEVELUP_MATERIAL, (int)_levelMat.m_LevelUpMaterial.m_tier, (int)_levelMat.m_LevelUpMaterial.m_color ) : Color.white;

		if( !selectable )
		{
			iconColor *= 0.5f;
			iconColor.a = 1;
		}

		spriteIcon.color = iconColor;
		
		spriteIconOverlay.color = spriteInfo.color = spriteFrame.color = labelAmount.color = spriteType.color = c1;
		_selectable = selectable;
	}
	
	public int GetProjUpgradeCost()
	{
		// The cost is the material's XP times the configured factor, rounded to an integer; with a
		// factor of 0.5, 150 XP costs 75.
		return Mathf.RoundToInt( _xp * GameVariables.Instance.CharUpgradeData.LEVEL_UP_COST_FACTOR );
	}
	
	private void OnButton_Select()
	{
		PanelMenuSquadInfoDetails.OnLevelUpItemSelectEvent( _index );
	}
}
