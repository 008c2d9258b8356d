using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One task's type and its parameters, stored as a pipe-separated string with a tilde-separated
/// list of enum parameters.
/// </summary>
[System.Serializable]
public class TaskDefinition
{
    public eQuestTaskTypes m_eTaskType;

    //Int Params
    public int m_EnumParam1;
    public int m_EnumParam2;
    public int m_EnumParam3;
    public int m_EnumParam4;

    //Float Params
    public float m_floatParam1;

    //Custom Int Params
    public int m_intParam1;
    
    //Custom Bool Params
    public bool m_BoolParam1;

    // Reward Points
    public int m_RwdPoints;

    //--------------------------------------
    public TaskDefinition()
    {
    }

    //--------------------------------------
    ~TaskDefinition()
    {
    }


    /// <summary>
    /// Packs the task definition from the inspector into a single string which can be used to send to PB server or To load it from the server.
    /// </summary>
    /// <returns>The pack seperated by delimiters.</returns>
    public string Pack()
    {
        // Field order is type|e1~e2~e3~e4|float|int|reward|bool, and LoadData reads it back in
        // that order. For example "3|1~2~0~0|1.5|4|50|True".
        return ((int)m_eTaskType).ToString() + Delimiter1 +
        m_EnumParam1 + Delimiter2 + m_EnumParam2 + Delimiter2 + m_EnumParam3 + Delimiter2 + m_EnumParam4 + Delimiter1 +
        m_floatParam1.ToString(System.Globalization.CultureInfo.InvariantCulture) + Delimiter1 + m_intParam1 + Delimiter1 + m_RwdPoints.ToString() + Delimiter1 + m_BoolParam1;
    }


    public const string Delimiter1 = "|";
    public const string Delimiter2 = "~";


