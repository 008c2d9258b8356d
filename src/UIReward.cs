/*
 * Builds reward track entries for the view from reward data. UIRewardExtension walks a reward
 * sequence and passes each entry the previous entry's limit and its own index. It also maps chest
 * categories and leaderboard positions to sprite names.
 */
using System;
using System.Collections.Generic;
using System.Extension;

[Serializable]
public class UIReward
{
    public UIReward thisItem
    {
        get
        {
            return this;
        }
    }

    public float elapseTime;

    public bool isExpired;

    public bool isCurrentIndex;

    public string name;

    public string bgicon;

    public int amount;

    public int playerScore;

    public int threshold;

    public float progression;

    public List<UIItem> icons;

    public bool active;

    public bool open;

    public float Alpha = 1f;

    private RwdData thisRwdData;

    public string amountXTXT
    {
        get
        {
            return "x" + amount;
        }
    }

    public string thresholdTXT
    {
        get
        {
           
            // Only the entry at the player's current position shows progress as score over
            // threshold, for example '40/100'; every other entry shows the threshold alone.
            return (isCurrentIndex ? (playerScore + "/" + threshold) : (threshold.ToString()));
        }
    }

    public string elapseTimeTxt
    {
        get
        {
            return elapseTime.ToTime((TimeSpan t) => string.Format("H{0:D2} : M{1:D2} : S{2:D2}", t.Hours, t.Minutes, t.Seconds));
        }
    }

    public string elapseTimeNFTxt
    {
        get
        {
            return ((double)elapseTime).ToTime();
        }
    }

    public void Consume()
    {
        
    }

    public UIReward Copy(RwdData reward, int copytype, int previous = 1)
    {
        // Copy types 1 and 2 select the matching copy routine; any other value returns the
        // instance unchanged.
        switch (copytype)
        {
            case 1:
                Copy_1(reward, previous);
                break;
            case 2:
                Copy_2(reward, previous);
                break;
        }
        return this;
    }

    public UIReward Copy_1(RwdData reward, int previousLimit)
    {
       
        return this;
    }

    public UIReward Copy_2(RwdData reward, int previousLimit)
    {
        return this;
    }
}

public static class UIRewardExtension
{
    public static List<UIReward> ToRewards<T>(this IEnumerable<RwdData> rgReward, int coptytype = 1)
    {
        List<UIReward> list = new List<UIReward>();
        // The first reward gets 0 as its previous limit, and each later one gets the limit of the
        // reward before it, so limits of 10 and 25 pass 0 and then 10.
        int previous = 0;
        foreach (RwdData item in rgReward)
        {
            list.Add(new UIReward().Copy(item, coptytype, previous));
            previous = (int)item.Limit;
        }
        return list;
    }

    public static List<UIItem> ToUIItems(this IEnumerable<RwdData> rgReward, int rewardedIndex, int copyType = 1)
    {
        List<UIItem> list = new List<UIItem>();
        int num = 0;
        foreach (RwdData item in rgReward)
        {
            // Every reward at or before rewardedIndex is marked as rewarded on the source data
            // itself; an index of -1 marks none.
            if (num <= rewardedIndex)
            {
               
                item.bRewarded = true;
            }
          
            list.Add(new UIItem().Copy(item));
            num++;
        }
        return list;
    }

    public static List<UIReward> ToEventRewards<T>(this IEnumerable<RwdData> rgReward, long yourank = -1L)
    {
        List<UIReward> list = new List<UIReward>();
		int result = 0;
		int result2 = 0;
		foreach (RwdData item in rgReward)
		{
			// result carries the previous reward's limit and result2 the zero-based position,
			// following the same chaining as ToRewards.
			list.Add(LoadEventRewardItem(item, result, result2, yourank));
			result = (int)item.Limit;
			result2++;
		}
		return list;

	}
	public static UIReward LoadEventRewardItem(RwdData reward, int previousLimit, int index, long yourank = -1L)
	{
		return new UIReward() { icons = new List<UIItem>() };
    }

    public static string GetChestSprite(eGachaCategory type)
    {
        string[] array = new string[5]
        {
            "ChestBronze",
            "ChestSilver",
            "ChestGold",
            "ChestPlatinum",
            "ChestSuper"
        };
        // Indexes by the category's numeric value, so only values 0 to 4 map to a sprite, and any
        // other value throws IndexOutOfRangeException.
        return array[(int)type];
    }

    public static string GetLeaderboardBgSprite(int index, bool you = false)
    {
        string[] array = new string[5]
        {
            "ladderGolden",
            "ladderSilver",
            "ladderBronze",
            "ladder_normal",
            "ladderBracketSelected"
        };
        // Positions 0, 1 and 2 get their own sprites, and every later position shares the normal
        // one. On a later position, the player's own row switches to the highlighted sprite, so
        // index 7 with you set to true gives 'ladderBracketSelected'. A negative index throws.
        if (index > 3)
        {
            index = 3;
        }
        if (index == 3 && you)
        {
            index = 4;
        }
        return array[index];
    }
}
