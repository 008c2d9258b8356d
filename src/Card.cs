//Code to hold details like name, type, button mapping of the card
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


[System.Serializable]
public class Card
{
    public eMoveGender m_cardGender;            //Represents which Character Has the Card( Male/Female) also used as tag for sorting
#if UNITY_EDITOR
    [CardNameGui]
#endif
    public string m_key;                        //Key for accessing card from the Deck's CardMap for swapping
    public string m_name;                       //Move Name
    public float m_cost;                        //Card value w.r.t attribute values of characters
    public eMoveType m_type;                    //Tap / Swipe / Charge / Special
    public eChargeType m_chargeType;
    public eCardBlockableType m_blockableType;
    public eMatchType m_isMatchSpecificMove = eMatchType.NONE; //This card is only available in specific match like HIAC or RUMBLE

    public bool m_isSpecific;
    public eCardTier m_specialTier;             //Needed to maintain card tier
    public eCardIcon m_icon;

    public eLoopType m_loopType;                //Some cards have two levels of wrestling wrap Submission / Cradle (Determines the complementary card and also the corresponding player victory screens)
    public eMyButton m_myButton;                //To which button the move is mapped currently
    public ePinType m_pinType;                  //For determining Referee Two count or Playing complete cutscene or sudden counter

    public bool m_isSubmission;                 //Cards which can be played only while applying pull on opponent 
    public bool m_isForceSubmission;
    public bool m_isForceQte;
    public float m_forceQteTime;

    public float m_loopDamageTime = 0.5f;
    public float m_damageForSubmissionLoop;       //Damage linked with submissions, Keeping them here for publishers. 
    public bool m_isWeaponMove;                 //True if the card has the weapon, else set false
    public bool m_loopDamageMove = false;       //Keep false for every card except once we make the card for Finisher, which will be played with hardware in our hand.
    public ePinType m_loopDamagePin; //For determining which counter is called, if the move is submission or a cradle. 
    public bool m_isGuestInvolved = false;

    public bool m_isGuestMale = true;
    public string m_guestName = string.Empty;
    public string m_guestAnimName = string.Empty;

    public bool m_isTandemTagMove = false;
    public string m_tandemTagAnimName = string.Empty;
    public eTandemTagCategory m_tandemTagCat;
    public List<eCharacterNames> m_teamMate = new List<eCharacterNames>();


    [SpritePickerAttribute]
    public string m_spriteName;                 //Sprite name for Card

    //ADD YOUR MODIFIER HERE
    public bool m_alwaysModifierOn = false;
    public bool m_hasModifier = false;
    public bool m_isModifierActive = false;


    //===============================================DAMAGE==============================================
    float DAMAGE_TAP;
    float DAMAGE_SWIPE;
    float DAMAGE_CHARGE;
    float DAMAGE_SP_CHARGE;
    float DAMAGE_SP_SHARED;
    float DAMAGE_SP_SIGNATURE;
    float DAMAGE_SP_SUPER;
    float DAMAGE_SUBMISSION;
    float DAMAGE_SUBMISSION_TAP;
    float DAMAGE_SUBMISSION_SIG;

    float DAMAGE_MULTIPLIER_MODIFIED;
    float DAMAGE_MULTIPLIER_WEAPON;
    float DAMAGE_SP_INIT;
    float DAMAGE_STEAL_SIGNATURE;
    float DAMAGE_DOUBLE_TEAM;
    //===================================================================================================

