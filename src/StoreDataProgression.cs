/// <summary>
/// Counts purchases per product, keyed by the product ID with the app identifier and a following
/// dot removed, and saves the counts as keys and values alternating in one string joined by "29;".
/// Load clears and rebuilds the counts from that string. Then, if any counts were read, it drops
/// the count of every store item whose purchase limit in GameManager's store data is -1.
/// </summary>
public class StoreDataProgression
{
	public const string _stSep = "29;";

	System.Collections.Generic.Dictionary<string, int> m_PurchaseCount = null;

	public StoreDataProgression()
	{
		m_PurchaseCount = new System.Collections.Generic.Dictionary<string, int>();
	}

	public string Pack()
	{
		string data = string.Empty;
		int dictCount = 0;
		foreach (System.Collections.Generic.KeyValuePair<string, int> package in m_PurchaseCount) 
		{
			// The separator goes between parts only, so {gems:2, coins:5} packs as
			// "gems29;229;coins29;5" in the dictionary's enumeration order.
			if(dictCount == m_PurchaseCount.Count - 1)
			{
				data = data + package.Key + _stSep + package.Value;
			}
			else
			{
				data = data + package.Key + _stSep + package.Value + _stSep;
			}
			dictCount++;
		}
		
	    return data;
	}
	
	public void Load(string data)
	{
		m_PurchaseCount.Clear();
		if(!string.IsNullOrEmpty(data))
		{
			string[] packages = data.Split(new string[]{_stSep},System.StringSplitOptions.None);
			if(packages != null)
			{
				// Parts are taken as key and value pairs, so the split must give an even count; a
				// key already added makes Dictionary.Add throw.
				for (int i = 0; i < packages.Length; i+=2) 
				{
					m_PurchaseCount.Add(packages[i],Utility.ParseStrToInt(packages[i+1]));
				}
			}
		}
		if (m_PurchaseCount.Count > 0) {
			ValidateData ();
		}
	}

	public void SetPurchaseCount(string productID, int count)
	{
		string key = string.Empty;
		string packageId = string.Empty;

		packageId = UnityEngine.Application.identifier;
		// Every occurrence of the identifier plus '.' is removed, e.g. with identifier "app" the
		// ID "app.gems" becomes the key "gems", and IDs without it are used as given;
		// GetPurchaseCount and ResetPurchaseCount normalize the same way.
		if (productID.Contains(packageId+".")) 
		{
			key = productID.Replace(packageId+".", string.Empty);
		}
		else
		{
			key = productID;
		}

		if(m_PurchaseCount.ContainsKey(key))
		{
			// Adds to an existing count instead of replacing it, so a negative count lowers it.
			m_PurchaseCount[key] += count;
		}
		else
		{
			m_PurchaseCount.Add(key,count);
		}
	}

	public int GetPurchaseCount(string productID)
	{
		int count = 0;
		string packageId = string.Empty;

		packageId = UnityEngine.Application.identifier;
		string key = string.Empty;
		if (productID.Contains(packageId+".")) 
		{
			key = productID.Replace(packageId+".", string.Empty);
		}
		else
		{
			key = productID;
		}

		if(m_PurchaseCount.ContainsKey(key))
		{
			return m_PurchaseCount[key];
		}

		return count;
	}

	public void ResetPurchaseCount(string productID)
	{
		string packageId = string.Empty;
		packageId = UnityEngine.Application.identifier;
		string key = string.Empty;
		if (productID.Contains(packageId+".")) 
		{
			key = productID.Replace(packageId+".", string.Empty);
		}
		else
		{
			key = productID;
		}
		
		if(m_PurchaseCount!=null && m_PurchaseCount.ContainsKey(key))
		{
			m_PurchaseCount.Remove(key);
		}
	}

	private void ValidateData()
	{
		StoreData storeData = GameManager.Instance.MyStoreDataManager.m_StoreData;
		for (int sectionLoop = 0; sectionLoop < storeData.m_StoreSectionList.Count; sectionLoop++) 
		{
			for (int groupLoop = 0; groupLoop < storeData.m_StoreSectionList[sectionLoop].m_StoreSectionGroup.Count; groupLoop++) 
			{
				for (int itemLoop = 0; itemLoop < storeData.m_StoreSectionList[sectionLoop].m_StoreSectionGroup[groupLoop].m_StoreDataItemList.Count; itemLoop++) 
				{
					string itemID = storeData.m_StoreSectionList[sectionLoop].m_StoreSectionGroup[groupLoop].m_StoreDataItemList[itemLoop].m_ItemID;
					// A limit of -1 clears the saved count for that item, whose ID goes through
					// the same normalization in ResetPurchaseCount.
					if(storeData.m_StoreSectionList[sectionLoop].m_StoreSectionGroup[groupLoop].m_StoreDataItemList[itemLoop].m_PurchaseLimitCount == -1 )
					{
						ResetPurchaseCount(itemID);
					}
				}
			}
		}
	}
}
