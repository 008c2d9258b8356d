/*
 * Wraps one time-based gacha type as an owned item with a quantity and a countdown timer. It looks
 * up the gacha definition from the GameManager warehouse on construction, so that warehouse must
 * already exist. Pack writes the quantity and timer seconds joined by '|', and LoadData reads them
 * back in that order.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class TimedGacha : OwnedItem
{

    private GachaType m_GachaType;
    private Gacha m_GachaRef;
    private BriviTecTimer m_Timer;
 
    public TimedGacha(GachaType type) : base(eItemCategory.GACHA)
    {
        m_GachaType = type;
        m_GachaRef = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type);
        m_Timer = new BriviTecTimer();
    }

    public BriviTecTimer MyGachaTimer
    {
        get
        {
            return m_Timer;
        }
    }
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

    public string Pack()
    {
        return string.Format("{0}|{1}", (m_quantity.ToString()), (MyGachaTimer.TimeInSeconds.ToString()));
    }

    /// <summary>
    /// Reads fields by position. With one part only the quantity changes and the timer keeps its
    /// value; null or empty input changes nothing.
    /// </summary>
    public void LoadData(string data)
    {
        if (string.IsNullOrEmpty(data) == false)
        {
            string[] splitData = data.Split(new char[1] { '|' });
            if (splitData != null)
            {
                int index = 0;

                if (splitData.Length > index)
                {
                    m_quantity = Utility.ParseStrToInt(splitData[index++], 0);
                }
                if (splitData.Length > index)
                {
                    MyGachaTimer.TimeInSeconds = Utility.ParseStrToInt64(splitData[index++], 0);
                }
            }
        }
    }
}
