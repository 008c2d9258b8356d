/// <summary>
/// Panel menu versus rivals.
/// </summary>
public class PanelMenuVersusRivals : PanelBase
{
	#region Inspector Variables
	/// <summary>
	/// Parent versus panel. It supplies the match cost for LoadCost and the stat objects the
	/// claimed-income tween flies to. It also receives revenge opponent selections and the hand-off
	/// to team select or rivals play.
	/// </summary>
	public PanelMenuVersus panelVersus;

	[UnityEngine.Header( "Defense" )]
	public PanelBase panelRivalsDefense;
	/// <summary>
	/// Clip panel of the defense strip. InitializeDefense sets it to the relative screen width,
	/// less 176 on ResolutionX layouts, and 512 high.
	/// </summary>
	public UIPanel panelDefense;
	public UnityEngine.GameObject objDefense;
	/// <summary>
	/// Path line behind the slots. It is sized to run from the first slot's centre to the last
	/// slot's centre.
	/// </summary>
	public UISprite spriteDefensePath;
	public UIGrid gridDefense;
	/// <summary>
	/// Drag catcher given the same width as panelDefense's rect, rounded up, so the whole visible
	/// strip can be dragged.
	/// </summary>
	public UIWidget widgetDrag;
	public UILabel labelIncome;
	/// <summary>
	/// The income widgets from here to objIncomeInactive are switched only by SetIncome, according
	/// to the coin generation state.
	/// </summary>
	public UnityEngine.GameObject objIncomeActive;
	public UnityEngine.GameObject objIncomeTime;
	public UILabel labelIncomeTime;
	public UnityEngine.GameObject objIncomeClaim;
	public UnityEngine.GameObject objIncomeInactive;
	public ParticleSpawnner vfxIncome;
	/// <summary>
	/// Faded to 0.25 alpha by LoadDefense while the defense team has no filled slot, and fully
	/// opaque otherwise.
	/// </summary>
	public UIWidget widgetButtons;
	/// <summary>
	/// LoadDefenseMatch shows exactly one of this and objDefenseContinue, depending on whether a
	/// rival session is on.
	/// </summary>
	public UnityEngine.GameObject objDefenseFind;
	/// <summary>
	/// Free and cost variants of the two find buttons. LoadCost shows one variant of each pair.
	/// </summary>
	public UnityEngine.GameObject buttonDefenseFind;
	public UnityEngine.GameObject buttonDefenseFindCost;
	public UILabel labelDefenseFindCost;
	public UISprite spriteDefenseFindCost;
	public UnityEngine.GameObject objDefenseContinue;

	/// <summary>
	/// Overlay used only by DelayedClaimIncome. It is activated at the start of the animation and
	/// hidden again at the end.
	/// </summary>
	public UnityEngine.GameObject panelIncomeTween;
	public UnityEngine.GameObject objIncomeTween;
	public UISprite spriteIncomeTween;
	public UILabel labelIncomeTween;

	[UnityEngine.Header( "Opponents" )]
	public PanelBase panelRivalsMatch;
	public UnityEngine.GameObject objMatchInactive;
	public UIPanel panelRevengeScroll;
	public UIGrid gridRevenge;
	/// <summary>
	/// Enabled by LoadRevenge when no revenge row is shown.
	/// </summary>
	public UILabel labelRevengeEmpty;
	public UnityEngine.GameObject buttonFind;
	public UnityEngine.GameObject buttonFindCost;
	public UILabel labelFindCost;
	public UISprite spriteFindCost;
	public UnityEngine.GameObject objMatchActive;
	/// <summary>
	/// Hidden by LoadMatch whenever no rival session is on.
	/// </summary>
	public UnityEngine.GameObject objSearch;
	/// <summary>
	/// Search field. OnSearchInputChange strips whitespace as it is typed, and a non-empty value
	/// turns a find request into a SEARCH request.
	/// </summary>
	public UIInput inputRivalsSearch;
	#endregion //Inspector Variables

	#region Non-Inspector Variables
	/// <summary>
	/// Current tab, NONE until the first enable, which then opens DEFENSE. Its integer value is
	/// passed to sub-navigation as the selected index, and indices coming back are cast to this
	/// enum, so the values line up with the order of GetSubNavigation's labels.
	/// </summary>
	private eVersusRivalsState _state = eVersusRivalsState.NONE;

	/// <summary>
	/// Created only when UIManager.ResolutionX is set, and every use is behind the same check.
	/// </summary>
	private PanelMenuEdgeObject edgeObject = null;
	private PanelMenuSquadObject rivalSquadObj = null;
	/// <summary>
	/// Eight slot objects, created once in InitializeDefense and refreshed in place by LoadDefense.
	/// </summary>
	private System.Collections.Generic.List<PanelMenuVersusDefenseObject> defenseObjects = null; //Objects displayed in Path
	/// <summary>
	/// Pool of MAX_REVENGE rows. LoadRevenge enables them in order and disables the rest.
	/// </summary>
	private System.Collections.Generic.List<PanelMenuVersusRevengeObject> revengeObjects = null;
	private static readonly int MAX_REVENGE = 10;
	#endregion //Non-Inspector Variables

