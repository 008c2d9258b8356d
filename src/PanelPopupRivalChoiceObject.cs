using UnityEngine;

using System;

// Object for each rival character, with back button to select and secondary button for rewards
public class PanelPopupRivalChoiceObject : MonoBehaviour
{
	// Button
	public GameObject 	buttonRival;
	public UILabel		labelOr;


	// Cache
	private int _index;
	private Action<int> _callbackSelect;
	private Action<int> _callbackRewards;

	// Init - we pass the index of this object and the callback when selecting or rewards are called
	public void Init(int i, Action<int> callbackSelect, Action<int> callbackRewards, bool max)
	{
		_index				= i;
		_callbackSelect		= callbackSelect;
		_callbackRewards	= callbackRewards;

		// The "or" label sits between options, so the entry flagged as last hides it.
		labelOr.enabled		= !max;
	}

	private void OnButton_Select()
	{
		if(_callbackSelect != null)
			_callbackSelect(_index);
	}
	private void OnButton_Rewards()
	{
		if(_callbackRewards != null)
			_callbackRewards(_index);
	}
}
