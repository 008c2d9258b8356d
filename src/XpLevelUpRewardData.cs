using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class XpLevelUpRewardDataWrapper {
	public List<XpLevelUpRewardGroup> m_ListOfLevelUpRewardGroup;
}

[Serializable]
public class XpLevelUpRewardGroup {
	public int m_minLevel;
	public int m_maxLevel;
	public RewardList m_RewardList = new RewardList();
}

public class XpLevelUpRewardData : ScriptableObject {
	public List<XpLevelUpRewardGroup> m_listLevelUpRewardGroup;

    private string AssetPath = "Reward/"; 
	public XpLevelUpRewardData() {
		m_listLevelUpRewardGroup = new List<XpLevelUpRewardGroup>();
	}

    public void Initialize()
    {
    }    

	#if UNITY_EDITOR

	[UnityEditor.MenuItem("DORTEDEX/Create/Assets/RewardPoolData", false, 0)]
	public static void CreateRewardPoolAsset() {
		CustomAssetUtility.CreateAsset<XpLevelUpRewardData>("Resources/Reward", "XpLevelUpRewardData");
	}
	#endif

	#if UNITY_EDITOR
	[UnityEditor.MenuItem("RewardPoolData/Save")]
	#endif
	[ContextMenu("Save")]
	public void Save() {
		XpLevelUpRewardDataWrapper listWrapper = new XpLevelUpRewardDataWrapper ();
		listWrapper.m_ListOfLevelUpRewardGroup = m_listLevelUpRewardGroup;

		iCDNUnityJSON json = new iCDNUnityJSON ();
		json.SetObject (listWrapper, AssetPath + "XpLevelUpRewards.txt", typeof(XpLevelUpRewardDataWrapper));
	}

	#if UNITY_EDITOR
	[UnityEditor.MenuItem("RewardPoolData/Load")]
	#endif
	[ContextMenu("Load")]
    public void Load() {
		iCDNUnityJSON json = new iCDNUnityJSON ();
		XpLevelUpRewardDataWrapper listWrapper = (XpLevelUpRewardDataWrapper) json.GetObject (AssetPath + "XpLevelUpRewards.txt", typeof(XpLevelUpRewardDataWrapper));
		if (listWrapper != null) {
			m_listLevelUpRewardGroup = listWrapper.m_ListOfLevelUpRewardGroup;
		}
    }

    public void Load(string type)
    {
        iCDNUnityJSON json = new iCDNUnityJSON();
        XpLevelUpRewardDataWrapper listWrapper = (XpLevelUpRewardDataWrapper)json.GetObject(AssetPath + "XpLevelUpRewards.txt", typeof(XpLevelUpRewardDataWrapper));
        if (listWrapper != null)
        {
            m_listLevelUpRewardGroup = listWrapper.m_ListOfLevelUpRewardGroup;
        }
    }

	public List<RewardItem> GetXpLevelUpRewards(int level, int count) {
		List<RewardItem> generateRewardList = new List<RewardItem>();
		int current_cnt = 0;
		int currentLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;
		List<XpLevelUpRewardGroup> list = GameManager.Instance.MyWareHouse.My_XpLevelUp_RewardData.m_listLevelUpRewardGroup;
		RewardItemOption generatedReward = null;
		// Make sure rewards don't repeat.
		float totalWeight = 0f;

		XpLevelUpRewardGroup rewardgroup = GetRewardGroup(level, list);
		while (current_cnt < count) {
			totalWeight = rewardgroup.m_RewardList.m_rewardItemOptionList.Sum(obj => obj.m_probability);
			generatedReward = GetRandomReward(totalWeight, rewardgroup.m_RewardList.m_rewardItemOptionList);
			if (generateRewardList.Count > 0 && generateRewardList.Find (x => x.Equals (generatedReward.m_rewardItem)) != null) {
				// Do nothing. Try again for a diff reward.
			} else {
				RewardItem ri = new RewardItem (generatedReward.GetRewardItem ());
				ri.Probability = 1f;
				generateRewardList.Add (ri);
				current_cnt++;
			}
		}
		return generateRewardList;
	}

	private XpLevelUpRewardGroup GetRewardGroup(int level, List<XpLevelUpRewardGroup> list) {
		for (int i = 0; i < list.Count; i++) {
			if (level >= list [i].m_minLevel && level <= list [i].m_maxLevel) {
				return list [i];
			}
		}
		return list.Last ();
	}

	private RewardItemOption GetRandomReward(float totalWeight, List<RewardItemOption> list) {
		float current = 0f;
		float random = UnityEngine.Random.Range (0.0f, totalWeight);
		for (int i = 0; i < list.Count; i++) {
			current += list [i].m_probability;
			if (random <= current) {
				return list [i];
			}
		}
		return null;
	}

}
