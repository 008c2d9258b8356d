/*
 * Intro panel: on enable it hides the loading overlay, empties the skip sprite fill and pulses the
 * touch label. The skip button hides the main background when present and sets the static
 * IntroComplete flag; presses during a panel transition are ignored.
 */
using UnityEngine;

public class PanelMenuIntro : PanelBase
{
	#region STATIC VARIABLES
	#endregion STATIC VARIABLES
	
	#region EDITOR VARIABLES
	public UILabel labelTouch;

    public UISprite spriteSkip;
	
	#endregion EDITOR VARIABLES
	
	#region PRIVATE VARIABLES
	
	#endregion PRIVATE VARIABLES
	
	#region UNITY FUNCTIONS
	
	
	#endregion UNITY FUNCTIONS
	
	#region PUBLIC FUNCTIONS
	public override void PrepareEnablePanel(bool instant) {
        UIManager.Instance.HideLoading();
        labelTouch.alpha = 1.0F;
        spriteSkip.fillAmount = 0.0F;
		// The PingPong style makes the alpha fade repeat back and forth instead of running once.
		TweenAlpha.Begin(labelTouch.cachedGameObject, 1.0F, 0.125F, 0.0F).style = UITweener.Style.PingPong;
    }
	#endregion PUBLIC FUNCTIONS
	
	#region PRIVATE FUNCTIONS
	
	#endregion PRIVATE FUNCTIONS
	
	#region EVENT HANDLERS
    void OnButton_Skip()
    {
        if (InTransition)
            return;

        if (UIManager.Instance._pnlMainBG != null)
            UIManager.Instance._pnlMainBG.cachedGameObject.SetActive(false);
        UIManager.IntroComplete = true;
    }
	#endregion EVENT HANDLERS
}
