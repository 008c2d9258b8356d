/*
 * Represents one owned character and its saved progress. The character's data lives in a
 * CharacterDetails object taken from the warehouse master collection, and this wrapper adds a
 * quantity and a PvP cooldown timer. Pack and LoadData turn that state into a '|'-separated string
 * and back, with the same field order on both sides. The Apply methods check a material against
 * the character's rarity and color before raising an applied-material counter. The cooldown
 * methods store an absolute expiry time in the timer and use -1 to mean "no cooldown running".
 */
using UnityEngine;
using BriviTec;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

public class COwnedCharacter : OwnedItem 
{
	#region Member_Variables
	
	/// <summary>
	/// Details object that rank, level, XP, mode and the material counters are read from and
	/// written to.
	/// </summary>
	private CharacterDetails m_character;	
	
	private eGameMode m_ActiveMode;

	private eCharacterNames m_CharacterName;

	private eRarity m_RarityType;

    /// <summary>
    /// Holds an absolute expiry time in TimeInSeconds, or -1 when no cooldown is active.
    /// </summary>
    private BriviTecTimer m_PVPCoolDownTimer;	// Cool Down Timer to be used in PVP

	#endregion Member_Variables
	
	#region Constructor
	
	public COwnedCharacter(eCharacterNames name, eRarity type): base(eItemCategory.CHARACTERS) 
	{
		// Name and rarity are also kept in the fields below, so IsMatch can compare them without
		// going through the details object.
		m_character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(name, type, true);

		// Resets rank and level before any saved data is applied; LoadData overwrites these values
		// afterwards.
		m_character.InitCharacterDetailsForRankAndLevel(0, 0, 1.0f, 0);

		m_CharacterName = name;
		m_RarityType = type;

		this.PVPCoolDownTimer = new BriviTecTimer();
	}
	
	#endregion Constructor

	#region Properties
	
	/// <summary>
	/// Exposes the base class's m_quantity, which is the first field that Pack writes.
	/// </summary>
	public int Quantity
	{
		get
		{
			return m_quantity;	
		}

		set
		{
			m_quantity = value;	
		}
	}

	public CharacterDetails Character
	{
		get
		{
			return m_character;
		}
	}

	public eCharacterNames CharacterName
	{
		get
		{
			return this.m_CharacterName;
		}

		set
		{
			this.m_CharacterName = value;
		}
	}

	public eRarity CharacterRarity
	{
		get
		{
			return this.m_RarityType;
		}

		set
		{
			this.m_RarityType = value;
		}
	}

	public int CharacterRating
	{
		get
		{
			int rating = 0;
			// If no details object is present the rating is 0; otherwise the fractional CharRating
			// is rounded down, so 7.9 becomes 7.
			if (m_character != null)
				rating = (int)Mathf.FloorToInt(m_character.CharRating);
			else
				rating = 0;

			return rating;
		}
	}

    public BriviTecTimer PVPCoolDownTimer
    {
        get
        {
            return m_PVPCoolDownTimer;

        }
        set
        {
            m_PVPCoolDownTimer = value;
        }
    }
	#endregion Proeprties

	#region Functions

	/// <summary>
	/// Identity is the pair of name and rarity, so the same name with a different rarity does not
	/// match.
	/// </summary>
	public bool IsMatch(CharacterDetails details)
	{
		return (this.m_CharacterName == details.CharNameEnum && this.m_RarityType == details.CharacterRarity);
	}

