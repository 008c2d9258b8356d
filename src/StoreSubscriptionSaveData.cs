/*
 * Tracks subscriptions that hand out one reward per collection period over a set number of
 * periods, and saves them keyed by product ID. SavedSubscription works out whether a reward can be
 * collected now, when the next period starts and whether the subscription has ended. It uses the
 * purchase time, last collection time, period length in hours and period count, and GetStatus
 * writes those results into its own fields. StoreSubscriptionSaveData packs and loads the set,
 * adds and removes entries, and filters the ones that are not store subscriptions by status.
 */
using System.Linq;

public class SavedSubscription
{
	public string productId;

	public long purchasedTimeInSec;
	public long rewardCollectedTime;
	public int days;

	/// <summary>
	/// Period length in hours; Pack does not save it, and Load and AddSubscription set it from the
	/// SUBSCRIPTION_COLLECTION_DURATION variable.
	/// </summary>
	public float collectionDuration = 24;

	//dynamic data
	public long nextCollectionTime;
	public int remainingCollections;

	public eSubscriptionState subscriptionState;

	public bool isStoreSubscription;

	bool IsSubscriptionActive(long expTime, long timeNow)
	{
		// Active means now has not passed expiry and a whole period after the last collection
		// still ends before expiry.
		return timeNow <= expTime && (rewardCollectedTime + System.TimeSpan.FromHours(collectionDuration).TotalSeconds) < expTime;
	}

	public bool CanCollectTodaysReward(long timeNow)
	{
		long elapsedTime = timeNow - purchasedTimeInSec;

		double totalSecondsForCollectTime = System.TimeSpan.FromHours(collectionDuration).TotalSeconds;

		// Period indices count whole periods since purchase, e.g. with 24 hours (86400 s),
		// purchase at 0, now 200000 and last collection 90000, the current period is 2 and the
		// last is 1, so a reward is due and remainingCollections becomes days minus 2.
		int currentDayCollection = (int)(elapsedTime / totalSecondsForCollectTime);

		elapsedTime = rewardCollectedTime - purchasedTimeInSec;

		int lastCollection = (int)(elapsedTime / totalSecondsForCollectTime);

		if(lastCollection < currentDayCollection)
		{
			remainingCollections = days - currentDayCollection;
			return true;
		}

		remainingCollections = days - currentDayCollection - 1;
		return false;
	}

	long GetNextCollectionTime(long timeNow)
	{
		long elapsedTime = timeNow - purchasedTimeInSec;
		
		double totalSecondsForCollectTime = System.TimeSpan.FromHours(collectionDuration).TotalSeconds;
		
		int currentDayCollection = (int)(elapsedTime / totalSecondsForCollectTime);

		// Start of the next period, e.g. current period 2 with 24 hours after purchase at 0 gives
		// 3 × 86400 = 259200.
		nextCollectionTime = purchasedTimeInSec + (long)System.TimeSpan.FromHours((currentDayCollection + 1) * collectionDuration).TotalSeconds;

		return nextCollectionTime;
	}

	public eSubscriptionState GetStatus(long timeNow)
	{
		// Expiry is purchase time plus days periods, e.g. 7 periods of 24 hours add 604800
		// seconds.
		double expTime = purchasedTimeInSec + System.TimeSpan.FromHours(days * collectionDuration).TotalSeconds;

		if(IsSubscriptionActive((long)expTime, timeNow))
		{
			if(CanCollectTodaysReward(timeNow)) subscriptionState = eSubscriptionState.COLLECT;
			else if(GetNextCollectionTime(timeNow) <= expTime) subscriptionState = eSubscriptionState.UPDATE_TIMER;
			else subscriptionState = eSubscriptionState.INACTIVE;
		}
		else
		{
			subscriptionState = eSubscriptionState.INACTIVE;
		}

		return subscriptionState;
	}

	public void SetCollected(long timeNow)
	{
		rewardCollectedTime = timeNow;
	}
}

public class StoreSubscriptionSaveData
{
	public const string _stSep = "40;";
	
	System.Collections.Generic.Dictionary<string, SavedSubscription> m_SavedSubscriptions = null;
	
	public StoreSubscriptionSaveData()
	{
		m_SavedSubscriptions = new System.Collections.Generic.Dictionary<string, SavedSubscription>();
	}

