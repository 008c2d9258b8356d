/*
 * Runs one character ability in a match: it works out the ability's duration, parameter and
 * trigger chance from design data, rolls whether it fires, then times it and reports it.
 * ModifyAbilityParams and SetProbabilities both start from the base values. They adjust them by
 * the character's ability stats and rarity from GameVariables, then blend between the min and max
 * values by CurrentRank / MaxRank. CheckForAbilityTrigger rolls the chance, checks whether the
 * opponent resists, and calls StartAbility or ReStartAbility. Update counts the timer down every
 * frame and calls StopAbility when it runs out. StartAbility notifies the UI and AI and can fire
 * ABILITY_ALL/BUFF/DEBUFF triggers on both characters. Init must come first, because the
 * calculations read the character reference it stores.
 */
using UnityEngine;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Serializable so Unity can edit the base values in the inspector. Fields marked NonSerialized
/// hold derived values, and the private fields hold match state. ObscuredFloat and ObscuredBool
/// come from the Anti-Cheat Toolkit, which keeps these values encoded in memory.
/// </summary>
[System.Serializable]
public class AbilityBase
{
	/// <summary>
	/// The ability's identity. The random-buff, random-debuff and hot-tag variants overwrite it
	/// while active and restore their own id on reset.
	/// </summary>
	public eCharacterAbility m_eAbility;

	public eAbilityCategoryType m_eAbilityType;

	/// <summary>
	/// Base duration at lowest rank. m_durationMax is the value at max rank; both feed Mathf.Lerp
	/// with CurrentRank / MaxRank as t.
	/// </summary>
	public ObscuredFloat m_duration;

	public ObscuredFloat m_durationMax;

	/// <summary>
	/// Filled by SetProbabilities from the per-trigger values in GameVariables rather than set in
	/// the inspector.
	/// </summary>
	[HideInInspector]
    public ObscuredFloat m_probability = 0;
	[HideInInspector]
    public ObscuredFloat m_probabilityMax = 0;

    /// <summary>
    /// Ability strength at lowest rank, with m_AbilityParam1Max at max rank. For a passive ability,
    /// ModifyAbilityParams uses m_AbilityParamPassive instead.
    /// </summary>
    public ObscuredFloat m_AbilityParam1;
    
    public ObscuredFloat m_AbilityParam1Max;

	public ObscuredFloat m_AbilityParamPassive;

	/// <summary>
	/// When true for a passive ability, ModifyAbilityParams sets the duration to -1. That makes
	/// Update leave the ability active with no countdown.
	/// </summary>
	public ObscuredBool m_AbilityPassivePersistent;

	/// <summary>
	/// Chooses which probability pair SetProbabilities loads. CheckForAbilityTrigger also reads it
	/// so FULL_ENERGY and LOW_HEALTH are not restarted while active.
	/// </summary>
	[HideInInspector]
	public eAbilityTriggerType m_eTriggerType;
	/// <summary>
	/// When true, SetProbabilities scales the chance by ABILITY_OPP_PROB, unless the trigger type
	/// is listed in IGNORE_OPP_PROB.
	/// </summary>
	[HideInInspector]
	public bool m_triggerOnOppSuccess;

	/// <summary>
	/// Duration after the character-stat and rarity adjustments. These are the endpoints of the
	/// rank lerp.
	/// </summary>
	[System.NonSerialized]
    public ObscuredFloat m_durationCalc;
	[System.NonSerialized]
    public ObscuredFloat m_durationMaxCalc;

	/// <summary>
	/// Probability after the stat, rarity and opponent adjustments, clamped to 1..100 by
	/// SetProbabilities.
	/// </summary>
	[System.NonSerialized]
    public ObscuredFloat m_probabilityCalc = 0;
	[System.NonSerialized]
    public ObscuredFloat m_probabilityMaxCalc = 0;

    /// <summary>
    /// Param1 after the character-stat and rarity adjustments, used as the endpoints of the rank
    /// lerp.
    /// </summary>
    [System.NonSerialized]
    public ObscuredFloat m_AbilityParam1Calc;
    [System.NonSerialized]
    public ObscuredFloat m_AbilityParam1MaxCalc;

	public int m_nodeDynamicCount;
	public int m_episodeDynamicCount;

	/// <summary>
	/// Active and holding state, resist state and timer are runtime-only. The copy constructor does
	/// not copy them, so a fresh copy starts inactive.
	/// </summary>
	private bool m_IsActive;
	private bool m_IsHolding;
	private bool m_IsResist;
	/// <summary>
	/// Seconds left. StopAbility and ResetAbility set it to -1, and a persistent passive starts at
	/// -1 as well.
	/// </summary>
	private float m_Timer;
	protected int m_PlayerNum;
	/// <summary>
	/// Final rank-blended values that the game reads through Duration, Probability and Param1.
	/// </summary>
	protected float m_durationLerped;
	protected float m_probabilityLerped;
    protected float m_AbilityParam1Lerped;

	/// <summary>
	/// Extra percentage added to the trigger roll. It grows by m_probabilityLerped *
	/// pityValueMultiplier on each failed roll and returns to 0 on success or through
	/// ResetPityValue.
	/// </summary>
	private float pityValue;

	private float pityValueMultiplier;

	/// <summary>
	/// Character set by Init. ModifyAbilityParams does nothing while it is null, and
	/// SetProbabilities then skips the stat and rank steps.
	/// </summary>
	private CharacterDetails a_charRef;

	/// <summary>
	/// Caps the notification time. With a 10 s ability the notification gets 4 s, and with a 2.5 s
	/// ability it gets 2.5 s.
	/// </summary>
	private float notificationTimer = 4f;

	/// <summary>
	/// Final duration in seconds, or -1 for a persistent passive.
	/// </summary>
	public float Duration
	{
		get { return m_durationLerped; }
	}
	
	public float Probability
	{
		get { return m_probabilityLerped; }
	}
	
	public float Param1
	{
		get { return m_AbilityParam1Lerped; }
	}

	public bool IsActive
	{
		get { return m_IsActive; }
	}

	public bool IsHolding
	{
		get { return m_IsHolding; }
	}

	public float Timer
	{
		get { return m_Timer; }
	}

	/// <summary>
	/// Fraction of the duration still left: 3 s left of 12 gives 0.25. A persistent passive gives
	/// -1 / -1 = 1.
	/// </summary>
	public float TimerFactor
	{
		get { return m_Timer / m_durationLerped; }
	}

