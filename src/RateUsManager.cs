using UnityEngine;
using I2.Loc;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Decides when to ask for a rating. The popup needs the UPGRADE_1 tutorial done, the cooldown
/// timer expired, and enough counted fights.
/// </summary>
public class RateUsManager
{
	private int rateLaterCounter = 0;

	private BriviTecTimer rateUsTimer;

	// Rateus will be shown only if fight counter is more than set value per session
	private int fightCounterPerSession = 0;

	private int fightCountPerSession;

	// Flag indicating rateus can be shown whenever fight count is attained
	private bool isTimerReadyToShow = false;

	public RateUsManager ()
	{
		rateUsTimer = new BriviTecTimer();
		// -1 stays below zero, so the first Update already makes the popup eligible unless Load
		// sets a later time.
		rateUsTimer.TimeInSeconds = -1;
		
		isTimerReadyToShow = false;

		timePeriodBetweenInSeconds = GameManager.Instance.m_gameVariables.m_RateUsConfig.TimePeriodForNextShowInSeconds;
		
		rateLaterCount = GameManager.Instance.m_gameVariables.m_RateUsConfig.RateUsLaterCount;

		fightCountPerSession = GameManager.Instance.m_gameVariables.m_RateUsConfig.FightCountPerSessionForShow;
	}

	public int PopupShowAfterTutorialFightCounter
	{
		get
		{
			return fightCounterPerSession;
		}
		set
		{
			fightCounterPerSession = value;
		}
	}

	// Keys to save player prefs

	string saveKeyHasRated = "HasRated";

	string saveKeyNoThanks = "HasRateNoThanks";

	string saveKeyRateLaterCounter = "RateLaterCounter";

	string saveKeyRateUsTimer = "RateUsTimer";

	string lifeTimeFightCount = "lifeTimeFightCount";

	private string URL = "https://play.google.com/store/apps/details?id=com.example.game";

	int rateLaterCount = 5;

	long timePeriodBetweenInSeconds = 60;

	/// <summary>
	/// Finalizers run on the GC thread at an unpredictable time, so this must not touch Unity
	/// objects.
	/// </summary>
	~RateUsManager(){
		rateUsTimer = null;
	}

