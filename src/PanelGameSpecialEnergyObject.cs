/*
 * Shows one side's energy as a progress bar with markers at each special's cost. setMaxEnergy must
 * be called before LoadThresholds and UpdateEnergy, because both divide by max energy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelGameSpecialEnergyObject : MonoBehaviour {

	public UIProgressBar 		barEnergy;
	public UISprite				spriteFill;
	public GameObject			objThresholds;
	public UISprite[]			spriteThresholds;

	private float				maxEnergy;

	private bool				_player;

	public void InitEnergy(bool player)
	{
		_player = player;
	}

	/// <summary>
	/// With max energy 100 and a cost of 50, the offset is 506 × 0.5 + lerp(11, 3, 0.5) = 260,
	/// placed at x −260 for the player and +260 for the opponent. Markers without a cost are
	/// hidden.
	/// </summary>
	public void LoadThresholds(List<float> costs)
	{
		int i;
		int count = costs.Count;
		float distance = 506;
		float percentage = 0;
		Vector3 pos = objThresholds.transform.localPosition;
		Vector3 newPos = Vector3.zero;
		for(i=0;i<spriteThresholds.Length;i++) {
			if(i<count) {
				percentage = costs[i] / maxEnergy;
				float offset = (distance * percentage) + Mathf.Lerp(11, 3, percentage);
				newPos.x = offset * (_player ? -1 : 1);
				spriteThresholds[i].cachedTransform.localPosition = newPos;
				spriteThresholds[i].enabled = true;
			} else {
				spriteThresholds[i].enabled = false;
			}
		}
	}

	public void setMaxEnergy(float val)
	{
		maxEnergy = val;
	}

	public void UpdateEnergy(float energy) 
	{
		barEnergy.Set(energy / maxEnergy, true);
	}
}
