/*
 * Shows one timed gacha. InitGacha sets the base sprite and optional overlay sprites from a Gacha
 * definition, and UpdateGachaObjects, called each second by its parent, shows the collect object
 * when quantity is above zero and otherwise a countdown label.
 */
using UnityEngine;

public class PanelMenuHomeTimedGachaObject : MonoBehaviour
{
    #region EDITOR VARIABLES
    public UISprite spriteGacha;
    public UISprite spriteGachaOverlay;
    public UISprite spriteGachaOverlay2;

    public GameObject objCollect;
    public GameObject objTimer;
    public UILabel labelTimer;
    #endregion EDITOR VARIABLES

    #region PRIVATE VARIABLES
    //Timed Gacha logic
    private bool stateCollect = false;
    /// <summary>
    /// stateCollect holds the last shown state, and objects are toggled only when the new state
    /// differs. Because it starts false, a first update with zero quantity toggles nothing and
    /// leaves objCollect and objTimer as set in the editor.
    /// </summary>
    private bool stateCollectNew = false;

    #endregion PRIVATE VARIABLES

    #region UNITY FUNCTIONS

    #endregion UNITY FUNCTIONS

    #region PUBLIC FUNCTIONS
    public void InitGacha(Gacha gacha)
    {
        // A null gacha leaves all sprites as they were.
        if(gacha == null)
            return;
       
        spriteGacha.spriteName = gacha.m_Path2DBase;
        spriteGacha.color = gacha.m_ColorBase;
        spriteGacha.MakePixelPerfect();

        
        if (!string.IsNullOrEmpty(gacha.m_Path2DOverlay1))
        {
            spriteGachaOverlay.enabled = true;
            spriteGachaOverlay.spriteName = gacha.m_Path2DOverlay1;
            spriteGachaOverlay.color = gacha.m_ColorOverlay;
            spriteGachaOverlay.MakePixelPerfect();
        }
        else
        {
            spriteGachaOverlay.enabled = false;
        }

        if (!string.IsNullOrEmpty(gacha.m_Path2DOverlay2))
        {
            spriteGachaOverlay2.enabled = true;
            spriteGachaOverlay2.spriteName = gacha.m_Path2DOverlay2;
            spriteGachaOverlay2.MakePixelPerfect();
        }
        else
        {
            spriteGachaOverlay2.enabled = false;
        }
    }

    public void UpdateGachaObjects(TimedGacha gacha)
    {
        //Update New State
        stateCollectNew = gacha.Quantity > 0;

        //Check for Change
        if (this.stateCollect != this.stateCollectNew)
        {
            this.objCollect.SetActive(this.stateCollectNew);
            this.objTimer.SetActive(!this.stateCollectNew);
            this.stateCollect = this.stateCollectNew;
        }
        // The countdown is written only while not collectable; the cast to long drops the
        // fraction, so 3725.9 s becomes 3725 before SecondsToHHMMSS.
        if(!this.stateCollect)
            labelTimer.text = ((long)(gacha.MyGachaTimer.TimeLeftInSeconds)).SecondsToHHMMSS();
    }
    #endregion PUBLIC FUNCTIONS
}
