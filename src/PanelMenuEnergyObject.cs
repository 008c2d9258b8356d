/*
 * Drives one refill row: EnableItem fills the row's item info from a refill record, works out how
 * far the add button may go, and passes the store item to the base row; the buttons keep the
 * amount between 0 and addMax and forward buy, use and amount changes to PanelMenuEnergy's static
 * events.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using NorneRex;

public class PanelMenuEnergyObject : PanelMenuItemSelectObject
{
	public void EnableItem(EnergyRefills energyRefill, int newOwned, int energyDiff)
	{
		// A missing record or store item logs an error and disables the row.
		if (energyRefill == null || energyRefill.m_StoreItemRef == null)
		{
			Debug.LogError("Error loading item!");
			DisableItem();
			return;
		}
		if (_info != null)
		{
			_info.SetItem(eItemCategory.ENERGY_REFILLS, (int)energyRefill.m_eEnergyRefillsTypes, (int)energyRefill.m_eEnergyMode, (int)energyRefill.m_EnergyUnits);
		}
		else
		{
			_info = new ItemInfo(eItemCategory.ENERGY_REFILLS, (int)energyRefill.m_eEnergyRefillsTypes, (int)energyRefill.m_eEnergyMode, energyRefill.m_EnergyUnits);
		}
		if (newOwned > 0)
		{
			if (energyRefill.m_eEnergyRefillsTypes != eEnergyRefillsTypes.ENERGY_REFILLS_MAX)
			{
				// Owning 8 with 65 missing energy at 10 units each gives min(8, ceil(6.5)) = 7; a
				// max refill caps at 1, and owning none caps at m_MaxUnits.
				addMax = Mathf.Min(newOwned, Mathf.CeilToInt((float)energyDiff / (float)(int)energyRefill.m_EnergyUnits));
			}
			else
			{
				addMax = 1;
			}
		}
		else
		{
			addMax = energyRefill.m_MaxUnits;
		}
		EnableItem(energyRefill.m_StoreItemRef, newOwned, energyRefill.m_MaxUnits,false);
	}

	protected override void OnButton_Add()
	{
		if (amount < addMax)
		{
			SetAmount(amount + 1);
			PanelMenuEnergy.OnEnergyAmountChangeEvent(this, amount, true);
		}
	}

	protected override void OnButton_Buy()
	{
		PanelMenuEnergy.OnAttemptEnergyBuyEvent(this, amount, _cost);
	}

	protected override void OnButton_Subtract()
	{
		if (amount > 0)
		{
			SetAmount(amount - 1);
			PanelMenuEnergy.OnEnergyAmountChangeEvent(this, amount, true);
		}
	}

	protected override void OnButton_Use()
	{
		// A zero amount plays the add button's call-to-action animation instead of raising the use
		// event.
		if (amount == 0)
		{
			btnAdd.StartCoroutine(btnAdd.ShowScaleCTA());
		}
		else
		{
			PanelMenuEnergy.OnAttemptEnergyUseEvent(this, amount);
		}
	}
}
