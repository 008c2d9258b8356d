/*
 * Serializable holder for the VIP level list that VIPSystemCollection saves and loads.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class VIPSystemCollectionWrapper 
{
	public List<VipItem> m_VipItemList;
}