	/// <summary>
	/// Field order is quantity, rank, level, XP, mode, cooldown expiry, overdrive counts, smash
	/// count, steal count and outfit. LoadData reads the fields back in exactly this order. The
	/// overdrive field holds two numbers joined by ',', which is why ',' and '|' are used as
	/// separate delimiters.
	/// </summary>
	public string Pack()
	{
		string str1 = this.m_quantity.ToString();
		string str2 = m_character.CurrentRank.ToString();
		string str3 = m_character.CurrentLevel.ToString();
		string str4 = m_character.CurrentXp.ToString();
		string str5 = ((int)m_character.CurrentMode).ToString();
		string str6 = this.PVPCoolDownTimer.TimeInSeconds.ToString();
		string str7 = PackAppliedODMats();
		string str8 = PackSmashingSkills();
		string str9 = PackStealSkills();
		string str10 = PackAppliedOutfits();

		string packedString = string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}|{7}|{8}|{9}"
						, str1
						, str2
						, str3
						, str4
						, str5
						, str6
						, str7
						, str8
						, str9
						, str10
						);

		return packedString;
	}
	
	/// <summary>
	/// Each field is read only if the string has it, so a shorter string fills the leading fields
	/// and leaves the rest unchanged. The first six fields use Convert, which throws on text that
	/// is not numeric.
	/// </summary>
	public void LoadData(string data)
	{
		if (!string.IsNullOrEmpty(data))
		{
			string[] members = data.Split('|');
			
			if(members != null)
			{
				int memberIndex = 0;

				if (members.Length > memberIndex)
					this.m_quantity = Convert.ToInt32(members[memberIndex++]);
				
				if (members.Length > memberIndex)
					m_character.CurrentRank = Convert.ToInt32(members[memberIndex++]);
				
				if (members.Length > memberIndex)
					m_character.CurrentLevel = Convert.ToInt32(members[memberIndex++]);
				
				if (members.Length > memberIndex)
					m_character.CurrentXp = Convert.ToInt32(members[memberIndex++]);
				
				// The integer is cast to eGameMode, formatted as a name and parsed again, which
				// gives back the same enum value.
				if (members.Length > memberIndex)
					m_character.CurrentMode = (eGameMode)Enum.Parse(typeof(eGameMode), Convert.ToString((eGameMode)Convert.ToInt32(members[memberIndex++])));
				
				if (members.Length > memberIndex)
					this.PVPCoolDownTimer.TimeInSeconds = Convert.ToInt64(members[memberIndex++]);
				
				if (members.Length > memberIndex)
					this.LoadDataAppliedODMats(members[memberIndex++].Trim());
				
				if (members.Length > memberIndex)
					this.LoadDataSmashingSkills(members[memberIndex++].Trim());
				
				if (members.Length > memberIndex)
					this.LoadDataStealSkills(members[memberIndex++].Trim());
				
				if (members.Length > memberIndex)
					this.LoadDataAppliedOutfits(members[memberIndex++].Trim());
			}
		}
	}

	/// <summary>
	/// Once the timer has run down, the -1 sentinel is written so that CalculateCoolDownCost and
	/// later checks treat the character as ready. The second condition avoids rewriting a timer
	/// that is already reset.
	/// </summary>
	public void UpdateCoolDownTimer()
	{
		if (this.PVPCoolDownTimer.UpdateTime() <= 0 && (long)this.PVPCoolDownTimer.TimeInSeconds != -1)
			this.PVPCoolDownTimer.TimeInSeconds = -1;
            
    }

	/// <summary>
	/// Expiry is the multiplayer clock's current seconds plus a duration. Without scaling, the
	/// duration is a fixed config value per rarity, and any other rarity gets CooldownTime. With
	/// scaling, the duration is interpolated from the XP level.
	/// </summary>
	public void SetPVPCoolDownTimer(int xpLevel, eRarity rarity)
	{
		if (!GameManager.Instance.m_gameVariables.m_PvPConfig.useCoolDownScaling)
		{
			if (rarity == eRarity.STAR_1)
			{
				this.PVPCoolDownTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDown1Star;
			}
			else if (rarity == eRarity.STAR_2)
			{
				this.PVPCoolDownTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDown2Star;
			}
			else if (rarity == eRarity.STAR_3)
			{
				this.PVPCoolDownTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDown3Star;
			}
			else if (rarity == eRarity.STAR_4)
			{
				this.PVPCoolDownTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDown4Star;
			}
			else if (rarity == eRarity.HERO)
			{
				this.PVPCoolDownTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDownHero;
			}
			else
			{
				this.PVPCoolDownTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + GameManager.Instance.m_gameVariables.m_PvPConfig.CooldownTime;
			}
		}
		else
		{
			// The XP level is mapped into 0..1 between CoolDownXPMin and CoolDownXPMax. For
			// example, with min 1, max 11 and level 6 the result is 0.5, and a time range of 600
			// to 1800 then gives 1200 seconds.
			float lt = Mathf.InverseLerp(GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDownXPMin, GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDownXPMax, (float)xpLevel);

			if (lt < 0) lt = 0;
			else if (lt > 1) lt = 1;

			ObscuredLong newCD_seconds = (ObscuredLong)(long)Mathf.Lerp(GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDownTimeMin, GameManager.Instance.m_gameVariables.m_PvPConfig.CoolDownTimeMax, lt);

            this.PVPCoolDownTimer.TimeInSeconds = BriviTecMultiplayer.Instance.TimeInSeconds + (long)newCD_seconds;
		}

        if (GameManager.Instance != null 
            && GameManager.Instance.LpnManager!= null)
        {

            // In both branches the notification is scheduled with the flat CooldownTime, not the
            // duration computed above.
            GameManager.Instance.LpnManager.SetNotification(LocalPushNotificationManager.LP_TYPE.PVP_STARS_READY,
                                                            GameManager.Instance.m_gameVariables.m_PvPConfig.CooldownTime,
                                                            I2.Loc.ScriptLocalization.Get("k_LOCAL_PUSH_PVP_COOLDOWN_TITLE"),
                                                            I2.Loc.ScriptLocalization.Get("k_LOCAL_PUSH_PVP_COOLDOWN"));
        }
	}
	
	public void ResetPVPCoolDownTimer()
	{
		this.PVPCoolDownTimer.TimeInSeconds = -1;
	}

	/// <summary>
	/// Returns 0 when no cooldown is set or when the time has already run out.
	/// </summary>
	public int CalculateCoolDownCost()
	{
		int result = 0;
		if (this.PVPCoolDownTimer.TimeInSeconds != -1 && this.PVPCoolDownTimer.TimeLeftInSeconds > 0)
		{
			result = CalculateCoolDownCost(this.PVPCoolDownTimer.TimeLeftInSeconds);
		}
		return result;
	}

	public int CalculateCoolDownCost(long timeLeft)
	{
		int cost = 0;
		// Converts seconds into cost units, using CooldownCostAmountPerMinute units per 60
		// seconds. For example, 100 seconds at 1 per minute gives 1.67, adding 0.5 gives 2.17, and
		// that rounds to 2. Adding 0.5 before rounding moves partial units upward.
		float time_min = ((float)Utility.ParseStrToDouble(timeLeft.ToString(), 0)/(60.0f/GameVariables.Instance.m_PvPConfig.CooldownCostAmountPerMinute));
		cost = Mathf.RoundToInt(0.5f + time_min);

		return cost;
	}

	#region Overdrive Material Functions
	
	public void ApplyOverDriveMatOnOwnedChar(OverDriveMaterial _mat)
	{
		if(_mat == null)
			return;

		// Guards run in order: no rarity, the overdrive cap already reached, a rarity mismatch,
		// and, for materials that are not transparent, a color mismatch. Any failed guard returns
		// without a change.
		if(this.Character.CharacterRarity <= eRarity.NONE)
			return;

		if(this.Character.AppliedODMats >= GameVariables.Instance.CharData.MAX_OVERDRIVE_ITEM_COUNT)
			return;

		//Check if it's available for applying
		//For Rarity check
		if(this.Character.CharacterRarity != _mat.m_eRarity)
			return;

		//For Color check
		if(_mat.m_eWrestlerCat != eCharacterColors.TRANSPERENT)
		{
			if(this.Character.CharacterColor != _mat.m_eWrestlerCat)
				return;
		}
		
		//Update counters
		if(_mat.m_eWrestlerCat == this.Character.CharacterColor)
			this.Character.m_iCountAppliedODMatsMyType++;

		if(_mat.m_eWrestlerCat == eCharacterColors.TRANSPERENT)
			this.Character.m_iCountAppliedODMatsTrans++;
		
		// Recomputes the derived details now that the counters have changed.
		this.Character.InitCharacterDetails(true);
	}

	private string PackAppliedODMats()
	{
		string _data = string.Empty;
		
		// Packed as "own,transparent", for example "2,1". LoadDataAppliedODMats splits the pair on
		// ','.
		_data = this.Character.m_iCountAppliedODMatsMyType.ToString() + "," + this.Character.m_iCountAppliedODMatsTrans.ToString();
		
		return _data;
	}
	
	private void LoadDataAppliedODMats(string _data)
	{
		// Both counters are zeroed first, so an empty field loads as no overdrive materials.
		this.Character.m_iCountAppliedODMatsMyType = 0;
		this.Character.m_iCountAppliedODMatsTrans = 0;
		
		if(string.IsNullOrEmpty(_data.Trim()))
			return;
		
		//Temp holder
		string[] _temp0 = _data.Trim().Split(',');
		
		this.Character.m_iCountAppliedODMatsMyType = Utility.ParseStrToInt(_temp0[0],0);
		this.Character.m_iCountAppliedODMatsTrans = Utility.ParseStrToInt(_temp0[1],0);
	}

	#endregion Overdrive Material Functions

	#region Smashing Skill Material Functions
	
	/// <summary>
	/// Unlike overdrive materials, a smashing skill needs an overdrive level of at least 1 and an
	/// exact color match, with no exception for transparent materials.
	/// </summary>
	public void ApplySmashingSkillOnOwnedChar(SmashingSkillMaterial _mat)
	{
		if(_mat == null)
			return;

		if(this.Character.m_iCountAppliedSmashSkill >= GameManager.Instance.m_gameVariables.CharData.MAX_SMASH_SKILL_PER_CHAR)
			return;

		if(this.Character.OverDriveLevel < 1)
			return;
		
		//Check if it's available for applying

		//For Rarity check
		if(this.Character.CharacterRarity != _mat.m_eRarity)
			return;
		
		//For Color check
		if(this.Character.CharacterColor != _mat.m_eWrestlerCat)
			return;
		
		//Update counters
		this.Character.m_iCountAppliedSmashSkill++;


		Debug.LogError("Smashing Skill Applied for Character = " + this.Character.m_name + " Count = " + this.Character.m_iCountAppliedSmashSkill);
	}
	
	public string PackSmashingSkills()
	{
		string _data = string.Empty;
		
		_data = this.Character.m_iCountAppliedSmashSkill.ToString();
		
		return _data;
	}
	
	public void LoadDataSmashingSkills(string _data)
	{
		// A blank field resets the count to 0, and other text is parsed with 0 as the fallback.
		if(string.IsNullOrEmpty(_data.Trim()))
		{
			this.Character.m_iCountAppliedSmashSkill = 0;
			return;
		}
		
		this.Character.m_iCountAppliedSmashSkill = Utility.ParseStrToInt(_data.Trim(),0);
	}

	#endregion Smashing Skill Material Functions
	
	#region Steal Skill Material Functions
	
	/// <summary>
	/// Same gating as smashing skills, but against its own counter and MAX_STEAL_SKILL_PER_CHAR.
	/// </summary>
	public void ApplyStealSkillOnOwnedCharacter(StealSkillMaterial _mat)
	{
		if(_mat == null)
			return;

		if(this.Character.m_iCountAppliedStealSkill >= GameManager.Instance.m_gameVariables.CharData.MAX_STEAL_SKILL_PER_CHAR)
			return;

		if(this.Character.OverDriveLevel < 1)
			return;
		
		//Check if it's available for applying

		//For Rarity check
		if(this.Character.CharacterRarity != _mat.m_eRarity)
			return;
		
		//For Color check
		if(this.Character.CharacterColor != _mat.m_eWrestlerCat)
			return;		

		//Update counters
		this.Character.m_iCountAppliedStealSkill++;
	}
	
	public string PackStealSkills()
	{
		string _data = string.Empty;
		
		_data = this.Character.m_iCountAppliedStealSkill.ToString();
		
		return _data;
	}
	
	public void LoadDataStealSkills(string _data)
	{
		// A blank field resets the steal count to 0, and other text is parsed with 0 as the
		// fallback.
		if(string.IsNullOrEmpty(_data.Trim()))
		{
			this.Character.m_iCountAppliedStealSkill = 0;
			return;
		}
		
		this.Character.m_iCountAppliedStealSkill = Utility.ParseStrToInt(_data.Trim(),0);
	}

	#endregion Steal Skill Material Functions

	#region Consumption Functions

	public void ConsumeCharacter()
	{
		this.Quantity = this.Quantity - 1;
	}

	#endregion Consumption Functions

	#region Outfit Functions
	
	public string PackAppliedOutfits()
	{
		string _data = string.Empty;
		
		// Stored as the enum's integer value, which LoadDataAppliedOutfits casts back to the enum.
		_data = ((int)this.Character.m_eAppliedOutFit).ToString();
		
		return _data;
	}
	
	public void LoadDataAppliedOutfits(string _data)
	{
		// A blank field means no outfit, and other text is parsed with 0 as the fallback.
		if(string.IsNullOrEmpty(_data.Trim()))
		{
			this.Character.m_eAppliedOutFit = eCharOutFitIDs.None;
			return;
		}
		
		this.Character.m_eAppliedOutFit = (eCharOutFitIDs)Utility.ParseStrToInt(_data.Trim(),0);
	}
	
	#endregion Outfit Functions

	#endregion Functions

} // End of Class
