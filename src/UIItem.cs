/*
 * Defines view models for items and rewards. UIMiniItem and UISubMiniItem each hold a name, an
 * image path and a count string, and UIMiniItem also holds a list of sub-entries. UIItem carries
 * the category, progress and display values that list views bind to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class UIMiniItem
{
    public string name;

    public string imagePath;

    public string count;

    public List<UISubMiniItem> subItems;

    public UIMiniItem()
    {
        subItems = new List<UISubMiniItem>();
    }
}

[Serializable]
public class UISubMiniItem
{
    public string name;

    public string imagePath;

    public string count;

    public UISubMiniItem()
    {
    }
}

[Serializable]
public class UIItem
{
    public eItemCategory category;

    public eCharacterNames character;

    public eGachaCategory chest;

    public eGameMode mode;

    public string name;

    public List<RewardItem> rewards { get; set; }

    public Color color;

    public int trophy;

    public int scores;

    public int serialInt;

    public int quantity;

    public int level;

    public int combatRating;

    public string count;

    public string imagePath;

    public string bgIcon;

    public string serialTxt;

    public string weapon;

    public string percentMarkTxt;

    public string forceData;

    public float progression;

    public bool active;

    public bool defeated;

    public RwdData thisRwddata { get; set; }

    private CharacterDetails thisSquad;

    public float alpha
    {
        get
        {
            // Inactive or defeated items are drawn at half opacity.
            return (!active || defeated) ? 0.5f : 1f;
        }
    }

	public UIItem thisItem
    {
        get
        {
            return this;
        }
    }

    public string percentTxt
    {
        get
        {
            // Clamps progress to the range 0 to 1 and rounds it to a whole percent, so 1.2 shows
            // '100 %'.
            return Mathf.Round(Mathf.Clamp01(progression) * 100f) + " %";
        }
    }

    public string levelTxt
    {
        get
        {
            return "LEVEL " + level;
        }
    }

    public string quantityTxt
    {
        get
        {
            return "x" + quantity;
        }
    }

	/// <summary>
	/// Only this constructor creates the rewards list; the named constructor leaves it null.
	/// </summary>
	public UIItem(){
		rewards = new List<RewardItem>();
	}

	public UIItem(string name){
		this.name = name;
	}

    /// <summary>
    /// Keeps the squad details and returns this instance, so the call can be chained after
    /// construction.
    /// </summary>
    public UIItem Copy(CharacterDetails squad)
    {
        thisSquad = squad;
        return this;
    }

    public void RefreshSquad()
    {
        
    }

    public UIItem Copy(object StatData)
    {
        return this;
    }
    public UIItem Copy(RwdData rewardData)
    {
        return this;
    }

    public void Unlock(string name, ObscuredInt quantity)
    {
       
    }

    public void Copy(UIItem item)
    {
        
    }
}

public static class UIItemExtension
{
    /// <summary>
    /// Returns a new, empty list for any input.
    /// </summary>
    public static List<UIMiniItem> ToUIItems(this object chestinfo)
    {
        List<UIMiniItem> list = new List<UIMiniItem>();
        return list;
    }

    private static string GetIconName(eRarity rarityType)
    {
        string iconName = string.Empty;
        return iconName;
    }
}
