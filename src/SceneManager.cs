/*
 * Defines pins and the health conditions that allow them, loaded as a dictionary keyed by pin key
 * from a resource. GetPinWithKey hands out a member-wise copy of a stored pin.
 * CheckHealthConditions rolls once and tests that roll, with the current health, against the
 * conditions of the first pin of the requested type.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;


public class Pin
{
    // stored in Pin collection
    [SO]
    public string m_key;
    [SO]
    public string m_name;
    [SO]
    public List<PinConditions> m_pinConditions;
    [SO]
    public bool m_isSpecial;
    [SO]
    public ePinType m_type;

    public Pin DeepCopy()
    {        
        // MemberwiseClone copies the strings, flag and type, but the copy shares the same
        // m_pinConditions list instance.
        Pin result = (Pin)this.MemberwiseClone();
        
        return result;
    }
}

public class PinCollection
{
    // stored in player postion
    private Dictionary<string, Pin> m_pinDict;

    public void Initialize()
    {
        iSOResource soResource = new iSOResource();
        // Initialize must run before the other methods, because they read m_pinDict.
        m_pinDict = (Dictionary<string, Pin>)soResource.GetObject("10_PinCollection/PinCollection", typeof(Dictionary<string, Pin>));
    }

    public Pin GetPinWithKey(string a_key)
    {        
        // The indexer throws KeyNotFoundException for a key not in the loaded dictionary.
        Pin result = m_pinDict[a_key].DeepCopy();        
        return result;
    }

    public bool CheckHealthConditions(ePinType a_pinType, float a_health)
    {
        // Float Range gives a roll in [0, 1] that each condition compares against its probability.
        float chance = UnityEngine.Random.Range(0f, 1f);

        foreach (KeyValuePair<string, Pin> entry in m_pinDict)
        {
            // Only the first pin of the requested type is tested; the method returns after
            // checking its conditions.
            if (entry.Value.m_type == a_pinType)
            {
                foreach (PinConditions pinCondition in entry.Value.m_pinConditions)
                {
                    // The same roll is used for every condition, so they are not independent
                    // draws.
                    if (pinCondition.CheckHealthConditions(a_health, chance))
                    {
                        return true;                        
                    }
                }
                return false;
            }
        }               
        return false;
    }    
}

public class PinConditions
{
    [SO]
    public string index;
    [SO]
    public float m_minHealth;
    [SO]
    public float m_maxHealth;
    [SO]
    public float m_probability;

    public bool CheckHealthConditions(float a_health,float a_probability)
    {
        // Bounds are inclusive. For example, with health 0.3, roll 0.4 and a condition of min 0.2,
        // max 0.5, probability 0.6, the result is true; a roll of 0.7 would fail.
        if (a_health >= m_minHealth && a_health <= m_maxHealth && a_probability <= m_probability)
        {      
            return true;
        }
        return false;
    }
}
