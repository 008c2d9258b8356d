/*
 * Saves one quest's progress, made up of the score, a visited flag and each task's packed
 * progress, as a delimited string, and restores it into the same objects. Task entries are read
 * and written through m_MyQuest, which must be set before either Pack or LoadData is called.
 */
using UnityEngine;

public class QuestProgression
{
    public double m_QuestScore = 0;
    /// <summary>
    /// Equal to the score on load and after a successful progress update. It tracks the last value
    /// treated as synced.
    /// </summary>
    public double m_QuestScorePrev = 0;
    public bool m_QuestVisited = false;
    public Quest m_MyQuest;

    //--------------------------------------
    private string m_Sep1 = "#";
    private string m_Sep1_2 = ";";
    private string m_Sep2 = "|";

    //--------------------------------------
    public QuestProgression()
    { }

    //--------------------------------------
    ~QuestProgression()
    { }

    //--------------------------------------
    public string Pack()
    {
        string tmp = string.Empty;
        // The score is a double, and LoadData parses it back as a double.
        tmp = m_QuestScore.ToString() + m_Sep1;
        tmp += m_QuestVisited.ToString() + m_Sep1_2;

        for (int i = 0; i < m_MyQuest.m_QuestTasks.Count; i++)
        {
            if (i == m_MyQuest.m_QuestTasks.Count - 1)
            {
                tmp += m_MyQuest.m_QuestTasks[i].Pack();
            }
            else
            {
                tmp += m_MyQuest.m_QuestTasks[i].Pack() + m_Sep2;
            }
        }
        Debug.Log("Packing Quest Progression for " + m_MyQuest.m_QuestDefn.m_strQuestID + " Progress Data = " + tmp);
        return tmp;
    }


    /// <summary>
    /// Loads the data from pb server for the complete quest and its multiple tasks.
    /// </summary>
    /// <param name="_data">Data from pb server.</param>
    public void LoadData(string _data)
    {
        Debug.Log("Loading Quest Progression for " + m_MyQuest.m_QuestDefn.m_strQuestID + " Progress Data = " + _data);
        string[] separator1 = {m_Sep1};
        string[] separator1_2 = {m_Sep1_2};
        string[] separator2 = {m_Sep2};

        string[] DataList = _data.Trim().Split(separator1, System.StringSplitOptions.None);
        if (!string.IsNullOrEmpty(DataList[0].Trim()))
        {
            m_QuestScore = double.Parse(DataList[0].Trim());
        }
        // The loaded score becomes the baseline, so freshly loaded progress does not count as a
        // change.
        m_QuestScorePrev = m_QuestScore;

        if (DataList.Length > 1 && !string.IsNullOrEmpty(DataList[1].Trim()))
        {
            string[] tempData = DataList[1].Trim().Split(separator1_2, System.StringSplitOptions.None);
            if (tempData != null && tempData.Length > 1)
            {
                if (!string.IsNullOrEmpty(tempData[0].Trim()))
                {
                    m_QuestVisited = bool.Parse(tempData[0].Trim());
                }
                else
                {
                    m_QuestVisited = false;
                }
            }

            string[] taskList = tempData[1].Trim().Split(separator2, System.StringSplitOptions.None);
            Debug.Log(m_MyQuest.m_QuestDefn.m_strQuestID + " | Quest TaskProgress Data Array Length = " + taskList.Length);

            // Saved tasks beyond the quest's task count are ignored, and tasks are matched
            // by position.
            for (int i = 0; i < taskList.Length && i < m_MyQuest.m_QuestTasks.Count; i++)
            {
                m_MyQuest.m_QuestTasks[i].LoadData(taskList[i].Trim());
            }
        }
    }
}