    /// <summary>
    /// Loads the task definition from the delimited string sent by the pb server.
    /// </summary>
    /// <param name="_TaskStr">Task string.</param>
    public void LoadData(string _TaskStr)
    {
        Debug.Log("Task Definition Load Data " + _TaskStr);
        string[] separator1 = {Delimiter1};
        string[] separator2 = {Delimiter2};
        // Only the first field is required; missing trailing fields leave their current values.
        string[] DataList = _TaskStr.Trim().Split(separator1, System.StringSplitOptions.None);

        // A task string that is empty or not a number throws here.
        int _taskEnumIndex = System.Convert.ToInt32(DataList[0].Trim());

        m_eTaskType = (eQuestTaskTypes)_taskEnumIndex;

        if (DataList.Length >= 2)
        {
            string[] _tempDataList = DataList[1].Trim().Split(separator2, System.StringSplitOptions.None);
            {
                if (_tempDataList.Length >= 1 && !string.IsNullOrEmpty(_tempDataList[0].Trim()))
                {
                    m_EnumParam1 = System.Convert.ToInt32(_tempDataList[0].Trim());
                }
                if (_tempDataList.Length >= 2 && !string.IsNullOrEmpty(_tempDataList[1].Trim()))
                {
                    m_EnumParam2 = System.Convert.ToInt32(_tempDataList[1].Trim());
                }
                if (_tempDataList.Length >= 3 && !string.IsNullOrEmpty(_tempDataList[2].Trim()))
                {
                    m_EnumParam3 = System.Convert.ToInt32(_tempDataList[2].Trim());
                }
                if (_tempDataList.Length >= 4 && !string.IsNullOrEmpty(_tempDataList[3].Trim()))
                {
                    m_EnumParam4 = System.Convert.ToInt32(_tempDataList[3].Trim());
                }
            }
        }

        if (DataList.Length >= 3)
        {
            string[] _tempDataList = DataList[2].Trim().Split(separator2, System.StringSplitOptions.None);
            {
                if (!string.IsNullOrEmpty(_tempDataList[0].Trim()))
                {
                    // Convert uses the invariant culture, so the decimal separator in this field
                    // does not depend on the device locale.
                    m_floatParam1 = (float)System.Convert.ToSingle(_tempDataList[0].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        if (DataList.Length >= 4)
        {
            string[] _tempDataList = DataList[3].Trim().Split(separator2, System.StringSplitOptions.None);
            {
                if (!string.IsNullOrEmpty(_tempDataList[0].Trim()))
                {
                    m_intParam1 = System.Convert.ToInt32(_tempDataList[0].Trim());
                }
            }
        }

        if (DataList.Length >= 5)
        {
            string[] _tempDataList = DataList[4].Trim().Split(separator2, System.StringSplitOptions.None);
            {
                if (!string.IsNullOrEmpty(_tempDataList[0].Trim()))
                {
                    m_RwdPoints = System.Convert.ToInt32(_tempDataList[0].Trim());
                }
            }
        }

        if (DataList.Length >= 6)
        {
            string[] _tempDataList = DataList[5].Trim().Split(separator2, System.StringSplitOptions.None);
            {
                if (!string.IsNullOrEmpty(_tempDataList[0].Trim()))
                {
                    // Accepts only "True" or "False" (case-insensitive); any other text throws.
                    m_BoolParam1 = System.Convert.ToBoolean(_tempDataList[0].Trim());
                }
            }
        }
    }
}

/// <summary>
/// Quest id followed by "&lt;Q&gt;" and then the task strings joined by "&lt;T&gt;".
/// </summary>
public class QuestDefinition : ScriptableObject
{
    public string m_strQuestID;
    public List<TaskDefinition> m_QuestTaskDefn;

    public const string Delimiter_1 = "<Q>";
    public const string Delimiter_2 = "<T>";


    //--------------------------------------
    public QuestDefinition()
    {
    }

    //--------------------------------------
    ~QuestDefinition()
    {
    }


    //--------------------------------------
    public void Init()
    {
        if (m_QuestTaskDefn == null)
        {
            m_QuestTaskDefn = new List<TaskDefinition>();
        }
    }

    //--------------------------------------
    public void AddQuestTaskToQuest()
    {
        TaskDefinition t = new TaskDefinition();
        m_QuestTaskDefn.Add(t);
    }

    /// <summary>
    /// Prints the string for the QuestDefinition that will be send to the server.
    /// </summary>
    [ContextMenu("PrintMissionDataString")]
    public void PrintString()
    {
        Debug.Log(Pack());
    }

    /// <summary>
    /// Packs all the tasks in the quest definition from the inspector into a single string which can be used to send to PB server  or To load it from the server.
    /// </summary>
    /// <returns>The pack.</returns>
    public string Pack()
    {
        string tmp = string.Empty;

        tmp = (m_strQuestID.ToString() + Delimiter_1);

        for (int i = 0; i < m_QuestTaskDefn.Count; i++)
        {
            // The separator goes only between tasks, so the final task has no trailing "<T>".
            if (i == m_QuestTaskDefn.Count - 1)
            {
                tmp += m_QuestTaskDefn[i].Pack();
            }
            else
            {
                tmp += m_QuestTaskDefn[i].Pack() + (Delimiter_2);
            }
        }
        return tmp;
    }

    /// <summary>
    /// Loads the complete data of the quest definition with all the tasks from the server
    /// </summary>
    /// <param name="_data">Data string.</param>
    public void LoadData(string _data)
    {
        string[] separator1 = {Delimiter_1};
        string[] separator2 = {Delimiter_2};
        string[] DataList = _data.Trim().Split(separator1, System.StringSplitOptions.None);
        // DataList[1] must exist; a string without "<Q>" throws an index exception on the next
        // line.
        m_strQuestID = DataList[0].Trim();

        string[] taskList = DataList[1].Trim().Split(separator2, System.StringSplitOptions.None);

        // Replaces the list outright, so loading twice never duplicates tasks.
        m_QuestTaskDefn = new List<TaskDefinition>();
        for (int i = 0; i < taskList.Length; i++)
        {
            TaskDefinition t = new TaskDefinition();
            t.LoadData(taskList[i].Trim());
            m_QuestTaskDefn.Add(t);
        }
    }
}
