using UnityEngine;


/// <summary>
/// Handles the health calculations for the char taking the dmg
/// </summary>
public class HealthManager : MonoBehaviour
{
	#region Variables

	//----------------------Public --------------------------

	/// <summary>
	/// Gets the factor health.
	/// </summary>
	/// <value>The factor health.</value>
	public float FactorHealth 
	{
		get 
		{
			// Ratio of current to full health, e.g. 300 / 1200 = 0.25. Full health is only set by
			// InitHealth or the god-mode branch, so reading this earlier divides by zero and gives
			// NaN or infinity rather than an exception.
			return CurrentHealth / FullHealth;
		}
	}

	public float CurrentHealth 
	{
		get 
		{
			return m_CurrentHealth;
		}
	}

	public float FullHealth 
	{
		get 
		{
			return m_FullHealth;
		}
	}

	public float CharacterCritRate 
	{
		get 
		{
			return m_CritRate;
		}
		set 
		{
			m_CritRate = value;
		}
	}

	public float CharacterCritDamage 
	{
		get 
		{
			return m_CritDamage;
		}
		set 
		{
			m_CritDamage = value;
		}
	}

	/// <summary>
	/// Returns the reference to the data for the current character.
	/// </summary>
	/// <returns>The char details reference.</returns>
	public CharacterDetails MyCharDetailsRef 
	{
		get 
		{
			return m_MyCharDetailsRef;
		}
	}

	/// <summary>
	/// Returns the reference to the data for the opposing character.
	/// </summary>
	/// <returns>The char details reference.</returns>
	public CharacterDetails OppCharDetailsRef 
	{
		get 
		{
			return m_OppCharDetailsRef;
		}
	}

	// Making this visible and it's name more readable
	public bool m_isPlayer = true;



	//----------------------Tracking Damage and BlockDamage ------------------------

	float m_ReversalDamageMult = 1f; // data needed to see if there are reversals on the stack and if we should double damage

	// Damage Tracking  |   null | DashBack | DashForward | Block |  Tap | Swipe |  Init | Unblockable | Charge | Specials | Signatures | Super | Reversal

	int[] m_DamageCount = new int[13];

	public int[] DamageCount 
	{
		get 
		{
			return m_DamageCount;
		}
	}

	int[] m_TotDamage = new int[13];

	public int[]  TotDamage 
	{
		get 
		{
			return m_TotDamage; 
		}
	}

	float m_TotalDamage;

	public float TotalDamage 
	{
		get 
		{
			return m_TotalDamage;
		}
	}


	// Block Damage Tracking  |   null | DashBack | DashForward | Block |  Tap | Swipe |  Init | Unblockable | Charge | Specials | Signatures | Super | Reversal

	int[] m_BlockDamageCount = new int[13];

	public int[] BlockDamageCount 
	{
		get 
		{
			return m_BlockDamageCount;
		}
	}

	int[] m_TotBlockDamage = new int[13];

	public int[] TotBlockDamage 
	{
		get 
		{
			return m_TotBlockDamage;
		}
	}

	public float DamageInFight 
	{
		get 
		{
			return m_DamageInFight;
		}
	} 

	//----------------------Private --------------------------

	// Keeping track of controller references and spawned instances
	private ControlsScript m_myControlScript, m_oppControlScript;

	//Health vars
	private float m_CurrentHealth; 
	private float m_FullHealth;
	private float m_DamageInFight;

	// Crit Info
	private float m_CritRate;
	private float m_CritDamage;

	//REF DATA
	private CharacterDetails m_MyCharDetailsRef, m_OppCharDetailsRef;

	// Tracking Damages
	const int iNULL 			= 0, 
			  iDASHBACK 		= 1,
			  iDASHFOR 			= 2,
			  iBLOCK 			= 3,
			  iTAP				= 4,
			  iSWIPE			= 5,
			  iINIT				= 6,
			  iUNBLOCKABLE		= 7,
			  iCHARGE			= 8,
			  iSHARED			= 9,
			  iSIGNATURE		= 10,
			  iSUPER			= 11,
			  iREVERSAL			= 12;


	// Card we use for damage calculation
	private Card m_AttackCard;

	// Comp Data
	private float m_criticalDamagePercent;

	// temp ref for when we are processing the ability damage modifiers
	private AbilityBase m_AbilityTempHandler;

	//Updating local health regen variable + feedback timer
	private float m_healthRegen;
	private float m_healthRegenTime;
	private const float TIME_REGEN_TICK = 0.75f;

	//Updating local health bleed variable + feedback timer
	private float m_healthBleed;
	private float m_healthBleedTime;
	private const float TIME_BLEED_TICK = 0.75f;

	#endregion

	//added custom multiplier for ai and player based on match situation
	public float m_ftueMultiplier = 1f;

	bool debugDisplayTracking = false;



	#region Unity loops