	#region Properties
	/// <summary>
	/// While the panel is active, setting this goes through ChangeState and swaps the sub-panels at
	/// once. Otherwise only the field is stored, and the next PrepareEnablePanel opens that tab.
	/// </summary>
	public eVersusRivalsState State
	{
		get
		{
			return _state;
		}
		set
		{
			if( Active )
			{
				ChangeState( value, false );
			}
			else
			{
				_state = value;
			}
		}
	}
	#endregion //Properties

	#region Panel Base Virtual Functions
	/// <summary>
	/// Builds the pooled slot and revenge objects before the two sub-panels are initialized.
	/// </summary>
	public override void InitializePanel()
	{
		InitializeDefense();
		InitializeRevenge();

		panelRivalsDefense.Initialize( true );
		panelRivalsMatch.Initialize( true );

		inputRivalsSearch.defaultText = I2.Loc.ScriptLocalization.Get( "k_POP_LOGIN_ENTER" );
	}

	public override void PrepareEnablePanel( bool instant )
	{
		// Fallback that hides the connecting overlay after two seconds. LoadDefense(true) may hide
		// it sooner. The coroutine is started by its name string, so the name must match the
		// method.
		StartCoroutine( "DelayedDisableConnectingPanel" );

		// First open: ChangeState has no NONE case in its disable switch, so it only enables
		// DEFENSE and loads it with reload false.
		if( _state == eVersusRivalsState.NONE )
		{
			ChangeState( eVersusRivalsState.DEFENSE, instant );
		}
		else
		{
			// Reopening a stored tab repeats the enable half of ChangeState. The difference is
			// LoadDefense(true), which also hides the connecting overlay.
			switch( _state )
			{
				case eVersusRivalsState.DEFENSE:
					{
						panelRivalsDefense.Enable( instant );

						if( UIManager.ResolutionX )
						{
							edgeObject.EnableEdge( instant ? 0 : delayOn );
						}
						
						LoadDefense( true );
						LoadDefenseMatch();
						LoadRevenge();
					}
					break;
				case eVersusRivalsState.OPPONENT:
					{
						panelRivalsMatch.Enable( instant );

						LoadRevenge();
						LoadMatch();
					}
					break;
			}
		}

		// The find button cost is refreshed on every enable, whichever tab is shown.
		LoadCost();

		//Calling entire or some sub navigation
		PanelMenuSubNavigation.OnSubNavigationNavEvent( (int)_state, GetSubNavigation(), OnAttemptSubNavigation );
		// Badge 1 is the OPPONENT label. The uncapped count from GetRevengeCount replaces the
		// value LoadRevenge just set, which stops at MAX_REVENGE; for example, 12 revenge sessions
		// give a badge of 12 but 10 rows.
		PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount( 1, GetRevengeCount() );
	}

	/// <summary>
	/// Hides only the sub-panel of the current tab. _state is kept, so the same tab reopens on the
	/// next enable.
	/// </summary>
	public override void PrepareDisablePanel( bool instant )
	{
		switch( _state )
		{
			case eVersusRivalsState.DEFENSE:
				{
					panelRivalsDefense.Disable( instant );

					if( UIManager.ResolutionX )
					{
						edgeObject.DisableEdge( instant ? 0 : delayOff );
					}
				}
				break;
			case eVersusRivalsState.OPPONENT:
				{
					panelRivalsMatch.Disable( instant );
				}
				break;
		}

		//Reset entire Sub-Navigation
		PanelMenuSubNavigation.OnSubNavigationNavEvent( -1, null, null );
	}

	System.Collections.IEnumerator DelayedDisableConnectingPanel()
	{
		yield return new UnityEngine.WaitForSeconds( 2 );

		if( PanelConnecting.OnHideConnectEvent != null )
		{
			PanelConnecting.OnHideConnectEvent();
		}

		yield return null;
	}

	/// <summary>
	/// The old tab is disabled only when it differs from the new one. The new tab is always enabled
	/// and reloaded, so picking the current tab refreshes it. _state is assigned last, so the
	/// disable switch still sees the old value.
	/// </summary>
	void ChangeState( eVersusRivalsState newState, bool instant )
	{
		//Disabling old tabs
		if( _state != newState )
		{
			switch( _state )
			{
				case eVersusRivalsState.DEFENSE:
					{
						panelRivalsDefense.Disable( instant );

						if( UIManager.ResolutionX )
						{
							edgeObject.DisableEdge( instant ? 0 : delayOff ); //edge
						}
					}
					break;
					case eVersusRivalsState.OPPONENT:
					{
						panelRivalsMatch.Disable( instant );
					}
					break;
			}
		}

		//Setting up new tabs
		switch( newState )
		{
			case eVersusRivalsState.DEFENSE:
				{
					panelRivalsDefense.Enable( instant );

					if( UIManager.ResolutionX )
					{
						edgeObject.EnableEdge( instant ? 0 : delayOn ); //edge
					}

					// reload false: unlike reopening, this does not hide the connecting overlay.
					LoadDefense( false );
					LoadDefenseMatch();
					LoadRevenge();
				}
				break;
			case eVersusRivalsState.OPPONENT:
				{
					panelRivalsMatch.Enable( instant );

					LoadRevenge();
					LoadMatch();
				}
				break;
		}

		_state = newState;
	}

