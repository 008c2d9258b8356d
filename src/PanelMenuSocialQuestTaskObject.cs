/*
 * One quest task row: EnableTask copies the task's description, progress text and reward points
 * into the labels and activates the row, and DisableTask hides it so the pool can reuse it.
 */
using UnityEngine;

public class PanelMenuSocialQuestTaskObject : MonoBehaviour
{
    #region Fields

    public UILabel labelDesc;
    public UILabel labelProgress;
    public UILabel labelPoints;

    #endregion Fields

    #region Functions

    public void EnableTask(TaskBase task)
    {
        labelDesc.text = task.TaskDescription;
        labelProgress.text = task.TaskProgress;
        labelPoints.text = task.m_TaskDefn.m_RwdPoints.ToString();

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void DisableTask()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    #endregion Functions
}