    private void InitDamage()
    {
        DAMAGE_TAP = GameVariables.Instance.CardDamageVariables.DAMAGE_TAP;
        DAMAGE_SWIPE = GameVariables.Instance.CardDamageVariables.DAMAGE_SWIPE;
        DAMAGE_CHARGE = GameVariables.Instance.CardDamageVariables.DAMAGE_CHARGE;
        DAMAGE_SP_CHARGE = GameVariables.Instance.CardDamageVariables.DAMAGE_SP_CHARGE;
        DAMAGE_SP_SHARED = GameVariables.Instance.CardDamageVariables.DAMAGE_SP_SHARED;
        DAMAGE_SP_SIGNATURE = GameVariables.Instance.CardDamageVariables.DAMAGE_SP_SIGNATURE;
        DAMAGE_SP_SUPER = GameVariables.Instance.CardDamageVariables.DAMAGE_SP_SUPER;
        DAMAGE_SP_INIT = GameVariables.Instance.CardDamageVariables.DAMAGE_SP_INIT;
        DAMAGE_SUBMISSION =  GameVariables.Instance.CardDamageVariables.DAMAGE_SUBMISSION;
        DAMAGE_SUBMISSION_TAP = GameVariables.Instance.CardDamageVariables.DAMAGE_SUBMISSION_TAP;
        DAMAGE_SUBMISSION_SIG = GameVariables.Instance.CardDamageVariables.DAMAGE_SUBMISSION_SIG;
        DAMAGE_MULTIPLIER_MODIFIED = GameVariables.Instance.CardDamageVariables.DAMAGE_MULTIPLIER_MODIFIED;
        DAMAGE_MULTIPLIER_WEAPON = GameVariables.Instance.CardDamageVariables.DAMAGE_MULTIPLIER_WEAPON;
        DAMAGE_DOUBLE_TEAM = GameVariables.Instance.CardDamageVariables.DAMAGE_DOUBLE_TEAM;
        DAMAGE_STEAL_SIGNATURE = GameVariables.Instance.CardDamageVariables.DAMAGE_STEAL_SIGNATURE;
    }

    //Returns the damage value if it's a relevant card, else returns 0
    //Single point to implement final damage calculations          
    public float GetDamage(bool a_fixedDamage, bool a_isSubmission, CharacterDetails charDetails)
    {
        if (a_fixedDamage)
        {
            return DAMAGE_SP_INIT;
        }

        float preferredDamageFactor=1.0f;
        float charDamageFactor = 1.0f;
        float chargeDamageFactor = 1.0f;
        float specialSharedDamageFactor = 1.0f;
        float specialSignatureDamageFactor = 1.0f;
        float submissionDamageFactor = 1.0f;
        float nodqDamageFactor = 1.0f;
        float smashDamageFactor = 1.0f;
        float stealDamageFactor = 1.0f;

        float damageLevelFactor = (float)charDetails.CurrentRank / (float)charDetails.MaxRank;
        float currentCharacterSmashingFactor = (float)charDetails.m_iCountAppliedSmashSkill / (float)GameVariables.Instance.CharData.MAX_SMASH_SKILL_PER_CHAR;
        float currentCharacterStealFactor = (float)charDetails.m_iCountAppliedStealSkill / (float)GameVariables.Instance.CharData.MAX_STEAL_SKILL_PER_CHAR;

        switch (charDetails.m_PreferredMove)
        {
            case ePreferredMove.ALL:
                 preferredDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_ALL_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_ALL_MAX, damageLevelFactor);
                break;

            case ePreferredMove.STRIKE:
                charDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_STRIKE_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_STRIKE_MAX, damageLevelFactor);
                break;

