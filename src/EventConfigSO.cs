/*
 * Holds three reward tables for an event asset: rank, alliance and progress. Each entry pairs a
 * condition string with one reward, except alliance entries, which hold a list of rewards. Init
 * and the nested Init methods create missing lists and reward objects, and the Add methods append
 * blank entries. Pack, run from the inspector context menu, copies only the reward strings,
 * quantities and conditions into parallel wrapper classes and logs them as indented JSON. The
 * m_selected and m_Cond index fields are left out of the export.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventConfigSO : ScriptableObject
{
    public List<RwdContainer> rankRewards;

    public List<RwdsContainer> allianceRewards;
    public List<RwdContainer> progressRewards;

    public string[] ConditionTypes = new string[] { "top", "score" };
    public string[] OperatorTypes = new string[] {"==", ">=", "<=", ">", "<"};

    /// <summary>
    /// Call before any Add method, since those append without null checks.
    /// </summary>
    public void Init()
    {
        if (rankRewards == null)
            rankRewards = new List<RwdContainer>();

        if (allianceRewards == null)
            allianceRewards = new List<RwdsContainer>();

        if (progressRewards == null)
            progressRewards = new List<RwdContainer>();
    }

    /// <summary>
    /// New entries start with a null rwd until RwdContainer.Init runs, and Pack reads rwd on every
    /// rank and progress entry.
    /// </summary>
    public void AddToRankRewards()
    {
        RwdContainer newRwd = new RwdContainer();
        rankRewards.Add(newRwd);
    }

    public void AddToAllianceRewards()
    {
        RwdsContainer newWrap = new RwdsContainer();
        allianceRewards.Add(newWrap);
    }

    public void AddToProgressRewards()
    {
        RwdContainer newRwd = new RwdContainer();
        progressRewards.Add(newRwd);
    }

    /// <summary>
    /// Exports by writing the JSON to the log; the asset itself is not changed.
    /// </summary>
    [ContextMenu("Export Json String")]
    public void Pack()
    {
        // The wrapper's constructor creates its three lists, so the loops can add to them
        // directly.
        EventConfigSOWrapper wrapper = new EventConfigSOWrapper();

        for(int i=0; i<rankRewards.Count; i++)
        {
            // Each reward is copied field by field into fresh wrapper objects. The JSON therefore
            // carries rwItem, subType1, subType2, qty and cond but none of the index fields.
            EventConfigSOWrapper.RwdContainerWrapper newRwd = new EventConfigSOWrapper.RwdContainerWrapper();
            newRwd.rwd = new EventConfigSOWrapper.RwdConfigWrapper();
            newRwd.rwd.rwItem = rankRewards[i].rwd.rwItem;
            newRwd.rwd.subType1 = rankRewards[i].rwd.subType1;
            newRwd.rwd.subType2 = rankRewards[i].rwd.subType2;
            newRwd.rwd.qty = rankRewards[i].rwd.qty;
            newRwd.cond = rankRewards[i].cond;

            wrapper.rankRewards.Add(newRwd);
        }

        for (int i = 0; i < allianceRewards.Count; i++)
        {
            EventConfigSOWrapper.RwdsContainerWrapper newWrapper = new EventConfigSOWrapper.RwdsContainerWrapper();

            // Alliance entries copy every reward in their list, and an entry with an empty list
            // exports as an empty rwds array.
            for(int j = 0; j<allianceRewards[i].rwds.Count; j++)
            {
                EventConfigSOWrapper.RwdConfigWrapper newRwd = new EventConfigSOWrapper.RwdConfigWrapper();
                newRwd.rwItem = allianceRewards[i].rwds[j].rwItem;
                newRwd.subType1 = allianceRewards[i].rwds[j].subType1;
                newRwd.subType2 = allianceRewards[i].rwds[j].subType2;
                newRwd.qty = allianceRewards[i].rwds[j].qty;

                newWrapper.rwds.Add(newRwd);
            }

            newWrapper.cond = allianceRewards[i].cond;

            wrapper.allianceRewards.Add(newWrapper);
        }

        for (int i = 0; i < progressRewards.Count; i++)
        {
            EventConfigSOWrapper.RwdContainerWrapper newRwd = new EventConfigSOWrapper.RwdContainerWrapper();
            newRwd.rwd = new EventConfigSOWrapper.RwdConfigWrapper();
            newRwd.rwd.rwItem = progressRewards[i].rwd.rwItem;
            newRwd.rwd.subType1 = progressRewards[i].rwd.subType1;
            newRwd.rwd.subType2 = progressRewards[i].rwd.subType2;
            newRwd.rwd.qty = progressRewards[i].rwd.qty;
            newRwd.cond = progressRewards[i].cond;

            wrapper.progressRewards.Add(newRwd);
        }


        // JsonUtility writes the public fields of the Serializable wrapper classes, and the true
        // argument requests indented output.
        string jsonString = JsonUtility.ToJson(wrapper, true);
        Debug.Log(jsonString);
    }

    /// <summary>
    /// The m_selected index fields are kept in the asset but not copied by Pack.
    /// </summary>
    [System.Serializable]
    public class RwdConfig
    {
        public int m_selectedIndex;
        public int m_selectedSubType1;
        public int m_selectedSubType2;
        public string rwItem;
        public string subType1;
        public string subType2;
        public int qty;
    }

    [System.Serializable]
    public class RwdContainer
    {
        public string cond;
        public RwdConfig rwd;

        /// <summary>
        /// The condition index fields stay in the asset only; the exported condition is the cond
        /// string.
        /// </summary>
        public int m_selectedCondType;
        public int m_selectedOpType;
        public int m_CondLimitVal;
        public int m_CondOutOfVal;

        public void Init()
        {
            if (rwd == null)
                rwd = new RwdConfig();
        }
    }

    [System.Serializable]
    public class RwdsContainer
    {
        public List<RwdConfig> rwds;
        public string cond;

        public int m_selectedCondType;
        public int m_selectedOpType;
        public int m_CondLimitVal;
        public int m_CondOutOfVal;

        /// <summary>
        /// Creates the reward list when it is missing, since Pack iterates rwds for every alliance
        /// entry.
        /// </summary>
        public void Init()
        {
            if (rwds == null)
                rwds = new List<RwdConfig>();
        }
    }

    /// <summary>
    /// Mirror of the config types holding only the exported fields, so the JsonUtility output omits
    /// the index fields.
    /// </summary>
    [System.Serializable]
    public class EventConfigSOWrapper
    {
        public List<RwdContainerWrapper> rankRewards;
        public List<RwdsContainerWrapper> allianceRewards;
        public List<RwdContainerWrapper> progressRewards;

        public EventConfigSOWrapper()
        {
            rankRewards = new List<RwdContainerWrapper>();
            allianceRewards = new List<RwdsContainerWrapper>();
            progressRewards = new List<RwdContainerWrapper>();
        }

        ~EventConfigSOWrapper()
        {
            rankRewards = null;
            allianceRewards = null;
            progressRewards = null;
        }

        [System.Serializable]
        public class RwdConfigWrapper
        {
            public string rwItem;
            public string subType1;
            public string subType2;
            public int qty;
        }

        [System.Serializable]
        public class RwdContainerWrapper
        {
            public string cond;
            public RwdConfigWrapper rwd;

            /// <summary>
            /// Creates rwd up front, although Pack assigns another new instance anyway.
            /// </summary>
            public RwdContainerWrapper()
            {
                rwd = new RwdConfigWrapper();
            }
        }

        [System.Serializable]
        public class RwdsContainerWrapper
        {
            public List<RwdConfigWrapper> rwds;
            public string cond;

            public RwdsContainerWrapper()
            {
                rwds = new List<RwdConfigWrapper>();
            }
        }
    }
}
