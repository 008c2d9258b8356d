/*
 * Shows a single ability row by cloning the shared ability-row prefab under objAbility and filling
 * it unlocked with a damage multiplier of 1.
 */
using UnityEngine;

public class PanelPopupAbilityNode : PopUpBase
{
	[HeaderAttribute("Ability")]
	public GameObject objAbility;

	public void ShowPopup(string title, AbilityBase ability)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
		GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Popup/PanelPopupAbilityObject");
		PanelPopupAbilityObject component = NGUITools.AddChild(this.objAbility, original).GetComponent<PanelPopupAbilityObject>();
		if (component != null)
		{
			component.EnableAbility(1f, ability, false);
		}
	}
}
