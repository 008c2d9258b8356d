/*
 * Popup that offers a choice between two fight nodes, showing up to two opponent squad entries for
 * each in a left and a right grid. ShowPopup stores the mode, difficulty and both nodes. The two
 * reward buttons later read these to open the rewards popup for the matching node.
 */
using UnityEngine;

public class PanelPopupNodeChoice : PopUpBase
{
    public UIGrid gridLeft;
    public UIGrid gridRight;

    NodeFight node1;
    NodeFight node2;

    eGameMode gameMode;
    eDifficulty gameDifficulty;

    #region Function
    public void ShowPopup(eGameMode mode, eDifficulty diff, NodeFight n1, NodeFight n2)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        gameMode = mode;
        gameDifficulty = diff;

        node1 = n1;
        node2 = n2;

        int i,size;
        GameObject objPrefab = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject");
        GameObject objChild;
        PanelMenuSquadObject script = null;

        // Only the first two opponents of a node are shown, so a node with three opponents still
        // fills two slots.
        size = Mathf.Min(node1.m_opponentList.Count, 2);
        for (i = 0; i < size; i++)
        {
            objChild = NGUITools.AddChild(gridLeft.gameObject, objPrefab);
            objChild.name = i + "_Squad";

            script = objChild.GetComponent<PanelMenuSquadObject>();

            // Opponents with full character details are shown with those details; others are built
            // from name and rarity alone.
            if (node1.m_opponentList[i].m_characterDetails != null)
            {
                script.InitSquad(node1.m_opponentList[i].m_characterDetails);
                script.EnableSquadInfo(node1.m_opponentList[i].m_characterDetails);
            }
            else
            {
                script.InitSquad(node1.m_opponentList[i].m_eName, node1.m_opponentList[i].m_eRarityType);
                script.EnableSquadInfo();
            }
        }

        gridLeft.enabled = true;
        gridLeft.Reposition();

        // Same steps as for the left grid, applied to the second node.
        size = Mathf.Min(node2.m_opponentList.Count, 2);
        for (i = 0; i < size; i++)
        {
            objChild = NGUITools.AddChild(gridRight.gameObject, objPrefab);
            objChild.name = i + "_Squad";
            script = objChild.GetComponent<PanelMenuSquadObject>();

            if (node2.m_opponentList[i].m_characterDetails != null)
            {
                script.InitSquad(node2.m_opponentList[i].m_characterDetails);
                script.EnableSquadInfo(node2.m_opponentList[i].m_characterDetails);
            }
            else
            {
                script.InitSquad(node2.m_opponentList[i].m_eName, node2.m_opponentList[i].m_eRarityType);
                script.EnableSquadInfo();
            }
        }

        gridRight.enabled = true;
        gridRight.Reposition();
    }
    #endregion

    #region On
    /// <summary>
    /// Opens the rewards popup with the first node's normal reward list and belt bonus list. It
    /// relies on ShowPopup having stored node1, gameMode and gameDifficulty.
    /// </summary>
    void OnButton_RewardsLeft()
    {
        PanelPopupRewards script = PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", "");
        script.ShowPopup(I2.Loc.ScriptLocalization.Get("k_REWARDS"), gameMode, gameDifficulty, node1.m_reward.ItemList, node1.m_beltBonusReward.ItemList);
    }

    /// <summary>
    /// Right-hand counterpart, using node2.
    /// </summary>
    void OnButton_RewardsRight()
    {
        PanelPopupRewards script = PopupManager.GetInstance.ActivatePopUp<PanelPopupRewards>("PanelPopupRewards", "");
        script.ShowPopup(I2.Loc.ScriptLocalization.Get("k_REWARDS"), gameMode, gameDifficulty, node2.m_reward.ItemList, node2.m_beltBonusReward.ItemList);
    }
    #endregion
}
