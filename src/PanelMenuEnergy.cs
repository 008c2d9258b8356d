/*
 * Shows the energy refill panel for one energy mode. It builds a per-unit refill row and a
 * fill-to-max row from the warehouse refill list. It lets the player buy refills with wallet
 * currency, spend owned refills or watch a rewarded video for free energy. The row objects raise
 * static events that this panel subscribes to in InitializePanel and drops in DestroyPanel, while
 * PrepareEnablePanel refreshes the rows and listens for energy changes until PrepareDisablePanel.
 * selectEnergy, set by SetItems, decides which refills are listed and which energy pool is read
 * and raised, and a full pool sends the panel away through CloseItems.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ZalreLia.AdMediation;
using System;
using System.Collections.Generic;
using UnityEngine;
using NorneRex;

public class PanelMenuEnergy : PanelBase
{
	/// <summary>
	/// Static events shared by every panel instance; PanelMenuEnergyObject rows raise them, and
	/// they reach this panel only between InitializePanel and DestroyPanel.
	/// </summary>
	public static System.Action OnEnergyBackEvent;

	/// <summary>
	/// Raised with the row, its chosen count and the row's cost object.
	/// </summary>
	public static System.Action<PanelMenuEnergyObject, int, dm> OnAttemptEnergyBuyEvent;

	public static System.Action<PanelMenuEnergyObject, int> OnAttemptEnergyUseEvent;

	public static System.Action<PanelMenuEnergyObject, int, bool> OnEnergyAmountChangeEvent;

	public UIGrid gridItems;

	public PanelMenuEnergyObject unitObj;

	public PanelMenuEnergyObject maxObj;

	public GameObject adObj;

	/// <summary>
	/// Energy mode whose pool and unit refills the panel shows; its value when InitItems runs
	/// decides which rows get activated.
	/// </summary>
	private eEnergyMode selectEnergy;

	/// <summary>
	/// Row whose amount was changed last; OnAttemptBuy reads its amount and info after a successful
	/// purchase.
	/// </summary>
	private PanelMenuItemSelectObject selectCurrent = null;

	/// <summary>
	/// Cost of the last buy attempt with a positive amount, passed on by OnAttemptBuy when
	/// reporting the recharge.
	/// </summary>
	private NorneRex.dm selectCost = null;

	/// <summary>
	/// Menu to go to on close; the enum's zero value makes CloseItems fall back to the previous
	/// menu instead.
	/// </summary>
	private UIManager.MenuState selectMenu;

	public override void InitializePanel()
	{
		InitItems();
		// Combine appends the handler to the static multicast delegate, so each InitializePanel
		// must be matched by DestroyPanel or the handler stays attached to the shared event.
		OnEnergyBackEvent = (System.Action)Delegate.Combine(OnEnergyBackEvent, new System.Action(OnEnergyBack));
		OnAttemptEnergyBuyEvent = (System.Action<PanelMenuEnergyObject, int, NorneRex.dm>)Delegate.Combine(OnAttemptEnergyBuyEvent, new System.Action<PanelMenuEnergyObject, int, NorneRex.dm> (OnAttemptEnergyBuy));
		OnAttemptEnergyUseEvent = (System.Action<PanelMenuEnergyObject, int>)Delegate.Combine(OnAttemptEnergyUseEvent, new System.Action<PanelMenuEnergyObject, int>(OnAttemptEnergyUse));
		OnEnergyAmountChangeEvent = (System.Action<PanelMenuEnergyObject, int, bool>)Delegate.Combine(OnEnergyAmountChangeEvent, new System.Action<PanelMenuEnergyObject, int, bool>(OnEnergyAmountChange));
	}

	public override void DestroyPanel()
	{
		// Remove matches a new delegate by target and method, so it detaches the handler added in
		// InitializePanel.
		OnEnergyBackEvent = (System.Action)Delegate.Remove(OnEnergyBackEvent, new System.Action(OnEnergyBack));
		OnAttemptEnergyBuyEvent = (System.Action<PanelMenuEnergyObject, int, NorneRex.dm>)Delegate.Remove(OnAttemptEnergyBuyEvent, new System.Action<PanelMenuEnergyObject, int, NorneRex.dm> (OnAttemptEnergyBuy));
		OnAttemptEnergyUseEvent = (System.Action<PanelMenuEnergyObject, int>)Delegate.Remove(OnAttemptEnergyUseEvent, new System.Action<PanelMenuEnergyObject, int>(OnAttemptEnergyUse));
		OnEnergyAmountChangeEvent = (System.Action<PanelMenuEnergyObject, int, bool>)Delegate.Remove(OnEnergyAmountChangeEvent, new System.Action<PanelMenuEnergyObject, int, bool>(OnEnergyAmountChange));
	}

	public override void PrepareEnablePanel(bool instant)
	{
		PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);
		UIManager.OnMenuSubstateChangeEvent(1);
		UIManager.Instance.ToggleBackground(enable: true, canReturn: false);
		MenuManager.OnCameraBlurEvent(v: true);
		// Rows are refreshed on every show, because owned counts and missing energy change between
		// visits.
		LoadItems();
		// Subscribed only while enabled, so OnPlayerEnergyChange can close the panel once the pool
		// fills.
		ModeSpecificEnergy.OnPlayerEnergyChangeEvent += new System.Action<eEnergyMode, int, int>(OnPlayerEnergyChange);
	}

	public override void PrepareDisablePanel(bool instant)
	{
		ModeSpecificEnergy.OnPlayerEnergyChangeEvent -= new System.Action<eEnergyMode, int, int>(OnPlayerEnergyChange);
	}

	public void SetItems(UIManager.MenuState menu, eEnergyMode energy)
	{
		selectMenu = menu;
		selectEnergy = energy;
	}

	private void InitItems()
	{
		// One prefab is loaded here and instantiated as a child under each activated row's
		// objItem.
		GameObject original = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
		EnergyRefillsCollection myEnergyRefillsCollection = GameManager.Instance.MyWareHouse.MyEnergyRefillsCollection;
		PlayerInventory myPlayerInventory = GameManager.Instance.MyPlayerData.MyPlayerInventory;
		ModeSpecificEnergy modeSpecificEnergy = GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(selectEnergy);
		// Missing energy, e.g. max 100 and level 35 give 65; rows use it to cap how many unit
		// refills can be selected.
		int energyDiff = modeSpecificEnergy.GetMaxEnergy() - modeSpecificEnergy.EnergyLevel;
		if (myEnergyRefillsCollection != null)
		{
			for (int i = 0; i < myEnergyRefillsCollection.m_ListEnergyRefills.Count; i++)
			{
				// Unit refills match only entries for the selected mode, while the max row matches
				// only an entry listed under DEFAULT; both rows still look up their reference and
				// owned count with selectEnergy.
				if (myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyRefillsTypes == eEnergyRefillsTypes.ENERGY_REFILLS_UNITS && myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyMode == selectEnergy)
				{
					unitObj.gameObject.SetActive(value: true);
					unitObj.InitItem(0, NGUITools.AddChild(unitObj.objItem, original).GetComponent<PanelMenuItemObject>());
					unitObj.EnableItem(myEnergyRefillsCollection.GetEnergyRefillsRef(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, selectEnergy), myPlayerInventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, selectEnergy), energyDiff);
				}
				else if (myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyRefillsTypes == eEnergyRefillsTypes.ENERGY_REFILLS_MAX && myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyMode == eEnergyMode.DEFAULT)
				{
					maxObj.gameObject.SetActive(value: true);
					maxObj.InitItem(0, NGUITools.AddChild(maxObj.objItem, original).GetComponent<PanelMenuItemObject>());
					maxObj.EnableItem(myEnergyRefillsCollection.GetEnergyRefillsRef(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, selectEnergy), myPlayerInventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, selectEnergy), energyDiff);
				}
			}
		}
		// Re-lays out the grid after rows were switched on.
		gridItems.Reposition();
	}

	/// <summary>
	/// Refreshes rows without creating children, using the same matching as InitItems but only
	/// re-calling EnableItem with current counts and missing energy.
	/// </summary>
	private void LoadItems()
	{
		MONETIZATION_DATA adMonetizationItem =AdMonetizationVariables.Instance.GetAdMonetizationItem("FreeEnergy");
		// The video button shows only when the FreeEnergy ad item is enabled and a video is
		// available right now.
		adObj.gameObject.SetActive(adMonetizationItem.IsEnable && RGAdSupportManager.IsVideoAvailable("FreeEnergy"));
		EnergyRefillsCollection myEnergyRefillsCollection = GameManager.Instance.MyWareHouse.MyEnergyRefillsCollection;
		PlayerInventory myPlayerInventory = GameManager.Instance.MyPlayerData.MyPlayerInventory;
		ModeSpecificEnergy modeSpecificEnergy = GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(selectEnergy);
		int energyDiff = modeSpecificEnergy.GetMaxEnergy() - modeSpecificEnergy.EnergyLevel;
		if (myEnergyRefillsCollection != null)
		{
			for (int i = 0; i < myEnergyRefillsCollection.m_ListEnergyRefills.Count; i++)
			{
				if (myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyRefillsTypes == eEnergyRefillsTypes.ENERGY_REFILLS_UNITS && myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyMode == selectEnergy)
				{
					unitObj.EnableItem(myEnergyRefillsCollection.GetEnergyRefillsRef(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, selectEnergy), myPlayerInventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, selectEnergy), energyDiff);
				}
				else if (myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyRefillsTypes == eEnergyRefillsTypes.ENERGY_REFILLS_MAX && myEnergyRefillsCollection.m_ListEnergyRefills[i].m_eEnergyMode == eEnergyMode.DEFAULT)
				{
					maxObj.EnableItem(myEnergyRefillsCollection.GetEnergyRefillsRef(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, selectEnergy), myPlayerInventory.GetEnergyRefillsCount(eEnergyRefillsTypes.ENERGY_REFILLS_MAX, selectEnergy), energyDiff);
				}
			}
		}
		gridItems.Reposition();
	}

	private void CloseItems()
	{
		if (selectMenu != 0)
		{
			UIManager.OnMenuUITransitionEvent(selectMenu);
		}
		else
		{
			UIManager.OnMenuUITransitionEvent(UIManager.StateMenuPrev);
		}
	}

	private void OnEnergyBack()
	{
		// Ignored while the panel is in transition, so a close cannot start twice.
		if (!base.InTransition)
		{
			CloseItems();
		}
	}

	/// <summary>
	/// Charges the wallet for amount units at the cost's unit price, then notifies per currency and
	/// either runs OnAttemptBuy at once or hands the unpaid purchase to dq.azh.
	/// </summary>
	private void OnAttemptEnergyBuy(PanelMenuEnergyObject selectObj, int amount, dm cost)
	{
		if (base.InTransition)
		{
			return;
		}
		// Zero or negative counts return before any state changes, so selectCost keeps its earlier
		// value.
		if (amount <= 0)
		{
			return;
		}
		selectCost = cost;
		dq wallet = GameManager.Instance.MyPlayerData.MyWallet;
		eCurrency currency = cost.ayo;
		// Total price; a unit price of 20 and amount 3 give 60.
		ObscuredInt price = (int)cost.ayp * amount;
		string productId = Utility.GetProductId(selectObj.Info);
		int quantity = selectObj.Info.Quantity;
		dq.ds callback = OnAttemptBuy;
		string transactionId = null;
		bool paid = false;
		// Starts as the negated price, e.g. -60, and becomes positive only when a balance is too
		// low.
		ObscuredLong shortfall = (long)(-(int)price);
		if ((int)price > 0)
		{
			// Each currency follows the same pattern: if its balance field covers the price, that
			// field drops by the price, a paired field grows by it, and the quest use-item
			// callback receives the price.
			switch (currency)
			{
				case eCurrency.Gold:
				{
					if ((int)price <= (long)wallet.huu)
					{
						wallet.huu = (long)wallet.huu - (int)price;
						wallet.azq = (long)wallet.azq + (int)price;
						paid = true;
						if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
						{
							GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.CURRENCY, (int)price);
						}
					}
					else
					{
						// Price 60 with a balance of 45 leaves a shortfall of 15, and paid stays
						// false.
						shortfall = (int)price - (long)wallet.huu;
					}
					break;
				}
				case eCurrency.Cash:
				{
					if ((int)price <= (long)wallet.huv)
					{
						wallet.huv = (long)wallet.huv - (int)price;
						wallet.azs = (long)wallet.azs + (int)price;
						paid = true;
						if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
						{
							GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.CURRENCY, (int)price);
						}
					}
					else
					{
						shortfall = (int)price - (long)wallet.huv;
					}
					break;
				}
				case eCurrency.Hustle:
				{
					if ((int)price <= (long)wallet.huw)
					{
						wallet.huw = (long)wallet.huw - (int)price;
						wallet.azu = (long)wallet.azu + (int)price;
						paid = true;
						if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
						{
							GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.CURRENCY, (int)price);
						}
					}
					else
					{
						shortfall = (int)price - (long)wallet.huw;
					}
					break;
				}
				case eCurrency.Stable:
				{
					if ((int)price <= (long)wallet.hux)
					{
						wallet.hux = (long)wallet.hux - (int)price;
						wallet.azw = (long)wallet.azw + (int)price;
						paid = true;
						if (GameManager.Instance.QuestCallbackSystem.m_OnUseItem != null)
						{
							GameManager.Instance.QuestCallbackSystem.m_OnUseItem(eItemCategory.CURRENCY, (int)price);
						}
					}
					else
					{
						shortfall = (int)price - (long)wallet.hux;
					}
					break;
				}
			}
		}
		else if ((int)price == 0)
		{
			// A free purchase counts as paid without touching the wallet; a negative price is
			// neither charged nor marked paid.
			paid = true;
		}
		if (paid)
		{
			// Only Cash and Gold spending goes to RGA and to the conversion manager; the
			// conversion record holds the negated price under the currency name and the row's
			// quantity under the product id.
			if (currency == eCurrency.Cash || currency == eCurrency.Gold)
			{
				RGA.OnWalletUpdate(currency, "Sink", (int)price);
				if (RGGameOfWhalesManager.IsGameOfWhalesEnable && (int)price >= 0)
				{
					Dictionary<string, long> dictionary = new Dictionary<string, long>();
					string key = (currency == eCurrency.Cash) ? "Cash" : "Gold";
					dictionary.Add(key, -(int)price);
					dictionary.Add(productId, quantity);
					RGGameOfWhalesManager.Converting("shop", dictionary);
					if (currency == eCurrency.Gold)
					{
						RGGameOfWhalesManager.SendUserEventData("GoldRange", RGGameOfWhalesManager.GetGoldRange((int)(long)wallet.huu));
					}
				}
			}
			// The per-currency notifications on dq get the new balance and the shortfall; the
			// Hustle and Stable ones are null-checked, while the Cash and Gold ones are invoked
			// directly.
			switch (currency)
			{
				case eCurrency.Cash:
					dq.azi(wallet.huv, (int)(long)shortfall, transactionId);
					break;
				case eCurrency.Gold:
					dq.azj(wallet.huu, (int)(long)shortfall, transactionId);
					// Gold also copies the balance into the profile data and pushes the packed
					// profile as the current player's customData attribute.
					GameManager.Instance.MyPlayerData.ProfileSelectData.GoldCurrency = (long)wallet.huu;
					BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.UpdateAttribute("customData", GameManager.Instance.MyPlayerData.ProfileSelectData.Pack());
					break;
				case eCurrency.Hustle:
					if (dq.azk != null)
					{
						dq.azk(wallet.huw, (int)(long)shortfall, transactionId);
					}
					break;
				case eCurrency.Stable:
					if (dq.azl != null)
					{
						dq.azl(wallet.hux, (int)(long)shortfall, transactionId);
					}
					break;
			}
		}
		// Dispatched only when the wallet's azn dictionary does not already hold this callback as
		// a value; a paid purchase runs it with true and then saves.
		if (callback != null && !wallet.azn.ContainsValue(callback))
		{
			if (paid)
			{
				callback(paid);
				GameManager.Instance.MySaveData.Save(updateNow: false);
			}
			else
			{
				dq.azh(currency, (int)price, (long)shortfall, productId, callback, null);
			}
		}
	}

	/// <summary>
	/// Grants the selected row's amount through RewardAnalyser, refreshes rows and reports the
	/// recharge with selectCost; a failed purchase, no selected row or a zero amount returns
	/// without saving.
	/// </summary>
	private void OnAttemptBuy(bool success)
	{
		if (!success)
		{
			return;
		}
		int num = (selectCurrent != null) ? selectCurrent.Amount : 0;
		GameManager instance = GameManager.Instance;
		ItemInfo itemInfo = (selectCurrent != null) ? selectCurrent.Info : null;
		if (num <= 0 || itemInfo == null)
		{
			return;
		}
		switch (itemInfo.Item)
		{
			case eItemCategory.ENERGY_REFILLS:
			{
				RewardAnalyser.ProcessGenericItem(itemInfo, num);
				LoadItems();
				// Subtype1 holds the refill type, as set by PanelMenuEnergyObject.EnableItem.
				eEnergyRefillsTypes subtype = (eEnergyRefillsTypes)itemInfo.Subtype1;
				RGA.OnEnergyRecharge(selectCost, num, subtype);
				break;
			}
			default:
				break;
		}
		instance.MySaveData.Save(updateNow: false);
	}

	/// <summary>
	/// Consumes amount refills of the row's type and mode one at a time, then raises the selected
	/// pool.
	/// </summary>
	private void OnAttemptEnergyUse(PanelMenuEnergyObject obj, int amount)
	{
		if (base.InTransition)
		{
			return;
		}
		GameManager instance = GameManager.Instance;
		ModeSpecificEnergy modeSpecificEnergy = instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(selectEnergy);
		for (int i = 0; i < amount; i++)
		{
			instance.MyPlayerData.MyPlayerInventory.ConsumeEnergyRefills((eEnergyRefillsTypes)obj.Info.Subtype1, (eEnergyMode)obj.Info.Subtype2);
		}
		// A Subtype1 of 0 adds m_EnergyUnits per refill, so 3 refills of 10 units add 30; any
		// other value adds that mode's MaxEnergyLevel once, whatever the amount.
		if (obj.Info.Subtype1 == 0)
		{
			modeSpecificEnergy.EnergyLevel += instance.MyWareHouse.MyEnergyRefillsCollection.GetEnergyRefillsRef((eEnergyRefillsTypes)obj.Info.Subtype1, (eEnergyMode)obj.Info.Subtype2).m_EnergyUnits * amount;
		}
		else
		{
			modeSpecificEnergy.EnergyLevel += instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy((eEnergyMode)obj.Info.Subtype2).MaxEnergyLevel;
		}
		LoadItems();
		instance.MySaveData.Save(updateNow: false);
		if (PanelMenuPlayer.OnEnergyEffectEvent != null)
		{
			PanelMenuPlayer.OnEnergyEffectEvent();
		}
		if (RGGameOfWhalesManager.IsGameOfWhalesEnable)
		{
			// Reports the new balance for the current mode and the refill product id with the
			// negated amount, only when the conversion manager is enabled.
			RGGameOfWhalesManager.Converting("shop","HudEnergyBal" + instance.CurrentMode, (int)modeSpecificEnergy.EnergyLevel, Utility.GetProductId(eItemCategory.ENERGY_REFILLS, obj.Info.Subtype1),-amount);
		}
		// An EnergyFactor of 1 or more closes the panel right after use.
		if ((float)modeSpecificEnergy.EnergyFactor >= 1f)
		{
			CloseItems();
		}
	}

	/// <summary>
	/// Keeps one selected row: changing a different row first resets the previously selected row's
	/// amount to 0.
	/// </summary>
	private void OnEnergyAmountChange(PanelMenuEnergyObject obj, int amount, bool val)
	{
		if (selectCurrent != null && selectCurrent != obj)
		{
			selectCurrent.SetAmount(0);
		}
		selectCurrent = obj;
	}

	private void OnPlayerEnergyChange(eEnergyMode type, int energy, int max)
	{
		// Closes only while active, for the selected mode, and once energy reaches max.
		if (Active && type == selectEnergy && energy >= max)
		{
			CloseItems();
		}
	}

	private void OnButton_Close()
	{
		if (!base.InTransition)
		{
			OnEnergyBack();
		}
	}

	private void OnButton_Free()
	{
		if (!base.InTransition)
		{
			// In the callback audio resumes, and on a successful request that should release the
			// reward the pool gains DEFAULT-mode refill units times param_1, e.g. 10 units times 2
			// gives 20; the full-pool close check runs whatever the result.
			RGAdSupportManager.ShowVideoRewardAd("FreeEnergy", delegate (ZalreLia.AdMediation.AdRequestInfo callBackObj)
			{
				RGAdSupportManager.ResumeAudio();
				ModeSpecificEnergy modeSpecificEnergy = GameManager.Instance.MyPlayerData.PlayerModeEnergy.GetModeSpecificEnergy(selectEnergy);
				if (callBackObj.IsRequestSuccessfull && callBackObj.ShouldReleaseReward)
				{
					MONETIZATION_DATA adMonetizationItem = AdMonetizationVariables.Instance.GetAdMonetizationItem("FreeEnergy");
					modeSpecificEnergy.EnergyLevel += GameManager.Instance.MyWareHouse.MyEnergyRefillsCollection.GetEnergyRefillsRef(eEnergyRefillsTypes.ENERGY_REFILLS_UNITS, eEnergyMode.DEFAULT).m_EnergyUnits * (int)adMonetizationItem.param_1;
					GameManager.Instance.MySaveData.Save(updateNow: false);
					RGA.On_Ad_Clicked(eItemCategory.ENERGY_REFILLS.ToString(), new RewardItem(eItemCategory.ENERGY_REFILLS, 0, -1, (int)adMonetizationItem.param_1));
					if (PanelMenuPlayer.OnEnergyEffectEvent != null)
					{
						PanelMenuPlayer.OnEnergyEffectEvent();
					}
				}
				if ((float)modeSpecificEnergy.EnergyFactor >= 1f)
				{
					CloseItems();
				}
			});
		}
	}
}
