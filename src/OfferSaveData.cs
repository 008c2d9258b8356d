/*
 * Keeps in-game offer state keyed by offer id and stores it as one PlayerPrefs string. Pack writes
 * each offer as eight pipe-separated fields, joins offers with "31;", and appends the daily
 * purchase date between two "32;" markers. Load reverses this and re-links each offer to its
 * definition in the game's offer collection. The expiry check clears expired offers in place,
 * keeps them as inactive entries and saves at once through Pack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OfferSaveData
{
	private const string OFFER_DATA_KEY = "offerData";
	public string m_dailyOfferPurchaseDate = string.Empty;

	public const string _stSep = "31;";
	public const string _stDailySep = "32;";

	Dictionary<int, ActiveIngameOfferItem> m_ActiveIngameOffers;
	public OfferSaveData()
	{
		m_ActiveIngameOffers = new Dictionary<int, ActiveIngameOfferItem>();
	}

	public void Pack()
	{
		string sTemp = string.Empty;

		int index = 0;
		foreach (KeyValuePair<int, ActiveIngameOfferItem> kvp in m_ActiveIngameOffers)
		{
			ActiveIngameOfferItem item = kvp.Value;

			// The last record gets no separator, so splitting on it yields exactly one piece per
			// offer.
			if (index == m_ActiveIngameOffers.Count - 1)
			{
				sTemp = sTemp + kvp.Key + "|" + kvp.Value.triggeredTimeInSecs + "|" + kvp.Value.treggeredSessionNo + "|" + kvp.Value.triggerCount + "|" + (kvp.Value.isPuchased ? 1 : 0) + "|" + (kvp.Value.isOfferActive ? 1 : 0) + "|" + kvp.Value.lifeTimeCounter + "|" + kvp.Value.lifeTimeFrequecyCount;
			}
			else
			{
				sTemp = sTemp + kvp.Key + "|" + kvp.Value.triggeredTimeInSecs + "|" + kvp.Value.treggeredSessionNo + "|" + kvp.Value.triggerCount + "|" + (kvp.Value.isPuchased ? 1 : 0) + "|" + (kvp.Value.isOfferActive ? 1 : 0) + "|" + kvp.Value.lifeTimeCounter + "|" + kvp.Value.lifeTimeFrequecyCount + _stSep;
			}
			++index;
		}

		// With no offers this writes only "32;", the date and "32;", which Load splits into an
		// empty record part and the date.
		sTemp = sTemp + _stDailySep + m_dailyOfferPurchaseDate + _stDailySep;
		PlayerPrefs.SetString(OFFER_DATA_KEY, sTemp);
	}

	public void Load()
	{
		if (PlayerPrefs.HasKey(OFFER_DATA_KEY))
		{
			Load(PlayerPrefs.GetString(OFFER_DATA_KEY));
		}
	}

	public void Load(string data)
	{
		// Load replaces the whole table. An empty or null string leaves the table empty and the
		// date unchanged.
		m_ActiveIngameOffers.Clear();

		if (!string.IsNullOrEmpty(data))
		{
			string[] daily = data.Split(new string[] { _stDailySep }, StringSplitOptions.None);

			if (daily != null)
			{
				if (daily.Length > 0 && !string.IsNullOrEmpty(daily[0]))
				{
					string[] temp = daily[0].Split(new string[] { _stSep }, StringSplitOptions.None);

					for (int i = 0; i < temp.Length; ++i)
					{
						int iIndex = 0;
						string[] sTemp = temp[i].Split('|');
						int offerId = 0;
						if (sTemp.Length > iIndex) { offerId = Utility.ParseStrToInt(sTemp[iIndex++]); }

						// A repeated offer id keeps its first record and skips the rest.
						if (!m_ActiveIngameOffers.ContainsKey(offerId))
						{
							ActiveIngameOfferItem item = new ActiveIngameOfferItem();

							// Each read first checks the field count, so fields missing from a
							// short record keep the item's defaults.
							if (sTemp.Length > iIndex) { item.triggeredTimeInSecs = Utility.ParseStrToInt64(sTemp[iIndex++]); }
							if (sTemp.Length > iIndex) { item.treggeredSessionNo = Utility.ParseStrToInt(sTemp[iIndex++]); }
							// The saved trigger count is skipped and reset to 0.
							if (sTemp.Length > iIndex) { item.triggerCount = 0; ++iIndex; }
							if (sTemp.Length > iIndex) { item.isPuchased = sTemp[iIndex++] == "1" ? true : false; }
							// Records too short to hold the active flag load as active.
							if (sTemp.Length > iIndex) { item.isOfferActive = sTemp[iIndex++] == "1" ? true : false; } else { item.isOfferActive = true; }
							if (sTemp.Length > iIndex) { item.lifeTimeCounter = Utility.ParseStrToInt(sTemp[iIndex++]); }
							if (sTemp.Length > iIndex) { item.lifeTimeFrequecyCount = Utility.ParseStrToInt(sTemp[iIndex++]); }
							item.offeritem = GameManager.Instance.MyWareHouse.MyIngameOfferCollection.GetIngameOfferItem((eIngameOfferId)offerId);
							// Ids with no matching offer definition are dropped rather than added.
							if (item.offeritem == null)
							{
								RemoveActiveIngameOffers((eIngameOfferId)offerId);
							}
							else
							{
								m_ActiveIngameOffers.Add(offerId, item);
							}
						}
					}
				}

				if (daily.Length > 1 && !string.IsNullOrEmpty(daily[1]))
				{
					m_dailyOfferPurchaseDate = daily[1];
				}
			}
		}
	}

	public ActiveIngameOfferItem AddActiveIngameOffers(IngameOfferItem offeritem, long secsNow, int sessionNo)
	{
		ActiveIngameOfferItem item = new ActiveIngameOfferItem();
		item.offeritem = offeritem;
		item.triggeredTimeInSecs = secsNow;
		item.triggerCount = 0;
		item.treggeredSessionNo = sessionNo;

		// Dictionary.Add throws if this offer id is already present, including an inactive entry
		// left behind by expiry.
		m_ActiveIngameOffers.Add(offeritem.m_OfferId, item);
		return item;
	}

	public bool RemoveActiveIngameOffers(eIngameOfferId offerId)
	{
		if (m_ActiveIngameOffers.ContainsKey((int)offerId))
		{
			m_ActiveIngameOffers.Remove((int)offerId);
			return true;
		}
		return false;
	}

	public StoreDataItem GetActiveIngameOfferItem(string id)
	{
		foreach (KeyValuePair<int, ActiveIngameOfferItem> kvp in m_ActiveIngameOffers)
		{
			if (kvp.Value == null)
			{
				continue;
			}

			// Matches only on the first store item of each offer.
			if (kvp.Value.offeritem != null && kvp.Value.offeritem.m_lstStoreDataItem != null && kvp.Value.offeritem.m_lstStoreDataItem.Count > 0 && kvp.Value.offeritem.m_lstStoreDataItem[0] != null && kvp.Value.offeritem.m_lstStoreDataItem[0].m_ItemID == id)
			{
				return kvp.Value.offeritem.m_lstStoreDataItem[0];
			}
		}

		return null;
	}

	public ActiveIngameOfferItem GetActiveIngameOffer(eIngameOfferId offerId)
	{
		if (m_ActiveIngameOffers.ContainsKey((int)offerId))
		{
			return m_ActiveIngameOffers[(int)offerId];
		}
		return null;
	}

	/// <summary>
	/// Expiry runs first, so the returned offers are those still active at secsNow.
	/// </summary>
	public List<ActiveIngameOfferItem> GetAllActiveIngameOffer(long secsNow)
	{
		CheckForExpieredOffers(secsNow);

		return m_ActiveIngameOffers.Values.Where(obj => obj.isOfferActive == true).ToList();
	}

	public ActiveIngameOfferItem GetActiveIngameOfferByPlacement(eIngameOfferPlacement palcement, long secsNow)
	{
		CheckForExpieredOffers(secsNow);

		// The active check comes first, so short-circuiting skips deactivated entries, whose
		// offeritem is null.
		return m_ActiveIngameOffers.Values.FirstOrDefault(obj => (obj.isOfferActive == true && obj.offeritem.m_OfferPlacement == (int)palcement));
	}

	public void CheckForExpieredOffers(long secsNow)
	{
		bool dirty = false;
		// An active offer expires once its trigger time plus its duration in seconds reaches
		// secsNow. An offer triggered at 1000 with 2 hours lasts until 1000 + 7200 = 8200, so
		// secsNow 8200 expires it.
		var expiredOffers = m_ActiveIngameOffers.Where(kvp => kvp.Value.isOfferActive == true && (kvp.Value.triggeredTimeInSecs + TimeSpan.FromHours(kvp.Value.offeritem.m_DurationHrs).TotalSeconds) <= secsNow).ToList();

		foreach (var kvp in expiredOffers)
		{
			DeActivateOffer(kvp.Value);
			dirty = true;
		}

		if (dirty)
		{
			Pack();
		}
	}

	/// <summary>
	/// The entry stays in the table with zeroed fields and a null offeritem. Pack then saves it as
	/// inactive, and Load re-links it by id.
	/// </summary>
	private void DeActivateOffer(ActiveIngameOfferItem offer)
	{
		offer.offeritem = null;
		offer.triggeredTimeInSecs = 0;
		offer.triggerCount = 0;
		offer.treggeredSessionNo = 0;
		offer.isPuchased = false;
		offer.isOfferActive = false;
	}
}
