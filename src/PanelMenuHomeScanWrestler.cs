/*
 * Shows one of two objects, the claim object when TTL is enabled in the game manager and the
 * coming-soon object otherwise.
 */
using UnityEngine;

public class PanelMenuHomeScanWrestler : MonoBehaviour
{
    #region EDITOR VARIABLES
    public GameObject objClaim;
    public GameObject objComingSoon;
    #endregion EDITOR VARIABLES

    #region UNITY FUNCTIONS

    #endregion UNITY FUNCTIONS

    #region PUBLIC FUNCTIONS
    public void InitTTL()
    {
        objClaim.SetActive(GameManager.Instance.IsTTLEnabled);
        objComingSoon.SetActive(!GameManager.Instance.IsTTLEnabled);
    }
    #endregion PUBLIC FUNCTIONS
}