	/// <summary>
	/// Copy constructor that builds a match instance from a template. The base and derived values
	/// are copied. The runtime state, isPassive, the character reference and the random-variant
	/// flags start at their defaults, so Init and the SetVariables methods must be run on the copy.
	/// </summary>
	public AbilityBase(AbilityBase a_Ability)
	{
		m_eAbility = a_Ability.m_eAbility;
		m_duration = a_Ability.m_duration;
		m_durationMax = a_Ability.m_durationMax;
		m_probability = a_Ability.m_probability;
		m_probabilityMax = a_Ability.m_probabilityMax;
		m_eTriggerType = a_Ability.m_eTriggerType;
		m_eAbilityType = a_Ability.m_eAbilityType;
		m_triggerOnOppSuccess = a_Ability.m_triggerOnOppSuccess;
		m_AbilityParam1 = a_Ability.m_AbilityParam1;
		m_AbilityParam1Max = a_Ability.m_AbilityParam1Max;
		m_AbilityParamPassive = a_Ability.m_AbilityParamPassive;
		m_AbilityPassivePersistent = a_Ability.m_AbilityPassivePersistent;

		// Until ModifyAbilityParams or SetProbabilities run, the results equal the raw minimum
		// base values, with no rank, stat or rarity adjustment.
		m_durationLerped = m_duration;
		m_probabilityLerped = m_probability;
        m_AbilityParam1Lerped = m_AbilityParam1;


		// The derived values are copied as well, so a copy keeps any calculation already made on
		// the template.
		m_durationCalc = a_Ability.m_durationCalc;
		m_durationMaxCalc = a_Ability.m_durationMaxCalc;
		m_AbilityParam1Calc = a_Ability.m_AbilityParam1Calc;
		m_AbilityParam1MaxCalc = a_Ability.m_AbilityParam1MaxCalc;
		m_probabilityCalc = a_Ability.m_probabilityCalc;
		m_probabilityMaxCalc = a_Ability.m_probabilityMaxCalc;
		m_nodeDynamicCount = a_Ability.m_nodeDynamicCount;
		m_episodeDynamicCount = a_Ability.m_episodeDynamicCount;
	}

	~AbilityBase() {
		a_charRef = null;
	}

	/// <summary>
	/// Rebuilds the duration and Param1 from the base values in four steps: character duration
	/// stat, rarity duration factor, character param stat, rarity param factor. It then blends by
	/// rank. Each step can be turned off per ability through an IGNORE_ list in GameVariables.
	/// </summary>
	public virtual void ModifyAbilityParams()
	{
		// Without Init the method is a no-op, and the lerped values keep their previous contents.
		if( a_charRef != null )
		{
			// Resets the derived values to the base values first, so repeated calls do not stack
			// the adjustments.
			m_durationCalc = m_duration;
			m_durationMaxCalc = m_durationMax;
			m_AbilityParam1Calc = m_AbilityParam1;
			m_AbilityParam1MaxCalc = m_AbilityParam1Max;

			// Rank blend factor: rank 5 of 10 gives 0.5, halfway between the min and max derived
			// values. Mathf.Lerp clamps it to 0..1.
			float lvlFactor = (float)a_charRef.CurrentRank / (float)a_charRef.MaxRank;
			eRarity rarity = a_charRef.CharacterRarity;

			bool useCharStat = true;
			// Linear search of the ability id in the skip list; a match turns off the stat
			// adjustment for duration.
			for( int i=0; i < GameVariables.Instance.AbilityVariables.IGNORE_CHARSTAT_DURATION.Length; ++i ) {
				if( GameVariables.Instance.AbilityVariables.IGNORE_CHARSTAT_DURATION[i] == m_eAbility ) {
					useCharStat = false;
					break;
				}
			}

			// A negative base duration skips the stat step, but the rarity factor below still
			// applies.
			if( useCharStat && m_duration >= 0 )
			{
				// The stat moves the duration by up to ±maxRange. With duration 10 and a factor of
				// 0.2, maxRange is 2. m_AbilityDuration 0.75 gives Lerp(-2, 2, 0.75) = +1, and 0.5
				// gives no change.
				float maxRange = m_duration * GameVariables.Instance.AbilityVariables.ABILITY_CHARSTAT_DURATION;
				float charStatParam = 0;
				charStatParam = Mathf.Lerp( -maxRange, maxRange, a_charRef.m_AbilityDuration);


				// For energy bleed, gain and steal the stat is subtracted: with +1 from the
				// example, 10 becomes 9 instead of 11.
				if( m_eAbilityType == eAbilityCategoryType.ENERGY_BLEED ||
					m_eAbilityType == eAbilityCategoryType.ENERGY_GAIN ||
					m_eAbilityType == eAbilityCategoryType.ENERGY_STEAL )
				{				
					m_durationCalc = m_duration - charStatParam;
					m_durationMaxCalc = m_durationMax - charStatParam;
				}
				else
				{
					m_durationCalc = m_duration + charStatParam;
					m_durationMaxCalc = m_durationMax + charStatParam;
				}
			}

			// A rarity with no matching branch keeps the factor at 1.0, which leaves the duration
			// unchanged.
			bool useRarity = true;
            float raritySpecificParam = 1.0f;
			for( int i=0; i < GameVariables.Instance.AbilityVariables.IGNORE_RARITY_DURATION.Length; ++i )
			{
				if( GameVariables.Instance.AbilityVariables.IGNORE_RARITY_DURATION[i] == m_eAbility )
				{
					useRarity = false;
					break;
				}
			}

			if( useRarity )
			{
				if( rarity == eRarity.STAR_1 ) {
					raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR1_DURATION;
                } else if( rarity == eRarity.STAR_2 ) {
					raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR2_DURATION;
                } else if (rarity == eRarity.STAR_3) {
					raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR3_DURATION;
                } else if (rarity == eRarity.STAR_4) {
					raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR4_DURATION;
                } else if (rarity == eRarity.HERO) {
					raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_HERO_DURATION;
				}
				
				
				// Rarity scales both endpoints after the stat shift: 11 with a factor of 1.5 gives
				// 16.5.
				m_durationCalc *= raritySpecificParam;
				m_durationMaxCalc *= raritySpecificParam;
			}

			//Param 1
			bool useCharStatParam1 = true;
			for( int i=0; i < GameVariables.Instance.AbilityVariables.IGNORE_CHARSTAT_PARAM.Length; ++i )
			{
				if( GameVariables.Instance.AbilityVariables.IGNORE_CHARSTAT_PARAM[i] == m_eAbility )
				{
					useCharStatParam1 = false;
					break;
				}
			}

			// The Param1 stat step only adds: Lerp runs from 0 to maxRangeParam1, so
			// m_AbilityParam 0 gives no bonus.
			if( useCharStatParam1 )
			{
				// Example: Param1 20 with a factor of 0.25 gives a maxRange of 5, and
				// m_AbilityParam 0.4 adds 2 to both endpoints.
				float maxRangeParam1 = m_AbilityParam1 * GameVariables.Instance.AbilityVariables.ABILITY_CHARSTAT_PARAM;
				float charStatParam1 = 0;
				charStatParam1 = Mathf.Lerp( 0, maxRangeParam1, a_charRef.m_AbilityParam);

				// The bonus is computed from the minimum Param1 and added unchanged to the max as
				// well.
				m_AbilityParam1Calc = m_AbilityParam1 + charStatParam1;
				m_AbilityParam1MaxCalc = m_AbilityParam1Max + charStatParam1;
			}

			bool useRarityParam1 = true;
            float raritySpecificParam1 = 1.0f;
			for( int i=0; i < GameVariables.Instance.AbilityVariables.IGNORE_RARITY_PARAM.Length; ++i )
			{
				if( GameVariables.Instance.AbilityVariables.IGNORE_RARITY_PARAM[i] == m_eAbility )
				{
					useRarityParam1 = false;
					break;
				}
			}

			// Same rarity table idea as for duration, using the _PARAM factors, with 1.0 when no
			// branch matches.
			if( useRarityParam1 )
			{
				if( rarity == eRarity.STAR_1 ) {
					raritySpecificParam1 = GameVariables.Instance.AbilityVariables.ABILITY_STAR1_PARAM;
                } else if( rarity == eRarity.STAR_2 ) {
					raritySpecificParam1 = GameVariables.Instance.AbilityVariables.ABILITY_STAR2_PARAM;
                } else if (rarity == eRarity.STAR_3) {
					raritySpecificParam1 = GameVariables.Instance.AbilityVariables.ABILITY_STAR3_PARAM;
                } else if (rarity == eRarity.STAR_4) {
					raritySpecificParam1 = GameVariables.Instance.AbilityVariables.ABILITY_STAR4_PARAM;
				} else if (rarity == eRarity.HERO) {
					raritySpecificParam1 = GameVariables.Instance.AbilityVariables.ABILITY_HERO_PARAM;
				}

				
				m_AbilityParam1Calc *= raritySpecificParam1;
				m_AbilityParam1MaxCalc *= raritySpecificParam1;
			}

			// isPassive is set only by SetVariablesPassiveAbility, so that call must come before
			// this one to take effect.
			if( isPassive )
			{
				// A passive ignores the derived Param1 and uses the flat passive value. A
				// non-persistent passive keeps whatever m_durationLerped already held.
				m_AbilityParam1Lerped = m_AbilityParamPassive;
				isPersistent = m_AbilityPassivePersistent;
				if( isPersistent )
				{ 
					// A duration of -1 makes StartAbility set the timer to -1, which Update treats
					// as never expiring for a persistent ability.
					m_durationLerped = -1; 
				}
			}
			else
			{
				// Rank blend: derived values 9 to 15 at lvlFactor 0.5 give 12.
				m_durationLerped = Mathf.Lerp(m_durationCalc, m_durationMaxCalc, lvlFactor);
				m_AbilityParam1Lerped = Mathf.Lerp(m_AbilityParam1Calc, m_AbilityParam1MaxCalc, lvlFactor);
			}
		}
	}

