/*
 * Shows the quest widget only while valid quests exist, with a badge giving the number of new
 * quests that is hidden when that number is zero.
 */
using UnityEngine;

public class PanelMenuHomeQuest : MonoBehaviour
{
    #region EDITOR VARIABLES
    public GameObject objBadge;
    public UILabel labelBadge;
    #endregion EDITOR VARIABLES

    #region UNITY FUNCTIONS

    #endregion UNITY FUNCTIONS

    #region PUBLIC FUNCTIONS
    public void EnableQuest()
    {
        // The hidden state used when no valid quests exist; SetActive is only called when the
        // active flag differs from it.
        bool state = false;
        // With valid quests the object is shown again and the badge changes.
        if (GameManager.Instance.QuestManager.GetAllValidQuests().Count > 0)
        {
            if (!this.gameObject.activeSelf)
                this.gameObject.SetActive(true);
            if (GameManager.Instance.QuestManager.GetNewQuestCount() > 0)
            {
                objBadge.SetActive(true);
                labelBadge.text = GameManager.Instance.QuestManager.GetNewQuestCount().ToString();
            }
            else
            {
                objBadge.SetActive(false);
                labelBadge.text = string.Empty;
            }
        }
        else if (this.gameObject.activeSelf != state)
            this.gameObject.SetActive(state);
    }
    #endregion PUBLIC FUNCTIONS
}
