/*
 * Keeps one fighter's energy meter, with m_isPlayer choosing whether it belongs to player one or
 * player two. The meter changes in three ways: ability gains and drains applied every frame, a
 * passive fill whose rate in Rumble and HIAC follows the opponent's health, and one-off combat
 * events such as hits, blocks, misses and dodges that other code reports.
 * SetEnergyVariablesPerMode and SetCharEnergyVariables load the rates from GameVariables, and
 * set321FightComplete(true) unlocks Update. Changes other than fillEnergy go through
 * IncrementEnergyValue, which applies the rating and ftue multipliers and fires full-energy
 * triggers on both fighters. Update clamps the meter into 0..max at the end of each frame, and
 * most event methods clamp as well.
 */
using UnityEngine;


public class EnergySystem : MonoBehaviour {

    public LevelManager m_levelManager;

    /// <summary>
    /// True selects player one's controls through ControlScriptReff and false selects player two's.
    /// It also decides whether the player or the opponent variant of each fill rate and event
    /// multiplier is used.
    /// </summary>
    public bool m_isPlayer;
    public float m_energy;   // energy variables defined in the script:
    /// <summary>
    /// Starts at 10 and is replaced once by AssignEnergySystemMax. Ability rates and every clamp
    /// read this field, so anything computed before that call works against 10.
    /// </summary>
    private float m_maxEnergy = 10f;

    /// <summary>
    /// Per-event amounts filled by SetCharEnergyVariables. They stay 0 until that method runs, so
    /// the matching events change nothing before then.
    /// </summary>
    private float m_energyOnMiss;
    private float m_energyLossOnBlock;
    private float m_energyGainOnBlock;
    private float m_energyOnHit;
    private float m_energyGotHit;
    private float m_energyDamagePercent;
    private float m_energyOnDodge;

    /// <summary>
    /// Multiplies every change made through IncrementEnergyValue, gains and losses alike, and stays
    /// at 1 unless something outside this class sets it.
    /// </summary>
    public float m_ftueMultiplier = 1.0f;
    /// <summary>
    /// Recomputed from the two characters' rating bonuses on each positive increment and kept
    /// otherwise, so a drain is scaled by whatever value the last gain left here.
    /// </summary>
    public float m_ratingMismatchMultiplier = 1.0f;
    /// <summary>
    /// Passive fill rates in energy per second. In Rumble and HIAC, Update overwrites the
    /// non-finish-him rates every frame from the opponent's health, so the values from
    /// SetEnergyVariablesPerMode only hold until the first fill.
    /// </summary>
    private float m_fillRatePlayer;
    private float m_fillRateOpp;
    private float m_fillRateFinishHimPlayer;
    private float m_fillRateFinishHimOpp;
    /// <summary>
    /// Event multipliers for each mode. The add methods recompute the one they need from the
    /// opponent's health just before using it.
    /// </summary>
    private float m_rumbleOnHitMultiplier;
    private float m_rumbleGotHitMultiplier;
    private float m_rumbleOnBlockMultiplier;
    private float m_hiacOnHitMultiplier;
    private float m_hiacGotHitMultiplier;
    private float m_hiacOnBlockMultiplier;

    /// <summary>
    /// Makes Update call AssignEnergySystemMax only once, on the first unlocked frame in which a
    /// current fight exists.
    /// </summary>
    private bool maxEnergySet = false;

    
    /// <summary>
    /// Resolved through UFE on each access rather than stored, so it reflects whatever script that
    /// slot holds at the moment. Update and IncrementEnergyValue return early when it is null.
    /// </summary>
    private ControlsScript ControlScriptReff
    {
        get
        {
            if (m_isPlayer)
                return UFE.GetPlayer1ControlsScript();
            else
                return UFE.GetPlayer2ControlsScript();
        }
    }

    /// <summary>
    /// Set only by SetEnergyVariablesPerMode. It picks the Rumble, HIAC or default branch in Update
    /// and in every add method.
    /// </summary>
    private eMatchType m_matchType;

    /// <summary>
    /// Scratch slot reused for each ability lookup in Update. Only its value within the current
    /// step matters.
    /// </summary>
    private AbilityBase m_AbilityTempHandler;