	/// <summary>
	/// Binds the character that all later calculations read and puts the ability into the stopped
	/// state. It must be called before ModifyAbilityParams, SetProbabilities and the random
	/// variants, which read the character's rank.
	/// </summary>
	public virtual void Init( CharacterDetails a_char )
	{
		a_charRef = a_char;
		// forceEnd false, so no end event is sent. The stop still clears the AI move preference
		// and any pin or random-variant state.
		StopAbility(false);
	}
	/// <summary>
	/// Both flags are private runtime state. isPassive is set by SetVariablesPassiveAbility, and
	/// isPersistent is copied from m_AbilityPassivePersistent in ModifyAbilityParams.
	/// </summary>
	private bool isPassive = false;
	private bool isPersistent = false;
	/// <summary>
	/// Rolls whether this ability fires for the given player number, 1 or 2. If it fires and the
	/// opponent does not resist, it starts or restarts the ability.
	/// </summary>
	public virtual void CheckForAbilityTrigger (int playerNum)
	{
		m_PlayerNum = playerNum;
		// Float roll in 0..100. Unity's float Random.Range includes both ends, so a chance of 100
		// always passes.
		float checkProbability = Random.Range(0f,100f);
		// With 30% and a pity of 5, any roll up to 35 succeeds.
		if (checkProbability <= m_probabilityLerped + pityValue)
		{
			// The opponent's character gets a resist check against this ability's category. A
			// resist returns before pity is reset, so the accumulated pity is kept.
			if( m_PlayerNum == 1 ) { //this ability activated for player 1, check for resist only on player 2
				if (UFE.GetPlayer2ControlsScript().CharacterDetailsRef.didAbilityResist (m_eAbilityType, 1)) {//if it does, no ability is activated, and ends
					return;
				}
			}
			else { //check for player 1	
				if (UFE.GetPlayer1ControlsScript().CharacterDetailsRef.didAbilityResist (m_eAbilityType, 2)) {//if it does, no ability is activated, and ends
					return;
				}
			}


			// An inactive ability starts. An active FULL_ENERGY, LOW_HEALTH or persistent ability
			// is left as it is, and any other active ability has its timer restarted.
			if (!IsActive)
			{
				StartAbility();
			}
			else if ( (m_eTriggerType == eAbilityTriggerType.FULL_ENERGY) || (m_eTriggerType == eAbilityTriggerType.LOW_HEALTH) ) {
				//do nothing here
			}
			else if ( isPersistent ) {
				//persistent abilities don't allow restart
			} else {
				ReStartAbility();
			}
			// Pity resets on every successful roll that is not resisted, even when nothing
			// restarted.
			pityValue = 0f;
		}
		else
		{
			// A failed roll raises the bonus for the next roll, in proportion to the current
			// chance.
			pityValue += m_probabilityLerped * pityValueMultiplier;
		}
	}

	/// <summary>
	/// Call once per frame. It counts the timer down by the frame time and ends the ability when it
	/// reaches zero.
	/// </summary>
	public virtual void Update()
	{
		if( m_IsActive )
		{
			// A persistent ability started with a duration of -1 stops here each frame, so it
			// stays active until StopAbility or ResetAbility.
			if( isPersistent && m_Timer < 0 ) {
				return;
			}
		
			m_Timer -= Time.deltaTime;
			
			// A timer at or below zero means the duration has run out.
			if( m_Timer <= 0 )
			{
				// A persistent ability reaching zero only sends the end event. It is not stopped,
				// and on the next frame the timer is below 0, so the check above returns.
				if( isPersistent ) {
					PanelGamePlayer.OnAbilityEndEvent( m_PlayerNum, m_eAbility, m_eAbilityType );
					return;
				}
				// For the categories in GetHoldDuringSpecial, an expired ability stays active
				// while UFE reports a special in progress. It stops on the first frame after the
				// special ends.
				if(GetHoldDuringSpecial(m_eAbilityType) && UFE.IsInSpecial())
				{
					if(!m_IsHolding)
					{
						m_IsHolding = true;
					}
				}
				else
				{
					// A normal expiry passes forceEnd false, so StopAbility does not send the end
					// event itself.
					StopAbility(false);
				}
			}
		}
	}

