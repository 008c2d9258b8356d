/*
 * Maps country codes to tiers from a list of entries, each holding a tier and a comma-separated
 * string of codes. Save and Load move the list to and from the file named by AssetPath plus
 * "tieredcountry.txt" through iCDNUnityJSON, wrapped in TieredCountryWrapper, and Init just calls
 * Load.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CountryTier
{
	public eTierOfCountry tier;
	public string Countries;
}

[UnityEngine.CreateAssetMenu(menuName = "TieredCountry")]
public class TieredCountry : UnityEngine.ScriptableObject
{
	public static string AssetPath = "StoreData/";
	
	public List<CountryTier> m_TiersArr;
	
	public void Init()
	{
		Load();  
	}
	
	[ContextMenu("Save")]
	public void Save()
	{
		TieredCountryWrapper wrapper = new TieredCountryWrapper();
		wrapper.m_TiersArr = this.m_TiersArr;
		
		iCDNUnityJSON json = new iCDNUnityJSON();
		json.SetObject(wrapper,AssetPath + "tieredcountry.txt",typeof(TieredCountryWrapper));
	}
	
	[ContextMenu("Load")]
	public void Load()
	{       
		iCDNUnityJSON json = new iCDNUnityJSON();
		TieredCountryWrapper wrapper = (TieredCountryWrapper)json.GetObject(AssetPath + "tieredcountry.txt",typeof(TieredCountryWrapper));
		
		if(wrapper!=null)
		{
			m_TiersArr= wrapper.m_TiersArr;
		}		
	}

	public eTierOfCountry GetContryTier(string a_ContryCode)
	{
		for (int i = 0; i < m_TiersArr.Count; i++)
		{
			if(!string.IsNullOrEmpty(m_TiersArr[i].Countries))
			{
				// Only the whole string is trimmed, so spaces after commas stay part of each code;
				// codes are compared with GameManager.Instance.m_countryCode, and the first
				// matching entry in list order decides the tier.
				string[] arr = m_TiersArr[i].Countries.Trim().Split(',');
				if(arr != null)
				{
					for (int j = 0; j < arr.Length; j++)
					{
						if(!string.IsNullOrEmpty(arr[j]) && Utility.Equals(GameManager.Instance.m_countryCode, arr[j]))
						{
							return m_TiersArr[i].tier;
						}
					}
				}
			}
		}

		// No matching code in any entry gives DEFAULT.
		return eTierOfCountry.DEFAULT;
	}
}

[System.Serializable]
public class TieredCountryWrapper
{
	public List<CountryTier> m_TiersArr;    
}
