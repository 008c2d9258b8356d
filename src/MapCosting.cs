/*
 * Holds one cost list per currency for a map index, where element k is the cost of map k, and
 * totals the first N maps per currency. GetCost returns a single internal list that it clears and
 * refills on every call, so callers must copy the result before calling again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

[Serializable]
public class MapCosting
{
    #region Class Member(s)
    public int index = -1;

    public List<MapCost> costing = new List<MapCost>();
    #endregion

    #region Temporary Data
    /// <summary>
    /// Reused result buffer that GetCost returns.
    /// </summary>
    List<NorneRex.dm> tempCosting;
    #endregion

    #region Construtors
    public MapCosting(int mapIndex, List<MapCost> currencyCostList)
    {
        this.index = mapIndex;
        if (currencyCostList != null)
        {
            this.costing.AddRange(currencyCostList);
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Get the total cost of the first maps for each currency.
    /// </summary>
    /// <param name="mapsCount"></param>
    /// <returns></returns>
    public List<NorneRex.dm> GetCost(int mapsCount)
    {
        if (tempCosting == null)
        {
            tempCosting = new List<NorneRex.dm>();
        }

        tempCosting.Clear();
        // Checks currency values 0 through 4. A currency with no MapCost entry is left out of the
        // result, and only the first matching entry counts. mapsCount must not exceed that entry's
        // cost list length. Example: costs 100, 200, 300 with mapsCount 2 give 300; mapsCount 0
        // still adds an entry with total 0.
        for (int i = 0; i < 5; i++)
        {
            NorneRex.eCurrency currency = (NorneRex.eCurrency)i;
            long cost = 0;
            MapCost theCost = costing.Find(x => x.currency == currency);
            if (theCost != null)
            {
                for (int mapI = 0; mapI < mapsCount; mapI++)
                {
                    cost += theCost.cost[mapI];
                }

                NorneRex.dm currencyDm = new NorneRex.dm(currency, cost);
                tempCosting.Add(currencyDm);
            }
        }

        return tempCosting;
    }
    #endregion

    #region Clear Methods
    /// <summary>
    /// Also runs from the finalizer. Each MapCost is cleared before the list itself, and costing
    /// and the buffer are set to null, so GetCost on a cleared instance throws.
    /// </summary>
    public void Clear()
    {
        this.index = -1;
        if (this.costing != null)
        {
            foreach (MapCost mc in this.costing)
            {
                mc.Clear();
            }
            this.costing.Clear();
            this.costing = null;
        }

        if (tempCosting != null)
        {
            tempCosting.Clear();
            tempCosting = null;
        }
    }

    ~MapCosting()
    {
        Clear();
    }
    #endregion
}

[Serializable]
public class MapCost
{
    #region Class Member(s)
    public NorneRex.eCurrency currency = NorneRex.eCurrency.None;

    public List<long> cost = new List<long>();
    #endregion

    #region Construtors
    public MapCost(NorneRex.eCurrency curr, List<long> currCost)
    {
        this.currency = curr;
        if (currCost != null)
        {
            this.cost.AddRange(currCost);
        }
    }
    #endregion

    #region Clear Methods
    /// <summary>
    /// Resets the currency to None and drops the cost list, which the finalizer also does.
    /// </summary>
    public void Clear()
    {
        this.currency = NorneRex.eCurrency.None;
        if (this.cost != null)
        {
            this.cost.Clear();
            this.cost = null;
        }
    }

    ~MapCost()
    {
        Clear();
    }
    #endregion
}