    private float m_EnergyGain;
    private float m_EnergyBleed;

    /// <summary>
    /// Until set321FightComplete(true) is called, Update returns before any fill, ability effect or
    /// maximum assignment happens.
    /// </summary>
    private bool Fight321Complete = false;

    void Start()
    {
    }

    /// <summary>
    /// Runs the per-frame work in a fixed order: ability-driven gains and drains, then passive fill
    /// only if no energy ability was active, then a clamp into 0..m_maxEnergy.
    /// </summary>
    void Update()
    {
        if (ControlScriptReff == null)
            return;

        if (Fight321Complete == false)
            return;

        // The maximum depends on the current fight's match type and this character's rarity, so it
        // waits for CurrentFight. Before that, the default of 10 applies.
        if (maxEnergySet == false && GameManager.Instance.CurrentFight != null)
        {
            AssignEnergySystemMax();
            maxEnergySet = true;
        }


        // Set by any active energy ability on either side, whether it gains or drains. When set,
        // it turns off the passive fill below for this frame.
        bool isGettingEnergyFormAbility = false;
        ////check our energy benefit abilities
        m_AbilityTempHandler =  ControlScriptReff.CharacterDetailsRef.GetAbilityByCategory(eAbilityCategoryType.ENERGY_GAIN);
        if(m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive)
        {
            // Spreads Param1, taken as a fraction of the maximum, over the ability's Duration. For
            // example, with max 10, Param1 0.5 and Duration 5 the rate is 1 per second, about 5
            // energy over the whole effect before the rating and ftue multipliers.
            m_EnergyGain = m_maxEnergy * m_AbilityTempHandler.Param1 / m_AbilityTempHandler.Duration;
            IncrementEnergyValue(m_EnergyGain * Time.deltaTime);
            isGettingEnergyFormAbility = true;
        
        }
        // The taunt is found by key rather than by category. It uses the same rate formula, times
        // an extra multiplier in Rumble and HIAC.
        m_AbilityTempHandler = ControlScriptReff.CharacterDetailsRef.GetAbilityByKey(eCharacterAbility.ENERGY_GAIN_TAUNT);
        if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive)
        {
            if (m_matchType == eMatchType.RUMBLE)
            {
                m_EnergyGain = m_maxEnergy * m_AbilityTempHandler.Param1 / m_AbilityTempHandler.Duration;
                IncrementEnergyValue(m_EnergyGain * Time.deltaTime * GameVariables.Instance.GameplayVariables.energyRumbleTauntMultiplier);
            }
            else if (m_matchType == eMatchType.HIAC)
            {
                m_EnergyGain = m_maxEnergy * m_AbilityTempHandler.Param1 / m_AbilityTempHandler.Duration;
                IncrementEnergyValue(m_EnergyGain * Time.deltaTime * GameVariables.Instance.GameplayVariables.energyHIACTauntMultiplier);
            }
            else
            {
                m_EnergyGain = m_maxEnergy * m_AbilityTempHandler.Param1 / m_AbilityTempHandler.Duration;
                IncrementEnergyValue(m_EnergyGain * Time.deltaTime);
            }
            isGettingEnergyFormAbility = true;
        }