	/// <summary>
	/// Switches both find buttons between their cost and free variants. For example, with ayp at 50
	/// both cost labels read "50" (truncated to int), the currency icon comes from ayo, and the
	/// cost buttons replace the plain ones. When ayp is zero or below, the plain buttons are shown.
	/// </summary>
	void LoadCost()
	{
		NorneRex.dm matchCost = panelVersus.ModeMatchCost;

		if( matchCost.ayp > 0 )
		{
			string cost = string.Empty;

			labelDefenseFindCost.text = labelFindCost.text = ( ( int )matchCost.ayp ).ToString();

			string curIcon = spriteDefenseFindCost.spriteName = spriteFindCost.spriteName = PanelMenuItemObject.GetCurrencyIcon( matchCost.ayo, true );

			// The sprite name may have just changed, so each icon is resized to its new sprite's
			// native size.
			spriteDefenseFindCost.MakePixelPerfect();
			spriteFindCost.MakePixelPerfect();

			//Change buttons if there is a cost
			if( !buttonDefenseFindCost.activeSelf )
			{
				buttonDefenseFindCost.SetActive( true );
			}
			if( buttonDefenseFind.activeSelf )
			{
				buttonDefenseFind.SetActive( false );
			}
			if( !buttonFindCost.activeSelf )
			{
				buttonFindCost.SetActive( true );
			}
			if( buttonFind.activeSelf )
			{
				buttonFind.SetActive( false );
			}
		}
		else
		{
			//Change buttons if there is no cost
			if( buttonDefenseFindCost.activeSelf )
			{
				buttonDefenseFindCost.SetActive( false );
			}
			if( !buttonDefenseFind.activeSelf )
			{
				buttonDefenseFind.SetActive( true );
			}
			if( buttonFindCost.activeSelf )
			{
				buttonFindCost.SetActive( false );
			}
			if( !buttonFind.activeSelf )
			{
				buttonFind.SetActive( true );
			}
		}
	}
	#endregion //Panel Base Virtual Functions

	#region Defense
	/// <summary>
	/// Creates eight defense slots under the grid. Each gets a squad object child, and its bonus is
	/// taken from the defense team's slot at the same index, so CharacterSlots must hold at least
	/// eight entries. If the slot prefab is missing, this logs and returns before defenseObjects or
	/// the edge object is created.
	/// </summary>
	void InitializeDefense()
	{
		int index = 0, max = 8;
		float distance = UIManager.RelativeSize.x;
		float max_width = distance;
		UnityEngine.GameObject prefabDefense = UnityEngine.Resources.Load<UnityEngine.GameObject>( "03_UI_Assets/Prefabs/Menu/PanelMenuVersusDefenseObject" );
		UnityEngine.GameObject prefabDefenseBg;
		UnityEngine.GameObject prefabTeam = UnityEngine.Resources.Load<UnityEngine.GameObject>( "03_UI_Assets/Prefabs/Menu/PanelMenuSquadObject" );

		if( prefabDefense == null )
		{
			UnityEngine.Debug.LogError( "No PanelMenuVersusDefenseObject!" );
			return;
		}

		//Setting up Defenses
		defenseObjects = new System.Collections.Generic.List<PanelMenuVersusDefenseObject>();
		for( index = 0; index < max; index++ )
		{
			prefabDefenseBg = NGUITools.AddChild( gridDefense.gameObject, prefabDefense );
			// Produces names "00_Defense" to "07_Defense".
			prefabDefenseBg.name = index.ToString( "00" ) + "_Defense";
			PanelMenuVersusDefenseObject prefabObj = prefabDefenseBg.GetComponent<PanelMenuVersusDefenseObject>();
			prefabObj.InitTeam( index, NGUITools.AddChild( prefabObj.objSquad, prefabTeam ).GetComponent<PanelMenuSquadObject>() );
			prefabObj.InitBonus( GameManager.Instance.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_DEFENSE ).CharacterSlots[ index ] );
			defenseObjects.Add( prefabObj );
		}

		// On ResolutionX layouts, the scroll area loses 176 units of width and an edge decoration
		// is added across the full width.
		if( UIManager.ResolutionX )
		{
			//Scrolling Panel Limits
			max_width -= 176.0f;

			//Setting up Edge Decoration
			edgeObject = NGUITools.AddChild( base.gameObject, UnityEngine.Resources.Load<UnityEngine.GameObject>( "03_UI_Assets/Prefabs/Menu/PanelMenuEdgeObject" ) ).GetComponent<PanelMenuEdgeObject>();
			edgeObject.InitEdge( distance );
		}

		// The path spans seven cell widths for eight slots. For example, with a cellWidth of 200
		// it is 1400 units wide.
		spriteDefensePath.width = ( int )( ( max - 1 ) * gridDefense.cellWidth );
		gridDefense.Reposition();

