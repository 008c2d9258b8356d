/*
 * Holds the side and slot index that EnableTeam gives one pause-screen team item, and on select
 * forwards them through PanelGamePauseNew.OnTeamInfoEvent to open that character's info.
 */
using UnityEngine;

public class PanelGamePauseTeamObject : MonoBehaviour {
    private bool _player;
    private int _index;

    public void EnableTeam(bool p, int i)
    {
        _player = p;
        _index = i;

        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }

    public void DisableTeam()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
        }
    }

    #region BUTTONS

    #region OBSERVERS

    private void OnButton_Select()
    {
        PanelGamePauseNew.OnTeamInfoEvent.Invoke(_player, _index);
    }

    #endregion

    #endregion
}