	/// <summary>
	/// Use this for initialization by Unity.
	/// </summary>
	void Start () 
	{

	}

	void OnDestroy()
	{
		m_myControlScript = m_oppControlScript = null;
		m_MyCharDetailsRef = m_OppCharDetailsRef = null;
		m_AbilityTempHandler = null;
		m_DamageCount = m_TotDamage = m_BlockDamageCount = m_TotBlockDamage = null;
		m_AttackCard = null;

	}

	/// <summary>
	/// Update is called once per frame by Unity.
	/// </summary>
	void Update () 
	{
		ProcessHealthRegen();
		ProcessHealthBleed();
	}

	#endregion

	#region Setup 

	/// <summary>
	/// Sets the character controllers.
	/// </summary>
	/// <param name="a_self">Current character's instance</param>
	public void SetCharacterControllers(ControlsScript a_self)
	{
		m_myControlScript = a_self;
		m_oppControlScript = a_self.opControlsScript;

		if (a_self.playerNum == 2){
			m_isPlayer = false;
		}

		m_MyCharDetailsRef = m_myControlScript.CharacterDetailsRef;
		if(m_oppControlScript != null && m_oppControlScript.CharacterDetailsRef != null)
		{
			m_OppCharDetailsRef = m_oppControlScript.CharacterDetailsRef;		
		}
	}

	/// <summary>
	/// Inits the health.
	/// </summary>
	public void InitHealth()
	{
		m_FullHealth = m_MyCharDetailsRef.m_HealthClassBonus;
		m_CurrentHealth = m_MyCharDetailsRef.m_HealthClassBonus * m_MyCharDetailsRef.CurrentHealthFactor;
		m_DamageInFight = 0;

		//grab comp settings on dmg variables
		m_criticalDamagePercent = GameVariables.Instance.CardDamageVariables.DAMAGE_CRITICAL_HIT;
	}
	#endregion

	#region Damage types

