/*
 * Holds a count of auto-win tickets together with a ticket built for a difficulty or copied from
 * another ticket. Pack saves only quantity|timer seconds, and LoadData restores those two fields
 * in that order, leaving a missing field unchanged; the ticket itself is not saved.
 */
using MiniJSON;
using UnityEngine;

public class OwnedAutoWinTicket : OwnedItem {
	public AutoWinTicket m_AutoWinTicket;

	public OwnedAutoWinTicket(): base(eItemCategory.AUTO_WIN_TICKET)
	{
		
	}

	public OwnedAutoWinTicket(eEpisodeDifficulty a_difficulty ) : base(eItemCategory.AUTO_WIN_TICKET)
	{
		m_AutoWinTicket = new AutoWinTicket( a_difficulty );
	}

	public OwnedAutoWinTicket( AutoWinTicket ticket ) : base(eItemCategory.AUTO_WIN_TICKET)
	{
		m_AutoWinTicket = new AutoWinTicket( ticket );
	}

	~OwnedAutoWinTicket()
	{
	}

	public void AddQuantity( int a_value )
	{
		m_quantity += a_value;
	}
	
	public void ConsumeQuantity( int a_value )
	{
		m_quantity -= a_value;
		// Over-consuming clamps at zero: quantity 2 minus 5 gives -3, which is stored as 0.
		if( m_quantity < 0 ) 
		{
			m_quantity = 0;
		}
	}
	
	public string Pack()
	{
		return string.Format("{0}|{1}", m_quantity.ToString(), MyTimer.TimeInSeconds.ToString());
	}
	
	public void LoadData(string data)
	{
		if (!string.IsNullOrEmpty(data)) 
		{
			string[] tmp = data.Split('|');
			if (tmp != null) 
			{
				int index = 0;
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
