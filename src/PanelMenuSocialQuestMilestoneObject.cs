/*
 * Places one score marker on the quest progress bar. It sets the local position, shifted 8 units
 * right unless it is the last marker, shows the limit and activates itself.
 */
using UnityEngine;

public class PanelMenuSocialQuestMilestoneObject : MonoBehaviour
{
    #region Fields

    public UILabel labelLimit;

    #endregion Fields

    #region Functions

    public void EnableMilestone(Vector3 pos, int limit, bool max)
    {
        if (!max)
            pos.x += 8;

        transform.localPosition = pos;
        labelLimit.text = limit.ToString();

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    public void DisableMilestone()
    {
        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    #endregion Functions
}