	/// <summary>
	/// Opponent is Damaging me.
	/// </summary>
	/// <param name="a_damage">A damage.</param>
	/// <param name="a_move">A move.</param>
	/// <param name="a_hit">A hit.</param>
	/// <param name="isBlocking">If set to <c>true</c> is blocking.</param>
	/// <param name="isCriticalValid">If set to <c>true</c> is critical valid.</param>
	public bool DamageMe(ref float a_damage, MoveInfo a_move, Hit a_hit, bool isBlocking = false, bool isCriticalValid = true, bool isForced = false)
	{
		// Order matters from here on: card and class scaling, then block reduction, then crit,
		// then ability multipliers, then the ftue multiplier. Each step works on the running
		// m_TotalDamage, so moving a step changes what the later multipliers scale.
		bool isInit = false;
		bool isBlocked = false;
		bool isSubmission = false;
		bool showDamage = true;


		// switch logic based on parries and reversals
		if (a_move != null) 
		{
			// Init and reaction-reverse moves skip crits. An unblockable hit on one of these
			// reversals deals nothing and is tracked as unblockable-init rather than init.
			if (a_move.m_reversalType == eReversalResult.INIT_1 || a_move.m_reversalType == eReversalResult.INIT_2 || a_move.m_reversalType == eReversalResult.REACTION_REVERSE) 
			{
				if (a_hit != null && a_hit.unblockable){
					a_damage = 0;
					isBlocked = true;
				}else
					isInit = true;

				isCriticalValid = false;
			} 
			else if (a_move.m_reversalType == eReversalResult.LOOP) 
			{
				isSubmission = true;
				isCriticalValid = false;
			}
		}else if(isForced){
			isSubmission = true;
		}
		else{
			// With no move and no forced flag the hit is dropped: damage is zeroed and the caller
			// gets false, so nothing further is tracked or shown.
			a_damage = 0;
			return false;
		}

		// passing in our calculated damaged for Update() to process (for special handling of submissions, ability damage mods, etc.)
		m_TotalDamage = a_damage;

		// Forced damage skips card, class and reversal scaling and keeps the raw amount passed in.
		// Block, crit and ability modifiers below still apply.
		if(!isForced)
			ApplyCardAndCharDamage(isInit, isSubmission, out showDamage);

		// Assigning new data
		if (isBlocking) {
			ProcessBlockingDamage();
		}

		if (!isBlocking && isCriticalValid) {
			ProcessCriticalDamage();
		}
		else{
			// Cleared on every non-crit path so the popup below does not flag a crit left over
			// from an earlier hit.
			critDamageDone = 0f;
		}

		ProcessDamageTypeAbilities();

		//modify by ftue curve
		m_TotalDamage *= m_ftueMultiplier;

		// Big damage is measured against full health. With 1000 full health and a threshold of
		// 0.2, only hits above 200 fire the trigger.
		if(m_TotalDamage >  FullHealth * GameVariables.Instance.AbilityVariables.ABILITY_BIG_DAMAGE_THRESHOLD)
		{
			//if triggering abilites during hyper info, then we save it in control which will be used later on.
			if(UFE.IsInSpecial())
			{
				m_myControlScript.opControlsScript.m_eSavedTriggerForBigDamage = true;
			}else
			{
				// we are taking a lot of dmg, let's see if we have any abilities that will be triggered from it
				OppCharDetailsRef.CheckForAbilityTriggers(m_oppControlScript.playerNum, eAbilityTriggerType.BIG_DAMAGE, false, -1f);
				MyCharDetailsRef.CheckForAbilityTriggers(m_myControlScript.playerNum, eAbilityTriggerType.BIG_DAMAGE, true, -1f);
			}
		}

		if (!m_isPlayer)
		{
			if (GameManager.Instance.QuestCallbackSystem.m_OnDamageDone != null)
				GameManager.Instance.QuestCallbackSystem.m_OnDamageDone.Invoke(m_TotalDamage);
		}

		// Runs before health is reduced. The drain handler is cleared inside that method, so as
		// written it never moves health.
		ProcessHealthDrain(m_TotalDamage);

		CalculateHealth();

		// Forced and blocked damage count toward fight damage as well, and this happens before the
		// god-mode reset below.
		m_DamageInFight += m_TotalDamage;

		// only trigger popups if damage is valid
		if (m_TotalDamage > 0) 
		{
			PanelGamePlayer.OnHealthDamageEvent (m_isPlayer, (int)m_TotalDamage, FactorHealth);
			// Forced damage only shows a number when crits were still allowed. Rumble and HIAC
			// card moves never show one.
			if(showDamage && (!isForced || isCriticalValid))
				PanelGameNotification.OnUpdateDamageEvent (m_isPlayer ? 1 : 2, (int)-(m_TotalDamage), critDamageDone > 0f, false);
			if(PanelGamePlayer.OnLadderDamageEvent != null)
				PanelGamePlayer.OnLadderDamageEvent(m_TotalDamage/m_FullHealth,(m_CurrentHealth <= 0.01f));
		}


		//Track Damage and BlockDamage

		// Damage Tracking  |   null | DashBack | DashForward | Block |  Tap | Swipe |  Init | Unblockable | Charge | Specials | Signatures | Super | Reversal

		// Block Damage Tracking  |   null | DashBack | DashForward | Block |  Tap | Swipe |  Init | Unblockable | Charge | Specials | Signatures | Super | Reversal

		if (m_myControlScript.opControlsScript.GetCurrentCard() != null) {

			if (isBlocking) {
				updateTrackingData (ref m_BlockDamageCount, ref m_TotBlockDamage, m_myControlScript.opControlsScript.GetCurrentCard (), m_isPlayer, (int)m_TotalDamage, isBlocking, isInit, isBlocked);
			} else {
				updateTrackingData (ref m_DamageCount, ref m_TotDamage, m_myControlScript.opControlsScript.GetCurrentCard (), m_isPlayer, (int)m_TotalDamage, isBlocking, isInit, isBlocked);
			}
		} else {

			if (isBlocking) {
				updateTrackingDataNullCard (ref m_BlockDamageCount, ref m_TotBlockDamage, m_isPlayer, (int)m_TotalDamage, isBlocking, isInit, isBlocked);
			} else {
				updateTrackingDataNullCard (ref m_DamageCount, ref m_TotDamage, m_isPlayer, (int)m_TotalDamage, isBlocking, isInit, isBlocked);
			}
		}
		
		// God Mode Flags

		// player god mode settings
		if (m_isPlayer & GameManager.Instance.m_playerGod)
		{
			m_TotalDamage = 0;
			m_CurrentHealth = m_MyCharDetailsRef.CurrentHealth;
			m_FullHealth = m_MyCharDetailsRef.Health;
		}

		// cpu god mode settings
		if (!m_isPlayer & GameManager.Instance.m_opponentGod)
		{
			m_TotalDamage = 0;
			m_CurrentHealth = m_OppCharDetailsRef.CurrentHealth;
			m_FullHealth = m_OppCharDetailsRef.Health;
		}

		// The caller's damage is zeroed after it is consumed, so the same value cannot be applied
		// twice.
		a_damage = 0;

		return true;
	}