	//package collection Serialization
	public string Pack()
	{
		string data = string.Empty;
		int dictCount = 0;
		foreach (System.Collections.Generic.KeyValuePair<string, SavedSubscription> package in m_SavedSubscriptions) 
		{
			SavedSubscription subscription = package.Value;
			if(dictCount == m_SavedSubscriptions.Count - 1)
			{
				// Each entry is "id|purchase|collected|days|flag" with flag "1" for a store
				// subscription, and entries are joined by "40;" with none after the last; period
				// length and the computed fields are not written.
				data = data + package.Key + "|" + package.Value.purchasedTimeInSec + "|" + package.Value.rewardCollectedTime + "|" + package.Value.days + "|" + (package.Value.isStoreSubscription?"1":"0");
			}
			else
			{
				data = data + package.Key + "|" + package.Value.purchasedTimeInSec + "|" + package.Value.rewardCollectedTime + "|" + package.Value.days + "|" + (package.Value.isStoreSubscription?"1":"0")  + _stSep;
			}
			dictCount++;
		}
		
		return data;
	}

	
	//package collection Deserialization
	public void Load(string data)
	{
		m_SavedSubscriptions.Clear();

        // Read once and given to every loaded subscription, with 24 passed to
        // Utility.ParseStrToFloat as its second argument.
        float collectionDuration = Utility.ParseStrToFloat(ZalreLia.PluginsManager.GetVariableValue("SUBSCRIPTION_COLLECTION_DURATION"), 24);

        if (!string.IsNullOrEmpty(data))
		{
			string[] packages = data.Split(new string[]{_stSep}, System.StringSplitOptions.None);
			for (int i = 0; i < packages.Length; i++) 
			{
				//byte index
				int byteIndex = 0;
				
				string[] packageNode = packages[i].Split(new char[]{'|'});
				
				//key
				string productId = string.Empty;
				if (packageNode.Length > byteIndex) 
				{
					productId = packageNode[byteIndex++];
				}

				// Empty IDs are skipped, and for a repeated ID the first entry is kept; missing
				// trailing fields stay at 0 or false.
				if(!string.IsNullOrEmpty(productId) && !m_SavedSubscriptions.ContainsKey(productId))
				{
					SavedSubscription subscription = new SavedSubscription();
					subscription.productId = productId;
                    subscription.collectionDuration = collectionDuration;

					//data
					if (packageNode.Length > byteIndex) 
					{
						subscription.purchasedTimeInSec = Utility.ParseStrToInt64(packageNode [byteIndex++]);
                    }
					
					if (packageNode.Length > byteIndex) 
					{
						subscription.rewardCollectedTime = Utility.ParseStrToInt64(packageNode [byteIndex++]);
                    }
					
					if (packageNode.Length > byteIndex) 
					{
						subscription.days = Utility.ParseStrToInt(packageNode [byteIndex++]);
					}

					if (packageNode.Length > byteIndex) 
					{
						subscription.isStoreSubscription = packageNode [byteIndex++] == "1";
					}

					m_SavedSubscriptions.Add(productId, subscription);
				}
			}
		}
	}

	public SavedSubscription AddSubscription(StoreDataItem storeItem, long secsNow, bool isStoreSubscription = false)
	{
		SavedSubscription newSubscription = new SavedSubscription();
		newSubscription.productId = storeItem.m_ItemID;
		newSubscription.purchasedTimeInSec = secsNow;
		// Collected time equals purchase time, so at purchase the current and last period are both
		// 0 and the first reward is not collectible until the next period starts.
		newSubscription.rewardCollectedTime = secsNow;
		newSubscription.days = storeItem.m_inhouseSubscriptionDays;
        newSubscription.collectionDuration = Utility.ParseStrToFloat(ZalreLia.PluginsManager.GetVariableValue("SUBSCRIPTION_COLLECTION_DURATION"), 24);
		newSubscription.isStoreSubscription = isStoreSubscription;

		storeItem.m_subscriptionState = newSubscription.GetStatus(secsNow);

		// An existing entry for the same ID is replaced, restarting its periods from secsNow.
		if(m_SavedSubscriptions.ContainsKey(storeItem.m_ItemID))
		{
			m_SavedSubscriptions[storeItem.m_ItemID] = newSubscription;
		}
		else
		{
			m_SavedSubscriptions.Add(storeItem.m_ItemID, newSubscription);
		}

		return newSubscription;
	}

	public bool RemoveSubscription(string productId)
	{
		if(m_SavedSubscriptions.ContainsKey(productId))
		{
			m_SavedSubscriptions.Remove(productId);
			return true;
		}
		return false;
	}

	public SavedSubscription GetSubscription(string productId)
	{
		if(m_SavedSubscriptions.ContainsKey(productId)) return m_SavedSubscriptions[productId];
		return null;
	}

	public System.Collections.Generic.List<SavedSubscription> GetActiveInhouseSubscriptions(long secsNow)
	{
		// GetStatus also updates each subscription's state and timing fields as a side effect of
		// this filter.
		return m_SavedSubscriptions.Values.Where(obj => obj.GetStatus(secsNow) != eSubscriptionState.INACTIVE && !obj.isStoreSubscription).ToList();
	}

	public void RemoveExpieredSubscriptions(long secsNow)
	{
		// Iterates a copy of the values so entries can be removed from the dictionary during the
		// loop; store subscriptions are always kept.
		foreach (SavedSubscription subscription in m_SavedSubscriptions.Values.ToList())
		{
			if(!subscription.isStoreSubscription && subscription.GetStatus(secsNow) == eSubscriptionState.INACTIVE)
			{
				m_SavedSubscriptions.Remove(subscription.productId);
			}
		}
	}
}
