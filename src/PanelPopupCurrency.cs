/*
 * Shows a popup that offers to cover a cash shortfall with gold. Confirming spends the gold. If
 * that succeeds, the missing cash is added and the original cash cost is spent, and the caller's
 * callback receives that final result. Closing the popup or a failed gold spend reports false
 * instead. The callback is cleared after each call, so the caller is told at most once.
 */
using System;
using System.Collections.Generic;

public class PanelPopupCurrency : PopUpBase 
{
	public UILabel labelCost;
	public UISprite spriteCost;
	public UISprite spriteButton;
	public UILabel labelInfo;

	private long goldCost;
	private int cashCost;
	private long cashShort;
	private NorneRex.Wallet.CurrencyCallback callbackOrigin;
	private string sinkStr;
	private Dictionary<string, long> gowDic;

	public void ShowPopUp(int gold, int cost, long diffCash, string _sinkStr, NorneRex.Wallet.CurrencyCallback _callback, Dictionary<string, long> _gowDic)
	{
		AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

		callbackOrigin = _callback;

		goldCost = gold;
		cashCost = cost;
		cashShort = diffCash;
		labelCost.text = string.Format("{0:n0}", goldCost);
		labelInfo.text = string.Format(I2.Loc.ScriptLocalization.Get("k_POPUP_CURRENCY_CONVERSION_ALERT"), diffCash);

		// The label and icon sit on either side of centre, half their combined width apart; for
		// example, 100 + 40 gives 140, placing them at -70 and 70, with the button kept at least
		// 292 wide.
		float width = labelCost.width + spriteCost.width;
		labelCost.cachedTransform.localPosition = new UnityEngine.Vector3(-width / 2f, 0f);
		spriteCost.cachedTransform.localPosition = new UnityEngine.Vector3(width / 2f, 0f);
		spriteButton.width = UnityEngine.Mathf.Max((int)width, 292);

		sinkStr = _sinkStr;

		gowDic = _gowDic;
	}

	protected override void OnButton_Center()
	{
		// The popup closes straight away, and the outcome arrives later through
		// OnPurchaseGoldSuccess.
		GameManager.Instance.MyPlayerData.MyWallet.SpendCurrency(NorneRex.eCurrency.Gold, (int)goldCost, "LowCurrencyConverterGold", 1,
			new NorneRex.Wallet.CurrencyCallback(OnPurchaseGoldSuccess), false);

		ClosePopup();
	}


	private void OnPurchaseGoldSuccess(bool success)
	{
		if (success)
		{
			RGA.Currency_Conversion("Sink", NorneRex.eCurrency.Gold, goldCost);

			// Convert.ToInt32 throws if cashShort is outside the int range.
			int diffCash = Convert.ToInt32(cashShort);
			// The shortfall is credited before the cash spend, so the wallet can cover cashCost.
			GameManager.Instance.MyPlayerData.MyWallet.AddCurrency(NorneRex.eCurrency.Cash, diffCash, null, false, null, "LowCurrencyConverterCash");

			RGA.Currency_Conversion("Source", NorneRex.eCurrency.Cash, cashShort);
			GameManager.Instance.MyPlayerData.MyWallet.SpendCurrency(NorneRex.eCurrency.Cash, cashCost, sinkStr, 1,
				new NorneRex.Wallet.CurrencyCallback(OnPurchaseSuccess), false, null, gowDic);

			AudioManager.Instance.PlayAudio(eAudioSource.UI, "Purchased");
		}
		else
		{
			if (callbackOrigin != null)
			{
				callbackOrigin(false);
				callbackOrigin = null;
			}
		}
	}

	private void OnPurchaseSuccess(bool success)
	{
		if (callbackOrigin != null)
		{
			callbackOrigin(success);
			callbackOrigin = null;
		}

		if (success)
			AudioManager.Instance.PlayAudio(eAudioSource.UI, "Purchased");
	}
	
	protected override void OnButton_Close()
	{
		if (callbackOrigin != null)
		{
			callbackOrigin(false);
			callbackOrigin = null;
		}

		ClosePopup();
	}
}