	/// <summary>
	/// Scales the base damage by the reversal multiplier, the attacking card's damage and the
	/// opponent's class bonus. With no current card on the opponent, damage is left unscaled.
	/// </summary>
	void ApplyCardAndCharDamage(bool a_fixedDamage, bool a_isSubmission, out bool a_showDamage)
	{
		// // HANDLE SPECIAL CASE REVERSALS WITH 2x DAMAGE DONE ON WHOLE TURN
		if (a_isSubmission) 
		{
			m_ReversalDamageMult = 1f;
		} 
		else if (!a_isSubmission) 
		{
			// Each continuous reversal adds a step. With 2 reversals at 0.5 each, the multiplier
			// is 1 + 2 * 0.5 = 2.
			m_ReversalDamageMult = 1f + m_myControlScript.opControlsScript.m_iContReversalCount * GameVariables.Instance.CardDamageVariables.m_DamageIncPerReversal;
		}

		a_showDamage = true;

		if (m_myControlScript.opControlsScript.GetCurrentCard () != null) 
		{
			// For a block card, only a basic tap or swipe move is scaled, and it uses the card
			// mapped to the move's first button. Any other move under a block card keeps its base
			// damage.
			if (m_myControlScript.opControlsScript.GetCurrentCard ().m_type == eMoveType.BLOCK) 
			{
				if(m_myControlScript.opControlsScript.currentMove != null && m_myControlScript.opControlsScript.currentMove.m_reversalType == eReversalResult.BASIC)
				{
					if (m_myControlScript.opControlsScript.currentMove.m_basicType == eBasicMoveType.T2T_ATTACK_SWIPE || 
						m_myControlScript.opControlsScript.currentMove.m_basicType == eBasicMoveType.T2T_ATTACK_TAP)
					{
						// let's get the ref for the card that was reversed for use with the combo damage modifiers to calculate damage
						m_AttackCard = m_myControlScript.opControlsScript.GetMyMoveMap().GetCardWitheMyButton(m_myControlScript.opControlsScript.currentMove.myButton[0]);

						m_TotalDamage = ((m_TotalDamage * m_ReversalDamageMult) * m_AttackCard.GetDamage(a_fixedDamage, a_isSubmission, m_OppCharDetailsRef)) * OppCharDetailsRef.m_DamageClassBonus;
					}
				}
			} else 
			{
				if(m_myControlScript.opControlsScript.currentMove != null && m_myControlScript.opControlsScript.currentMove.m_reversalType == eReversalResult.BASIC)
				{
					if (m_myControlScript.opControlsScript.currentMove.m_basicType == eBasicMoveType.T2T_ATTACK_SWIPE || 
						m_myControlScript.opControlsScript.currentMove.m_basicType == eBasicMoveType.T2T_ATTACK_TAP)
					{
						// A special card on a basic tap or swipe uses the card mapped to the
						// button, not the special card itself.
						if(m_myControlScript.opControlsScript.GetCurrentCard().isSpecial())
						{
							// let's get the ref for the card that was reversed for use with the combo damage modifiers to calculate damage
							m_AttackCard = m_myControlScript.opControlsScript.GetMyMoveMap().GetCardWitheMyButton(m_myControlScript.opControlsScript.currentMove.myButton[0]);

							m_TotalDamage = ((m_TotalDamage * m_ReversalDamageMult) * m_AttackCard.GetDamage(a_fixedDamage, a_isSubmission, m_OppCharDetailsRef)) * OppCharDetailsRef.m_DamageClassBonus;
						}else{
							m_TotalDamage = ((m_TotalDamage * m_ReversalDamageMult) * m_myControlScript.opControlsScript.GetCurrentCard ().GetDamage (a_fixedDamage, a_isSubmission, m_OppCharDetailsRef)) * OppCharDetailsRef.m_DamageClassBonus;
						}
					}
					else{
						m_TotalDamage = ((m_TotalDamage * m_ReversalDamageMult) * m_myControlScript.opControlsScript.GetCurrentCard ().GetDamage (a_fixedDamage, a_isSubmission, m_OppCharDetailsRef)) * OppCharDetailsRef.m_DamageClassBonus;
					}
				}
				else{
					m_TotalDamage = ((m_TotalDamage * m_ReversalDamageMult) * m_myControlScript.opControlsScript.GetCurrentCard ().GetDamage (a_fixedDamage, a_isSubmission, m_OppCharDetailsRef)) * OppCharDetailsRef.m_DamageClassBonus;
				}
			}

			// Worked out from the current card even when that card did not scale the damage.
			a_showDamage = (m_myControlScript.opControlsScript.GetCurrentCard ().m_isMatchSpecificMove != eMatchType.RUMBLE && m_myControlScript.opControlsScript.GetCurrentCard ().m_isMatchSpecificMove != eMatchType.HIAC);
		}
	}

	void ProcessBlockingDamage()
	{
		// No block reduction during cinematics, and blockDamagePrevented then keeps its last
		// value.
		if(UFE.IsInCinematicMode())
		{
			return;
		}

		float preTotalDamage = m_TotalDamage;

		float blockClassDamageReduction = m_MyCharDetailsRef.m_BlockPreventClassBonus;

		m_AbilityTempHandler = null;
		m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory (eAbilityCategoryType.REDUCE_BLOCK);

		if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) 
		{
			// The opponent's active reduce-block ability scales my block reduction. A Param1 of
			// 0.5 halves it.
			blockClassDamageReduction *= m_AbilityTempHandler.Param1;
		}

