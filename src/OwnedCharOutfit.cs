/*
 * Holds one owned character outfit with a quantity and the inherited MyTimer. The outfit comes
 * from a constructor: an empty one, a lookup in the warehouse outfit collection by id, or a copy
 * of a given outfit. Pack and LoadData carry only quantity|timer seconds, so the outfit itself is
 * never restored from saved data.
 */
using MiniJSON;

public class OwnedCharOutfit : OwnedItem {

    public CharOutfit m_Outfit;

	public OwnedCharOutfit()
		: base(eItemCategory.CHAR_OUTFIT)
	{
        m_Outfit = new CharOutfit();
		m_quantity = 1; // Avoids Null ReferenceException in UnitySerializedDictionary when unboxing, Just in case some1 tries to set role when its none
	}

    public OwnedCharOutfit( eCharOutFitIDs a_outfitID )
		: base(eItemCategory.CHAR_OUTFIT)
	{
        m_Outfit = GameManager.Instance.MyWareHouse.CharOutFits.GetCharOutfitbyID(a_outfitID, true);
	
        m_quantity = 1;
	}

    public OwnedCharOutfit( CharOutfit a_outfit )
		: base(eItemCategory.CHAR_OUTFIT)
	{
        m_Outfit = new CharOutfit(a_outfit);
        m_quantity = 1;
	}

	~OwnedCharOutfit()
	{
	}

	public void AddQuantity( int a_value )
	{
		m_quantity += a_value;
	}

	/// <summary>
	/// Quantity is clamped at zero, so consuming 3 from 1 leaves 0.
	/// </summary>
	public void ConsumeQuantity( int a_value )
	{
		m_quantity -= a_value;
		if( m_quantity < 0 ) 
		{
			m_quantity = 0;
		}
	}

    public string Pack()
	{
        return string.Format("{0}|{1}", m_quantity.ToString(), MyTimer.TimeInSeconds.ToString());
	}

	public void LoadData(string a_data)
	{
        eCharOutFitIDs outfitID = eCharOutFitIDs.None;
		if (!string.IsNullOrEmpty(a_data)) 
		{
			string[] tmp = a_data.Split('|');
			if (tmp != null) 
			{
				int index = 0;
                // Fields are read in order, and a missing one leaves the current value.
                if (tmp.Length > index)
                {
                    m_quantity = Utility.ParseStrToInt(tmp[index++], 0);
				}
                if (tmp.Length > index) 
				{
					MyTimer.TimeInSeconds = Utility.ParseStrToInt64(tmp[index++],0);
				}
			}
		}
	}
}