		//Setting up drag
		panelDefense.SetRect( 0, 0, max_width, 512 );
		widgetDrag.width = UnityEngine.Mathf.CeilToInt( max_width );
		widgetDrag.MarkAsChanged();
	}

	/// <summary>
	/// Refreshes every slot from the defense team. A valid captain is shown with its colour bonus.
	/// A locked slot shows its unlock requirement. An unlocked empty slot shows an empty team.
	/// Slots past the end of the captains list are disabled with 99. Synergy is then rechecked
	/// across all slots. With reload true, the connecting overlay is hidden.
	/// </summary>
	public void LoadDefense( bool reload )
	{
		GameManager GM = GameManager.Instance;

		System.Collections.Generic.List<CharacterDetails> captains = GM.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_DEFENSE ).GetCharacters();
		int i;
		int level = ( int )GM.MyPlayerData.MyXpLevels.CurrentXpLevel;
		int income = 0;
		int wins = 0;
		int Defense_Count = captains.Count;

		for( i = 0; i < defenseObjects.Count; i++ )
		{
			if( i < Defense_Count )
			{
				if( captains[ i ] != null && captains[ i ].Info.Valid )
				{
					defenseObjects[ i ].EnableTeam( captains[ i ].CharNameEnum, captains[ i ].CharacterRarity, captains[ i ].m_IsMale );
					defenseObjects[ i ].SetBonus( captains[ i ].CharacterColor );
				}
				else if( !GM.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_DEFENSE ).GetSlotUnlocked( i, level ) )
				{
					defenseObjects[ i ].DisableTeam( GM.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_DEFENSE ).GetSlotUnlock( i ) );
					defenseObjects[ i ].SetBonus( eCharacterColors.TRANSPERENT );
				}
				else
				{
					defenseObjects[ i ].EnableTeam( eCharacterNames.None, eRarity.NONE, true );
					defenseObjects[ i ].SetBonus( eCharacterColors.TRANSPERENT );
				}
			}
			else
			{
				defenseObjects[ i ].DisableTeam( 99 );
				defenseObjects[ i ].SetBonus( eCharacterColors.TRANSPERENT );
			}
		}

		// Copies the slots into a list of their base type, because CheckSynergy takes that list.
		// Each slot then checks its synergy against all eight slots and the unlocked slot count.
		System.Collections.Generic.List<PanelMenuSquadSelectTeamObject> selectedSquads = new System.Collections.Generic.List<PanelMenuSquadSelectTeamObject>();

		for( i = 0; i < defenseObjects.Count; i++ )
		{
			selectedSquads.Add( defenseObjects[i] );
		}
		for( i = 0; i < selectedSquads.Count; i++ )
		{
			selectedSquads[i].CheckSynergy( selectedSquads, GM.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_DEFENSE ).GetUnlockedSlotCount() );
		}

		//Getting data
		wins = GM.ProgressionData.PvPRivalData.GetActiveWins( true );
		income = GM.ProgressionData.PvPRivalData.IncomeEarnedThroughDefense;

		//Setting up scroll
		gridDefense.Reposition();
		// Places the first cell's centre 64 units in from the left edge. For example, with
		// RelativeSize.x at 640 and a cell width of 200, the position is -640 + 64 + 100 = -476.
		objDefense.transform.localPosition = new UnityEngine.Vector3( -UIManager.RelativeSize.x + 64 + gridDefense.cellWidth / 2, 0 );
		// Reset after repositioning so the strip starts scrolled to its beginning.
		panelDefense.GetComponent<UIScrollView>().ResetPosition();

		if( GameManager.Instance.MyPlayerData.MyTeam.GetPvPRivalDefenseTeam.GetNonEmptySlotCount() > 0 )
		{
			widgetButtons.alpha = 1;
		}
		else
		{
			widgetButtons.alpha = 0.25f;
		}

		//Finished Connecting
		if( reload && PanelConnecting.OnHideConnectEvent != null )
		{
			PanelConnecting.OnHideConnectEvent();
		}

		RGA.OnRivalDefense( defenseObjects );
	}

	/// <summary>
	/// An index past the end returns null. A negative index passes the check and makes the list
	/// indexer throw.
	/// </summary>
	public PanelMenuVersusDefenseObject GetDefenseObject(int index)
	{
		if(defenseObjects.Count>index)
		{
			return defenseObjects[index];
		}

		return null;
	}

	/// <summary>
	/// Out-of-range indices are ignored. The team holds the owned details for each slot's ID and
	/// rarity, and slots with no owned match are skipped. The popup then shows the chosen slot's
	/// synergy against that team.
	/// </summary>
	public void LoadSynergy( int index )
	{
		if( index < 0 || index >= defenseObjects.Count )
		{
			return;
		}

		System.Collections.Generic.List<CharacterDetails> team = new System.Collections.Generic.List<CharacterDetails>();
		CharacterDetails slotChar = null;
		for( int i = 0; i < defenseObjects.Count; i++ )
		{
			slotChar = GameManager.Instance.MyPlayerData.GetOwnedCharacterDetails( defenseObjects[ i ].ID, defenseObjects[ i ].Rarity );
			if( slotChar != null )
			{
				team.Add( slotChar );
			}
		}

		PanelPopupSynergy synergyPopup = PopupManager.GetInstance.ActivatePopUp<PanelPopupSynergy>( "PanelPopupSynergy", string.Empty, null );
		synergyPopup.ShowPopup( defenseObjects[ index ].ID, defenseObjects[ index ].Rarity, team );
	}

	void LoadDefenseMatch()
	{
		if( GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn )
		{
			objDefenseFind.SetActive( false );
			objDefenseContinue.SetActive( true );
		}
		else
		{
			objDefenseFind.SetActive( true );
			objDefenseContinue.SetActive( false );
		}
	}
	#endregion //Defense

	#region Match
	/// <summary>
	/// With a rival session on, the active match view is shown. Otherwise the inactive view is
	/// shown and the search object is hidden.
	/// </summary>
	void LoadMatch()
	{
		if( GameManager.Instance.ProgressionData.PvPRivalData.IsPvPRivalSessionOn ) //Active Match
		{
			objMatchActive.SetActive( true );
			objMatchInactive.SetActive( false );
		}
		else //Newly Found
		{
			objMatchActive.SetActive( false );
			objMatchInactive.SetActive( true );
			objSearch.SetActive( false );
		}
	}
	#endregion //Match

	#region Revenge
	/// <summary>
	/// Creates MAX_REVENGE disabled rows. If the prefab is missing, this logs and returns before
	/// revengeObjects is created.
	/// </summary>
	void InitializeRevenge()
	{
		int index = 0;
		UnityEngine.GameObject prefabRevenge = UnityEngine.Resources.Load( "03_UI_Assets/Prefabs/Menu/PanelMenuVersusRevengeObject", typeof( UnityEngine.GameObject ) ) as UnityEngine.GameObject;

		if( prefabRevenge == null )
		{
			UnityEngine.Debug.LogError( "No PanelMenuVersusRevengeObject!" );
			return;
		}

		//Setting up Revenges
		revengeObjects = new System.Collections.Generic.List<PanelMenuVersusRevengeObject>();
		for( index = 0; index < MAX_REVENGE; index++ )
		{
			UnityEngine.GameObject prefabRevengeBg = NGUITools.AddChild( gridRevenge.gameObject, prefabRevenge );
			prefabRevengeBg.name = ( index < MAX_REVENGE ? "0" + index.ToString() : index.ToString() ) + "_Revenge";
			PanelMenuVersusRevengeObject prefabObj = prefabRevengeBg.GetComponent<PanelMenuVersusRevengeObject>();
			prefabObj.DisableRevengeObj();
			revengeObjects.Add( prefabObj );
		}

		gridRevenge.Reposition();
	}
	
	/// <summary>
	/// Fills rows in session order for each RIVALS session that can take revenge, and stops at
	/// MAX_REVENGE. Rows past the last filled one are disabled, and badge 1 is set to the number of
	/// rows shown.
	/// </summary>
	public void LoadRevenge()
	{
		int index = 0, view = 0;
		System.Collections.Generic.List<BriviTec.RG_Session> sessions = BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.sessions.sessionList;
		if( sessions != null )
		{
			int max = sessions.Count;
			for( index = 0; index < max; index++ )
			{
				// The session's gameType must equal the enum name exactly, including case.
				if( sessions[ index ].gameType == eVersusMode.RIVALS.ToString() && sessions[ index ].CanTakeRevenge )
				{
					eVersusMode sessionMode = ( eVersusMode )System.Enum.Parse( typeof( eVersusMode ), sessions[ index ].gameType, true );
					string[] customDataParts;
					bool canUse = true;
					// Custom data of the form "character|rarity" shows that character's picture
					// instead of the opponent's. For example, "5|2" makes canUse false; if both
					// numbers are below their MAX values and the character is found, its texture
					// is used. One part, a value at or above MAX, or a missing character leaves
					// canUse true, so the opponent picture is used.
					if( !string.IsNullOrEmpty( sessions[ index ].fromCustomData ) )
					{
						customDataParts = sessions[ index ].fromCustomData.Split( '|' );
						eCharacterNames c = eCharacterNames.None;
						eRarity r = eRarity.NONE;
						if( customDataParts.Length == 2 )
						{
							canUse = false;
						}
						if( Utility.ParseStrToInt( customDataParts[ 0 ], 0 ) < (int)eCharacterNames.MAX )
						{
							c = ( eCharacterNames )System.Enum.Parse( typeof( eCharacterNames ), customDataParts[ 0 ] );
						}
						else
						{
							canUse = true;
						}
						if( customDataParts.Length == 2 && Utility.ParseStrToInt( customDataParts[ 1 ], 0 ) < (int)eRarity.MAX )
						{
							r = ( eRarity )System.Enum.Parse( typeof( eRarity ), customDataParts[1] );
						}
						else
						{
							canUse = true;
						}
						
						if( !canUse )
						{
							CharacterDetails revengeChar = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter( c, r, true );
							if( revengeChar != null )
							{
								// canUse stays false after this call, so the opponent picture
								// below does not overwrite the character texture.
								revengeObjects[ view ].EnableRevengeObj( revengeChar.GetCharacterTexture(),
																		 sessions[ index ].id, sessions[ index ].OppnInfo.name, ( int )sessions[ index ].OppnInfo.profileScores.x7, sessions[ index ].OppnInfo.profileScores.level );
							}
							else
							{
								canUse = true;
							}
						}
					}
					if( canUse )
					{
						revengeObjects[ view ].EnableRevengeObj( sessions[ index ].OppnInfo.GetPic(),
																 sessions[ index ].id, sessions[ index ].OppnInfo.name, ( int )sessions[ index ].OppnInfo.profileScores.x7, sessions[ index ].OppnInfo.profileScores.level );
					}
					// Every qualifying session takes a row, whichever picture it shows. The cap
					// keeps view inside revengeObjects.
					view++;
					if( view >= MAX_REVENGE )
					{
						break;
					}
				}
			}
		}

		for( index = view; index < revengeObjects.Count; index++ )
		{
			revengeObjects[ index ].DisableRevengeObj();
		}

		//Showing nothing to see here
		labelRevengeEmpty.enabled = ( view <= 0 );

		gridRevenge.Reposition();
		PanelMenuSubNavigation.OnRefreshSubNavigationBadgeCount( 1, view );
	}

	/// <summary>
	/// Uses the same filter as LoadRevenge, but with no MAX_REVENGE cap.
	/// </summary>
	public int GetRevengeCount()
	{
		int count = 0;
		System.Collections.Generic.List<BriviTec.RG_Session> sessions = BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.sessions.sessionList;
		if( sessions != null )
		{
			int max = sessions.Count;
			for( int index = 0; index < max; index++ )
			{
				if( sessions[ index ].gameType == eVersusMode.RIVALS.ToString() && sessions[ index ].CanTakeRevenge )
				{
					count++;
				}
			}
		}
		return count;
	}

	/// <summary>
	/// Restores the revenge scroll clip to 644 by 504 and scrolls it back to the start.
	/// </summary>
	void ResetRevenge()
	{
		//Setting up Rivals Scroll
		panelRevengeScroll.SetRect( 0, 0, 644, 504 );
		panelRevengeScroll.GetComponent<UIScrollView>().ResetPosition();

		gridRevenge.Reposition();
	}
	#endregion //Revenge

	#region Functions
	/// <summary>
	/// Raises the versus reset event, then shows the OPPONENT tab. If that tab is already shown,
	/// only LoadMatch is re-run, which skips the revenge reload that ChangeState would do.
	/// </summary>
	void ResetRival()
	{
		PanelMenuVersus.OnVersusProgressResetEvent();

		if( _state != eVersusRivalsState.OPPONENT )
		{
			ChangeState( eVersusRivalsState.OPPONENT, false );
		}
		else
		{
			LoadMatch();
		}
	}

	/// <summary>
	/// The caller passes its last known state and keeps the returned one. For example, with Active
	/// passed in and a squad state of Claim, the claim box is shown, Claim is returned, and only
	/// the total label updates. Active also updates the time label and then falls through to the
	/// total. None updates neither label.
	/// </summary>
	public eCoinGenerationStates UpdateIncome( SquadIncome squadIncome, eCoinGenerationStates state )
	{
		if( squadIncome.State != state )
		{
			SetIncome( state, squadIncome.State ); //Call to update UI
			state = squadIncome.State; //Final check for override
		}

		switch( state )
		{
			case eCoinGenerationStates.None:
				{
					
				}
				break;
			case eCoinGenerationStates.Active:
				{
					labelIncomeTime.text = squadIncome.TimeRemaining;
				}
				goto default;
			default:
				{
					labelIncome.text = squadIncome.TotalIncome.ToString(); //Displaying Total Income
				}
				break;
		}

		return state;
	}

	/// <summary>
	/// Only newState decides the layout. Active shows the box with its timer. Claim shows the box
	/// with the claim signal instead of the timer. Any other state shows the inactive object.
	/// </summary>
	public void SetIncome( eCoinGenerationStates prevState, eCoinGenerationStates newState )
	{
		switch( newState )
		{
			case eCoinGenerationStates.Active:
				{
					//Show Income Box
					objIncomeActive.SetActive( true );
					objIncomeTime.SetActive( true );

					//Hide Claim Ready Signal
					objIncomeClaim.SetActive( false );

					objIncomeInactive.SetActive( false );
				}
				break;
			case eCoinGenerationStates.Claim:
				{
					//Show Income Box
					objIncomeActive.SetActive( true );
					objIncomeTime.SetActive( false );

					//Show Claim Ready Signal
					objIncomeClaim.SetActive( true );

					objIncomeInactive.SetActive( false );
				}
				break;
			default:
				{
					//Hide Income Box
					objIncomeActive.SetActive( false );

					//Hide Claim Ready Signal
					objIncomeClaim.SetActive( false );

					objIncomeInactive.SetActive( true );
				}
				break;
		}
	}
	#endregion //Functions

	#region Sub Navigation
	/// <summary>
	/// ChangeState ends by storing the requested state, so this returns true once it completes.
	/// </summary>
	bool OnAttemptSubNavigation( int index )
	{
		eVersusRivalsState nextState = ( eVersusRivalsState )index;

		ChangeState( nextState, false );

		return ( _state == nextState );
	}

	/// <summary>
	/// Label order gives DEFENSE index 0 and OPPONENT index 1, matching the badge index used for
	/// revenge.
	/// </summary>
	static System.Collections.Generic.List<string> GetSubNavigation()
	{
		return new System.Collections.Generic.List<string> { I2.Loc.ScriptLocalization.Get("k_DEFENSE"), I2.Loc.ScriptLocalization.Get("k_OPPONENT") };
	}
	#endregion Sub Navigation

	#region Events
	public void OnSearchInputChange()
	{
		// Writes the stripped text back without notifying listeners, so this change handler is not
		// re-entered.
		inputRivalsSearch.Set( System.Text.RegularExpressions.Regex.Replace( inputRivalsSearch.value, "\\s|\\t|\\n|\\r", string.Empty ), false );
	}

	/// <summary>
	/// The episode progress, active session and revenge flag are cleared before the name search
	/// starts, so no earlier session state carries into it.
	/// </summary>
	public void OnSearchSubmit()
	{
		if( !string.IsNullOrEmpty( inputRivalsSearch.value ) && !inputRivalsSearch.value.Contains( " " ) && inputRivalsSearch.value.Length > 0 )
		{
			GameManager.Instance.ProgressionData.PvPRivalData.EpisodeProgressionData = null;
			GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID = string.Empty;
			GameManager.Instance.ProgressionData.PvPRivalData.IsRevengeSessionOn = false;

			AsyncGameManager.GetInstance.asyncMatchMaking.FindMatch_Hack( inputRivalsSearch.value );
		}
	}


	/// <summary>
	/// Unsubscribes itself, so each subscription made in OnButton_Continue handles a single
	/// selection.
	/// </summary>
	public void OnSelectRevengeOpponent( BriviTec.RG_Session currentSession )
	{
		AsyncMessageManager.SelectOpponentEvent -= OnSelectRevengeOpponent;

		panelVersus.OnSelectRevengeOpponent( currentSession );
	}

	/// <summary>
	/// Works only in the Claim state. The total is truncated to int and used for every step:
	/// respect points, defense income, the season event and the total recalculation. Progression is
	/// updated by 0.0001 per point; for example, 500 points gives 0.05. Income then restarts, the
	/// amount is animated, and the data is saved.
	/// </summary>
	void OnButton_ClaimIncome()
	{
		if( InTransition )
		{
			return;
		}

		if( GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj.State == eCoinGenerationStates.Claim )
		{
			int prevPointsVal = ( int )GameManager.Instance.ProgressionData.PvPRivalData.SquadIncomeObj.TotalIncome;

			//Adding Respect to Account
			GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.RespectPoints_Rivals += prevPointsVal;
			GameManager.Instance.ProgressionData.PvPRivalData.IncomeEarnedThroughDefense += prevPointsVal;
			GameManager.Instance.ProgressionData.PvPProgressionData.UpdateSeasonsEvent( prevPointsVal, "Rivals_Collect", false );

			GameManager.Instance.ProgressionData.PvPProgressionData.PvPStatsData.CalculateAllModeTotalRespectPoints();
			GameManager.Instance.UpdateProgression( eItemCategory.MAX, 0, 0.0001f * prevPointsVal );

			GameManager.Instance.ProgressionData.PvPRivalData.IntiateSquadIncome();
			StartCoroutine( "DelayedClaimIncome", prevPointsVal );

			GameManager.Instance.MySaveData.Save( false, false );

			RGA.OnRivalTeamIncomeCollect( prevPointsVal );
		}
	}

	System.Collections.IEnumerator DelayedClaimIncome( int amt )
	{
		// Both points are converted into the overlay's local space so the tween can move between
		// the income label and the first stat object.
		UnityEngine.Vector3 posInit = panelIncomeTween.transform.InverseTransformPoint( labelIncome.transform.position );
		UnityEngine.Vector3 posTarget = panelIncomeTween.transform.InverseTransformPoint( panelVersus.statObjects[ 0 ].transform.position );
		UnityEngine.Vector3 posVFX = panelVersus.statObjects[ 0 ].transform.position;

		// The blocker covers the whole 1.25 second animation and is lifted only on its last step.
		UIManager.Instance.ShowBlocker();

		//Setting up tween
		panelIncomeTween.GetComponent<UIPanel>().alpha = 0;
		objIncomeTween.transform.localPosition = posInit;
		objIncomeTween.transform.localScale = UnityEngine.Vector3.one * 0.5f;
		panelIncomeTween.SetActive( true );

		//Setting up label
		labelIncomeTween.text = amt.ToString();
		// Centres the icon and amount as a pair with a 10 unit gap. For example, a 40 wide sprite
		// and a 60 wide label give a width of 110, placing them at -55 and 55.
		float width = spriteIncomeTween.width + 10 + labelIncomeTween.printedSize.x;
		spriteIncomeTween.cachedTransform.localPosition = new UnityEngine.Vector3( -width / 2, 0 );
		labelIncomeTween.cachedTransform.localPosition = new UnityEngine.Vector3( width / 2, 0 );

		//Start Tween
		TweenAlpha.Begin( panelIncomeTween, 0.5f, 1, 0 );
		// Over the first 0.5 seconds the pop-up fades in, rises 160 units and grows from half size
		// to full size.
		TweenPosition.Begin( objIncomeTween, 0.5f, posInit + new UnityEngine.Vector3( 0, 160 ) ).method = UITweener.Method.EaseOut;
		TweenScale.Begin( objIncomeTween, 0.5f, UnityEngine.Vector3.one );
		yield return new UnityEngine.WaitForSeconds( 0.5f );

		// The flight to the stats starts at 0.5 seconds and the shrink starts at 0.75 seconds.
		// Both end at 1.25 seconds, when the effect, stat refresh and sound run.
		TweenPosition.Begin( objIncomeTween, 0.75f, posTarget ).method = UITweener.Method.EaseIn;
		yield return new UnityEngine.WaitForSeconds( 0.25f );

		TweenScale.Begin( objIncomeTween, 0.5f, UnityEngine.Vector3.one * 0.1f );
		yield return new UnityEngine.WaitForSeconds( 0.5f );

		vfxIncome.PlayParticle( posVFX );
		panelVersus.RefreshStats();
		AudioManager.Instance.PlayAudio( eAudioSource.UI, "Gold", false );
		panelIncomeTween.SetActive( false );
		UIManager.Instance.HideBlocker();
	}

	/// <summary>
	/// With a stored session ID, revenge is requested only if that session is found and can take
	/// revenge; otherwise nothing happens. Without an ID, the stored rival user name is selected
	/// and its profile fetched. The parent then moves to SELECT_TEAM if the rival team is editable,
	/// or to RIVALS if not.
	/// </summary>
	void OnButton_Continue()
	{
		if( InTransition )
		{
			return;
		}

		if( !string.IsNullOrEmpty( GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID ) )
		{
			BriviTec.RG_Session continueSession = BriviTec.BriviTecMultiplayer.Instance.CurrentPlayer.sessions.sessionList.Find(
				x => x.id == GameManager.Instance.ProgressionData.PvPRivalData.ActiveSessionID );

			if( continueSession != null && continueSession.CanTakeRevenge )
			{
				//Continue to Multiplayer by Taking Revenge
				AsyncMessageManager.SelectOpponentEvent += OnSelectRevengeOpponent;
				BriviTec.BriviTecMultiplayer.Instance.TakeRevenge( continueSession, true, null );
				PanelConnecting.OnDisplayConnectEvent( I2.Loc.ScriptLocalization.Get( "k_CONNECT_FETCH" ) );
			}
		}
		else
		{
			BriviTec.BriviTecMultiplayer.Instance.SelectOpponent( GameManager.Instance.ProgressionData.PvPRivalData.UserName, null, "pvpsession" );
			BriviTec.BriviTecMultiplayer.Instance.GetProfile( GameManager.Instance.ProgressionData.PvPRivalData.UserName, null );
			
			if(GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData != null)
			{
				// The first difficulty entry gets the EASY target rating before the match
				// continues.
				GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[ 0 ].m_targetRating = GameManager.Instance.ProgressionData.PvPRivalData.EpisodeData.m_difficulty[ 0 ].GetTargetRating( eDifficulty.EASY );
			}
			
			panelVersus.State = GameManager.Instance.MyPlayerData.MyTeam.GetTeam( eGameMode.PVP_RIVAL ).TeamEditable ? eVersusState.SELECT_TEAM : eVersusState.RIVALS; //Continue Matching (Async Load)
		}
	}

	void OnButton_Quit()
	{
		if( InTransition )
		{
			return;
		}

		PanelPopupYesNo yesNo = PopupManager.GetInstance.ActivatePopUp<PanelPopupYesNo>( "PanelPopupYesNo", string.Empty, OnPopupQuit );
		yesNo.ShowPopup( I2.Loc.ScriptLocalization.Get( "k_POP_QUIT_RIVAL" ), I2.Loc.ScriptLocalization.Get( "k_POP_QUIT_RIVAL_INFO" ), false );
	}

	/// <summary>
	/// Only the right button resets rival progress. The popup is closed after either button, and
	/// typeobj must be a PopUpBase.
	/// </summary>
	void OnPopupQuit( string tag, PopupButtonClick buttonclicktype, object typeobj )
	{
		PopUpBase popupBase = ( PopUpBase )typeobj;

		if( buttonclicktype == PopupButtonClick.RightButtonClick )
		{
			//Reset Rival Progress
			ResetRival();
		}

		popupBase.ClosePopup( true );
	}

	/// <summary>
	/// Blocked during transitions or without a network connection. An empty defense team shows a
	/// popup instead of searching. A non-empty search value without spaces requests a search for
	/// that name; otherwise a normal search is requested.
	/// </summary>
	void OnButton_AttemptFindMatch()
	{
		if( InTransition || !AsyncGameManager.GetInstance.CheckNetworkAvailable() )
		{
			return;
		}

		if( GameManager.Instance.MyPlayerData.MyTeam.GetPvPRivalDefenseTeam.GetNonEmptySlotCount() <= 0 )
		{
			panelVersus.CallOkPopup( I2.Loc.ScriptLocalization.Get( "k_POP_EMPTY_DEFENSE_TITLE" ), I2.Loc.ScriptLocalization.Get( "k_POP_EMPTY_DEFENSE_DESC" ) );
			return;
		}

		//Checking for search cache
		if( !string.IsNullOrEmpty( inputRivalsSearch.value ) && !inputRivalsSearch.value.Contains( " " ) && inputRivalsSearch.value.Length > 0 )
		{
			PanelMenuVersus.OnVersusSearchEvent( eVersusSearch.SEARCH, inputRivalsSearch.value );
		}
		else
		{
			PanelMenuVersus.OnVersusSearchEvent( eVersusSearch.NORMAL, string.Empty );
		}
	}
	#endregion //Events
}