        ///get energy on opps bleed abiliy
        m_AbilityTempHandler = ControlScriptReff.opControlsScript.CharacterDetailsRef.GetAbilityByCategory(eAbilityCategoryType.ENERGY_BLEED);
        // An active bleed ability on the opponent drains this fighter at the same per-second
        // formula. ConsumeEnergy negates the amount and floors the meter at 0.
        if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive)
        {
            m_EnergyBleed = m_maxEnergy * m_AbilityTempHandler.Param1 / m_AbilityTempHandler.Duration;
            ConsumeEnergy(m_EnergyBleed * Time.deltaTime);
            isGettingEnergyFormAbility = true;
        }

        //get energy on steal ability specials/supers/supe specials
        m_AbilityTempHandler = ControlScriptReff.CharacterDetailsRef.GetAbilityByCategory(eAbilityCategoryType.ENERGY_STEAL);
        // Steal is checked on both sides. This fighter's own steal ability adds the rate, and the
        // opponent's steal ability below removes it, so each system handles only its own meter.
        if(m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive)
        {
            m_EnergyGain = m_maxEnergy * m_AbilityTempHandler.Param1 / m_AbilityTempHandler.Duration;
            IncrementEnergyValue(m_EnergyGain * Time.deltaTime);
            isGettingEnergyFormAbility = true;
        }
        m_AbilityTempHandler = ControlScriptReff.opControlsScript.CharacterDetailsRef.GetAbilityByCategory(eAbilityCategoryType.ENERGY_STEAL);
        if (m_AbilityTempHandler != null && m_AbilityTempHandler.IsActive)
        {
            m_EnergyBleed = m_maxEnergy * m_AbilityTempHandler.Param1 / m_AbilityTempHandler.Duration;
            ConsumeEnergy(m_EnergyBleed * Time.deltaTime);
            isGettingEnergyFormAbility = true;
        }   

        // Passive fill is paused while an energy ability runs, during a special move flow, and
        // before the intro has played.
        if(!isGettingEnergyFormAbility && !ControlScriptReff.isInSpecialMoveFlow && ControlScriptReff.introPlayed)
        {

            // During an active tutorial, a negative player fill rate turns passive fill off
            // entirely instead of draining. This check reads m_fillRatePlayer even when this is
            // the opponent's system.
            bool skipBasicCalcs = TutorialManager.Active && m_fillRatePlayer < 0;

            if(!skipBasicCalcs && ControlScriptReff != null && ControlScriptReff.opControlsScript != null && ControlScriptReff.opControlsScript.MyHealthManager != null)
            {
                if (m_isPlayer)
                {
                    // Once the other fighter's health reaches 0, the fixed finish-him rate
                    // replaces the health-scaled one.
                    if (ControlScriptReff.opControlsScript.MyHealthManager.CurrentHealth <= 0f)
                        IncrementEnergyValue(m_fillRateFinishHimPlayer * Time.deltaTime);
                    else
                    {
                        if (m_matchType == eMatchType.RUMBLE)
                        {
                            // The rate is the Max setting at opponent FactorHealth 0 and the Min
                            // setting at 1, and Mathf.Lerp clamps the factor to 0..1. For example,
                            // with Max 0.4, Min 0.2 and FactorHealth 0.5 the fill is 0.3 per
                            // second.
                            m_fillRatePlayer = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleFillRatePlayerMax, GameVariables.Instance.GameplayVariables.energyRumbleFillRatePlayerMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
                            IncrementEnergyValue(m_fillRatePlayer * Time.deltaTime);
                        }
                        else if (m_matchType == eMatchType.HIAC)
                        {
                            m_fillRatePlayer = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACFillRatePlayerMax, GameVariables.Instance.GameplayVariables.energyHIACFillRatePlayerMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
                            IncrementEnergyValue(m_fillRatePlayer * Time.deltaTime);
                        }
                        else
                        {
                            // Modes other than Rumble and HIAC use the constant rate loaded by
                            // SetEnergyVariablesPerMode.
                            IncrementEnergyValue(m_fillRatePlayer * Time.deltaTime);
                        }
                    }

                }
                else
                {
                    // The opponent-side system mirrors the branch above with the Opp settings.
                    // Here too, opControlsScript is the other fighter, and its health drives the
                    // rate.
                    if (ControlScriptReff.opControlsScript.MyHealthManager.CurrentHealth <= 0f)
                        IncrementEnergyValue(m_fillRateFinishHimOpp * Time.deltaTime);
                    else
                    {
                        if (m_matchType == eMatchType.RUMBLE)
                        {
                            m_fillRateOpp = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleFillRateOppMax, GameVariables.Instance.GameplayVariables.energyRumbleFillRateOppMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
                            IncrementEnergyValue(m_fillRateOpp * Time.deltaTime);
                        }
                        else if (m_matchType == eMatchType.HIAC)
                        {
                            m_fillRateOpp = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACFillRateOppMax, GameVariables.Instance.GameplayVariables.energyHIACFillRateOppMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
                            IncrementEnergyValue(m_fillRateOpp * Time.deltaTime);
                        }
                        else
                        {
                            IncrementEnergyValue(m_fillRateOpp * Time.deltaTime);
                        }
                    }
                }
            }
        }

        // Final clamp for the frame, needed because IncrementEnergyValue lets the value pass the
        // maximum and drop below 0.
        if (m_energy > m_maxEnergy)
            m_energy = m_maxEnergy;

        if (m_energy <= 0)
            m_energy = 0;
    }

    /// <summary>
    /// Scales the amount by the rating and ftue multipliers, adds it, and fires full-energy
    /// triggers. Returns without changing anything when either fighter's controls script is
    /// missing.
    /// </summary>
    private void IncrementEnergyValue(float a_value)
    {
        if (ControlScriptReff == null)
            return;
        if (ControlScriptReff.opControlsScript == null)
            return;

        //character rating comparison to decrease/increase energy rate
        if (ControlScriptReff.CharacterDetailsRef != null && ControlScriptReff.opControlsScript.CharacterDetailsRef != null &&
                    a_value > 0f)
        {
            float charRating = ControlScriptReff.CharacterDetailsRef.m_CharRatingClassBonus;
            float oppRating = ControlScriptReff.opControlsScript.CharacterDetailsRef.m_CharRatingClassBonus;

            // Relative rating gap seen from this character's side. For example, rating 100 against
            // 120 gives (100-120)/100 = -0.2, and the gap is negative whenever the opponent rates
            // higher.
            float ratingMismatch = (charRating - oppRating) / charRating;

            // At or below the decrease threshold, InverseLerp gives 0 at energyRatingDecreaseMin
            // and 1 at energyRatingDecreaseMax. Lerp then maps that from a multiplier of 1 to
            // energyRatingDecreaseAmt.
            if (ratingMismatch <= GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingDecreaseMin)
            {
                float inverseLerpVal = Mathf.InverseLerp(GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingDecreaseMin, GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingDecreaseMax, ratingMismatch);
                if (inverseLerpVal > 1)
                    inverseLerpVal = 1;

                m_ratingMismatchMultiplier = Mathf.Lerp(1, GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingDecreaseAmt, inverseLerpVal);
            }
            else if (ratingMismatch >= GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingGainMin)
            {
                // A gap at or above the gain threshold scales the same way, moving from 1 toward
                // energyRatingGainAmt, which is reached at energyRatingGainMax.
                float inverseLerpVal = Mathf.InverseLerp(GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingGainMin, GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingGainMax, ratingMismatch);
                m_ratingMismatchMultiplier = Mathf.Lerp(1, GameManager.Instance.m_gameVariables.GameplayVariables.energyRatingGainAmt, inverseLerpVal);

            }
            else
            {
                // Gaps between the two thresholds leave the amount unscaled.
                m_ratingMismatchMultiplier = 1.0f;
            }           
        }

        // Not clamped here, so a gain can overshoot m_maxEnergy and a drain can go below 0 until
        // the caller or Update clamps.
        m_energy += (a_value * m_ftueMultiplier * m_ratingMismatchMultiplier);

        // Runs on every call that leaves the meter at or above the maximum, so repeated gains
        // while full fire the triggers again. The opponent's triggers receive the extra true
        // argument.
        if (m_energy >= m_maxEnergy)
        {
            //full energy activations
            ControlScriptReff.CharacterDetailsRef.CheckForAbilityTriggers(ControlScriptReff.playerNum, eAbilityTriggerType.FULL_ENERGY);
            ControlScriptReff.CharacterDetailsRef.CheckForAbilityTriggers(ControlScriptReff.playerNum, eAbilityTriggerType.ALL);
            ControlScriptReff.opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers(ControlScriptReff.opControlsScript.playerNum, eAbilityTriggerType.FULL_ENERGY, true);
            ControlScriptReff.opControlsScript.CharacterDetailsRef.CheckForAbilityTriggers(ControlScriptReff.opControlsScript.playerNum, eAbilityTriggerType.ALL, true);

        }
    }

    /// <summary>
    /// Drain used by the ability bleed and steal in Update. It floors at 0 immediately, so the
    /// meter is not negative after the call.
    /// </summary>
    public void ConsumeEnergy(float a_value)
    {
        IncrementEnergyValue(-a_value);

        if (m_energy < 0) m_energy = 0;
    }

    /// <summary>
    /// Adds energy for landing a hit. In Rumble and HIAC the amount is scaled by a multiplier taken
    /// from the opponent's health, and the meter is then clamped to the maximum.
    /// </summary>
    public void AddEnergyOnHit(float a_damage)
    {
        // When TutorialManager.Tutorial is 0 and energyOnHitMin is at most 1, a fixed 1.25 is
        // added instead of the character-derived amount.
        if ((int)TutorialManager.Tutorial == 0 && GameVariables.Instance.GameplayVariables.energyOnHitMin <= 1.0f)
        {
            IncrementEnergyValue(1.25f);
        }
        else if (m_matchType == eMatchType.RUMBLE)
        {
            if (m_isPlayer)
            {
                // Player and opponent systems read separate Max and Min settings. The multiplier
                // is the Max setting at opponent FactorHealth 0 and the Min setting at 1.
                m_rumbleOnHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleOnHitMultiplierMax, GameVariables.Instance.GameplayVariables.energyRumbleOnHitMultiplierMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            else
            {
                m_rumbleOnHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleOnHitMultiplierMaxOpp, GameVariables.Instance.GameplayVariables.energyRumbleOnHitMultiplierMinOpp, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            IncrementEnergyValue(m_energyOnHit * m_rumbleOnHitMultiplier);
        }
        else if (m_matchType == eMatchType.HIAC)
        {
            if (m_isPlayer)
            {
                m_hiacOnHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACOnHitMultiplierMax, GameVariables.Instance.GameplayVariables.energyHIACOnHitMultiplierMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            else
            {
                m_hiacOnHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACOnHitMultiplierMaxOpp, GameVariables.Instance.GameplayVariables.energyHIACOnHitMultiplierMinOpp, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            IncrementEnergyValue(m_energyOnHit * m_hiacOnHitMultiplier);
        }
        else
        {
            IncrementEnergyValue(m_energyOnHit);
        }

        if (m_energy >= m_maxEnergy)
            m_energy = m_maxEnergy;
    }
    /// <summary>
    /// Dodging gives energy only in modes other than Rumble and HIAC. No clamp follows, so the
    /// meter can sit above the maximum until Update clamps it.
    /// </summary>
    public void AddEnergyOnDodge()
    {
        if (m_matchType != eMatchType.RUMBLE && m_matchType != eMatchType.HIAC)
            IncrementEnergyValue(m_energyOnDodge);
    }
    /// <summary>
    /// Follows the same scheme as AddEnergyOnHit for taking a hit. Its multiplier is still driven
    /// by the opponent's FactorHealth, not this fighter's.
    /// </summary>
    public void AddEnergyGotHit(float a_damage)
    {
        if (m_matchType == eMatchType.RUMBLE)
        {
            if (m_isPlayer)
            {
                m_rumbleGotHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleGotHitMultiplierMax, GameVariables.Instance.GameplayVariables.energyRumbleGotHitMultiplierMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            else
            {
                m_rumbleGotHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleGotHitMultiplierMaxOpp, GameVariables.Instance.GameplayVariables.energyRumbleGotHitMultiplierMinOpp, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            IncrementEnergyValue(m_energyGotHit * m_rumbleGotHitMultiplier);
        }
        else if (m_matchType == eMatchType.HIAC)
        {
            if (m_isPlayer)
            {
                m_hiacGotHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACGotHitMultiplierMax, GameVariables.Instance.GameplayVariables.energyHIACGotHitMultiplierMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            else
            {
                m_hiacGotHitMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACGotHitMultiplierMaxOpp, GameVariables.Instance.GameplayVariables.energyHIACGotHitMultiplierMinOpp, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            IncrementEnergyValue(m_energyGotHit * m_hiacGotHitMultiplier);
        }
        else
        {
            IncrementEnergyValue(m_energyGotHit);
        }

        if (m_energy >= m_maxEnergy)
            m_energy = m_maxEnergy;
    }
    /// <summary>
    /// A miss or a blocked attack goes through IncrementEnergyValue as a negative value. It is
    /// therefore also scaled by the current rating and ftue multipliers before being floored at 0.
    /// </summary>
    public void ConsumeEnergyOnMiss()
    {
        IncrementEnergyValue(-m_energyOnMiss);
        if (m_energy < 0) m_energy = 0;
    }
    public void ConsumeEnergyOnBlock()
    {
        IncrementEnergyValue(-m_energyLossOnBlock);
        if (m_energy < 0) m_energy = 0;
    }
    /// <summary>
    /// Block gain follows the same per-mode, per-side multiplier pattern as the hit methods, ending
    /// with a clamp to the maximum.
    /// </summary>
    public void AddEnergyOnBlock()
    {
        if (m_matchType == eMatchType.RUMBLE)
        {
            if (m_isPlayer)
            {
                m_rumbleOnBlockMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleOnBlockMultiplierMax, GameVariables.Instance.GameplayVariables.energyRumbleOnBlockMultiplierMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            else
            {
                m_rumbleOnBlockMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyRumbleOnBlockMultiplierMaxOpp, GameVariables.Instance.GameplayVariables.energyRumbleOnBlockMultiplierMinOpp, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            IncrementEnergyValue(m_energyGainOnBlock * m_rumbleOnBlockMultiplier);
        }
        else if (m_matchType == eMatchType.HIAC)
        {
            if (m_isPlayer)
            {
                m_hiacOnBlockMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACOnBlockMultiplierMax, GameVariables.Instance.GameplayVariables.energyHIACOnBlockMultiplierMin, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            else
            {
                m_hiacOnBlockMultiplier = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyHIACOnBlockMultiplierMaxOpp, GameVariables.Instance.GameplayVariables.energyHIACOnBlockMultiplierMinOpp, ControlScriptReff.opControlsScript.MyHealthManager.FactorHealth);
            }
            IncrementEnergyValue(m_energyGainOnBlock * m_hiacOnBlockMultiplier);
        }
        else
        {
            IncrementEnergyValue(m_energyGainOnBlock);
        }

        if (m_energy > m_maxEnergy)
            m_energy = m_maxEnergy;
    }

    /// <summary>
    /// Stores the match type that every branch reads and loads the starting fill rates and
    /// multipliers for that mode. The other mode's multipliers are reset to 1.
    /// </summary>
    public void SetEnergyVariablesPerMode(eMatchType matchType)
    {
        m_matchType = matchType;
        if (matchType == eMatchType.RUMBLE)
        {
            m_fillRatePlayer = GameVariables.Instance.GameplayVariables.energyRumbleFillRatePlayerMin;
            m_fillRateOpp = GameVariables.Instance.GameplayVariables.energyRumbleFillRateOppMin;
            m_fillRateFinishHimPlayer = GameVariables.Instance.GameplayVariables.energyRumbleFillRateFinishHimPlayer;
            m_fillRateFinishHimOpp = GameVariables.Instance.GameplayVariables.energyRumbleFillRateFinishHimOpp;
            m_rumbleOnHitMultiplier = GameVariables.Instance.GameplayVariables.energyRumbleOnHitMultiplierMin;
            m_rumbleGotHitMultiplier = GameVariables.Instance.GameplayVariables.energyRumbleGotHitMultiplierMin;
            m_rumbleOnBlockMultiplier = GameVariables.Instance.GameplayVariables.energyRumbleOnBlockMultiplierMin;
            m_hiacOnHitMultiplier = 1.0f;
            m_hiacGotHitMultiplier = 1.0f;
            m_hiacOnBlockMultiplier = 1.0f;
        }
        else if (matchType == eMatchType.HIAC)
        {
            m_fillRatePlayer = GameVariables.Instance.GameplayVariables.energyHIACFillRatePlayerMin;
            m_fillRateOpp = GameVariables.Instance.GameplayVariables.energyHIACFillRateOppMin;
            m_fillRateFinishHimPlayer = GameVariables.Instance.GameplayVariables.energyHIACFillRateFinishHimPlayer;
            m_fillRateFinishHimOpp= GameVariables.Instance.GameplayVariables.energyHIACFillRateFinishHimOpp;
            m_hiacOnHitMultiplier = GameVariables.Instance.GameplayVariables.energyHIACOnHitMultiplierMin;
            m_hiacGotHitMultiplier = GameVariables.Instance.GameplayVariables.energyHIACGotHitMultiplierMin;         
            m_hiacOnBlockMultiplier = GameVariables.Instance.GameplayVariables.energyHIACOnBlockMultiplierMin;
            m_rumbleOnHitMultiplier = 1.0f;
            m_rumbleGotHitMultiplier = 1.0f;
            m_rumbleOnBlockMultiplier = 1.0f;
        }
        else
        {
            // Default modes take their fill rates straight from the general settings, and Update
            // uses them unchanged.
            m_fillRatePlayer = GameVariables.Instance.GameplayVariables.m_fillRatePlayer;
            m_fillRateOpp = GameVariables.Instance.GameplayVariables.m_fillRateOpponent;
            m_fillRateFinishHimPlayer = GameVariables.Instance.GameplayVariables.m_fillRatePlayerFinishHim;
            m_fillRateFinishHimOpp = GameVariables.Instance.GameplayVariables.m_fillRateOppFinishHim;
            m_rumbleOnHitMultiplier = 1.0f;
            m_rumbleGotHitMultiplier = 1.0f;
            m_rumbleOnBlockMultiplier = 1.0f;
            m_hiacOnHitMultiplier = 1.0f;
            m_hiacGotHitMultiplier = 1.0f;
            m_hiacOnBlockMultiplier = 1.0f;

        }
       
    }
    /// <summary>
    /// energyValue picks a point between each Min and Max setting, and Mathf.Lerp clamps it to
    /// 0..1. For example, with energyOnHitMin 0.5, energyOnHitMax 1.5 and energyValue 0.5, a hit is
    /// worth 1.0 before multipliers. The dodge amount is the same for every character.
    /// </summary>
    public void SetCharEnergyVariables(float energyValue)
    {
        m_energyOnMiss = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyOnMissMin, GameVariables.Instance.GameplayVariables.energyOnMissMax, energyValue);
        m_energyLossOnBlock = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyLossOnBlockMin, GameVariables.Instance.GameplayVariables.energyLossOnBlockMax, energyValue);
        m_energyGainOnBlock = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyGainOnBlockMin, GameVariables.Instance.GameplayVariables.energyGainOnBlockMax, energyValue);
        m_energyOnHit = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyOnHitMin, GameVariables.Instance.GameplayVariables.energyOnHitMax, energyValue);
        m_energyGotHit = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyGotHitMin, GameVariables.Instance.GameplayVariables.energyGotHitMax, energyValue);
        m_energyDamagePercent = Mathf.Lerp(GameVariables.Instance.GameplayVariables.energyDamagePercentMin, GameVariables.Instance.GameplayVariables.energyDamagePercentMax, energyValue);
        m_energyOnDodge = GameVariables.Instance.GameplayVariables.energyOnDodge;
    }


    /// <summary>
    /// Sets the meter straight to the maximum without IncrementEnergyValue, so no rating scaling is
    /// applied and no full-energy triggers fire.
    /// </summary>
    public void fillEnergy()
    {
        m_energy = m_maxEnergy;
    }

    /// <summary>
    /// Gates Update, and passing false stops per-frame fill and ability effects again.
    /// </summary>
    public void set321FightComplete(bool set)
    {
        Fight321Complete = set;
    }

    /// <summary>
    /// A submission match takes priority over rarity, and otherwise STAR_4 characters get the super
    /// maximum. Requires CurrentFight and the controls script to exist. Update calls it once, but
    /// it can also be called directly.
    /// </summary>
    public void AssignEnergySystemMax()
    {
        if(GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.SUBMISSION)
        {
            m_maxEnergy = GameVariables.Instance.GameplayVariables.m_MaxEnergySubmission;
        }
        else if(ControlScriptReff.CharacterDetailsRef.CharacterRarity == eRarity.STAR_4)
        {
            m_maxEnergy = GameVariables.Instance.GameplayVariables.m_MaxEnergySuper;
        }    
        else
        {
            m_maxEnergy = GameVariables.Instance.GameplayVariables.m_MaxEnergy;
        }
    }
}