	// Shows the rate us. Call this popup for certain moments
	public void ShowPopup()
	{
		bool m_showPopUp = GameManager.Instance.ProgressionData.TutorialData.GetTutorialComplete(eTutorial.UPGRADE_1);
		
		// Shows only when timer is over
		if( isTimerReadyToShow && (PopupShowAfterTutorialFightCounter >= fightCountPerSession) && m_showPopUp)
		{
			string noBtnText = string.Empty;

			string yesBtnText = string.Empty;

			string headerText = ScriptLocalization.Get("k_BUTTON_RATE");

			string desc = ScriptLocalization.Get("k_RATEUS_DESC");

			// Check if player has already rated. Check if he clicked No thanks
			if( !PlayerPrefs.HasKey( saveKeyHasRated ) && !PlayerPrefs.HasKey( saveKeyNoThanks ))
			{
				if( PlayerPrefs.HasKey(saveKeyRateLaterCounter) )
				{
					rateLaterCounter = PlayerPrefs.GetInt( saveKeyRateLaterCounter );
				}
				// Once "maybe later" has been chosen rateLaterCount times, the left button becomes
				// "no thanks", and pressing it stops the popup for good.
				if( rateLaterCounter == rateLaterCount )
				{
					yesBtnText = ScriptLocalization.Get("k_BUTTON_RATE");
					
					noBtnText = ScriptLocalization.Get("k_BUTTON_NO_THANKS");
				}else
				{
					yesBtnText = ScriptLocalization.Get("k_BUTTON_RATE");
					
					noBtnText = ScriptLocalization.Get("k_BUTTON_MAYBE");
				}
			}
			else
			{
				// Player has either rated or clicked on No thanks
				return;
			}
			
			PanelPopupYesNo panel = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>( "PanelPopupRateUs", "YESNO", OnPopupButtonPressed );
			
			panel.ShowPopup( headerText, desc, noBtnText, yesBtnText, true );

			AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);
		}
	}


	// Callback on user clicking either of the buttons
	private void OnPopupButtonPressed( string tag, PopupButtonClick buttonclicktype, object typeobj )
	{
		PopUpBase thispopup = (PopUpBase)typeobj;

		switch( buttonclicktype )
		{
		case PopupButtonClick.LeftButtonClick:

			// If user has clisked left button then check his status..
			if( rateLaterCounter == rateLaterCount )
			{

				RGA.OnRateUs("NoThanks");

				PlayerPrefs.SetInt( saveKeyNoThanks, 1 );
			}else
			{

				// Cooldown is measured in server seconds, not the device clock.
				rateUsTimer.TimeInSeconds = BriviTec.BriviTecMultiplayer.Instance.TimeInSeconds + timePeriodBetweenInSeconds;
				
				isTimerReadyToShow = false;
				
				rateLaterCounter++;

				RGA.OnRateUs("MayBeLater");
				

				PlayerPrefs.SetInt( saveKeyRateLaterCounter, rateLaterCounter );
			}

			break;

		case PopupButtonClick.RightButtonClick:

			// User clicked rateus button.
			RGA.OnRateUs("RateUs");
			

			PlayerPrefs.SetInt( saveKeyHasRated, 1 );

			// Stored as rated before the store opens, so the popup never returns even if the
			// player does not rate.
			Application.OpenURL( URL );
			
			break;
		}
		
		thispopup.ClosePopup( true );
	}



	/// <summary>
	/// Update The timer for rateus
	/// </summary>
	public void Update()
	{
		// game server seconds updated time.. !!
		if( rateUsTimer.UpdateTime() <= 0)
		{
			isTimerReadyToShow = true;

		}
	}

	/// <summary>
	/// A server value replaces the local setting only if it is present and parses to something
	/// other than -1.
	/// </summary>
	public void UpdateBackendVars()
	{
		// Fill in from game vars
		string timeFromBackEnd = ZalreLia.PluginsManager.GetVariableValue<string>("RATEUS_INBETWEEN_TIME_SECS");
		if( !string.IsNullOrEmpty( timeFromBackEnd ) )
		{
			long result = Utility.ParseStrToInt64(timeFromBackEnd, -1);
			
			if( result != -1 )
			{
				timePeriodBetweenInSeconds = result;
			}
		}


		// Fill in from game vars
		string rateuscountFromBackEnd = ZalreLia.PluginsManager.GetVariableValue<string>("RATEUS_POPUP_COUNTER");
		if( !string.IsNullOrEmpty( rateuscountFromBackEnd ) )
		{
			int result = Utility.ParseStrToInt(rateuscountFromBackEnd, -1);
			
			if( result != -1 )
			{
				rateLaterCount = result;
			}
		}




		    
		// Fill in from game vars
		string fightCountPerSession = ZalreLia.PluginsManager.GetVariableValue<string>("RATEUS_FIGHTCOUNT_PER_SESSION");
		if( !string.IsNullOrEmpty( fightCountPerSession ) )
		{
			int result = Utility.ParseStrToInt(fightCountPerSession, -1);
			
			if( result != -1 )
			{
				this.fightCountPerSession = result;
			}
		}










		string URLfromBackEnd = ZalreLia.PluginsManager.GetVariableValue<string>("RATEUS_STORE_URL");
		if( !string.IsNullOrEmpty( URLfromBackEnd ) )
		{
			URL = URLfromBackEnd;
		}
		
	}



	/// <summary>
	/// Save all my data into offline save.
	/// </summary>
	public void Save()
	{
		PlayerPrefs.SetString( saveKeyRateUsTimer, rateUsTimer.TimeInSeconds.ToString());
		PlayerPrefs.SetInt(lifeTimeFightCount, fightCounterPerSession);
	}

	/// <summary>
	/// Load all my data from offline save.
	/// </summary>
	public void Load()
	{
		if(PlayerPrefs.HasKey(lifeTimeFightCount))
		{
			fightCounterPerSession = PlayerPrefs.GetInt(lifeTimeFightCount);
		}
		if( PlayerPrefs.HasKey( saveKeyRateUsTimer) )
		{
			rateUsTimer.TimeInSeconds = Utility.ParseStrToInt64 (PlayerPrefs.GetString (saveKeyRateUsTimer), 0);
		}
		else
		{
			rateUsTimer.TimeInSeconds = 0;
		}
	
	}


	/// <summary>
	/// Deletes the rate us data, when client has changed profile or data has being missed by other ways
	/// </summary>
	public void DeletePrefs()
	{
		PlayerPrefs.DeleteKey(lifeTimeFightCount);

		PlayerPrefs.DeleteKey(saveKeyHasRated);
		
		PlayerPrefs.DeleteKey(saveKeyNoThanks);
		
	}
}