	/// <summary>
	/// Activates the ability for m_PlayerNum, which must already be set by CheckForAbilityTrigger
	/// or StartAbilityForced. It sets the timer, notifies the UI and AI, fires chained ability
	/// triggers and runs the cancel effects of the NO_ categories.
	/// </summary>
	public virtual void StartAbility ()
	{
		// The random variants swap in their rolled ability first, so the timer, notifications and
		// category checks below use the rolled ability's type and duration.
		if (m_eAbilityType == eAbilityCategoryType.RANDOM_BUFF)
		{
			SetRandomBuffVariables();
		}


		if (m_eAbilityType == eAbilityCategoryType.HOT_TAG)
		{
			SetRandomHotTagVariables();
		}

		
		if (m_eAbilityType == eAbilityCategoryType.RANDOM_DEBUFF)
		{
			SetRandomDebuffVariables();
		}
		
		// The timer starts from the final blended duration; a persistent passive starts at -1.
		m_Timer = m_durationLerped;
        m_IsActive = true;
		m_IsHolding = false;
		// The notification goes to the player that GetAbilityPlayer returns, which is the opponent
		// for debuff-like categories.
		PanelGameNotification.OnUpdateAbilityEvent(GetAbilityPlayer(m_eAbilityType, m_PlayerNum), m_eAbility, m_eAbilityType, Mathf.Min(m_Timer, notificationTimer));


		// Tells player 2's controller AI about the ability when a player 2 controller exists. The
		// cast assumes its cpuController is a RalletecRandomAI.
		if( UFE.GetPlayer2Controller() != null )
		{
			( (RalletecRandomAI)UFE.GetPlayer2Controller().cpuController ).SetAbilityMovePref( m_PlayerNum, m_eAbilityType );
		}

		// The player panel gets this instance, so later changes to its fields are visible to the
		// panel.
		PanelGamePlayer.OnAbilityInitEvent(m_PlayerNum, this);

		// The pin types set pin variables on start; StopAbility restores them for the same types.
		if (m_eAbilityType == eAbilityCategoryType.PIN_EARLY || m_eAbilityType == eAbilityCategoryType.PIN_NO_LAST_CHANCE || m_eAbilityType == eAbilityCategoryType.PIN_2_LAST_CHANCE )
		{

			if( UFE.GetPlayer1Controller() != null )
			{
				UFE.GetPlayer1ControlsScript().setPinAbilityVariables();
			}
			if( UFE.GetPlayer2Controller() != null )
			{
				UFE.GetPlayer2ControlsScript().setPinAbilityVariables();
			}

		}


		// Starting an ability can trigger other abilities. The owner's character runs ABILITY_ALL
		// checks with false, the opponent's with true, and then BUFF or DEBUFF checks depending on
		// this ability's category. Passive abilities and the three listed ids do not set off this
		// chain.
		if ( m_eAbility != eCharacterAbility.HEALTH_REGEN_SIGNATURE && m_eAbility != eCharacterAbility.STUN_LOW_HEALTH && m_eAbility != eCharacterAbility.ENERGY_GAIN_TAUNT && m_eTriggerType != eAbilityTriggerType.PASSIVE  ) {
			if (m_PlayerNum == 1) {
				UFE.GetPlayer1ControlsScript().CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer1ControlsScript().playerNum, eAbilityTriggerType.ABILITY_ALL, false);
				UFE.GetPlayer1ControlsScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer1ControlsScript().opControlsScript.playerNum, eAbilityTriggerType.ABILITY_ALL, true);
				
				// GetIsBuff and GetIsDeBuff do not overlap; a category in neither list fires only
				// the ABILITY_ALL checks.
				if (this.GetIsBuff()) {
					UFE.GetPlayer1ControlsScript().CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer1ControlsScript().playerNum, eAbilityTriggerType.ABILITY_BUFF, false);
					UFE.GetPlayer1ControlsScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer1ControlsScript().opControlsScript.playerNum, eAbilityTriggerType.ABILITY_BUFF, true);
				} else if (this.GetIsDeBuff()) {
					UFE.GetPlayer1ControlsScript().CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer1ControlsScript().playerNum, eAbilityTriggerType.ABILITY_DEBUFF, false);
					UFE.GetPlayer1ControlsScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer1ControlsScript().opControlsScript.playerNum, eAbilityTriggerType.ABILITY_DEBUFF, true);
				}
				
				
				
			} else {
				UFE.GetPlayer2ControlsScript().CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer2ControlsScript().playerNum, eAbilityTriggerType.ABILITY_ALL, false);
				UFE.GetPlayer2ControlsScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer2ControlsScript().opControlsScript.playerNum, eAbilityTriggerType.ABILITY_ALL, true);
				
				
				if (this.GetIsBuff()) {
					UFE.GetPlayer2ControlsScript().CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer2ControlsScript().playerNum, eAbilityTriggerType.ABILITY_BUFF, false);
					UFE.GetPlayer2ControlsScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer2ControlsScript().opControlsScript.playerNum, eAbilityTriggerType.ABILITY_BUFF, true);
				} else if (this.GetIsDeBuff()) {
					UFE.GetPlayer2ControlsScript().CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer2ControlsScript().playerNum, eAbilityTriggerType.ABILITY_DEBUFF, false);
					UFE.GetPlayer2ControlsScript().opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers (UFE.GetPlayer2ControlsScript().opControlsScript.playerNum, eAbilityTriggerType.ABILITY_DEBUFF, true);
				}
			}
		}


		// The NO_ categories act once at start: they cancel matching abilities on the opponent's
		// character, passing the player numbers shown in each branch.
		if (m_eAbilityType == eAbilityCategoryType.NO_DEBUFFS) {
			
			if (m_PlayerNum == 1) {
				
				UFE.GetPlayer2ControlsScript ().CharacterDetailsRef.CancelDebuffAbilities (1);
				
			} else {
				
				UFE.GetPlayer1ControlsScript ().CharacterDetailsRef.CancelDebuffAbilities (2);
			}
			
		} else if (m_eAbilityType == eAbilityCategoryType.NO_oBUFFS) {
			
			
			if (m_PlayerNum == 1) {
				
				
				UFE.GetPlayer2ControlsScript ().CharacterDetailsRef.CancelBuffAbilities (2);
				
				
				
			} else {
				
				UFE.GetPlayer1ControlsScript ().CharacterDetailsRef.CancelBuffAbilities (1);
				
				
			}
			
		} else if (m_eAbilityType == eAbilityCategoryType.NO_ENERGY_BLEED) {
			
			
			if (m_PlayerNum == 1) {
				
				UFE.GetPlayer2ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (2, eAbilityCategoryType.ENERGY_BLEED);
				UFE.GetPlayer2ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (2, eAbilityCategoryType.ENERGY_STEAL);
				
			} else {
				
				
				UFE.GetPlayer1ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (1, eAbilityCategoryType.ENERGY_BLEED);
				UFE.GetPlayer1ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (1, eAbilityCategoryType.ENERGY_STEAL);
				
				
			}
			
		} else if (m_eAbilityType == eAbilityCategoryType.NO_HEALTH_BLEED) {
			
			if (m_PlayerNum == 1) {
				
				
				UFE.GetPlayer2ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (2, eAbilityCategoryType.HEALTH_BLEED);
				UFE.GetPlayer2ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (2, eAbilityCategoryType.HEALTH_STEAL);
				
			} else {
				
				
				
				UFE.GetPlayer1ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (1, eAbilityCategoryType.HEALTH_BLEED);
				UFE.GetPlayer1ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (1, eAbilityCategoryType.HEALTH_STEAL);
				
				
			}
			
		} else if (m_eAbilityType == eAbilityCategoryType.NO_REDUCE_DAMAGE) {
			
			
			if (m_PlayerNum == 1) {
				
				
				UFE.GetPlayer2ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (2, eAbilityCategoryType.REDUCE_DAMAGE);
				
				
			} else {
				
				UFE.GetPlayer1ControlsScript ().CharacterDetailsRef.CancelSpecificAbility (1, eAbilityCategoryType.REDUCE_DAMAGE);
			}
		}
	}
	
	/// <summary>
	/// Empty here; a virtual hook for derived abilities.
	/// </summary>
	public virtual void displayResistAbility() {
	}
	
	/// <summary>
	/// Starts the ability without a probability roll or resist check, after setting the owning
	/// player number.
	/// </summary>
	public virtual void StartAbilityForced (int playerNum)
	{
		m_PlayerNum = playerNum;
		StartAbility();
	}
	
	/// <summary>
	/// Resets the timer to the full duration and sends the notification and init events again. It
	/// does not re-roll the random variants, run the AI or pin setup, or fire chained triggers.
	/// </summary>
	public virtual void ReStartAbility( )
	{
		m_Timer = m_durationLerped;
		m_IsActive = true;
		PanelGameNotification.OnUpdateAbilityEvent(GetAbilityPlayer(m_eAbilityType, m_PlayerNum), m_eAbility, m_eAbilityType, Mathf.Min(m_Timer, notificationTimer));
		PanelGamePlayer.OnAbilityInitEvent(m_PlayerNum, this);
	}
	
	/// <summary>
	/// Ends the ability. The end event is sent only when forceEnd is true and the ability was
	/// active. It then clears the AI preference, active/hold/timer state, pin variables for pin
	/// categories, and any random-variant swap.
	/// </summary>
	public virtual void StopAbility( bool forceEnd )
	{
		// Normal expiry from Update passes false, so only forced stops send the end event from
		// here.
		if( m_IsActive && forceEnd )
		{
			PanelGamePlayer.OnAbilityEndEvent(m_PlayerNum, m_eAbility, m_eAbilityType);
		}

		// Clears the AI move preference even if the ability was not active, because Init also
		// calls this.
		if( UFE.GetPlayer2Controller() != null )
		{
			( (RalletecRandomAI)UFE.GetPlayer2Controller().cpuController ).CancelAbilityMovePref( m_PlayerNum, m_eAbilityType );
		}

		// A timer of -1 marks the ability as stopped. A later StartAbility overwrites it.
		m_IsActive = false;
		m_IsHolding = false;
		m_Timer = -1f;

		// Pin categories restore the pin settings through setPinVariables, undoing the
		// setPinAbilityVariables call made in StartAbility.
		if (m_eAbilityType == eAbilityCategoryType.PIN_EARLY || m_eAbilityType == eAbilityCategoryType.PIN_NO_LAST_CHANCE || m_eAbilityType == eAbilityCategoryType.PIN_2_LAST_CHANCE )
		{
			if( UFE.GetPlayer1ControlsScript() != null ) 
			{
				UFE.GetPlayer1ControlsScript ().setPinVariables();
			}
			if( UFE.GetPlayer2ControlsScript() != null )
			{ 
				UFE.GetPlayer2ControlsScript ().setPinVariables();
			}
		}

		// Restores the placeholder id and category, so the next StartAbility rolls a new random
		// ability.
		if( randomBuffSet )
		{
			ResetRandomBuff();
		}
		
		
		if( randomHotTagSet )
		{
			ResetRandomHotTag();
		}
		
		if( randomDebuffSet )
		{
			ResetRandomDebuff();
		}
	}

	/// <summary>
	/// Lighter stop: clears the active, hold and timer state and any random-variant swap. Unlike
	/// StopAbility, it leaves the AI preference and pin variables alone and sends no event.
	/// </summary>
	public virtual void ResetAbility(  )
	{
		m_IsActive = false;
		m_IsHolding = false;
		m_Timer = -1f;
		
		
		
		if (randomBuffSet) {
			
			this.ResetRandomBuff ();
			
		}
		
		
		if (randomHotTagSet) {
			
			this.ResetRandomHotTag ();
			
		}
		
		if (randomDebuffSet) {
			
			this.ResetRandomDebuff ();
			
		}
	}
	
	/// <summary>
	/// Clears the pity bonus so the next roll uses only the base chance.
	/// </summary>
	public void ResetPityValue()
	{
		pityValue = 0f;
	}

	/// <summary>
	/// Replaces this ability's id and category with a template taken from the buffs table and marks
	/// it as swapped. The duration and Param1 are lerped from the template's raw min and max by
	/// rank, without the stat or rarity steps. Requires Init, since it reads the character's rank.
	/// </summary>
	public void SetRandomBuffVariables ()
	{
		
		// Index comes from Random.Range(0, buffs.Length - 1), an int range, and the chosen id is
		// looked up in the ability collection.
		AbilityBase tempAbility = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility (buffs [Random.Range (0, buffs.Length - 1)], false);

		
		this.m_eAbility = tempAbility.m_eAbility;
		
		this.m_eAbilityType = tempAbility.m_eAbilityType;
		
		float lvlFactor = (float)(int)a_charRef.CurrentRank / (float)a_charRef.MaxRank;
		
		this.m_durationLerped = Mathf.Lerp(tempAbility.m_duration, tempAbility.m_durationMax, lvlFactor);
		this.m_AbilityParam1Lerped = Mathf.Lerp(tempAbility.m_AbilityParam1, tempAbility.m_AbilityParam1Max, lvlFactor);
		
		// A rolled buff is never treated as persistent, whatever ModifyAbilityParams set earlier.
		isPersistent = false;
		
		randomBuffSet = true;
	}

	

	public void ResetRandomBuff ()
	{


		this.m_eAbility = eCharacterAbility.RANDOM_BUFF;

		this.m_eAbilityType = eAbilityCategoryType.RANDOM_BUFF;

		randomBuffSet = false;
	}


	
	
	/// <summary>
	/// Hot-tag version of SetRandomBuffVariables: it picks from hotTagBuffs and swaps in that
	/// ability's id, category and rank-blended values.
	/// </summary>
	public void SetRandomHotTagVariables ()
	{
		int tempInt = Random.Range (0, hotTagBuffs.Length - 1);
		
		AbilityBase tempAbility = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility (hotTagBuffs [tempInt], false);
		
		
		this.m_eAbility = tempAbility.m_eAbility;
		
		this.m_eAbilityType = tempAbility.m_eAbilityType;
		
		float lvlFactor = (float)(int)a_charRef.CurrentRank / (float)a_charRef.MaxRank;
		
		this.m_durationLerped = Mathf.Lerp(tempAbility.m_duration, tempAbility.m_durationMax, lvlFactor);
		this.m_AbilityParam1Lerped = Mathf.Lerp(tempAbility.m_AbilityParam1, tempAbility.m_AbilityParam1Max, lvlFactor);
		
		randomHotTagSet = true;
	}
	
	
	
	/// <summary>
	/// Restores the HOT_TAG placeholder id and category and clears the swap flag.
	/// </summary>
	public void ResetRandomHotTag ()
	{
		this.m_eAbility = eCharacterAbility.HOT_TAG;
		
		this.m_eAbilityType = eAbilityCategoryType.HOT_TAG;
		
		randomHotTagSet = false;
	}



	
	
	
	/// <summary>
	/// Debuff version of SetRandomBuffVariables, picking from the debuffs table. It also forces
	/// non-persistent.
	/// </summary>
	public void SetRandomDebuffVariables ()
	{
		
		AbilityBase tempAbility = GameManager.Instance.MyWareHouse.MyAbilitiesCollection.GetAbility (debuffs [Random.Range (0, debuffs.Length - 1)], false);

		
		this.m_eAbility = tempAbility.m_eAbility;
		
		this.m_eAbilityType = tempAbility.m_eAbilityType;
		
		float lvlFactor = (float)(int)a_charRef.CurrentRank / (float)a_charRef.MaxRank;
		
		this.m_durationLerped = Mathf.Lerp(tempAbility.m_duration, tempAbility.m_durationMax, lvlFactor);
		this.m_AbilityParam1Lerped = Mathf.Lerp(tempAbility.m_AbilityParam1, tempAbility.m_AbilityParam1Max, lvlFactor);
		
		isPersistent = false;
		
		randomDebuffSet = true;
	}

	/// <summary>
	/// Ability ids that the random-buff variant picks from.
	/// </summary>
	private static eCharacterAbility[] buffs = new eCharacterAbility[]{
		eCharacterAbility.CRITICAL_DAMAGE,
		eCharacterAbility.CRITICAL_RATE,
		eCharacterAbility.DAMAGE,
		eCharacterAbility.DAMAGE_CHARGE,
		eCharacterAbility.DAMAGE_SIGNATURE,
		eCharacterAbility.DAMAGE_SPECIAL,
		eCharacterAbility.DAMAGE_T2T,
		eCharacterAbility.AUTO_REVERSE_ALL,
		eCharacterAbility.CHARGE_UNBLOCKABLE,
		eCharacterAbility.ENERGY_GAIN,
		eCharacterAbility.HEALTH_REGEN
	};
	
	/// <summary>
	/// Ability ids that the hot-tag variant picks from.
	/// </summary>
	private static eCharacterAbility[] hotTagBuffs = new eCharacterAbility[]{
		eCharacterAbility.CRITICAL_RATE,
		eCharacterAbility.DAMAGE,
		eCharacterAbility.ENERGY_GAIN
	};
	
	/// <summary>
	/// Ability ids that the random-debuff variant picks from.
	/// </summary>
	private static eCharacterAbility[] debuffs = new eCharacterAbility[]{
		eCharacterAbility.ENERGY_BLEED,
		eCharacterAbility.HEALTH_BLEED,
		eCharacterAbility.REDUCE_BLOCK,
		eCharacterAbility.REDUCE_CRITICAL_ALL,
		eCharacterAbility.REDUCE_DAMAGE,
		eCharacterAbility.STUN
	};

	
	



	
	/// <summary>
	/// Restores the RANDOM_DEBUFF placeholder so the next start rolls again.
	/// </summary>
	public void ResetRandomDebuff ()
	{
		this.m_eAbility = eCharacterAbility.RANDOM_DEBUFF;
		
		this.m_eAbilityType = eAbilityCategoryType.RANDOM_DEBUFF;
		
		randomDebuffSet = false;
	}


	/// <summary>
	/// Set while a random variant has swapped in another ability. StopAbility and ResetAbility
	/// check them to restore the placeholder.
	/// </summary>
	private bool randomBuffSet = false;
	
	private bool randomHotTagSet = false;
	
	private bool randomDebuffSet = false;



	//-----------------------------------------------------------------
	//Set variables using SharedAbility settings
	public void SetVariables(SharedAbility sAbility)
	{
		// Copies the trigger type and the opponent-success flag; call this before
		// SetProbabilities, which reads both.
		m_eTriggerType = sAbility.abilityTrigger;
		m_triggerOnOppSuccess = sAbility.onOppSuccess;
	}

	/// <summary>
	/// Marks the ability as passive. Call this before ModifyAbilityParams and SetProbabilities,
	/// which both branch on isPassive.
	/// </summary>
	public void SetVariablesPassiveAbility( )
	{
		m_eTriggerType = eAbilityTriggerType.PASSIVE;
		isPassive = true;
	}

	/// <summary>
	/// Forces the SPECIFIC_MOVE trigger. The argument is not read.
	/// </summary>
	public void SetVariablesSigMove( SignatureMoveAbility sigMoveAbility )
	{
		m_eTriggerType = eAbilityTriggerType.SPECIFIC_MOVE;
	}

	/// <summary>
	/// Loads the base min/max chance for the trigger type, then applies the character stat, the
	/// rarity factor and the opponent factor, each with its own IGNORE_ list. It clamps the results
	/// to 1..100 and blends by rank. Does nothing when AbilityVariables is null.
	/// </summary>
	public void SetProbabilities(eRarity rarity)
	{
		//switched on ability trigger type

		if (GameVariables.Instance.AbilityVariables == null)
			return;

		// Each trigger type has its own _Prob/_ProbMax pair in GameVariables.
		switch( m_eTriggerType )
		{
		case eAbilityTriggerType.COMBO_NUMBER:
			m_probability = GameVariables.Instance.AbilityVariables.COMBO_NUMBER_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.COMBO_NUMBER_ProbMax;
			break;
		case eAbilityTriggerType.LOW_HEALTH:
			m_probability = GameVariables.Instance.AbilityVariables.LOW_HEALTH_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.LOW_HEALTH_ProbMax;
			break;
		case eAbilityTriggerType.FULL_ENERGY:
			m_probability = GameVariables.Instance.AbilityVariables.FULL_ENERGY_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.FULL_ENERGY_ProbMax;
			break;
		case eAbilityTriggerType.PASSIVE:
			m_probability = GameVariables.Instance.AbilityVariables.PASSIVE_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.PASSIVE_ProbMax;
			break;
		case eAbilityTriggerType.SPECIFIC_MOVE:
			m_probability = GameVariables.Instance.AbilityVariables.SPECIFIC_MOVE_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.SPECIFIC_MOVE_ProbMax;
			break;
		case eAbilityTriggerType.DODGE_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.DODGE_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.DODGE_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.BLOCK_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.BLOCK_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.BLOCK_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.HIT_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.HIT_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.HIT_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.PARRY_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.PARRY_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.PARRY_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.PIN_BREAK:
			m_probability = GameVariables.Instance.AbilityVariables.PIN_BREAK_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.PIN_BREAK_ProbMax;
			break;
		case eAbilityTriggerType.REVERSE_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.REVERSE_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.REVERSE_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.CHARGE_SUCESS:
			m_probability = GameVariables.Instance.AbilityVariables.CHARGE_SUCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.CHARGE_SUCESS_ProbMax;
			break;
		case eAbilityTriggerType.SHARED_SP_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.SHARED_SP_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.SHARED_SP_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.SPECIAL_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.SPECIAL_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.SPECIAL_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.SIGNATURE_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.SIGNATURE_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.SIGNATURE_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.SUBMISSION_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.SUBMISSION_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.SUBMISSION_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.TAP_SWIPE_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.TAP_SWIPE_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.TAP_SWIPE_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.TAUNT_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.TAUNT_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.TAUNT_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.CRITICAL_HIT_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.CRITICAL_HIT_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.CRITICAL_HIT_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.INIT_ALL:
			m_probability = GameVariables.Instance.AbilityVariables.INIT_ALL_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.INIT_ALL_ProbMax;
			break;
		case eAbilityTriggerType.INIT_CHARGE:
			m_probability = GameVariables.Instance.AbilityVariables.INIT_CHARGE_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.INIT_CHARGE_ProbMax;
			break;
		case eAbilityTriggerType.INIT_SHARED_SP:
			m_probability = GameVariables.Instance.AbilityVariables.INIT_SHARED_SP_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.INIT_SHARED_SP_ProbMax;
			break;
		case eAbilityTriggerType.INIT_SIGNATURE:
			m_probability = GameVariables.Instance.AbilityVariables.INIT_SIGNATURE_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.INIT_SIGNATURE_ProbMax;
			break;
		case eAbilityTriggerType.ABILITY_ALL:
			m_probability = GameVariables.Instance.AbilityVariables.ABILITY_ALL_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.ABILITY_ALL_ProbMax;
			break;
		case eAbilityTriggerType.ABILITY_BUFF:
			m_probability = GameVariables.Instance.AbilityVariables.ABILITY_BUFF_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.ABILITY_BUFF_ProbMax;
			break;
		case eAbilityTriggerType.ABILITY_DEBUFF:
			m_probability = GameVariables.Instance.AbilityVariables.ABILITY_DEBUFF_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.ABILITY_DEBUFF_ProbMax;
			break;
		case eAbilityTriggerType.NODQ_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.NODQ_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.NODQ_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.TAG_SUCCESS:
			m_probability = GameVariables.Instance.AbilityVariables.TAG_SUCCESS_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.TAG_SUCCESS_ProbMax;
			break;
		case eAbilityTriggerType.BIG_DAMAGE:
			m_probability = GameVariables.Instance.AbilityVariables.BIG_DAMAGE_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.BIG_DAMAGE_ProbMax;
			break;
		case eAbilityTriggerType.START_MATCH:
			m_probability = GameVariables.Instance.AbilityVariables.START_MATCH_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.START_MATCH_ProbMax;
			break;
		case eAbilityTriggerType.START_MATCH_LOWHEALTH:
			m_probability = GameVariables.Instance.AbilityVariables.START_MATCH_LOWHEALTH_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.START_MATCH_LOWHEALTH_ProbMax;
			break;
		case eAbilityTriggerType.TIME_INTERVAL:
			m_probability = GameVariables.Instance.AbilityVariables.TIME_INTERVAL_Prob;
			m_probabilityMax = GameVariables.Instance.AbilityVariables.TIME_INTERVAL_ProbMax;
			break;
		// Trigger types with no entry get a 100% chance.
		default:
			m_probability=100;
			m_probabilityMax=100;
			break;
		}

		// The derived values start from the base values, so repeated calls do not stack.
		m_probabilityCalc = m_probability;
		m_probabilityMaxCalc = m_probabilityMax;
		float raritySpecificParam = 1.0f;
		bool useCharStat = true;
		bool useRarity = true;
		bool useOpp = true;

		// Skip lists here are keyed by trigger type, not by ability id as in ModifyAbilityParams.
		for( int i=0; i < GameVariables.Instance.AbilityVariables.IGNORE_CHARSTAT_PROB.Length; ++i )
		{
			if( GameVariables.Instance.AbilityVariables.IGNORE_CHARSTAT_PROB[i] == m_eTriggerType )
			{
				useCharStat = false;
				break;
			}
		}

		// The stat shifts the chance by up to ±maxRange. With 20% and a factor of 0.5, maxRange is
		// 10, and m_AbilityProb 0.75 gives +5, so 25%.
		if( useCharStat )
		{
			float maxRange = m_probability * GameVariables.Instance.AbilityVariables.ABILITY_CHARSTAT_PROB;
			float charStatParam = 0f;
			
			// Without a bound character the stat shift is 0, but the rarity and opponent steps
			// still apply.
			if( a_charRef != null ) {
				charStatParam = Mathf.Lerp( -maxRange, maxRange, a_charRef.m_AbilityProb);
			}
			
			m_probabilityCalc = m_probability + charStatParam;
			m_probabilityMaxCalc = m_probabilityMax + charStatParam;
		}

		for( int i=0; i < GameVariables.Instance.AbilityVariables.IGNORE_RARITY_PROB.Length; ++i )
		{
			if( GameVariables.Instance.AbilityVariables.IGNORE_RARITY_PROB[i] == m_eTriggerType )
			{
				useRarity = false;
				break;
			}
		}

		// Rarity factor for probability, staying at 1.0 when the trigger type is in
		// IGNORE_RARITY_PROB or no rarity branch matches.
		if( useRarity )
		{
			if( rarity == eRarity.STAR_1) {
				raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR1_PROB;
			} else if( rarity == eRarity.STAR_2 ) {
				raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR2_PROB;
			} else if( rarity == eRarity.STAR_3 ) {
				raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR3_PROB;
				
			} else if( rarity == eRarity.STAR_4 ) {
				raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_STAR4_PROB;
			} else if( rarity == eRarity.HERO ) {
				raritySpecificParam = GameVariables.Instance.AbilityVariables.ABILITY_HERO_PROB;
			}
		}

		// Example: 25% with a factor of 1.2 gives 30%.
		m_probabilityCalc *= raritySpecificParam;
		m_probabilityMaxCalc *= raritySpecificParam;


		// Opponent-success triggers get a further multiplier: 30% with ABILITY_OPP_PROB 0.5 gives
		// 15%.
		if(m_triggerOnOppSuccess)
		{
			if(GameVariables.Instance.AbilityVariables!=null && GameVariables.Instance.AbilityVariables.IGNORE_OPP_PROB !=null)
				for(int i=0; i < GameVariables.Instance.AbilityVariables.IGNORE_OPP_PROB.Length; ++i )
				{
					if(GameVariables.Instance.AbilityVariables.IGNORE_OPP_PROB[i] == m_eTriggerType)
					{
						useOpp = false;
						break;
					}
				}
			
			if(useOpp)
			{
				m_probabilityCalc *= GameVariables.Instance.AbilityVariables.ABILITY_OPP_PROB;
				m_probabilityMaxCalc *= GameVariables.Instance.AbilityVariables.ABILITY_OPP_PROB;
			}
		}
	
		//Make the Probablities to be atleast 1%.
		if(m_probabilityCalc <= 0) m_probabilityCalc = 1; 
		if(m_probabilityMaxCalc <= 0) m_probabilityMaxCalc = 1;

		//Limit the % from going above 100%.
		if(m_probabilityCalc >= 100) m_probabilityCalc = 100; 
		// After clamping, the derived chance is always between 1 and 100: -3 becomes 1, and 130
		// becomes 100.
		if(m_probabilityMaxCalc >= 100) m_probabilityMaxCalc = 100;


		// Only the base fields change here; the derived values for this call were already computed
		// above.
		if( m_eAbility == eCharacterAbility.HEALTH_REGEN_SIGNATURE ) {
			m_probability = 100;
			m_probabilityMax = 100;
		}

		// Rank blend of the clamped chances, done only when Init has bound a character.
		if(a_charRef != null)m_probabilityLerped = Mathf.Lerp(m_probabilityCalc, m_probabilityMaxCalc, (float)(int)a_charRef.CurrentRank / (float)a_charRef.MaxRank);
		// A passive ability always gets 100%, so CheckForAbilityTrigger's roll always succeeds for
		// it.
		if( isPassive ) {
			m_probabilityLerped = 100;
		}
	}
	
	//-----------------------------------------------------------------
	public void SetDuration(float time)
	{
		// Direct override of the final duration. The next StartAbility uses it, and a later
		// non-passive ModifyAbilityParams overwrites it.
		m_durationLerped = time;
	}

    #region Hold During Special
	/// <summary>
	/// True for the categories whose expiry Update delays while a special is in progress; all
	/// others stop as soon as the timer runs out.
	/// </summary>
	public static bool GetHoldDuringSpecial(eAbilityCategoryType abilityType)
	{
		switch(abilityType)
		{
		case eAbilityCategoryType.DAMAGE:				//Damage Move
		case eAbilityCategoryType.DAMAGE_T2T:			//Damage Ability: Tap to Tap
		case eAbilityCategoryType.DAMAGE_CHARGE:		//Damage Ability: Charge Attack
		case eAbilityCategoryType.DAMAGE_SPECIAL:		//Damage Ability: Special Move
		case eAbilityCategoryType.DAMAGE_SIGNATURE:		//Damage Ability: Signature Move
		case eAbilityCategoryType.REDUCE_DAMAGE:		//Reduce Damage 1-100%
		case eAbilityCategoryType.REDUCE_CRITICAL_RATE:	//Reduce Critical Hit 1-100%
		case eAbilityCategoryType.REDUCE_CRITICAL_DAMAGE:	//Reduce Critical Damage 1-100%
		case eAbilityCategoryType.REDUCE_CRITICAL_ALL:	//Reduce Critical Hit and Damage 1-100%
		case eAbilityCategoryType.CRITICAL_RATE:		//Critical Hit 1-100%
		case eAbilityCategoryType.CRITICAL_DAMAGE:		//Critical Hit Damage 1-100%
		case eAbilityCategoryType.CRITICAL_ALL:			//Critical Hit and Damage 1-100%
		case eAbilityCategoryType.NO_REDUCE_DAMAGE:		//Opp No Reduce Damage
		case eAbilityCategoryType.PIN_EARLY:			//Ability to pin earlier.
		case eAbilityCategoryType.PIN_NO_LAST_CHANCE:		//Pin Opponent without giving last chance
		case eAbilityCategoryType.NO_REVERSE_ALL:
		case eAbilityCategoryType.NO_REVERSE_CHARGE:
		case eAbilityCategoryType.NO_REVERSE_SPECIAL:
		case eAbilityCategoryType.NO_REVERSE_SIGNATURE:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Maps the owning player number to the player whose UI shows the ability. Debuff-like
	/// categories, listed below, show on the opponent.
	/// </summary>
	public static int GetAbilityPlayer(eAbilityCategoryType abilityType, int num)
	{
		switch(abilityType)
		{
		case eAbilityCategoryType.ENERGY_BLEED:			//Energy Lost per Move 1-50
        case eAbilityCategoryType.ENERGY_STEAL:			//Steal Energy per Move 1-50
        case eAbilityCategoryType.HEALTH_BLEED:			//Health Lost per Move 1-10
        case eAbilityCategoryType.HEALTH_STEAL:			//Steal Health per Move 1-10
        case eAbilityCategoryType.REDUCE_DAMAGE:		//Reduce Damage 1-100%
        case eAbilityCategoryType.REDUCE_CRITICAL_RATE:	//Reduce Critical Hit 1-100%
        case eAbilityCategoryType.REDUCE_CRITICAL_DAMAGE:	//Reduce Critical Damage 1-100%
        case eAbilityCategoryType.REDUCE_CRITICAL_ALL:	//Reduce Critical Hit and Damage 1-100%
        case eAbilityCategoryType.REDUCE_BLOCK:			//Reduce Block 1-100%
        case eAbilityCategoryType.STUN:					//Stun Opponent
        case eAbilityCategoryType.NO_oBUFFS:			//No Beneficial Abilities for Opponent
        case eAbilityCategoryType.PIN_EARLY:			//Ability to pin earlier.
        case eAbilityCategoryType.PIN_NO_LAST_CHANCE:		//Pin Opponent without giving last chance
        case eAbilityCategoryType.NO_REVERSE_ALL:
        case eAbilityCategoryType.NO_REVERSE_CHARGE:
        case eAbilityCategoryType.NO_REVERSE_SPECIAL:
        case eAbilityCategoryType.NO_REVERSE_SIGNATURE:
			// Example: player 1 with STUN maps to 2, while player 1 with DAMAGE falls to the
			// default and stays 1.
			return (num == 1) ? 2 : 1;
        default:
            return num;
		}
	}

    #endregion

	#region Helpers
	/// <summary>
	/// Categories counted as buffs when StartAbility chooses whether to fire ABILITY_BUFF triggers.
	/// </summary>
	public bool GetIsBuff() {
	
		switch (m_eAbilityType) {
			
		case eAbilityCategoryType.DAMAGE:				//Damage Move
		case eAbilityCategoryType.DAMAGE_T2T:			//Damage Ability: Tap to Tap
		case eAbilityCategoryType.DAMAGE_CHARGE:		//Damage Ability: Charge Attack
		case eAbilityCategoryType.DAMAGE_SPECIAL:		//Damage Ability: Special Move
		case eAbilityCategoryType.DAMAGE_SIGNATURE:		//Damage Ability: Signature Move					
		case eAbilityCategoryType.ENERGY_GAIN:				//Gain Energy per Move 1-50
		case eAbilityCategoryType.HEALTH_REGEN:			//Gain Health per Move 1-10
		case eAbilityCategoryType.CRITICAL_RATE:		//Critical Hit 1-100%
		case eAbilityCategoryType.CRITICAL_DAMAGE:		//Critical Hit Damage 1-100%
		case eAbilityCategoryType.CRITICAL_ALL:			//Critical Hit and Damage 1-100%					
		case eAbilityCategoryType.CHARGE_UNBLOCKABLE:	//Charge moves are unblockable
		case eAbilityCategoryType.AUTO_REVERSE_ALL:		//Automatic Reversal of all opp moves
			return true;
		default:
			return false;				
		}
	
	
	}
	
	/// <summary>
	/// Categories counted as debuffs for ABILITY_DEBUFF triggers. StartAbility checks this only
	/// when GetIsBuff is false.
	/// </summary>
	public bool GetIsDeBuff() {
		
		
		switch (m_eAbilityType) {
			
			
		case eAbilityCategoryType.ENERGY_BLEED:			//Energy Lost per Move 1-50
		case eAbilityCategoryType.ENERGY_STEAL:			//Steal Energy per Move 1-50
		case eAbilityCategoryType.HEALTH_BLEED:			//Health Lost per Move 1-10
		case eAbilityCategoryType.HEALTH_STEAL:			//Steal Health per Move 1-10				
		case eAbilityCategoryType.REDUCE_DAMAGE:		//Reduce Damage 1-100%
		case eAbilityCategoryType.REDUCE_CRITICAL_RATE:	//Reduce Critical Hit 1-100%
		case eAbilityCategoryType.REDUCE_CRITICAL_DAMAGE:	//Reduce Critical Damage 1-100%
		case eAbilityCategoryType.REDUCE_CRITICAL_ALL:	//Reduce Critical Hit and Damage 1-100%
		case eAbilityCategoryType.REDUCE_BLOCK:			//Reduce Block 1-100%
		case eAbilityCategoryType.STUN:					//Stun Opponent
		case eAbilityCategoryType.PIN_EARLY:			//Ability to pin earlier.
		case eAbilityCategoryType.PIN_NO_LAST_CHANCE:		//Pin Opponent without giving last chance
		case eAbilityCategoryType.NO_REVERSE_ALL:
		case eAbilityCategoryType.NO_REVERSE_CHARGE:
		case eAbilityCategoryType.NO_REVERSE_SPECIAL:
		case eAbilityCategoryType.NO_REVERSE_SIGNATURE:
			return true;
			
		default:
			return false;						
			
		}
		
		
	}
	#endregion
}
