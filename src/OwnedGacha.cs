/*
 * Tracks how many gachas of one type the player owns. For shard gachas, TotalShards is the stored
 * value, and Quantity and Shards are derived from it by splitting it into full gachas and a
 * remainder. For other gachas, Quantity is set directly. Changes to quantity raise the navigation
 * refresh event for the loot state.
 */
using UnityEngine;

public class OwnedGacha : OwnedItem 
{
	#region Member_Variables

	private GachaType m_GachaType;
	private int m_shardParts;
	private int m_TotalShards;
	/// <summary>
	/// Config looked up once by type. When it is missing, every shard method returns without a
	/// change.
	/// </summary>
	private Gacha m_GachaRef;

	#endregion Member_Variables

	#region Constructor

	public OwnedGacha(GachaType type) : base(eItemCategory.GACHA)
	{
		m_GachaType = type;
		m_GachaRef = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type);
		m_TotalShards = 0;
	}

	public OwnedGacha(GachaType type, int parts) : base(eItemCategory.GACHA)
	{
		m_GachaType = type;
		m_GachaRef = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type);
		m_TotalShards = parts;
		// Derives Quantity and Shards from the given total straight away.
		this.CalculateQtyAndShards();
	}

	#endregion Constructor

	#region Properties

	public Gacha GachaRef
	{
		get
		{
				return m_GachaRef;	
		}
	}

	public GachaType GachaType
	{
		get
		{
			return m_GachaType;
		}
	}
	
	public int Quantity
	{
		get
		{
			return m_quantity;	
		}
		set
		{
			m_quantity = value;
		}
	}
	
	public int Shards
	{
		get
		{
			return m_shardParts;	
		}
		set
		{
			m_shardParts = value;
		}
	}

	public int TotalShards
	{
		get
		{
			return m_TotalShards;	
		}
		set
		{
			m_TotalShards = value;
		}
	}

	#endregion Properties

	#region Functions
	
	public void AddQuantity(int a_value)
	{
		this.m_quantity += a_value;
		
		// Notify the Navigation 
		if (PanelMenuNavigation.OnRefreshNavigationEvent != null)
			PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.LOOT);
	}
	
	public void SetQuantity(int a_value)
	{
		this.m_quantity = a_value;
		
		// Notify the Navigation 
		if (PanelMenuNavigation.OnRefreshNavigationEvent != null)
			PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.LOOT);
	
	}

	public void AddShards(int a_value)
	{
		if (m_GachaRef == null) return;

		if (m_GachaRef.m_IsShardGacha)
		{
			m_TotalShards += a_value;
			this.CalculateQtyAndShards();
		}
	}

	public void ConsumeShards()
	{
		if (m_GachaRef == null) return;

		if (m_GachaRef.m_IsShardGacha && m_TotalShards >= m_GachaRef.m_MaxShardLimit)
		{
			m_TotalShards -= m_GachaRef.m_MaxShardLimit;
			this.CalculateQtyAndShards();
		}
	}

	/// <summary>
	/// Only stores the total. Quantity and Shards keep their old values until CalculateQtyAndShards
	/// runs.
	/// </summary>
	public void SetShards(int a_value)
	{
		if (m_GachaRef == null) return;

		if (m_GachaRef.m_IsShardGacha)
			m_TotalShards = a_value;
	}

	/// <summary>
	/// Repeatedly subtracts the limit to get the number of full gachas and the remainder. For
	/// example, a total of 25 with a limit of 10 gives a quantity of 2 and 5 shards.
	/// </summary>
	public void CalculateQtyAndShards()
	{
		if(this.GachaRef == null || !this.GachaRef.m_IsShardGacha)
			return;

		this.m_quantity = 0;
		this.m_shardParts = this.m_TotalShards;
		while (m_shardParts - m_GachaRef.m_MaxShardLimit >= 0)
		{
			m_shardParts = m_shardParts - m_GachaRef.m_MaxShardLimit;
			this.m_quantity += 1;
		}
		
		// Notify the Navigation 
		if (PanelMenuNavigation.OnRefreshNavigationEvent != null)
			PanelMenuNavigation.OnRefreshNavigationEvent(PanelMenuNavigation.NavigationState.LOOT);
	}

	/// <summary>
	/// Only the quantity and the total are saved, because the remainder can be derived from the
	/// total.
	/// </summary>
	public string Pack()
	{
		string str1 = this.m_quantity.ToString();
		string str2 = m_TotalShards.ToString();

		string packedString = string.Format("{0}|{1}"
						, str1
						, str2
						);

		return packedString;
	}

	public void LoadData(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			string[] members = data.Split('|');
			
			if(members != null)
			{
				int memberIndex = 0;
				
				if (members.Length > memberIndex)
					this.m_quantity = Utility.ParseStrToInt(members[memberIndex++],0);
				
				if (members.Length > memberIndex)
					m_TotalShards = Utility.ParseStrToInt(members[memberIndex++],0);

				// For shard gachas this replaces the loaded quantity with one recomputed from the
				// total.
				CalculateQtyAndShards();
			}
		}
	}

	#endregion Functions
}