            case ePreferredMove.CHARGE:
                chargeDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_CHARGE_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_CHARGE_MAX, damageLevelFactor);
                break;

            case ePreferredMove.SPECIAL:
                specialSharedDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SPECIAL_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SPECIAL_MAX, damageLevelFactor);
                break;

            case ePreferredMove.SIGNATURE:
                specialSignatureDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SIGNATURE_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SIGNATURE_MAX, damageLevelFactor);
                break;

            case ePreferredMove.SUBMISSION:
                submissionDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SUBMISSION_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_SUBMISSION_MAX, damageLevelFactor);
                break;

            case ePreferredMove.NODQ:
                nodqDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_NODQ_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_PREF_NODQ_MAX, damageLevelFactor);
                break;
        }

        if (a_isSubmission && m_specialTier != eCardTier.SP_SIGNATURE)
        {
            return DAMAGE_SUBMISSION * preferredDamageFactor * submissionDamageFactor;
        }
        if (a_isSubmission && m_specialTier == eCardTier.SP_SIGNATURE)
        {
            return DAMAGE_SUBMISSION_SIG * preferredDamageFactor * submissionDamageFactor;
        }

        if (m_loopDamageMove)
        {
            smashDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_SMASH_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_SMASH_MAX, currentCharacterSmashingFactor);
            Debug.Log("Smash Skill Damage Factor = " + smashDamageFactor);
            return DAMAGE_SUBMISSION_TAP * smashDamageFactor * preferredDamageFactor;
        }

        if (m_isStolenSignature)
        {
            stealDamageFactor = Mathf.Lerp(GameVariables.Instance.CardDamageVariables.DAMAGE_STEAL_SIG_MIN, GameVariables.Instance.CardDamageVariables.DAMAGE_STEAL_SIG_MAX, currentCharacterStealFactor);
            Debug.Log("Steal Skill Damage Factor = " + stealDamageFactor);
            return DAMAGE_STEAL_SIGNATURE * stealDamageFactor * preferredDamageFactor;
        }

        if (m_isTandemTagMove)
        {
            return DAMAGE_DOUBLE_TEAM * preferredDamageFactor;
        }

        float multiModified = 1;
        float multiWeapon = 1;

        if (m_isModifierActive)
            multiModified = DAMAGE_MULTIPLIER_MODIFIED * nodqDamageFactor;

        if (m_isWeaponMove)
            multiWeapon = DAMAGE_MULTIPLIER_WEAPON * nodqDamageFactor;

        if(m_isMatchSpecificMove == eMatchType.RUMBLE)
        {
            return 999f;
        }

        if (m_isMatchSpecificMove == eMatchType.HIAC)
        {
            return 999f;
        }

        switch (m_type)
        {
            case eMoveType.TAP:
                return DAMAGE_TAP * preferredDamageFactor * charDamageFactor;
            case eMoveType.SWIPE:
            case eMoveType.SWIPE_FAR:
                return DAMAGE_SWIPE * preferredDamageFactor * charDamageFactor;
            case eMoveType.CHARGE:
                return DAMAGE_CHARGE * preferredDamageFactor * chargeDamageFactor;

            case eMoveType.SPECIAL_MOVE:
            case eMoveType.SIGNATURE:
            case eMoveType.SUPER:
                if (m_isSubmission)
                {
                    if (m_specialTier == eCardTier.SP_CHARGE)
                        return DAMAGE_SP_CHARGE * multiModified * multiWeapon * preferredDamageFactor * chargeDamageFactor * submissionDamageFactor;
                    else if (m_specialTier == eCardTier.SP_SHARED)
                        return DAMAGE_SP_SHARED * multiModified * multiWeapon * preferredDamageFactor * specialSharedDamageFactor * submissionDamageFactor;
                    else if (m_specialTier == eCardTier.SP_SIGNATURE)
                        return DAMAGE_SP_SIGNATURE * multiModified * multiWeapon * preferredDamageFactor * specialSignatureDamageFactor * submissionDamageFactor;
                    else if (m_specialTier == eCardTier.SP_SUPER)
                        return DAMAGE_SP_SUPER * multiModified * multiWeapon * submissionDamageFactor;
                    else
                        return 0f;
                }
                else
                {
                    if (m_specialTier == eCardTier.SP_CHARGE)
                        return DAMAGE_SP_CHARGE * multiModified * multiWeapon * preferredDamageFactor * chargeDamageFactor;
                    else if (m_specialTier == eCardTier.SP_SHARED)
                        return DAMAGE_SP_SHARED * multiModified * multiWeapon * preferredDamageFactor * specialSharedDamageFactor;
                    else if (m_specialTier == eCardTier.SP_SIGNATURE)
                        return DAMAGE_SP_SIGNATURE * multiModified * multiWeapon * preferredDamageFactor * specialSignatureDamageFactor;
                    else if (m_specialTier == eCardTier.SP_SUPER)
                        return DAMAGE_SP_SUPER * multiModified * multiWeapon;
                    else
                        return 0f;
                }
            default:
                return 0f;
        }
    }

    //UTILITY FUNCTIONS FOR CARDS
    public bool m_isSpecial
    {
        get
        {
            return isSpecial();
        }
    }

    public bool isSpecial()
    {
        if (m_specialTier == eCardTier.SP_CHARGE ||
            m_specialTier == eCardTier.SP_SHARED ||
            m_specialTier == eCardTier.SP_SIGNATURE ||
            m_specialTier == eCardTier.SP_SUPER ||
            m_specialTier == eCardTier.TAG_TRANSITION || m_specialTier == eCardTier.AUTO_MOVE)
            return true;

        return false;
    }

    bool m_isStolenSignature = false;

    /*
     * Set the card is stolen or not
     * 
    */
    public void SetIsStolenSignature( bool isStolen )
    {
        m_isStolenSignature = isStolen;
    }

    /*
     * Is the card signaure or stolen
     * 
    */
    public bool GetIsStolenSignature()
    {
        return m_isStolenSignature;
    }

    //Function to convert the card string received from button configuration ui to the enum type(This key is saved in character's save file)
    public void CardNameCallBack(string a_result, int optional)
    {
        m_myButton = Utility.ParseEnum<eMyButton>(eMyButton.MAX, a_result);
    }

    //Provides a new card with the values necessary as in the current card
    public Card GetCopyAsNew()
    {
        Card cardCopy = new Card();
        cardCopy.m_cardGender = m_cardGender;
        cardCopy.m_key = m_key;
        cardCopy.m_name = m_name;
        cardCopy.m_type = m_type;
        cardCopy.m_chargeType = m_chargeType;

        cardCopy.m_blockableType = m_blockableType;

        cardCopy.m_alwaysModifierOn = m_alwaysModifierOn;
        cardCopy.m_hasModifier = m_hasModifier;

        cardCopy.m_specialTier = m_specialTier;
        cardCopy.m_icon = m_icon;

        cardCopy.m_loopType = m_loopType;
        cardCopy.m_myButton = m_myButton;
        cardCopy.m_pinType = m_pinType;

        cardCopy.m_isSubmission = m_isSubmission;
        cardCopy.m_damageForSubmissionLoop = m_damageForSubmissionLoop;
        cardCopy.m_spriteName = m_spriteName;
        cardCopy.m_isForceSubmission = m_isForceSubmission;

        cardCopy.m_isForceQte = m_isForceQte;
        cardCopy.m_forceQteTime = m_forceQteTime;

        cardCopy.m_isWeaponMove = m_isWeaponMove;

        cardCopy.m_isMatchSpecificMove = m_isMatchSpecificMove;
        cardCopy.m_loopDamageMove = m_loopDamageMove;
        cardCopy.m_loopDamagePin = m_loopDamagePin;
        cardCopy.m_loopDamageTime = m_loopDamageTime;

        //Guest
        cardCopy.m_isGuestInvolved = m_isGuestInvolved;
        cardCopy.m_isGuestMale = m_isGuestMale;
        cardCopy.m_guestName = m_guestName;
        cardCopy.m_guestAnimName = m_guestAnimName;

        //Team Move
        cardCopy.m_isTandemTagMove = m_isTandemTagMove;
        cardCopy.m_tandemTagAnimName = m_tandemTagAnimName;
        cardCopy.m_tandemTagCat = m_tandemTagCat;
        cardCopy.m_teamMate = m_teamMate;

        cardCopy.InitDamage();

        return cardCopy;
    }

    public string GetLocalizedCardName()
    {
        return I2.Loc.ScriptLocalization.Get(m_name);
    }
}
