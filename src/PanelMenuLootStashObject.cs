/*
 * Shows one expiring item stored in a loot stash as a selectable row. InitStash must run first,
 * since it creates the item child that every later call uses. EnableStash binds the row to a stash
 * slot and starts a per-frame countdown, and DisableStash clears and hides it. Taps are forwarded
 * with both indices to PanelMenuLoot.
 */
using UnityEngine;
using System.Collections;

public class PanelMenuLootStashObject : MonoBehaviour
{
	public GameObject objItem;
	public UISprite   spriteSelected;
	public UILabel	  labelTime;
	
	// Private
	private PanelMenuItemObject itemObject;
	
	private int       _index;
	private int       _indexStash;
	private OwnedItem _stashItem;
	
	private	bool _selected;
	
	// Properties
	public int Index
	{
		get
		{
			return _index;
		}
	}
	
	public int IndexStash
	{
		get
		{
			return _indexStash;
		}
	}
	
	public OwnedItem StashItem
	{
		get
		{
			return _stashItem;
		}
	}
	
	/// <summary>
	/// Before InitStash has created the item child, this reports NONE rather than throwing.
	/// </summary>
	public eItemCategory Item
	{
		get
		{
			return (itemObject != null ? itemObject.Item : eItemCategory.NONE);
		}
	}
	
	// Methods
	public void InitStash(GameObject itemObj)
	{
		// Instantiates the given prefab under objItem; the row starts hidden until EnableStash
		// supplies data.
		itemObject = NGUITools.AddChild(objItem, itemObj).GetComponent<PanelMenuItemObject>();
		itemObject.InitItem(false);
		
		DisableStash();
	}
	
	public void EnableStash(int i, int si, OwnedItem item, ItemInfo info)
	{
		_index      = i;
		_indexStash = si;
		_stashItem  = item;
		
		// Clears any highlight left from a previous binding at once, without a tween.
		SelectStash(false, true);
		
		if(_stashItem == null || info == null)
		{
			DisableStash();
			return;
		}
		
		itemObject.EnableItem(info);
		
		// Stops a countdown still running for the previously bound item before starting a new one.
		StopAllCoroutines();
		if(_stashItem != null) 
		{ 
			if(!gameObject.activeSelf) gameObject.SetActive(true);
			StartCoroutine("DelayedUpdateStash"); 
		}
	}
	
	public void SelectStash(bool select, bool instant)
	{
		_selected = select;
		TweenAlpha.Begin(spriteSelected.cachedGameObject, (instant ? 0f : 0.125f), (_selected ? 1f : 0f), 0f);
	}
	
	public void ValidStash(bool valid, bool instant)
	{
		// Tints the highlight red when invalid and white otherwise, keeping its alpha at 1 only
		// while selected.
		TweenColor.Begin(spriteSelected.cachedGameObject, (instant ? 0f : 0.125f), (!valid ? new Color(1f, 0f, 0f, (_selected ? 1f : 0f)) : new Color(1f, 1f, 1f, (_selected ? 1f : 0f))));
	}
	
	public void DisableStash()
	{
		itemObject.DisableItem();
		
		// -1 in both indices marks the row as unbound.
		_index = _indexStash = -1;
		_stashItem = null;
		
		StopAllCoroutines();
		if(gameObject.activeSelf) gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Refreshes the label every frame while time remains; once TimeLeftInSeconds truncates to 0 or
	/// below, the label switches to the localized expired text.
	/// </summary>
	private IEnumerator DelayedUpdateStash()
	{
		while(_stashItem != null && (long)_stashItem.MyTimer.TimeLeftInSeconds > 0L)
		{
			labelTime.text = _stashItem.MyTimer.TimeStr;
			yield return 0;
		}
		
		labelTime.text = I2.Loc.ScriptLocalization.Get("k_EXPIRED");
	}
	
	// Event Handlers
	private void OnButton_Select()
	{
		PanelMenuLoot.OnLootStashSelectEvent(_index, _indexStash);
	}
}
