/*
 * A store item for an auto-win ticket tied to one episode difficulty. Its constructors copy the
 * difficulty, quantity limits, key and selling price either from the matching template in the
 * warehouse's AutoWinTicketCollection or from another ticket. InitItem builds the item key and
 * asks GameManager for the pricing-tool entry.
 */
using System;
[Serializable]
public class AutoWinTicket : StoreItem {

    public eEpisodeDifficulty m_diffType;

    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_maxQty;//this is what the player can hold
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt m_partLimit;//this is the amount you can buy in a single purchase

   
    #region Constructor

    public AutoWinTicket():base(eItemCategory.AUTO_WIN_TICKET){}
    
    public AutoWinTicket(eEpisodeDifficulty diffType):base(eItemCategory.AUTO_WIN_TICKET)
    {
	    // Throws NullReferenceException when the collection has no ticket for diffType, because
	    // GetAutoWinTicket then returns null.
	    AutoWinTicket autoWin = GameManager.Instance.MyWareHouse.MyAutoWinTicketCollection.GetAutoWinTicket(diffType);//find matching in generic
	    m_diffType = autoWin.m_diffType;
	    m_maxQty = autoWin.m_maxQty;
	    m_partLimit = autoWin.m_partLimit;
	    m_ItemKey = autoWin.m_ItemKey;
	    m_SellingCost = autoWin.m_SellingCost;
	    m_SellingCostType = autoWin.m_SellingCostType;
    }
    public AutoWinTicket(AutoWinTicket ticket):base(eItemCategory.AUTO_WIN_TICKET)
    {
	    m_diffType = ticket.m_diffType;
	    m_maxQty = ticket.m_maxQty;
	    m_partLimit = ticket.m_partLimit;
	    m_ItemKey = ticket.m_ItemKey;
	    m_SellingCost = ticket.m_SellingCost;
	    m_SellingCostType = ticket.m_SellingCostType;
    }
	~AutoWinTicket()
	{}
	#endregion
	
    public override void InitItem()
    {
	    // The category and difficulty names are lowercased and joined by a dot, giving
	    // auto_win_ticket.<difficulty> for this category.
	    m_ItemKey = m_ItemCategory.ToString().ToLower() +"." +m_diffType.ToString().ToLower();
	    m_StoreItemRef =GameManager.Instance.GetPricingToolItem(m_ItemKey,OnSetStoreItemReff);
    }
	
    private void OnSetStoreItemReff()
    {
	    // Requests the same key again, passing itself as the callback once more.
	    m_StoreItemRef =GameManager.Instance.GetPricingToolItem(m_ItemKey,OnSetStoreItemReff);
    }
}