		// A reduction of 0.3 leaves 70% of the damage. A value above 1 would make damage negative.
		m_TotalDamage = m_TotalDamage - (m_TotalDamage * (blockClassDamageReduction));

		blockDamagePrevented = (preTotalDamage - m_TotalDamage);
	}

	float critDamageDone = 0;
	float blockDamagePrevented = 0;

	/// <summary>
	/// Gets the stun damage (if we are in a specific stance and a move calls for it)
	/// </summary>
	/// <returns>The stun damage.</returns>
	/// <param name="a_damage">A damage.</param>
	/// <param name="a_hit">A hit.</param>
	float GetStunDamage(float a_damage, Hit a_hit)
	{
		// Only in Stance2 does the hit's stun multiplier apply.
		if (m_myControlScript.myInfo.currentCombatStance == CombatStances.Stance2 && a_hit != null)
		{
			a_damage *= a_hit.m_stunDamageMultiplier;
		}

		return a_damage;
	}

	/// <summary>
	/// Damages the opponent health by the given amount.
	/// </summary>
	/// <param name="a_damage">A damage.</param>
	public void PeriodicDamage(float a_damage)
	{
	}

	private void ProcessCriticalDamage()
	{
		// A crit happens when this roll falls below the crit chance, so a chance of 0.25 crits
		// about a quarter of hits. A chance of 1 or more always crits.
		float probCrit = Random.Range(0f, 1f);
		float addCrit = (float)m_OppCharDetailsRef.m_CritPercentClassBonus;
		float addCritDam = (float)m_OppCharDetailsRef.m_CritDamageClassBonus;

		// Getting Crit modifier from ability if there is one
		m_AbilityTempHandler = null;
		m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory (eAbilityCategoryType.CRITICAL_RATE);
		// Unlike the other ability checks, crit abilities are not gated on IsActive.
		if (m_AbilityTempHandler != null) {
			addCrit *= m_AbilityTempHandler.Param1;
		}

		// if we have a reduce crit ability get/apply it here
		m_AbilityTempHandler = MyCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.REDUCE_CRITICAL_ALL);

		if (m_AbilityTempHandler != null) 
		{
			addCrit *= m_AbilityTempHandler.Param1;
		}

		// Storing the original value of the m_TotalDamage var
		float preTotalDamage = m_TotalDamage;

		if (probCrit < addCrit) 
		{
			// Getting Crit modifier from damage ability if there is one
			m_AbilityTempHandler = null;
			m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory (eAbilityCategoryType.CRITICAL_DAMAGE);
			if (m_AbilityTempHandler != null) {
				addCritDam *= m_AbilityTempHandler.Param1;
			}

			// if we have an reduce crit dam ability get/apply it here
			m_AbilityTempHandler = MyCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.REDUCE_CRITICAL_ALL);

			if (m_AbilityTempHandler != null) 
			{
				addCritDam *= m_AbilityTempHandler.Param1;
			}

			// Applying damage to critical hit
			m_TotalDamage = m_TotalDamage + ((m_TotalDamage * addCritDam) * m_criticalDamagePercent);

			// save our crit damage in float for when we track... (because otherwise we do not know if this was a crit hit for update popups)
			critDamageDone = (m_TotalDamage - preTotalDamage);

			//This isn't really relevant to tracking wins/losses, but lets put it in anyway.
			OppCharDetailsRef.CheckForAbilityTriggers(m_oppControlScript.playerNum, eAbilityTriggerType.CRITICAL_HIT_SUCCESS, false, -1f);
			MyCharDetailsRef.CheckForAbilityTriggers(m_myControlScript.playerNum, eAbilityTriggerType.CRITICAL_HIT_SUCCESS, true, -1f);
		}
		else{
			// there was no crital hit
			critDamageDone = 0;
		}
	}

	// check to see if we are using any abilities that heal over time and update the damage
	void ProcessHealthRegen()
	{
		if (m_myControlScript == null) {
			return;
		}

		//starts regen with class bonus
		m_healthRegen = m_MyCharDetailsRef.m_HealthRegenClassBonus;

		// check for enabled abilities to grab regen value from
		m_AbilityTempHandler = null;

		if (m_MyCharDetailsRef != null) 
		{
			m_AbilityTempHandler = m_MyCharDetailsRef.GetAbilityByCategory (eAbilityCategoryType.HEALTH_REGEN);

			if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) 
			{
				// Rate per second, spread over the ability's duration. If both abilities are
				// active, health steal overwrites the regen value.
				m_healthRegen = (m_MyCharDetailsRef.m_DamageClassBonus * GameVariables.Instance.CardDamageVariables.DAMAGE_ABILITY_BLEED * m_AbilityTempHandler.Param1) / m_AbilityTempHandler.Duration;
			}

			m_AbilityTempHandler = m_MyCharDetailsRef.GetAbilityByCategory (eAbilityCategoryType.HEALTH_STEAL);

			if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) {
				m_healthRegen = (m_MyCharDetailsRef.m_DamageClassBonus * GameVariables.Instance.CardDamageVariables.DAMAGE_ABILITY_BLEED * m_AbilityTempHandler.Param1) / m_AbilityTempHandler.Duration;
			}
		}

		if (m_healthRegen <= 0)
			return; 


		// update health
		m_CurrentHealth += m_healthRegen * Time.deltaTime;

		// cap my health
		if (m_CurrentHealth > m_FullHealth) 
		{
			m_CurrentHealth = m_FullHealth;
		}

		if(PanelGamePlayer.OnHealthDamageEvent != null)
			PanelGamePlayer.OnHealthDamageEvent(m_isPlayer, (int)m_TotalDamage, FactorHealth);	

		// update UI periodically
		m_healthRegenTime += Time.deltaTime;

		// The popup only shows once per 0.75 s tick, floored. A regen of 10/s shows 7.
		if (m_healthRegenTime >= TIME_REGEN_TICK) 
		{
			m_healthRegenTime = 0f;

			if (PanelGameNotification.OnUpdateDamageEvent != null) {
				PanelGameNotification.OnUpdateDamageEvent (m_isPlayer ? 1 : 2, Mathf.FloorToInt (m_healthRegen * TIME_REGEN_TICK), false, false);
			}
		}
	}

	void ProcessHealthBleed()
	{
		if (m_myControlScript == null) {
			return;
		}

		// reset to 0
		m_healthBleed = 0;

		// check for enabled abilities to grab regen value from
		m_AbilityTempHandler = null;

		if (OppCharDetailsRef != null) 
		{
			m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory (eAbilityCategoryType.HEALTH_BLEED);

			if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) 
			{
				// The same formula as regen but negated. When both are active, health steal wins.
				m_healthBleed = (-1f * ((OppCharDetailsRef.m_DamageClassBonus * GameVariables.Instance.CardDamageVariables.DAMAGE_ABILITY_BLEED * m_AbilityTempHandler.Param1) / m_AbilityTempHandler.Duration));
			}

			m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory (eAbilityCategoryType.HEALTH_STEAL);

			if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) {
				m_healthBleed = (-1f * ((OppCharDetailsRef.m_DamageClassBonus * GameVariables.Instance.CardDamageVariables.DAMAGE_ABILITY_BLEED * m_AbilityTempHandler.Param1) / m_AbilityTempHandler.Duration));
			}
		}

		if (m_healthBleed >= 0)
			return; 


		// update health
		m_CurrentHealth += m_healthBleed * Time.deltaTime;

		// cap my health
		if (m_CurrentHealth > m_FullHealth) 
		{
			m_CurrentHealth = m_FullHealth;
		}
		else if(m_CurrentHealth < 0f)
		{
			m_CurrentHealth = 0f;
		}

		if(PanelGamePlayer.OnHealthDamageEvent != null)
			PanelGamePlayer.OnHealthDamageEvent(m_isPlayer, (int)m_TotalDamage, FactorHealth);	

		// update UI periodically
		m_healthBleedTime += Time.deltaTime;

		if (m_healthBleedTime >= TIME_BLEED_TICK) 
		{
			m_healthBleedTime = 0f;

			if (PanelGameNotification.OnUpdateDamageEvent != null) {
				// The amount shown is negative, e.g. -10/s shows FloorToInt(-7.5) = -8.
				PanelGameNotification.OnUpdateDamageEvent (m_isPlayer ? 1 : 2, Mathf.FloorToInt (m_healthBleed * TIME_BLEED_TICK), false, false);
			}
		}
	}

	void ProcessHealthDrain(float healthAmt)
	{
		if (m_myControlScript == null) {
			return;
		}

		//reset to 0
		m_AbilityTempHandler = null;

		// check for enabled abilities to grab drain value from
		if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) 
		{
			m_myControlScript.opControlsScript.MyHealthManager.m_CurrentHealth += healthAmt;

			// cap my health
			if (m_myControlScript.opControlsScript.MyHealthManager.m_CurrentHealth >= m_myControlScript.opControlsScript.MyHealthManager.m_FullHealth) 
			{
				m_myControlScript.opControlsScript.MyHealthManager.m_CurrentHealth = m_myControlScript.opControlsScript.MyHealthManager.m_FullHealth;
			}

			if(PanelGamePlayer.OnHealthDamageEvent != null)
				PanelGamePlayer.OnHealthDamageEvent(!m_isPlayer, (int)healthAmt, m_myControlScript.opControlsScript.MyHealthManager.FactorHealth);	
		}	
	}

	// we want to process abilities that increase/reduce damage amount in the shared, special, signature, super categories
	void ProcessDamageTypeAbilities()
	{
		//reset to 0
		m_AbilityTempHandler = null;
		// The opponent's active damage abilities multiply one after another, and a card can match
		// several categories. A signature card goes through both DAMAGE_SPECIAL and
		// DAMAGE_SIGNATURE.
		m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.DAMAGE);

		if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) 
		{
			m_TotalDamage = m_TotalDamage * m_AbilityTempHandler.Param1;
		}

		//reset to 0
		m_AbilityTempHandler = null;
		m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.DAMAGE_CHARGE);

		if (m_myControlScript.opControlsScript.GetCurrentCard() != null &&
			(m_myControlScript.opControlsScript.GetCurrentCard().m_specialTier == eCardTier.SP_CHARGE) &&
			m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) 
		{
			m_TotalDamage = m_TotalDamage * m_AbilityTempHandler.Param1;
		}

		//reset to 0
		m_AbilityTempHandler = null;
		m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.DAMAGE_SPECIAL);

		if (m_myControlScript.opControlsScript.GetCurrentCard() != null) {
			if ((m_myControlScript.opControlsScript.GetCurrentCard().m_specialTier == eCardTier.SP_SHARED ||
				m_myControlScript.opControlsScript.GetCurrentCard().m_specialTier == eCardTier.SP_SIGNATURE ||
				m_myControlScript.opControlsScript.GetCurrentCard().m_specialTier == eCardTier.SP_SUPER)) {
				
				if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) {
					m_TotalDamage = m_TotalDamage * m_AbilityTempHandler.Param1;
				}
			}
		}

		//reset to 0
		m_AbilityTempHandler = null;
		m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.DAMAGE_T2T);
		
		if (m_myControlScript.opControlsScript.GetCurrentCard() != null) {
			if (m_myControlScript.opControlsScript.GetCurrentCard().m_type == eMoveType.TAP ||
				m_myControlScript.opControlsScript.GetCurrentCard().m_type == eMoveType.SWIPE) {
				
				if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) {
					m_TotalDamage = m_TotalDamage * m_AbilityTempHandler.Param1;
				}
			}
		}
		
		//reset to 0
		m_AbilityTempHandler = null;
		m_AbilityTempHandler = OppCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.DAMAGE_SIGNATURE);
		
		if (m_myControlScript.opControlsScript.GetCurrentCard() != null) {
			if ((m_myControlScript.opControlsScript.GetCurrentCard().m_specialTier == eCardTier.SP_SIGNATURE) &&
				m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) {
				
				m_TotalDamage = m_TotalDamage * m_AbilityTempHandler.Param1;
			}
		}

		//reset to 0
		m_AbilityTempHandler = null;
		// My own reduce-damage ability is applied last, to the fully boosted amount.
		m_AbilityTempHandler = MyCharDetailsRef.GetAbilityByCategory(eAbilityCategoryType.REDUCE_DAMAGE);

		if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive) 
		{
			m_TotalDamage = m_TotalDamage * m_AbilityTempHandler.Param1;
		}
	}

	/// <summary>
	/// Calculates the health. This is where we apply damage based on total damage we determined previously
	/// </summary>
	private void CalculateHealth()
	{
		m_CurrentHealth -= m_TotalDamage;

		// Clamped at zero so FactorHealth never goes negative.
		if (m_CurrentHealth < 0)
			m_CurrentHealth = 0;
		
		// check to see if we are at a low health to trigger anything
		if (FactorHealth <= GameVariables.Instance.GameplayVariables.PIN_HEALTH_QTE)
		{
			//if triggering abilites during hyper info, then we save it in control which will be used later on.
			if(UFE.IsInSpecial())
			{
				m_myControlScript.opControlsScript.m_eSavedTriggerForHealth = true;
			}else
			{
				MyCharDetailsRef.CheckForAbilityTriggers(m_myControlScript.playerNum, eAbilityTriggerType.LOW_HEALTH, false, -1f);
				OppCharDetailsRef.CheckForAbilityTriggers(m_oppControlScript.playerNum, eAbilityTriggerType.LOW_HEALTH, true, -1f);
			}
		}
	}
	#endregion

	#region Debug Tools 

	/// <summary>
	/// Init and unblockable are counted on top of the card bucket, so one hit can raise two
	/// entries. The dash, block and reversal buckets are never incremented here.
	/// </summary>
	void updateTrackingData(ref int[] arrayCount, ref int[] arrayTotal, Card card, bool isPlayer, int damage, bool isBlocking, bool isInit, bool isUnblockableInit)
	{
		if (isInit) {
			arrayCount[iINIT]++;
			arrayTotal[iINIT]+= damage;
		}

		if (isUnblockableInit) {
			arrayCount[iUNBLOCKABLE]++;
			arrayTotal[iUNBLOCKABLE] += damage;
		}

		if (card.isSpecial ()) {
			switch (card.m_specialTier) {

			case eCardTier.SP_CHARGE:
				arrayCount[iCHARGE]++;
				arrayTotal[iCHARGE]+= damage;
				break;

			case eCardTier.SP_SHARED:
				arrayCount[iSHARED]++;
				arrayTotal[iSHARED]+= damage;
				break;

			case eCardTier.SP_SIGNATURE:
				arrayCount[iSIGNATURE]++;
				arrayTotal[iSIGNATURE]+= damage;
				break;

			case eCardTier.SP_SUPER:
				arrayCount[iSUPER]++;
				arrayTotal[iSUPER]+= damage;
				break;
			}
		} else if (card.m_type == eMoveType.TAP) {
			arrayCount[iTAP]++;
			arrayTotal[iTAP]+= damage;
		} else if (card.m_type == eMoveType.SWIPE || card.m_type == eMoveType.SWIPE_FAR) {
			arrayCount[iSWIPE]++;
			arrayTotal[iSWIPE]+= damage;
		}

		// Labels are taken from isPlayer as the code has them: true gives "AI: ".
		string str1 = (isPlayer) ? "AI: " : "PLAYER: ";
		string str2 = (isBlocking) ? " BlockDamage: " : " Damage: ";

		if(debugDisplayTracking) UnityEngine.Debug.Log(str1 + str2 + " Count: " + getTrackingListString(arrayCount));
		if(debugDisplayTracking) UnityEngine.Debug.Log(str1 + str2 + " Total: " + getTrackingListString(arrayTotal));

	}

	void updateTrackingDataNullCard(ref int[] arrayCount, ref int[] arrayTotal, bool isPlayer, int damage, bool isBlocking, bool isInit, bool isUnblockableInit)
	{
		// Every hit with no card lands in the null bucket. The init and unblockable flags only
		// choose the log label.
		arrayCount[iNULL]++;
		arrayTotal[iNULL]+= damage;

		if (isInit) 
		{
			if(debugDisplayTracking) UnityEngine.Debug.Log("NULL INIT: " +
				"isPlayer: " + isPlayer + 
				" | isBLocking: " + isBlocking +
				" | " +
				" Count: " + getTrackingListString(arrayCount)
			);

			if(debugDisplayTracking) UnityEngine.Debug.Log("NULL INIT: " +
				"isPlayer: " + isPlayer + 
				" | isBLocking: " + isBlocking +
				" | " +
				" Total: " + getTrackingListString(arrayTotal)
			);

		} 
		else if (isUnblockableInit) 
		{
			if(debugDisplayTracking) UnityEngine.Debug.Log("NULL UNBLOCKABLE: " +
				"isPlayer: " + isPlayer + 
				" | isBLocking: " + isBlocking +
				" | " +
				" Count: " + getTrackingListString(arrayCount)
			);

			if(debugDisplayTracking) UnityEngine.Debug.Log("NULL UNBLOCKABLE: " +
				"isPlayer: " + isPlayer + 
				" | isBLocking: " + isBlocking +
				" | " +
				" Total: " + getTrackingListString(arrayTotal)
			);
		} 
		else 
		{
			if(debugDisplayTracking) UnityEngine.Debug.Log("NULL OTHER: " +
				"isPlayer: " + isPlayer + 
				" | isBLocking: " + isBlocking +
				" | " +
				" Count: " + getTrackingListString(arrayCount)
			);

			if(debugDisplayTracking) UnityEngine.Debug.Log("NULL OTHER: " +
				"isPlayer: " + isPlayer + 
				" | isBLocking: " + isBlocking +
				" | " +
				" Total: " + getTrackingListString(arrayTotal)
			);
		}
	}

	string getTrackingListString(int[] array)
	{
		return (
			"Null: " + array[iNULL] +
			" | DashBack: " + array[iDASHBACK] +
			" | DashForward: " + array[iDASHFOR] +
			" | Block: " + array[iBLOCK] +
			" | Tap: " + array[iTAP] +
			" | Swipe: " + array[iSWIPE] +
			" | Init: " + array[iINIT] +
			" | UnblockableInit: " + array[iUNBLOCKABLE] +
			" | Charges: " + array[iCHARGE] +
			" | Specials: " + array[iSHARED] +
			" | Signatures: " + array[iSIGNATURE] +
			" | Super: " + array[iSUPER] +
			" | Reversal: " + array[iREVERSAL]
		);
	}

	public void printTrackingDamage()
	{
		UnityEngine.Debug.Log ("hM: Damage   : " + getTrackingListString (m_DamageCount));
		UnityEngine.Debug.Log ("hM: DamTot   : " + getTrackingListString (m_TotDamage));
	}

	public void printTrackingBlockDamage()
	{
		UnityEngine.Debug.Log ("hM: BlockDam : " + getTrackingListString (m_BlockDamageCount));
		UnityEngine.Debug.Log ("hM: BlockTot : " + getTrackingListString (m_TotBlockDamage));
	}

	#endregion
}
