/*
 * Describes one reward entry by category, two subtypes, quantity and a selection probability, and
 * converts it to and from a delimited string. Constructors set the probability to 1, except the
 * explicit-probability overload and the RG_Item form when its name does not parse.
 */
using UnityEngine;

[System.Serializable]
public class RewardItem : ItemBase
{
    [SerializeField]
    private int         m_subType1;
    [SerializeField]
    private int         m_subType2;
    [SerializeField]
    private int         m_quantity;
    [SerializeField]
    private float       m_probability;

    [SerializeField]
    public int XpLevelRequired;

    [SerializeField]
    public float        m_Weight;

    /// <summary>
    /// Pack writes this separator after every field, and Load splits on it.
    /// </summary>
    private const string _rwSep = "7;";

    public RewardItem()
        : base(eItemCategory.NONE)
    {
        m_probability = 1.0f;
    }
    public RewardItem( eItemCategory type , int type1 , int type2 , int qty )
        : base( type )
    {
        SubType1 = type1 ;
        SubType2 = type2 ;
        m_quantity = qty;
        m_probability = 1.0f;
    }
    public RewardItem(eItemCategory type, int type1, int type2, int qty , float probability)
        : base(type)
    {
        SubType1 = type1;
        SubType2 = type2;
        m_quantity = qty;
        m_probability = probability;
    }
    /// <summary>
    /// Copies category, subtypes, quantity and probability; XpLevelRequired and m_Weight stay at
    /// their defaults.
    /// </summary>
    public RewardItem( RewardItem a_item )
        : base( a_item.ItemCat )
    {
        SubType1 = a_item.SubType1 ;
        SubType2 = a_item.SubType2 ;
        m_quantity = a_item.Quantity;
        m_probability = a_item.Probability;
    }
    public RewardItem(BriviTec.RG_Item a_rgItem)
        : base(eItemCategory.NONE)
    {
        // The name must split on backticks into exactly three parts: category name, SubType1 and
        // SubType2, as in CURRENCY`1`0. Any other shape leaves category NONE, quantity 0 and
        // probability 0, since m_probability is set only inside the branch.
        string[] items = a_rgItem.name.Split(new char[] { '`' });
        if (items != null && items.Length == 3)
        {
            eItemCategory eCat = Utility.ParseEnum<eItemCategory>(eItemCategory.NONE, items[0]);
            m_ItemCategory = eCat;
            SubType1 = Utility.ParseStrToInt(items[1]);
            SubType2 = Utility.ParseStrToInt(items[2]);
            this.m_quantity = (int)a_rgItem.quantity;
            m_probability = 1.0f;
        }
    }

    public int Quantity
    {
        get { return m_quantity; }
        set { m_quantity = value; }
    }

    public int SubType1
    {
        get { return m_subType1; }
        set { m_subType1 = value; }
    }

    public int SubType2
    {
        get { return m_subType2; }
        set { m_subType2 = value; }
    }

    public float Probability
    {
        get{return m_probability;}
        set{m_probability=value;}
    }




    public string Pack()
    {
        // Writes the category as its integer value, then SubType1, SubType2, quantity and
        // probability, each followed by the separator. The trailing separator leaves an empty last
        // token when Load splits the string.
        return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}",
            (int)ItemCat , _rwSep , m_subType1 , _rwSep ,
            m_subType2 , _rwSep , m_quantity , _rwSep,
            m_probability, _rwSep
            );
    }
    public void Load(string data)
    {
        if( !string.IsNullOrEmpty( data ) )
        {
            string[] tokens = ( data ).Split( new string[] { _rwSep } , System.StringSplitOptions.None );
            if( tokens != null )
            {
                // Reads fields in Pack's order, each only when its token exists, so a shorter
                // string updates the leading fields and leaves the rest unchanged.
                int count = 0;
                if( tokens.Length > count )
                {
                    ItemCat = ( eItemCategory )Utility.ParseStrToInt( tokens[ count++ ] );
                }
                if( tokens.Length > count )
                {
                    m_subType1 = Utility.ParseStrToInt( tokens[ count++ ] );
                }
                if( tokens.Length > count )
                {
                    m_subType2 = Utility.ParseStrToInt( tokens[ count++ ] );
                }
                if( tokens.Length > count )
                {
                    m_quantity = Utility.ParseStrToInt( tokens[ count++ ] );
                }
                if( tokens.Length > count )
                {
                    m_probability = Utility.ParseStrToFloat( tokens[ count++ ] );  
                }
            }
        }
    
    }
    /// <summary>
    /// Compares category and both subtypes only, ignoring quantity and probability.
    /// </summary>
    public bool Equals(RewardItem item)
    {
        return (ItemCat == item.ItemCat) &&
                (SubType1 == item.SubType1) &&
                (SubType2 == item.SubType2);
    }
}
