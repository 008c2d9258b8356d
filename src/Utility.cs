/*
 * Static helpers for a Unity game built on NGUI labels and the UFE input controller, most of them
 * loading MoveInfo assets for a tag team. The loaders build Resources paths under
 * "16_MoveAssets/", followed by the gender segment from StringIdentifier.GetMaleFemaleString, then
 * a folder chosen from deck cards, loop types or pin types. Loaded assets go to a TagTeam through
 * AddAction, AddReaction or ConcatReactions. LoadAllReversals reads each team's m_teamLoopTypes,
 * which LoadAllInitsLoops extends, so reversals cover only loop types present when it is called.
 * Other helpers parse strings with fallback defaults, test ranges, compare strings loosely, do
 * color and vector math, search transforms, build store product ids from lowercased enum names,
 * and compute map distances.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using System.Collections.ObjectModel;
using BriviTec;
using System.Security.Cryptography;

/// <summary>
/// Holds no fields, so each method depends only on its arguments and on global state such as UFE,
/// GameManager.Instance and Resources.
/// </summary>
public static class Utility {

	#region Parse Methods

	/// <summary>
	/// Any failure returns a_default: a null a_value (Trim throws), a name not in T, or a T that is
	/// not an enum. Matching is case-sensitive because no ignoreCase flag is passed, so " RED "
	/// parses to RED but "red" does not. A numeric string such as "5" is accepted even when no
	/// member has that value.
	/// </summary>
	public static T ParseEnum<T>(T a_default, string a_value)
	{
		try
		{
			return (T)Enum.Parse(typeof(T), a_value.Trim());
		}
		catch
		{
			return a_default;
		}
	}
	
	/// <summary>
	/// Extension on string. int.Parse throws on null, on bad format and on overflow, and every one
	/// of these returns a_default. For example, "12a" and "2147483648" both give a_default, while "
	/// 42 " gives 42 because leading and trailing whitespace is allowed.
	/// </summary>
	public static int ParseStrToInt(this string a_value, int a_default = 0)
	{
		int y_value = a_default;
		try
		{
			y_value = int.Parse(a_value);
		}
		catch
		{
			y_value = a_default;
		}
		return y_value;
	}
	
	/// <summary>
	/// Same pattern as ParseStrToInt with long. "9223372036854775808" overflows by one and returns
	/// a_default.
	/// </summary>
	public static long ParseStrToInt64(this string a_value,long a_default = 0)
	{
		long y_value = a_default;
		try
		{
			y_value = long.Parse(a_value);
		}
		catch
		{
			y_value = a_default;
		}
		return y_value;
	}
	
	/// <summary>
	/// bool.Parse ignores case and surrounding whitespace, so " TRUE " gives true. "1", "yes" and
	/// null all return a_default.
	/// </summary>
	public static bool ParseStrToBool(string a_value,bool a_default = false)
	{
		bool y_value = a_default;
		try
		{
			y_value = bool.Parse(a_value);
		}
		catch
		{
			y_value = a_default;
		}
		return y_value;
	}
	
	/// <summary>
	/// double.Parse follows the current culture's decimal and group separators, so the same text
	/// can parse differently on devices with different locales. Unparsable text returns a_default.
	/// </summary>
	public static double ParseStrToDouble(string a_value,double a_default = 0)
	{
		double y_value = a_default;
		try
		{
			y_value = double.Parse(a_value);
		}
		catch
		{
			y_value = a_default;
		}
		return y_value;
	}

	/// <summary>
	/// Uses the same culture-dependent parsing as ParseStrToDouble, with float precision. Any parse
	/// failure returns a_default.
	/// </summary>
	public static float ParseStrToFloat(string a_value,float a_default = 0)
	{
		float y_value = a_default;
		try
		{
			y_value = float.Parse(a_value);
		}
		catch
		{
			y_value = a_default;
		}
		return y_value;
	}

	/// <summary>
	/// Value to be tested is in between min and max but not equal to.
	/// true if min < value < max
	/// </summary>
	/// <returns><c>true</c>, if in between<c>false</c> otherwise.</returns>
	/// <param name="a_value">A value.</param>
	/// <param name="a_min">A minimum.</param>
	/// <param name="a_max">A max.</param>
	public static bool ValueIsInBetween(float a_value, float a_min, float a_max)
	{
		// Strict test, so ValueIsInBetween(5, 5, 10) is false. If a_min >= a_max, no value passes.
		// A NaN value also fails both comparisons.
		if (a_value > a_min && a_value < a_max)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Value to be tested is in between min and max but not equal to.
	/// true if min < value < max
	/// </summary>
	/// <returns><c>true</c>, if in between<c>false</c> otherwise.</returns>
	/// <param name="a_value">A value.</param>
	/// <param name="a_min">A minimum.</param>
	/// <param name="a_max">A max.</param>
	public static bool ValueIsInBetween(int a_value, int a_min, int a_max)
	{
		if (a_value > a_min && a_value < a_max)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Value to be tested is in between min and max  and also  equal to.
	/// true if min <= value <= max
	/// </summary>
	/// <returns><c>true</c>, if in between inclusive<c>false</c> otherwise.</returns>
	/// <param name="a_value">A value.</param>
	/// <param name="a_min">A minimum.</param>
	/// <param name="a_max">A max.</param>
	public static bool ValueIsInBetweenInclusive(float a_value, float a_min, float a_max)
	{
		// ValueIsInBetweenInclusive(5, 5, 10) is true. If a_min > a_max, every value fails.
		if (a_value >= a_min && a_value <= a_max)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Value to be tested is in between min and max  and also  equal to.
	/// true if min <= value <= max
	/// </summary>
	/// <returns><c>true</c>, if in between inclusive<c>false</c> otherwise.</returns>
	/// <param name="a_value">A value.</param>
	/// <param name="a_min">A minimum.</param>
	/// <param name="a_max">A max.</param>
	public static bool ValueIsInBetweenInclusive(int a_value, int a_min, int a_max)
	{
		if (a_value >= a_min && a_value <= a_max)
		{
			return true;
		}
		return false;
	}

	#endregion Parse Methods

	/// <summary>
	/// Shuffle the passed parameter list.
	/// </summary>
	/// <param name="a_list">A_list.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static void ShuffleList<T>(ref List<T> a_list)
	{
		// Each position i is swapped with a random index drawn from the whole list. Random.Range
		// with int arguments excludes its max, so index stays within [0, Count-1]. An empty list
		// is a no-op. The order follows Unity's global random state, so it repeats if that state
		// is seeded.
		for (int i = 0; i < a_list.Count; i++)
		{
			int index = UnityEngine.Random.Range(0, a_list.Count);
			T temp = a_list[i];
			a_list[i] = a_list[index];
			a_list[index] = temp;
		}
	}

	/// <summary>
	/// Equalses the method for string, strings are trimmed 
	/// of white space and made lower case before checking.
	/// Great for key comparisons.
	/// </summary>
	/// <returns><c>true</c> if both strings are equal <c>false</c> otherwise.</returns>
	/// <param name="s1">string <c>s1</c>.</param>
	/// <param name="s2">string <c>s2</c>.</param>
	public static bool Equals(string s1,string s2)
	{
		// Calls with two string arguments bind to this overload rather than object.Equals. A null
		// s1 or s2 throws NullReferenceException. ToLower uses the current culture. Example: "
		// Key" and "key " compare equal.
		return s1.Trim().ToLower().Equals(s2.Trim().ToLower());
	}

		// method for string, strings are trimmed 
		// of white space and made lower case before checking.
		// Great for key comparisons.
		// <returns><c>true</c> if s1 contains s2 <c>false</c> otherwise.</returns>
		// <param name="s1">string <c>s1</c>.</param>
		// <param name="s2">string <c>s2</c>.</param>
    public static bool Contains(string s1, string s2)
    {
		// Both strings are trimmed and lowercased first, so "Hello World" contains " WORLD ". An
		// s2 that is empty or only spaces always matches, since every string contains the empty
		// string. A null argument throws.
		return s1.Trim().ToLower().Contains(s2.Trim().ToLower());
    }

	public static IEnumerator WaitForRealSeconds(float duration)
	{
		// Coroutine meant to be run with StartCoroutine. It resumes every frame, because yielding
		// 0 waits one frame, until RealTime.time reaches end. A zero or negative duration finishes
		// without yielding.
		float end = RealTime.time + duration;
		while(RealTime.time < end)
		{
			yield return 0;
		}
	}

	#region Color Methods

	public static Color ColorConvert(float r, float g, float b)
	{
		// Channels are taken on a 0–255 scale. For example, (255, 128, 0) becomes roughly (1,
		// 0.502, 0) with alpha fixed at 1.
		return new Color(r / 255.0f, g / 255.0f, b / 255.0f, 1.0f);
	}

	public static Color ColorConvert(float r, float g, float b, float a)
	{
		// Only r, g and b are divided by 255; a is passed through, so it must already be in 0–1.
		return new Color(r / 255.0f, g / 255.0f, b / 255.0f, a);
	}

	public static Color ColorMultiply(Color color, float mult)
	{
		// Scales the RGB channels and keeps alpha unchanged. A mult above 1 can push channels past
		// 1, and this code does not clamp them.
		return (new Color(color.r * mult, color.g * mult, color.b * mult, color.a));
	}

	#endregion Color Methods

	//Depth First Search
	public static Transform FindChild(Transform t,string name)
	{
		// Pre-order search that checks t itself first, then each child subtree in index order. The
		// name comparison is exact and case-sensitive. It returns the first match or null.
		if(t.name == name)
		{
			return t;
		}
		for(int i = 0;i<t.childCount;i++)
		{
			// Recursion depth equals the depth of the hierarchy below t.
			Transform returnTransform = FindChild(t.GetChild(i),name);
			if(returnTransform!=null)
			{
				return returnTransform;
			}
		}
		return null;
	}

	/// <summary>
	/// Applies the layer to the parent and to every Transform that GetComponentsInChildren returns.
	/// </summary>
	public static void ChangeLayer(Transform Parent, string strLayerName)
	{
		// An unknown layer name makes NameToLayer return -1.
		int Charlayerno = LayerMask.NameToLayer(strLayerName);
		// Called without includeInactive, so inactive descendants are not returned and keep their
		// old layer.
		Transform[] myChild = Parent.GetComponentsInChildren<Transform>();
		// The parent is assigned directly, so it changes even when the array above does not
		// include it.
		Parent.gameObject.layer = Charlayerno;
		foreach (Transform child in myChild)
		{
			child.gameObject.layer = Charlayerno;
		}
	}

	/// <summary>
	/// Removes the component of v along n. Example: v = (1, 2, 3) and n = (0, 5, 0) gives (1, 0,
	/// 3).
	/// </summary>
	public static Vector3 ProjectToPlane(Vector3 v, Vector3 n)
	{
		// Normalising first makes the dot product the length of v along n. A near-zero n
		// normalises to zero, and v comes back unchanged.
		n = Vector3.Normalize(n);
		return v - Vector3.Dot(v, n) * n;
	}

	/// <summary>
	/// Returns a vector that lies in the plane but keeps the length of v. Example: v = (3, 4, 0)
	/// and n = (0, 1, 0) project to (3, 0, 0), which rescales to (5, 0, 0).
	/// </summary>
	public static Vector3 RotateToPlane(Vector3 v, Vector3 n)
	{
		// When v is parallel to n, its projection is almost zero and has no usable direction, so
		// the block below builds a fallback vector from n's components. Example: v = (0, 2, 0) and
		// n = (0, 1, 0) fall back to (0, 1, 0) and return (0, 2, 0).
		Vector3 projected = ProjectToPlane(v, n);
		
		// Vector normal to projection plane.
		if( projected.magnitude < 1e-05f)
		{
			projected.x = -n.x;
			projected.y = n.y;
			projected.z = -n.z;
		}
		
		// Same magnitude as rotation input
		return Vector3.Normalize(projected) * v.magnitude;
	}

	/// <summary>
	/// Forces each active UILabel under obj to rebuild by calling SetDirty and MarkAsChanged.
	/// Labels on inactive objects are not returned by GetComponentsInChildren and are skipped.
	/// </summary>
	public static void RefreshLabels(GameObject obj)
	{
		UILabel[] labels = obj.GetComponentsInChildren<UILabel>();
		
		for(int i = 0; i < labels.Length; i++)
		{
			labels[i].SetDirty();
			labels[i].MarkAsChanged();
		}
	}

	/// <summary>
	/// Only the first buttonExecution entry is used. A null or empty array gives ButtonPress.NONE.
	/// </summary>
	public static ButtonPress GetEngineButtonFromMoveInfo(MoveInfo a_moveInfo)
	{
		ButtonPress a_enginePress = ButtonPress.NONE; 
		if(a_moveInfo.buttonExecution!=null && a_moveInfo.buttonExecution.Length > 0)
		{
			a_enginePress = a_moveInfo.buttonExecution[0];
		}
		return a_enginePress;
	}

	/// <summary>
	/// Always looks up player 1's human controller. When there is no single matching reference, it
	/// returns the literal text "NULL" rather than a null string.
	/// </summary>
	public static string GetInternalButtonFromEngineButton(ButtonPress a_engineButton)
	{
		System.Collections.ObjectModel.ReadOnlyCollection<InputReferences> a_inputReferences = UFE.GetPlayer1Controller().humanController.inputReferences;
		InputReferences a_inputReference = Utility.GetInputReferenceForEngineButton(a_engineButton, a_inputReferences);

		if(a_inputReference == null)
		{
			return "NULL";
		}
		return a_inputReference.inputButtonName;
	}

	/// <summary>
	/// Convenience overload that searches player 1's human controller input references.
	/// </summary>
	public static InputReferences GetInputReferenceForInternalButton(string a_button)
	{
		ReadOnlyCollection<InputReferences> a_inputReferences = UFE.GetPlayer1Controller().humanController.inputReferences;
		InputReferences a_inputReference = Utility.GetInputReferenceForInternalButton(a_button, a_inputReferences);
		if (a_inputReference == null)
		{
			return null;
		}
		return a_inputReference;
	}

	public static InputReferences GetInputReferenceForInternalButton(string a_buttonName, ReadOnlyCollection<InputReferences> a_inputReference)
	{
		InputReferences yReturn = null;
		try
		{
			// Single throws when there are zero matches and also when there is more than one. Both
			// cases are caught, so a duplicated inputButtonName returns null and logs "Not Found"
			// just like a missing one.
			yReturn = a_inputReference.Single(q => q.inputButtonName == a_buttonName);
		}
		catch
		{
			Debug.Log("Not Found: " + a_buttonName);
			yReturn = null;
		}
		return yReturn;
	}

	public static InputReferences GetInputReferenceForEngineButton(ButtonPress a_buttonPress, ReadOnlyCollection<InputReferences> a_inputReference)
	{
		InputReferences yReturn = null;
		try
		{
			// Same Single rule as the name lookup: no match or several references with the same
			// engineRelatedButton both give null, with nothing logged.
			yReturn = a_inputReference.Single(q=> q.engineRelatedButton == a_buttonPress);
		}
		catch
		{
			yReturn = null;
		}
		return yReturn;
	}

	/// <summary>
	/// Checks run in order. A null move returns null. A LOOP reversal type returns the caller's
	/// current card unchanged. A move with no myButton entries returns null. Otherwise the card
	/// mapped to the first myButton is returned, which may be null.
	/// </summary>
	public static Card GetCardFromMoveInfo(MoveInfo a_moveInfo, MoveMapBase a_moveMap, Card a_controlScriptCurrentCard)
	{
		if(a_moveInfo == null)
		{
			Debug.Log("Move Info Null");
			return null;
		}
		if(a_moveInfo.m_reversalType == eReversalResult.LOOP)
		{
			Debug.Log("Loop Mode Exit");
			return a_controlScriptCurrentCard;
		}
		if(a_moveInfo.myButton == null || a_moveInfo.myButton.Length <=0 )
		{
			Debug.Log("Button Null Exit For Move: " + a_moveInfo.name);
			return null;
		}
		eMyButton a_myButton = a_moveInfo.myButton[0];
		Card a_machedCard =  a_moveMap.GetCardWitheMyButton(a_myButton);
		if(a_machedCard!=null)
		{
			Debug.Log(a_machedCard.m_type + " For button: " + a_myButton);
		}
		else
		{
			Debug.Log("Card Null for: " + a_myButton);
		}
		return a_machedCard ;
	}

	public static Transform FindDeepChild (Transform parent, string childName)
	{
		Transform found = null;
		foreach (Transform child in parent.GetChilds()) 
		{
			if (child.name.Equals(childName, StringComparison.OrdinalIgnoreCase)) 
			{
				return child;
			}
			
			found = FindDeepChild(child, childName);
			if (found != null) 
			{
				break;
			}
		}
		return found;
	}

	/// <summary>
	/// Returns LAST for any combination it does not map. a_Char is only read in the CHAR_COLOR
	/// branch, so it may be null for BASIC and ADVANCED. A character color outside the six listed
	/// cases also leaves LAST.
	/// </summary>
	public static eRankUpMaterialTypes GetRankUpMatFromTrainingType(eTrainingTypes a_TrnType, CharacterDetails a_Char)
	{
		eRankUpMaterialTypes ewk = eRankUpMaterialTypes.LAST;
		if(a_TrnType == eTrainingTypes.BASIC)
		{
			ewk = eRankUpMaterialTypes.BASIC;
		}
		else if(a_TrnType == eTrainingTypes.ADVANCED)
		{
			ewk = eRankUpMaterialTypes.ADVANCED;
		}
		else if(a_TrnType == eTrainingTypes.CHAR_COLOR)
		{
			switch(a_Char.CharacterColor)
			{
				case eCharacterColors.BRAWLER:
					ewk = eRankUpMaterialTypes.BRAWLER; 
					break;
				case eCharacterColors.WILDCARD:
					ewk = eRankUpMaterialTypes.WILDCARD;
					break;
				case eCharacterColors.TECHNICAL:
					ewk = eRankUpMaterialTypes.TECHNICAL;
					break;
				case eCharacterColors.POWERHOUSE:
					ewk = eRankUpMaterialTypes.POWERHOUSE;
					break;
				case eCharacterColors.HIGHFLYER:
					ewk = eRankUpMaterialTypes.HIGHFLYER;
					break;
				case eCharacterColors.SHOWMAN:
					ewk = eRankUpMaterialTypes.SHOWMAN;
					break;
				default: break;
			}
		}

		return ewk;
	}

	/// <summary>
	/// Inverse of GetRankUpMatFromTrainingType, except that all six color materials map to
	/// CHAR_COLOR. For example, BRAWLER gives CHAR_COLOR, and CHAR_COLOR with a BRAWLER-colored
	/// character gives BRAWLER again.
	/// </summary>
	public static eTrainingTypes GetTrainingfromRankUpMat(eRankUpMaterialTypes a_matType)
	{
		switch( a_matType)
		{
			case eRankUpMaterialTypes.BASIC:
				return eTrainingTypes.BASIC;
			case eRankUpMaterialTypes.ADVANCED:
				return eTrainingTypes.ADVANCED;
			case eRankUpMaterialTypes.BRAWLER:
			case eRankUpMaterialTypes.WILDCARD:
			case eRankUpMaterialTypes.TECHNICAL:
			case eRankUpMaterialTypes.POWERHOUSE:
			case eRankUpMaterialTypes.HIGHFLYER:
			case eRankUpMaterialTypes.SHOWMAN:
				return eTrainingTypes.CHAR_COLOR;
			case eRankUpMaterialTypes.LAST:
			default:
			{
				return eTrainingTypes.LAST;
			}
		}
	}

	public static MoveInfo LoadIntro(CharacterDetails a_character)
	{
		// Path is IntroOutro/<CharNameEnum>/<CharNameEnum>_Intro under the gender folder. It
		// returns null if the asset is missing or is not a MoveInfo.
		return Resources.Load("16_MoveAssets/" +  
		       StringIdentifier.GetMaleFemaleString(a_character) + 
		       "/IntroOutro/" + a_character.CharNameEnum + "/"+ 
		       a_character.CharNameEnum + "_Intro") as MoveInfo;
	}

	/// <summary>
	/// Chooses the outro from the current fight and episode. A title ladder match on a
	/// PPV_MONEYINTHEBANK show loads Ladder_Attempt_Outro, or _Opp for the opponent. Other title
	/// ladder matches add _Belt. A title match that is not a ladder uses Shared/TitleMatch_Outro. A
	/// non-title ladder match uses Ladder_Attempt_Outro_01. Anything else uses the character's
	/// m_outroName.
	/// </summary>
	public static MoveInfo LoadOutro(CharacterDetails a_character,bool a_isPlayer)
	{
		if(FightBase.GetFightTitle(GameManager.Instance.CurrentFight.CurrentFightType))
		{
			if(FightBase.GetFightLadder(GameManager.Instance.CurrentFight.CurrentMatchType))
			{
				if(GameManager.Instance.CurrentEpisode.m_showType == eShowType.PPV_MONEYINTHEBANK)
				{
					if(a_isPlayer)
					{
						return Resources.Load("16_MoveAssets/" +  
						       StringIdentifier.GetMaleFemaleString(a_character) + 
						       "/IntroOutro/Ladder_Attempt/Ladder_Attempt_Outro") as MoveInfo;
					}
					else
					{
						return Resources.Load("16_MoveAssets/" +  
						       StringIdentifier.GetMaleFemaleString(a_character) + 
						       "/IntroOutro/Ladder_Attempt/Ladder_Attempt_Outro_Opp") as MoveInfo;
					}
				}
				else
				{
					if(a_isPlayer)
					{
						return
						Resources.Load("16_MoveAssets/" +  
						       StringIdentifier.GetMaleFemaleString(a_character) + 
						       "/IntroOutro/Ladder_Attempt/Ladder_Attempt_Outro_Belt") as MoveInfo;
					}
					else
					{
						return
						Resources.Load("16_MoveAssets/" +  
						       StringIdentifier.GetMaleFemaleString(a_character) + 
						       "/IntroOutro/Ladder_Attempt/Ladder_Attempt_Outro_Opp_Belt") as MoveInfo;
					}
				}
			}
			else
			{
				// a_isPlayer is ignored here, so both sides load the same title outro.
				return
				Resources.Load("16_MoveAssets/" +  
				       StringIdentifier.GetMaleFemaleString(a_character) + 
				       "/IntroOutro/Shared/TitleMatch_Outro") as MoveInfo;
			}
		}
		else if(FightBase.GetFightLadder(GameManager.Instance.CurrentFight.CurrentMatchType))
		{
			return Resources.Load("16_MoveAssets/" +  
			       StringIdentifier.GetMaleFemaleString(a_character) + 
			       "/IntroOutro/Ladder_Attempt/Ladder_Attempt_Outro_01") as MoveInfo;
		}
		else
		{
			return Resources.Load("16_MoveAssets/" +  
			       StringIdentifier.GetMaleFemaleString(a_character) + 
			       "/IntroOutro/" + a_character.m_outroName.ToString()) as MoveInfo;
		}
	}

	public static void LoadTaunt(TagTeam a_myTeam, TagPlayer a_myPlayer,CharacterDetails a_myCharacter)
	{
		// The cast requires GetTauntCards to return an object that really is a List<Card>, or it
		// throws InvalidCastException.
		List<Card> t_deck = (List<Card>)a_myPlayer.m_currentDeck.GetTauntCards();
		List<MoveInfo> t_motList = new List<MoveInfo>();
		for(int i = 0; i < t_deck.Count; i++)
		{
			// One asset per taunt card, loaded from Taunts/<m_myButton>.
			MoveInfo a_move = Resources.Load(
			                      	"16_MoveAssets/" + 
			                      	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
			                      	"/Taunts/" + t_deck[i].m_myButton) as MoveInfo;
			t_motList.Add(a_move);
		}
		a_myTeam.AddAction(t_motList,a_myCharacter);
	}

	/// <summary>
	/// Loads all the attack moves for the Character.
	/// </summary>
	/// <param name="a_myTeam">A my team.</param>
	/// <param name="a_myPlayer">A my player.</param>
	/// <param name="a_myCharacter">A my character.</param>
	public static void LoadAllSuccess(TagTeam a_myTeam, TagPlayer a_myPlayer,CharacterDetails a_myCharacter)
	{
		List<MoveInfo> splTagCombo = new List<MoveInfo>();
		// Submission cards are skipped in the loop below. Their assets come from the Submissions
		// folders loaded by LoadAllPinsAndSubmissions.
		List<Card> splAttackList = (List<Card>)a_myPlayer.m_currentDeck.GetCardsOfType(true);
		for(int i = 0; i < splAttackList.Count; i++)
		{
			if(splAttackList[i].m_isSubmission)
			{
				continue;
			}
			else
			{
				// LoadAll returns every MoveInfo in the Specials/Success/<m_myButton> folder and
				// returns an empty array when there are none.
				List<MoveInfo> splmoveInfoList = Resources.LoadAll("16_MoveAssets/" + 
				                                                   StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                                                   "/Specials/Success/" + splAttackList[i].m_myButton
				                                                   , typeof(MoveInfo)).Cast<MoveInfo>().ToList();	
				if(splmoveInfoList!=null && splmoveInfoList.Count > 0)
				{
					// Accumulates across cards. Two cards with the same m_myButton load the same
					// assets twice, and the Distinct below removes the repeats.
					splTagCombo = splTagCombo.Concat<MoveInfo>(splmoveInfoList).ToList();
				}
			}
		}

		splTagCombo = splTagCombo.Where(q => q!= null).Distinct().ToList();
		// Substring tests are case-sensitive, so "X Reaction" does not count as an action: it
		// contains "action" but not "Action". Assets whose names contain neither word are dropped.
		List<MoveInfo> splActionList = splTagCombo.Where(q=>q.name.Contains("Action")).Distinct().ToList();
		List<MoveInfo> splReactionList = splTagCombo.Where(q=>q.name.Contains("Reaction")).Distinct().ToList();
		//Combine the reactions in single team.
		a_myTeam.ConcatReactions(splReactionList,a_myPlayer.CharacterDetails);
		// Reactions above are keyed by the player's CharacterDetails, while actions are added
		// under a_myCharacter.
		a_myTeam.AddAction(splActionList,a_myCharacter);
	}

	/// <summary>
	/// Loads the init and loop actions and reactions for each distinct
	/// loop and blockable type among the attack cards in the player deck.
	/// </summary>
	/// <param name="a_myTeam">A my team.</param>
	/// <param name="a_myPlayer">A my player.</param>
	/// <param name="a_myCharacter">A my character.</param>
	public static void LoadAllInitsLoops(TagTeam a_myTeam, TagPlayer a_myPlayer,CharacterDetails a_myCharacter)
	{
		List<MoveInfo> splTagCombo = new List<MoveInfo>();

		List<Card> splCardList = (List<Card>)a_myPlayer.m_currentDeck.GetCardsOfType(true);

		// Keeps only the first card for each (m_loopType, m_blockableType) pair. Example: cards
		// (A, BLOCKABLE), (A, BLOCKABLE) and (A, UNBLOCKABLE) leave two entries, so each init set
		// loads once.
		List<Card> cardsList = new List<Card>();
		List<Card> temp = null;
		for(int i = 0; i < splCardList.Count; i++)
		{
			temp = cardsList.Where(q=>q.m_loopType == splCardList[i].m_loopType &&  q.m_blockableType == splCardList[i].m_blockableType).ToList();
			// Where().ToList() never returns null, so the count test alone decides whether the
			// pair is new.
			if(temp == null || temp.Count <=0)
			{
				cardsList.Add(splCardList[i]);
			}
		}

		cardsList = cardsList.Distinct().ToList();

		// Every distinct loop type in the deck, independent of blockable type. It is merged into
		// the team's loop types at the end.
		List<eLoopType> splReactionTypeList = ((List<Card>)a_myPlayer.m_currentDeck.GetCardsOfType(true)).Select(q=>q.m_loopType).Distinct().ToList();

		for(int i = 0; i < cardsList.Count; i++)
		{
			// The branch picks the asset name suffix: UNBLOCKABLE, TAG_TRANSITION, or BLOCKABLE
			// for every other value. Each branch loads Init Action 1 and 2 and Init Reaction 2
			// from Inits&Loops/<loopType>/.
			if(cardsList[i].m_blockableType == eCardBlockableType.UNBLOCKABLE)
			{

				MoveInfo temp_Action_1 = Resources.Load(
				                         	"16_MoveAssets/" + 
				                         	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                         	"/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                         	cardsList[i].m_loopType + " Init Action 1 UNBLOCKABLE") as MoveInfo;

				MoveInfo temp_Action_2 = Resources.Load
				                         	("16_MoveAssets/" + 
				                         	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                         	"/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                         	cardsList[i].m_loopType + " Init Action 2 UNBLOCKABLE") as MoveInfo;

				// Contains stops the same action asset being added twice when two entries share a
				// loop type. A missing asset enters as a single null, which is removed before
				// AddAction.
				if(!splTagCombo.Contains(temp_Action_1))
					splTagCombo.Add(temp_Action_1);
				if(!splTagCombo.Contains(temp_Action_2))
					splTagCombo.Add(temp_Action_2);

				MoveInfo temp_Reaction_2 = Resources.Load(
				                           "16_MoveAssets/" + 
				                           StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                           "/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                           cardsList[i].m_loopType + " Init Reaction 2 UNBLOCKABLE") as MoveInfo;
				a_myTeam.AddReaction(temp_Reaction_2,a_myPlayer.CharacterDetails);


				// The name of the first opponentOverride move on Action 1 selects an extra
				// reaction asset from the same loop folder.
				if (temp_Action_1.opponentOverride!= null && temp_Action_1.opponentOverride.Length > 0)
				{
					MoveInfo temp_Reaction_1 = Resources.Load(
					                           "16_MoveAssets/" + 
					                           StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
					                           "/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
					                           temp_Action_1.opponentOverride[0].moveName) as MoveInfo;
					a_myTeam.AddReaction(temp_Reaction_1,a_myPlayer.CharacterDetails);
				}
			}
			else if(cardsList[i].m_blockableType == eCardBlockableType.TAG_TRANSITION)
			{
				MoveInfo temp_Action_1 = Resources.Load(
				                         	"16_MoveAssets/" + 
				                         	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                         	"/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                         	cardsList[i].m_loopType + " Init Action 1 TAG_TRANSITION") as MoveInfo;
				MoveInfo temp_Action_2 = Resources.Load(
				                         	"16_MoveAssets/" + 
				                         	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                         	"/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                         	cardsList[i].m_loopType + " Init Action 2 TAG_TRANSITION") as MoveInfo;

				if(!splTagCombo.Contains(temp_Action_1))
					splTagCombo.Add(temp_Action_1);
				if(!splTagCombo.Contains(temp_Action_2))
					splTagCombo.Add(temp_Action_2);

				MoveInfo temp_Reaction_2 = Resources.Load(
				                           "16_MoveAssets/" + 
				                           StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                           "/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                           cardsList[i].m_loopType + " Init Reaction 2 TAG_TRANSITION") as MoveInfo;
				a_myTeam.AddReaction(temp_Reaction_2,a_myPlayer.CharacterDetails);

				//Since Tag transition moves are also unblockable append the counterable Move 
				//Counteration becomes a reaction as its on the other player.
				if (temp_Action_1.opponentOverride!= null && temp_Action_1.opponentOverride.Length > 0)
				{
					MoveInfo temp_Reaction_1 = Resources.Load(
					                           "16_MoveAssets/" + 
					                           StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
					                           "/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
					                           temp_Action_1.opponentOverride[0].moveName) as MoveInfo;
					a_myTeam.AddReaction(temp_Reaction_1,a_myPlayer.CharacterDetails);
				}
			}
			else
			{
				// The blockable branch loads no opponentOverride reaction.
				MoveInfo temp_Action_1 = Resources.Load(
				                         	"16_MoveAssets/" + 
				                         	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                         	"/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                         	cardsList[i].m_loopType + " Init Action 1 BLOCKABLE") as MoveInfo;

				MoveInfo temp_Action_2 = Resources.Load(
				                         	"16_MoveAssets/" + 
				                         	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                         	"/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                         	cardsList[i].m_loopType + " Init Action 2 BLOCKABLE") as MoveInfo;

				if(!splTagCombo.Contains(temp_Action_1))
					splTagCombo.Add(temp_Action_1);
				if(!splTagCombo.Contains(temp_Action_2))
					splTagCombo.Add(temp_Action_2);
				MoveInfo temp_Reaction_2 = Resources.Load(
				                           "16_MoveAssets/" + 
				                           StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
				                           "/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" + 
				                           cardsList[i].m_loopType + " Init Reaction 2 BLOCKABLE") as MoveInfo;
				a_myTeam.AddReaction(temp_Reaction_2,a_myPlayer.CharacterDetails);
			}

			//Load the loop moves.
			MoveInfo temp_Loop = Resources.Load(
			                     	"16_MoveAssets/" +
			                     	StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
			                     	"/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" +  
			                     	cardsList[i].m_loopType + " Loop Action") as MoveInfo;
			if(!splTagCombo.Contains(temp_Loop))
				splTagCombo.Add(temp_Loop);
			MoveInfo temp_Loop_React = Resources.Load( "16_MoveAssets/" + 
			                                          StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
			                                          "/Specials/Inits&Loops/" + cardsList[i].m_loopType + "/" +  
			                                          cardsList[i].m_loopType + " Loop Reaction") as MoveInfo;
			a_myTeam.AddReaction(temp_Loop_React,a_myPlayer.CharacterDetails);


		}

		// Nulls from missing assets are dropped before the actions are handed over.
		// FilterReactionsForNull is then called for the reactions already added to the team.
		splTagCombo = splTagCombo.Where(q=>q!=null).ToList();
		a_myTeam.FilterReactionsForNull(a_myPlayer.CharacterDetails);
		a_myTeam.AddAction(splTagCombo,a_myCharacter);
		// Union with the existing loop types. LoadAllReversals later reads this list.
		a_myTeam.m_teamLoopTypes = a_myTeam.m_teamLoopTypes.Concat(splReactionTypeList).Distinct().ToList();
	}

	/// <summary>
	/// Loads all the reversals for Loop to Loop.
	/// </summary>
	/// <param name="a_myTeam">A my team.</param>
	/// <param name="a_oppTeam">A opp team.</param>
	/// <param name="a_myCharacter">A my character.</param>
	public static void LoadAllReversals(TagTeam a_myTeam, TagTeam a_oppTeam,CharacterDetails a_myCharacter)
	{
		List<MoveInfo> splTagReversals = new List<MoveInfo>();
		// Crosses every loop type of this team with every loop type of the opponent. Example: mine
		// [A] and opponent [B, C] load "Reverse B A …" and "Reverse C A …".
		for (int i = 0; i < a_myTeam.m_teamLoopTypes.Count; i++)
		{
			for (int j = 0; j < a_oppTeam.m_teamLoopTypes.Count; j++)
			{
				MoveInfo splMoveActionReversal = Resources.Load(
				                                 "16_MoveAssets/" +
				                                 StringIdentifier.GetMaleFemaleString(a_myCharacter) + 
				                                 "/Specials/Reversals/Reverse " + a_oppTeam.m_teamLoopTypes[j] + 
				                                 " " + a_myTeam.m_teamLoopTypes[i] + 
				                                 " Action") as MoveInfo;
				MoveInfo splMoveReactionReversal = Resources.Load("16_MoveAssets/" + 
				                                                  StringIdentifier.GetMaleFemaleString(a_myCharacter) + 
				                                                  "/Specials/Reversals/Reverse " + a_oppTeam.m_teamLoopTypes[j] + 
				                                                  " " + a_myTeam.m_teamLoopTypes[i] + 
				                                                  " Reaction") as MoveInfo;
				// Assets named "Reaction" go to the action list handed to AddAction, and assets
				// named "Action" go to AddReaction. This mirrors the note in LoadAllInitsLoops
				// that a counter move belongs to the other player.
				splTagReversals.Add(splMoveReactionReversal);
				a_myTeam.AddReaction(splMoveActionReversal,a_myCharacter);

				// The number of extra variants for this opponent/own pair comes from the warehouse
				// move relations. Variants are numbered from 1, so a count of 2 loads VAR_1 and
				// VAR_2.
				int iNumVariations = GameManager.Instance.MyWareHouse.MyMoveRelation.GetReversalVariationCount(
				                     a_oppTeam.m_teamLoopTypes[j],
				                     a_myTeam.m_teamLoopTypes[i]);
				if(iNumVariations>0)
				{					
					for (int variations = 1; variations <= iNumVariations;variations++)
					{					
						MoveInfo splMoveActionReversalVariation = Resources.Load(
						                                          "16_MoveAssets/" +
						                                          StringIdentifier.GetMaleFemaleString(a_myCharacter) + 
						                                          "/Specials/Reversals/Reverse " + a_oppTeam.m_teamLoopTypes[j] + 
						                                          " " + a_myTeam.m_teamLoopTypes[i] + 
						                                          " Action VAR_" + variations) as MoveInfo;
						MoveInfo splMoveReactionReversalVariation = Resources.Load("16_MoveAssets/" + 
						                                                           StringIdentifier.GetMaleFemaleString(a_myCharacter) + 
						                                                           "/Specials/Reversals/Reverse " + a_oppTeam.m_teamLoopTypes[j] + 
						                                                           " " + a_myTeam.m_teamLoopTypes[i] + 
						                                                           " Reaction VAR_" + variations) as MoveInfo;
						// Variants are null-checked one by one. Missing base assets are removed
						// later by the filter below and by FilterReactionsForNull.
						if(splMoveReactionReversalVariation !=null)
						{
							splTagReversals.Add(splMoveReactionReversalVariation);
						}
						if(splMoveActionReversalVariation!=null)
						{
							a_myTeam.AddReaction(splMoveActionReversalVariation,a_myCharacter);
						}
					}
				}
			}
		}

		splTagReversals = splTagReversals.Where(q=>q!=null).ToList();
		a_myTeam.FilterReactionsForNull(a_myCharacter);
		a_myTeam.AddAction(splTagReversals,a_myCharacter);

	}

	/// <summary>
	/// Loads all the submissions and pins along with their reversals against the character.
	/// </summary>
	/// <param name="a_myTeam">A my team.</param>
	/// <param name="a_myPlayer">A my player.</param>
	/// <param name="a_myCharacter">A my character.</param>
	public static void LoadAllPinsAndSubmissions(TagTeam a_myTeam, TagPlayer a_myPlayer,CharacterDetails a_myCharacter)
	{
		List<Card> splCardList = (List<Card>)a_myPlayer.m_currentDeck.GetCardsOfType(true);

		// Splits the deck into attack and submission cards. Each group is then reduced to its
		// distinct pin types.
		List<Card> splAttackCards =
			splCardList.Where(q=> q.m_isSubmission == false).Distinct().ToList();
		List<Card> splSubmissionCards =
			splCardList.Where(q=> q.m_isSubmission == true).Distinct().ToList();  

		List<ePinType> splAttackPinType = 
			splAttackCards.Select(q=>q.m_pinType).Distinct().ToList();
		List<ePinType> splSubmissionPinType =
			splSubmissionCards.Select(q=>q.m_pinType).Distinct().ToList();
		
		//Add Submissions
		List<MoveInfo> splTagMoveList = new List<MoveInfo>();
		
		// Submissions load before pins, so in the final action list submission moves come ahead of
		// pin moves.
		if(splSubmissionPinType != null && splSubmissionPinType.Count>0)// Add Submissions if available inside hte deck
		{
			foreach(ePinType pin in splSubmissionPinType)
			{
				// NONE and MAX are skipped because they have no asset folder to load.
				if(pin == ePinType.NONE || pin == ePinType.MAX)
				{
					continue;
				}
				// Reactions reach the team only through the list returned by GetReactionList,
				// which the loader appends to in place.
				LoadSubmissionMoves( splTagMoveList,a_myTeam.GetReactionList(a_myPlayer.CharacterDetails),pin,a_myPlayer);
			}	
		}
		if(splAttackPinType != null && splAttackPinType.Count > 0)// Add Pins if available inside hte deck
		{
			//Load up the pins
			foreach(ePinType pin in splAttackPinType)
			{
				if(pin == ePinType.NONE || pin == ePinType.MAX)
				{
					continue;
				}
				LoadPinMoves(splTagMoveList,a_myTeam.GetReactionList(a_myPlayer.CharacterDetails),pin,a_myPlayer);
			}
		}

		splTagMoveList = splTagMoveList.Where(q=>q!=null).ToList();
		a_myTeam.FilterReactionsForNull(a_myCharacter);
		a_myTeam.AddAction(splTagMoveList,a_myCharacter);
	}

	/// <summary>
	/// Internal method to Load the submission moves from resources.Dynammic load. 
	/// All the move infos for the specific submission are added as Actions while all the 
	/// Reaction moves for the specific  pins are added as reactions.
	/// </summary>
	/// <param name="a_actionList">A action list.</param>
	/// <param name="a_reActionList">A re action list.</param>
	/// <param name="a_submissionType">A submission type.</param>
	/// <param name="a_myPlayer">A my player.</param>
	private static void LoadSubmissionMoves(List<MoveInfo> a_actionList, List<MoveInfo> a_reActionList,  ePinType a_submissionType,TagPlayer a_myPlayer)
	{
		// Loads every MoveInfo in Specials/Submissions/<pin type name>. The enum's ToString gives
		// the folder name, and the result is an empty list when nothing is found.
		List<MoveInfo> splMoveList = (Resources.LoadAll("16_MoveAssets/" + 
		                                                StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
		                                                "/Specials/Submissions/" + a_submissionType
		                                                ,typeof(MoveInfo))).Cast<MoveInfo>().ToList();
		
		// Sorted by a case-sensitive name substring. Assets named with neither word go nowhere.
		List<MoveInfo> splMoveActionList = splMoveList.Where(q=>q.name.Contains("Action")).Distinct().ToList();
		List<MoveInfo> splMoveReactionList = splMoveList.Where(q=>q.name.Contains("Reaction")).Distinct().ToList();
		
		// LINQ never returns null here, so only the count matters. Entries are appended without
		// checking what the lists already hold.
		if(splMoveActionList!=null && splMoveActionList.Count > 0)
		{
			for(int i = 0; i < splMoveActionList.Count; i++)
			{
				a_actionList.Add(splMoveActionList[i]);
			}
		}
		
		if(splMoveReactionList!=null && splMoveReactionList.Count > 0)
		{
			for(int j = 0; j < splMoveReactionList.Count; j++)
			{
				a_reActionList.Add(splMoveReactionList[j]);
			}
		}
	}
	
	/// <summary>
	/// Internal method to Load the Pin moves dynamically from the Resources folder.
	/// All the move infos for the specific pin type are added as Actions while all the 
	/// Reaction moves for the specific  pins are added as reactions.
	/// </summary>
	/// <param name="a_actionList">A action list.</param>
	/// <param name="a_reActionList">A re action list.</param>
	/// <param name="a_pinType">A pin type.</param>
	/// <param name="a_myPlayer">A my player.</param>
	private static void LoadPinMoves(List<MoveInfo> a_actionList, List<MoveInfo> a_reActionList,  ePinType a_pinType,TagPlayer a_myPlayer)
	{
		// Same loading and splitting as LoadSubmissionMoves, but reading from Specials/Pins/<pin
		// type name>.
		List<MoveInfo> splMoveList = (Resources.LoadAll("16_MoveAssets/" + 
		                                                StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + 
		                                                "/Specials/Pins/" + a_pinType
		                                                ,typeof(MoveInfo))).Cast<MoveInfo>().ToList();
		
		List<MoveInfo> splMoveActionList = splMoveList.Where(q=>q.name.Contains("Action")).Distinct().ToList();
		List<MoveInfo> splMoveReactionList = splMoveList.Where(q=>q.name.Contains("Reaction")).Distinct().ToList();
		
		if(splMoveActionList!=null && splMoveActionList.Count > 0)
		{
			for(int i = 0; i < splMoveActionList.Count; i++)
			{
				a_actionList.Add(splMoveActionList[i]);
			}
		}
		
		if(splMoveReactionList!=null && splMoveReactionList.Count > 0)
		{
			for(int j = 0; j < splMoveReactionList.Count; j++)
			{
				a_reActionList.Add(splMoveReactionList[j]);
			}
		}
	}

	/// <summary>
	/// Loads the all the charge moves of the character enlisted in the playerdeck.
	/// All the charges are added as actions in the team.
	/// </summary>
	/// <param name="a_myTeam">A my team.</param>
	/// <param name="a_myPlayer">A my player.</param>
	/// <param name="a_myCharacter">A my character.</param>
	public static void LoadAllCharge(TagTeam a_myTeam, TagPlayer a_myPlayer,CharacterDetails a_myCharacter)
	{
		List<MoveInfo> splChargeMoveList = new List<MoveInfo>();
		// Uses the false card set, in contrast to the true set used by the special-move loaders.
		List<Card> splCardList = (List<Card>)a_myPlayer.m_currentDeck.GetCardsOfType(false);
		for(int i = 0; i < splCardList.Count; i++)
		{
			// Only CHARGE cards load assets. Each loads two: Basic/<button>/<button>_In and
			// <button>_Loop.
			if(splCardList[i].m_type == eMoveType.CHARGE)
			{
				MoveInfo temp = Resources.Load( "16_MoveAssets/" + 
				                       StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + "/Basic/" + splCardList[i].m_myButton + "/" + 
				                       splCardList[i].m_myButton + "_In") as MoveInfo;
				splChargeMoveList.Add(temp);
				temp = Resources.Load("16_MoveAssets/" + 
				                       StringIdentifier.GetMaleFemaleString(a_myPlayer.CharacterDetails) + "/Basic/" + splCardList[i].m_myButton + "/" + 
				                       splCardList[i].m_myButton + "_Loop") as MoveInfo;
				splChargeMoveList.Add(temp);
			}
		}
		// Missing assets are dropped, and the whole list is handed to the team once.
		splChargeMoveList = splChargeMoveList.Where(q=>q!=null).ToList();
		a_myTeam.AddAction(splChargeMoveList,a_myCharacter);
	}

	public static string GetProjectPathFromCDNPath(string cdnPath)
	{
		return string.Empty;
	}

	public static void RefreshAssetOnSave(string Path="")
	{

	}
	
	/// <summary>
	/// Generates the valid reward list.
	/// move all the guaranteed Rewards in one list and 
	/// return it to be used for the leftover count. 
	/// This list is final.
	/// </summary>
	/// <returns>The valid reward list.</returns>
	/// <param name="rewards">All the rewards in the episode/match/tutorial.</param>
	public static List<RewardItem> GenerateValidRewardList(List<RewardItem> rewards)
	{
		// Selection depends on Probability being exactly 1f, so 0.999f is left out. Order is
		// preserved, and a null rewards list throws.
		List<RewardItem> returnList = new List<RewardItem>();
		foreach(RewardItem reward in rewards)
		{
			if(reward.Probability == 1f)
			{
				returnList.Add(reward);
			}
		}
		return returnList;
	}

	public static ItemInfo GetItemInfoFromRGItem(RG_Item item)
	{
		// Wraps the RG_Item in a RewardItem first because ItemInfo is built from a RewardItem.
		RewardItem rewardItem = new RewardItem(item);
		return new ItemInfo(rewardItem);
	}

	public static void PrintStrStrDictionary(Dictionary<string,string> a_dict)
	{
		foreach(KeyValuePair<string,string> a_kvp in a_dict)
		{
			// Uses LogError, so every pair shows as an error entry in the log, in dictionary
			// enumeration order.
			Debug.LogError(a_kvp.Key + ": " + a_kvp.Value);
		}
	}

	public static void TextureRemove(UITexture _t)
	{
        // A null texture widget is ignored. Otherwise only its mainTexture reference is cleared.
        if (_t != null)
        {
            _t.mainTexture = null;
            _t = null;
        }
	}

	public static string GetBundleIdentifier()
	{
		return Application.identifier;
	}

	/// <summary>
	/// Builds "&lt;application id&gt;.&lt;category&gt;.&lt;subtype1 name&gt;" and, for two-subtype
	/// categories, a fourth ".&lt;subtype2 name&gt;" part, all lowercased. Subtype1 and Subtype2
	/// are cast to a different enum per category. An int with no defined member prints as its
	/// digits. Unlisted categories return "Invalid &lt;category&gt;" with no application id.
	/// </summary>
	public static string GetProductId(ItemInfo info)
	{
		string productId = string.Empty;
		productId = Application.identifier;

		switch(info.Item)
		{
			case eItemCategory.ENERGY_REFILLS:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eEnergyRefillsTypes)info.Subtype1).ToString().ToLower();
			// CHARACTERS reads the character name from Subtype1 and the rarity from Subtype2.
			case eItemCategory.CHARACTERS:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eCharacterNames)info.Subtype1).ToString().ToLower() + "." + ((eRarity)info.Subtype2).ToString().ToLower();
			case eItemCategory.CHAR_LEVELUP_MATERIAL:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eTierType)info.Subtype1).ToString().ToLower() + "." + ((eCharacterColors)info.Subtype2).ToString().ToLower();
			case eItemCategory.CHAR_RANKUP_MATERIAL:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eTierType)info.Subtype1).ToString().ToLower() + "." + ((eRankUpMaterialTypes)info.Subtype2).ToString().ToLower();
			case eItemCategory.OVERDRIVE_MATERIAL:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eRarity)info.Subtype1).ToString().ToLower() + "." + ((eCharacterColors)info.Subtype2).ToString().ToLower();
			case eItemCategory.SKILL_MATERIAL_SMASH:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eRarity)info.Subtype1).ToString().ToLower() + "." + ((eCharacterColors)info.Subtype2).ToString().ToLower();
			case eItemCategory.SKILL_MATERIAL_STEAL:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eRarity)info.Subtype1).ToString().ToLower() + "." + ((eCharacterColors)info.Subtype2).ToString().ToLower();
			case eItemCategory.SKILL_MATERIAL_STYLE:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eRarity)info.Subtype1).ToString().ToLower() + "." + ((eCharacterColors)info.Subtype2).ToString().ToLower();
			case eItemCategory.HEAL_REVIVE_KIT:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eHealKitType)info.Subtype1).ToString().ToLower();
			case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eAllianceHealKitType)info.Subtype1).ToString().ToLower();
			case eItemCategory.BOOSTS:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eBoostID)info.Subtype1).ToString().ToLower();
            // GACHA and GACHA_SHARDS both cast Subtype1 to GachaType and differ only in the
            // category segment.
            case eItemCategory.GACHA:
                return productId + "." + info.Item.ToString().ToLower() + "." + ((GachaType)info.Subtype1).ToString().ToLower();
            case eItemCategory.GACHA_SHARDS:
                return productId + "." + info.Item.ToString().ToLower() + "." + ((GachaType)info.Subtype1).ToString().ToLower();
			case eItemCategory.ITEM_BUNDLE:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eBundleCollectionType)info.Subtype1).ToString().ToLower();
			case eItemCategory.AUTO_WIN_TICKET:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eEpisodeDifficulty)info.Subtype1).ToString().ToLower();
			case eItemCategory.CHAR_OUTFIT:
				return productId + "." + info.Item.ToString().ToLower() + "." + ((eCharOutFitIDs)info.Subtype1).ToString().ToLower();
			default:return "Invalid " + info.Item;
		}
	}

	/// <summary>
	/// Builds the same ids from raw parts, so the case table must stay identical to the ItemInfo
	/// overload. Subtype2 defaults to 0 and is only read by the two-subtype categories.
	/// </summary>
	public static string GetProductId(eItemCategory eCat , int Subtype1, int Subtype2 = 0)
	{
		
		
		string productId = string.Empty;
		productId = Application.identifier;
		
		switch(eCat)
		{
		case eItemCategory.ENERGY_REFILLS:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eEnergyRefillsTypes)Subtype1).ToString().ToLower();
		case eItemCategory.CHARACTERS:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eCharacterNames)Subtype1).ToString().ToLower() + "." + ((eRarity)Subtype2).ToString().ToLower();
		case eItemCategory.CHAR_LEVELUP_MATERIAL:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eTierType)Subtype1).ToString().ToLower() + "." + ((eCharacterColors)Subtype2).ToString().ToLower();
		case eItemCategory.CHAR_RANKUP_MATERIAL:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eTierType)Subtype1).ToString().ToLower() + "." + ((eRankUpMaterialTypes)Subtype2).ToString().ToLower();
		case eItemCategory.OVERDRIVE_MATERIAL:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eRarity)Subtype1).ToString().ToLower() + "." + ((eCharacterColors)Subtype2).ToString().ToLower();
		case eItemCategory.SKILL_MATERIAL_SMASH:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eRarity)Subtype1).ToString().ToLower() + "." + ((eCharacterColors)Subtype2).ToString().ToLower();
		case eItemCategory.SKILL_MATERIAL_STEAL:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eRarity)Subtype1).ToString().ToLower() + "." + ((eCharacterColors)Subtype2).ToString().ToLower();
		case eItemCategory.SKILL_MATERIAL_STYLE:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eRarity)Subtype1).ToString().ToLower() + "." + ((eCharacterColors)Subtype2).ToString().ToLower();
		case eItemCategory.HEAL_REVIVE_KIT:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eHealKitType)Subtype1).ToString().ToLower();
		case eItemCategory.ALLIANCE_HEAL_REVIVE_KIT:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eAllianceHealKitType)Subtype1).ToString().ToLower();
		case eItemCategory.BOOSTS:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eBoostID)Subtype1).ToString().ToLower();
		case eItemCategory.GACHA:
                return productId + "." + eCat.ToString().ToLower() + "." + ((GachaType)Subtype1).ToString().ToLower();
        case eItemCategory.GACHA_SHARDS:
            return productId + "." + eCat.ToString().ToLower() + "." + ((GachaType)Subtype1).ToString().ToLower();
		case eItemCategory.ITEM_BUNDLE:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eBundleCollectionType)Subtype1).ToString().ToLower();
		case eItemCategory.AUTO_WIN_TICKET:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eEpisodeDifficulty)Subtype1).ToString().ToLower();
		case eItemCategory.CHAR_OUTFIT:
			return productId + "." + eCat.ToString().ToLower() + "." + ((eCharOutFitIDs)Subtype1).ToString().ToLower();
		default:return "Invalid " + eCat;
		}
	}

	public static bool isImageUploadedOnServer(this string imageSource){
		
		if(!string.IsNullOrEmpty (imageSource) && imageSource.Contains ("http")) {

			return true;
		}
		
		return false;
	}

    /// <summary>
    /// Distance between two lat long locations. In km by default.
    /// </summary>
    public static double DistanceTo(double lat1, double lon1, double lat2, double lon2, char unit = 'K')
    {
        // Spherical law of cosines on degrees. Mathf works in float, so the cosine is clamped to
        // [-1, 1] before Acos and precision is lost; nearby distances are coarse.
        double rlat1 = Mathf.PI * lat1 / 180;
        double rlat2 = Mathf.PI * lat2 / 180;
        // The longitude difference in degrees becomes the angle theta between the meridians.
        double theta = lon1 - lon2;
        double rtheta = Mathf.PI * theta / 180;
        double dist = Mathf.Sin((float)rlat1) * Mathf.Sin((float)rlat2) + Mathf.Cos((float)rlat1) * Mathf.Cos((float)rlat2) * Mathf.Cos((float)rtheta);
        dist = Mathf.Acos(Mathf.Clamp((float)dist, -1f, 1f));
        // The central angle is converted back to degrees and then scaled to the miles value that
        // case 'M' returns unchanged. Example: two points on the equator 1° apart give about 69.09
        // miles, which case 'K' turns into about 111.19 km.
        dist = dist * 180 / Mathf.PI;
        dist = dist * 60 * 1.1515;

        // Unit matching is case-sensitive, so 'k' or any unlisted character falls through and
        // returns miles.
        switch (unit)
        {
            case 'K': //Kilometers -> default
                return dist * 1.609344;
            case 'N': //Nautical Miles 
                return dist * 0.8684;
            case 'M': //Miles
                return dist;
        }

        return dist;
    }

}
