/*
 * Plays a narration sequence as a dialogue banner with a character portrait, revealing each line's
 * text a few characters per frame. GetNarrationData builds the list of icon and text pairs for a
 * fight from story, season or episode narration tables. EnableNarration stores that list and a
 * callback, then enables the panel. Once enabling completes, DelayedUpdateNarration types out each
 * entry and waits for a skip tap between entries. It then disables the panel, and
 * CompleteDisablePanel runs the callback once. OnButton_Skip either finishes the line being typed
 * or advances past the waiting prompt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One narration entry: the name of a texture under the characters folder, and a localization key
/// or literal text.
/// </summary>
public class NarrationDataDisplay
{
	public string Icon;
	public string Text;

	public NarrationDataDisplay(string i, string t)
	{
		Icon = i;
		Text = t;
	}
}

public class PanelMenuNarration : PanelBase
{
	public delegate void NarrationCallback();
	
	/// <summary>
	/// Reveal-speed budget; it is divided by the frame rate to get characters per frame.
	/// </summary>
	private const int   CHARS_PER_SECOND = 100;
	/// <summary>
	/// Pauses in real seconds after sentence punctuation and after line breaks.
	/// </summary>
	private const float DELAY_PERIOD   = 0.5f;
	private const float DELAY_NEWLINE  = 0.5f;
	
	/// <summary>
	/// The banner and width constants are UI units; their use is in InitializePanel and ResizeText.
	/// </summary>
	private const int   BANNER_INIT = 384;
	private const int   BANNER_HEIGHT = 190;
	private const float ALPHA_DARKEN = 0.75f;
	private const float WIDTH_EDGE = 18f;
	private const float WIDTH_SPACE = 12f;
	private const float WIDTH_CHARACTER = 396f;
	private const float WIDTH_BUFFER = 16f;
	
	// Public
	public UISprite  	spriteBackground;
	public UISprite  	spriteBox;
	public UISprite  	spriteInlay;
	public GameObject   objText;
	public UILabel		labelContinue;
	public UILabel    	labelDialogue;
	
	public GameObject 	objCharacter;
	public UITexture	textureCharacter;
	
	// Private
	private Vector3 posTextOff;
	private Vector3 posTextOn;
	
	/// <summary>
	/// Index into textFull up to which text has been revealed.
	/// </summary>
	private int  textOffset;
	private int  textCharacter;
	/// <summary>
	/// True while a line is being typed; a skip tap clears it to end the reveal early.
	/// </summary>
	private bool textActive;
	/// <summary>
	/// Set by a skip tap to release the wait between entries.
	/// </summary>
	private bool textSkip;
	private bool textPause;
	
	/// <summary>
	/// Width the dialogue label wraps at, computed once in InitializePanel.
	/// </summary>
	private int labelWidth;
	
	private string textFull = string.Empty;
	/// <summary>
	/// Whether the continue prompt is shown while waiting between entries.
	/// </summary>
	private bool   textContinue = true;
	
	private List<NarrationDataDisplay> _data;
	private NarrationCallback _callback;
	
	// Methods
	public override void InitializePanel()
	{
		// Starts from an empty label so no stale text shows before the first entry.
		ResetText(string.Empty);
		
		// Animation Positioning
		posTextOn  = new Vector3(0f, -UIManager.RelativeSize.y / 2f + spriteBox.height / 2f);
		posTextOff = new Vector3(0f, -2048f);
		
		// Expanding Banner and Text
		float boxWidth;
		float boxBuffer;
		
		// Example with a relative width of 1280 and no ResolutionX: box 1316, inlay 1280-396-36-12
		// = 836, inlay x = -640+18+418 = -204, character x = 640-18-198 = 424, labelWidth = 836-72
		// = 764.
		boxWidth  = UIManager.RelativeSize.x;
		boxBuffer = WIDTH_EDGE * 2f;
		
		// With ResolutionX the box is narrowed by 208, raised by 48 and drawn without the edge
		// padding.
		if(UIManager.ResolutionX)
		{
			boxWidth -= WIDTH_BUFFER * 13f;
			posTextOn.y += 48f;
			
			boxBuffer = 0f;
		}
		
		spriteBox.width = Mathf.CeilToInt(boxWidth + boxBuffer);
		spriteInlay.width = Mathf.CeilToInt(boxWidth - WIDTH_CHARACTER - (WIDTH_EDGE * 2f) - WIDTH_SPACE);
		
		spriteInlay.cachedTransform.localPosition = new Vector3((-boxWidth / 2f) + WIDTH_EDGE + (spriteInlay.width / 2f), 0f);
		objCharacter.transform.localPosition = new Vector3((boxWidth / 2f) - WIDTH_EDGE - (WIDTH_CHARACTER / 2f), 0f);
		labelContinue.width = spriteInlay.width;
		
		labelWidth = Mathf.CeilToInt(spriteInlay.width - (WIDTH_EDGE * 4f));
	}
	
	public override void PrepareEnablePanel(bool instant)
	{
		labelDialogue.alpha = 0f;
		ResetText(string.Empty);
		if(_data != null && _data.Count > 0)
		{
			// Preloads the first speaker's portrait so it is visible while the panel slides in.
			textureCharacter.mainTexture = Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Characters/{0}", _data[0].Icon));
		}
		
		// Darkens the background and slides the text box on; instant uses zero duration.
		TweenAlpha.Begin(spriteBackground.cachedGameObject, (instant ? 0f : delayOn), ALPHA_DARKEN, 0f);
		TweenPosition.Begin(objText, (instant ? 0f : delayOn), posTextOn).method = UITweener.Method.EaseInOut;
	}
	
	public override void CompleteEnablePanel()
	{
        StartCoroutine("DelayedUpdateNarration");
	}
	
	public override void PrepareDisablePanel(bool instant)
	{
		// Stops the typing and waiting coroutines so they cannot keep writing after disabling
		// starts.
		StopAllCoroutines();
		
		TweenAlpha.Begin(spriteBackground.cachedGameObject, (instant ? 0f : delayOff), 0f, 0f);
		TweenPosition.Begin(objText, (instant ? 0f : delayOff), posTextOff).method = UITweener.Method.EaseInOut;
	}
	
	public override void CompleteDisablePanel()
	{
		// The callback is cleared after one call, so it cannot fire again on a later disable.
		if(_callback != null) 
		{ 
			_callback(); 
			_callback = null; 
		}
	}
	
	/// <summary>
	/// The panel keeps the list; it is read by index during playback.
	/// </summary>
	public void EnableNarration(List<NarrationDataDisplay> data, NarrationCallback callback)
	{
		_data = data;
		_callback = callback;
		
		Enable(false);
	}
	
	private IEnumerator DelayedUpdateNarration()
	{
		// Assumes _data is non-null here; GetNarrationData returns null instead of an empty list,
		// so callers must check before calling EnableNarration.
		int max = _data.Count;
		
		labelDialogue.text = string.Empty;
		TweenAlpha.Begin(labelDialogue.cachedGameObject, delayOn, 1f, 0f);
		
		// Waits in unscaled time so narration still plays if the game's time scale is zero.
		yield return StartCoroutine(Utility.WaitForRealSeconds(delayOn));
		
		for(int i = 0; i < max; i++)
		{
			// Each entry is typed fully, then held until a skip tap, before the next entry starts.
			yield return StartCoroutine("DelayedUpdateText", _data[i]);
			yield return StartCoroutine("DelayedTextDelay");
		}
		
		// Hides the panel after the last entry.
		Disable(false);
	}
	
	/// <summary>
	/// Resolves the entry's text, inserting the opponent's name into the {0} slot, and swaps in its
	/// portrait. It then reveals the text in chunks, pausing at punctuation, until done or skipped.
	/// </summary>
	private IEnumerator DelayedUpdateText(NarrationDataDisplay narrationData)
	{
        int lastOffset = 0;
		int charMax  = 0;
		int count 	 = 0;
		int countMax = 0;
		float delay  = 0;
		
		string t = string.Empty;
		
		CharacterDetails oppDetails = null;
		
		int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
		StoryModeProgressionData storyModeData = GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex);
		
		// In a PvE event with event data, the difficulty and node come from the event; otherwise
		// they come from the current story's progress.
		int diffIndex = (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.PvEEventData != null ? GameManager.Instance.PvEEventData.PvEModeData.CurrentDifficultyIndex : storyModeData.CurrentDifficultyIndex);
		int nodeIndex = (GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT && GameManager.Instance.PvEEventData != null ? GameManager.Instance.PvEEventData.PvEModeData.CurrentNodeIndex : storyModeData.CurrentNodeIndex);
		
		// On a story fight at node 0 with a rival set, the rival's name is used; in every other
		// case it is the first opponent of the current fight.
		if(GameManager.Instance.CurrentMode == eGameMode.STORY_MODE
			&& storyModeData.CurrentNodeIndex == 0 && storyModeData.CurrentRivalCharacter != eCharacterNames.None)
		{
			oppDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterByCharacterName(storyModeData.CurrentRivalCharacter);
			
			if(oppDetails != null) 
			{
				// A nickname, if set, is localized; otherwise the character's display name is
				// used.
				string oppFullName = string.IsNullOrEmpty(oppDetails.m_nickName) ? oppDetails.GetNameDisplay() : I2.Loc.ScriptLocalization.Get(oppDetails.m_nickName);
				t = string.Format(I2.Loc.ScriptLocalization.Get(narrationData.Text), oppFullName);
			}
		}
		else
		{
			oppDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacterByCharacterName(GameManager.Instance.CurrentEpisode.GetDifficulty(diffIndex).Nodes[nodeIndex].m_nodeFightList[GameManager.Instance.CurrentFightIndex].m_opponentList[0].m_eName);
			
			if(oppDetails != null) 
			{
				string oppFullName = string.IsNullOrEmpty(oppDetails.m_nickName) ? oppDetails.GetNameDisplay() : I2.Loc.ScriptLocalization.Get(oppDetails.m_nickName);
				t = string.Format(I2.Loc.ScriptLocalization.Get(narrationData.Text), oppFullName);
			}
		}
		
		// Falls back first to the localized text without a name, then to the raw key itself.
		if(string.IsNullOrEmpty(t))
		{
			t = I2.Loc.ScriptLocalization.Get(narrationData.Text);
		}
		if(string.IsNullOrEmpty(t))
		{
			t = narrationData.Text;
		}
		
		textureCharacter.mainTexture = Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Characters/{0}", narrationData.Icon));
		
		// Waits for the panel's enable or disable tween to finish before typing.
		while(InTransition) { yield return 0; }
		
		textActive = true;
		textFull = t;
		
		charMax  = textFull.Length;
		// Characters per step = 100 / ceil(1 / frame time), capped at the text length. At 60 fps
		// that is 100/60 = 1; at 30 fps, 3; above 100 fps the integer division gives 0, and the
		// count check then stops after one character.
		countMax = Mathf.Min(CHARS_PER_SECOND / Mathf.CeilToInt(1f / Time.unscaledDeltaTime), charMax);
		
		ResetText(textFull);
		
		while(textOffset < textFull.Length && textActive)
		{
			// textPause is read here, but none of the code shown ever sets it.
			while(textPause) { yield return 0; }
			
			lastOffset = textOffset;
			count = 0;
			delay = 0f;
			
			// Keeps advancing one character at a time until a pause is due or the per-step count
			// is reached.
			while(delay <= 0f)
			{
				textOffset++;
				count++;
				
				if(labelDialogue.supportEncoding)
				{
					// With encoding on, NGUI's ParseSymbol moves textOffset past any markup
					// symbol, so tags are never shown half-written.
					do { } while(NGUIText.ParseSymbol(textFull, ref textOffset));
				}
				
				if(textOffset > textFull.Length)
					break;
				
				delay = 0f;
				// c is the character just revealed; past the end it is treated as a newline.
				char c = lastOffset < textFull.Length
					? textFull[lastOffset]: '\n';
				
				if(c == '\n')
				{
					delay = DELAY_NEWLINE;
				}
				else if(lastOffset + 1 == textFull.Length || textFull[lastOffset + 1] <= ' ')
				{
					if(c == '.')
					{
						// An ellipsis adds 1.5 seconds instead of the normal period pause.
						if(lastOffset + 2 < textFull.Length
							&& textFull[lastOffset + 1] == '.'
							&& textFull[lastOffset + 2] == '.')
						{
							delay += 1.5f;
							lastOffset += 2;
						}
						else
						{
							delay = DELAY_PERIOD;
						}
					}
					else if(c == '!' || c == '?' || c == ',')
					{
						delay = DELAY_PERIOD;
					}
				}
				
				if(count >= countMax || count >= charMax)
				{
					break;
				}
			}
			
			// Once the whole text is reached, the loop ends and FinishText shows the complete
			// line.
			if(textOffset >= charMax)
			{
				break;
			}
			
			labelDialogue.text = textFull.Substring(0, textOffset);
			
			// Waits the punctuation pause in real seconds, otherwise just one frame.
			if(delay > 0f) 
				yield return StartCoroutine(Utility.WaitForRealSeconds(delay));
			else
				yield return 0;
		}
		
		FinishText();
	}
	
	/// <summary>
	/// Measures the full text once so the label can be sized and anchored for it, then empties the
	/// label so typing starts from blank. The ParseSymbol call skips a leading markup symbol.
	/// </summary>
	private void ResetText(string text)
	{
		// Prepare text for animation
		textOffset = 0;
		NGUIText.ParseSymbol(text, ref textOffset);
		
		// Hides the continue prompt while a new line is being prepared.
		labelContinue.enabled = false;
		labelDialogue.text = text;
		labelDialogue.pivot = UIWidget.Pivot.Center;
		// ResizeFreely lets the label's printed size report the text's natural one-line width for
		// ResizeText.
		labelDialogue.overflowMethod = UILabel.Overflow.ResizeFreely;
		
		if(!string.IsNullOrEmpty(text))
		{
			ResizeText();
			labelDialogue.text = string.Empty;
		}
	}
	
	private void ResizeText()
	{
		float printedSize = labelDialogue.printedSize.x;
		
		// Short single-line text (over 10 and under labelWidth wide) is anchored at its leading
		// edge, offset by half its width. That keeps it centred while letters appear in reading
		// order, mirrored for right-to-left languages.
		if(printedSize < labelWidth && printedSize > 10)
		{
			labelDialogue.pivot = I2.Loc.LocalizationManager.IsRight2Left
				? UIWidget.Pivot.Right : UIWidget.Pivot.Left;
			labelDialogue.cachedTransform.localPosition = new Vector3((I2.Loc.LocalizationManager.IsRight2Left ? printedSize : -printedSize) / 2f, 0f);
		}
		else
		{
			// Longer text wraps at labelWidth and grows in height from the top-leading corner.
			labelDialogue.cachedTransform.localPosition = Vector3.zero;
			labelDialogue.width = labelWidth;
			labelDialogue.overflowMethod = UILabel.Overflow.ResizeHeight;
			labelDialogue.pivot = I2.Loc.LocalizationManager.IsRight2Left
				? UIWidget.Pivot.TopRight : UIWidget.Pivot.TopLeft;
			
			printedSize = labelDialogue.printedSize.y;
			
			// Text 190 or more units tall is shrunk to fit the banner height; otherwise it is
			// centred vertically by its own height.
			if(printedSize >= BANNER_HEIGHT)
			{
				labelDialogue.overflowMethod = UILabel.Overflow.ShrinkContent;
				labelDialogue.height = BANNER_HEIGHT;
				labelDialogue.cachedTransform.localPosition = new Vector3((I2.Loc.LocalizationManager.IsRight2Left ? labelWidth : -labelWidth) / 2f, (BANNER_HEIGHT / 2f) - labelDialogue.spacingY);
			}
			else
			{
				labelDialogue.cachedTransform.localPosition = new Vector3((I2.Loc.LocalizationManager.IsRight2Left ? labelWidth : -labelWidth) / 2f, printedSize / 2f);
			}
		}
	}
	
	/// <summary>
	/// Shows the whole line at once and ends typing; it is also reached when a skip tap clears
	/// textActive.
	/// </summary>
	public void FinishText()
	{
		textOffset = textFull.Length;
		labelDialogue.text = textFull;
		textActive = false;
		
		// Re-measures only if the label is still in ResizeFreely, i.e. the single-line layout was
		// not replaced by wrapping.
		if(labelDialogue.overflowMethod == UILabel.Overflow.ResizeFreely)
		{
			ResizeText();
		}
	}
	
	/// <summary>
	/// Shows the continue prompt and waits each frame until a skip tap sets textSkip.
	/// </summary>
	private IEnumerator DelayedTextDelay()
	{
		labelContinue.enabled = textContinue;
		textSkip = false;
		
		while(!textSkip)
		{
			yield return 0;
		}
		
		labelContinue.enabled = false;
	}
	
	/// <summary>
	/// Builds the display list for a fight. It returns null unless the current language name
	/// contains "English", the story's losing streak is 0 and at least one message was found.
	/// </summary>
	public static List<NarrationDataDisplay> GetNarrationData(NodeFight nodeFight)
	{
		if(!Utility.Contains(I2.Loc.LocalizationManager.CurrentLanguage, "English")) 
			return null;
		
		int storyIndex = GameManager.Instance.StoryModeMgr.StoryIndex;
		
		List<NarrationDataDisplay> ret = new List<NarrationDataDisplay>();
		if(nodeFight.NarrationNodeList != null && nodeFight.NarrationNodeList.Count > 0)
		{
			for(int i = 0; i < nodeFight.NarrationNodeList.Count; i++)
			{
                bool isRival = false;
                bool isOpponent = false;
				NarrationNode narrationNode = nodeFight.NarrationNodeList[i];

                eStoryLineTypes storyLine = GameManager.Instance.CurrentEpisode.m_storyLine;

                // NONE or MAX are not usable story lines, so they fall back to STORY_1.
                if (storyLine == eStoryLineTypes.NONE || storyLine == eStoryLineTypes.MAX)
                {
                    storyLine = eStoryLineTypes.STORY_1;
                }

				if(narrationNode != null)
				{
					eSpeakerType speakerType = eSpeakerType.NONE;
					eRarity speakerRarity = eRarity.NONE;
                    string speakerIcon = string.Empty;

					// The named NPC speaker types use fixed portrait textures.
					if(narrationNode.m_speakerType == eSpeakerType.NPC_TRIPLE_H)
					{
						speakerType = narrationNode.m_speakerType;
						speakerIcon = "TripleH_NPC";
					}
                    else if (narrationNode.m_speakerType == eSpeakerType.NPC_VINCE_McMAHON)
                    {
                        speakerType = narrationNode.m_speakerType;
                        speakerIcon = "VinceMcmahon_NPC";
                    }
					else if(narrationNode.m_speakerType == eSpeakerType.OPPONENT)
					{
						// The opponent's character name is cast to eSpeakerType so it can match
						// narration entries keyed by speaker type.
						speakerType = (eSpeakerType)nodeFight.m_opponentList[0].m_eName;
						speakerRarity = nodeFight.m_opponentList[0].m_eRarityType;
						CharacterDetails character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(nodeFight.m_opponentList[0].m_eName, nodeFight.m_opponentList[0].m_eRarityType, false); 
						// A speaker whose character cannot be found is dropped, with no text added
						// for that node.
						if(character == null)
						{
							//dont add this narration image
							continue;
						}
						speakerIcon = character.GetCharacterIcon(true);
						isOpponent = true;
					}
					else if (narrationNode.m_speakerType == eSpeakerType.RIVAL)
					{
						speakerType = (eSpeakerType)GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalCharacter;
						speakerRarity = GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalRarity;
						CharacterDetails character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalCharacter, GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentRivalRarity, false);
						if(character == null)
						{
							//dont add this narration image
							continue;
						}
						speakerIcon = character.GetCharacterIcon(true);
						isRival = true;
						
						// Before dynamic episode generation starts, rival messages from
						// RIVAL_LOSE_PRE_MSG onward are looked up under the generic RIVAL speaker.
						if((GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).IsDynamicEpisodeGenerationStarted == false)
							&& (int)narrationNode.m_messageType >= (int)eMessageType.RIVAL_LOSE_PRE_MSG)
						{
							speakerType = eSpeakerType.RIVAL;
						}
					}
					else if(nodeFight.m_fightType == eFightType.FIGHT_SURPRISE)
					{
						speakerType = narrationNode.m_speakerType;
						CharacterDetails character = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(nodeFight.m_surpriseID, nodeFight.m_surpriseRarity, false);
						if(character == null)
						{
							//dont add this narration image
							continue;
						}
						speakerIcon = character.GetCharacterIcon(true);
					}
					else
					{
						speakerType = narrationNode.m_speakerType;
						speakerIcon = speakerType.ToString();
						
						// Other speakers use their enum name as the icon; without a star suffix it
						// tries _STAR_1 through _STAR_4. For speaker X it loads X_STAR_1 first and
						// keeps the first texture found, else it uses "None".
						if(!speakerIcon.Contains("_STAR"))
						{
							string foundIcon = string.Empty;
							string starIcon = string.Empty;
							int star = 1;
							int starMax = 4;
							
							while(string.IsNullOrEmpty(foundIcon) && star <= starMax)
							{
								starIcon = speakerIcon + string.Format("_STAR_{0}", star);
								if(Resources.Load<Texture>(string.Format("03_UI_Assets/Textures/Characters/{0}", starIcon)) != null)
									foundIcon = starIcon;
								else
									star++;
							}
							
							speakerIcon = (string.IsNullOrEmpty(foundIcon) ? "None" : foundIcon);
						}
					}
                    
					string message = string.Empty;
					string narrationMessage = string.Empty;
					
					// && binds tighter than ||, so the fixed-season tables are used in three
					// cases: PvE events, any storyIndex of 0 or above, or index -1 before dynamic
					// generation or in a generated fixed season.
					if(GameManager.Instance.CurrentMode == eGameMode.PVE_EVENT || storyIndex == -1 && (GameManager.Instance.ProgressionData.GetStoryModeData(-1).IsDynamicEpisodeGenerationStarted == false || GameManager.Instance.ProgressionData.GetStoryModeData(-1).m_bGeneratedEpisodeinFixedSeason == true) || storyIndex >= 0)
					{
						foreach(CharacterNarrationData characterNarrationData in GameManager.Instance.NarrationDataForFixedSeason.m_storyLineDataList[(int)storyLine].m_characterList)
						{
							if(characterNarrationData.m_speakerType == speakerType)
							{
								foreach(MessageData messageData in characterNarrationData.m_messageData)
								{
									if(messageData.m_messageType == narrationNode.m_messageType
										&& messageData.m_listofMessageList.Count > 0)
									{
										// Picks a random message from each matching entry; if
										// several entries match, the last one wins.
										message = messageData.m_listofMessageList[UnityEngine.Random.Range(0, messageData.m_listofMessageList.Count)];
									}
								}
							}
						}
					}
					else
					{
						bool isFirstEpisode = GameManager.Instance.ProgressionData.GetStoryModeData(-1).CurrentEpisodeIndex == 0;
						bool isLastEpisode = GameManager.Instance.ProgressionData.GetStoryModeData(-1).CurrentEpisodeIndex == (GameManager.Instance.ProgressionData.GetStoryModeData(-1).CurrentSeasonLength - 1);
						
						// Node 0 of a dynamic season uses season narration. The first episode uses
						// the intro, the last uses the outro and all others use the generic text,
						// each indexed by message type.
						if(GameManager.Instance.ProgressionData.GetStoryModeData(-1).CurrentNodeIndex == 0)
						{
							foreach(SeasonSpeakerDetails speakerDetails in GameManager.Instance.SeasonNarrationData.m_Stories[(int)storyLine].m_Details)
							{
								if(speakerDetails.m_SpeakerType == speakerType || (isRival && speakerDetails.m_SpeakerType == eSpeakerType.RIVAL))
								{
									foreach(SeasonNarrationAttributes attributes in speakerDetails.m_Attributes)
									{
										if(isFirstEpisode && attributes.m_Category == NarrationCategory.Season_Intro)
										{
											message = attributes.m_MessageList[(int)narrationNode.m_messageType];
											break;
										}
										else if(!isFirstEpisode && isLastEpisode && attributes.m_Category == NarrationCategory.Season_Outro)
										{
											message = attributes.m_MessageList[(int)narrationNode.m_messageType];
											break;
										}
										else if(!isFirstEpisode && !isLastEpisode && attributes.m_Category == NarrationCategory.Season_Generic)
										{
											message = attributes.m_MessageList[(int)narrationNode.m_messageType];
											break;
										}
									}
								}
							}
						}
                        else
						{
							// Later nodes use episode narration matching both fight type and match
							// type. Opponent-slot entries go to narrationMessage, which is added
							// before the speaker's own message.
							foreach(EpisodeSpeakerDetails speakerDetails in GameManager.Instance.EpisodeNarrationData.m_Stories[(int)storyLine].m_Details)
							{
                                if (isOpponent && speakerDetails.m_SpeakerType == eSpeakerType.OPPONENT) 
								{
									foreach(EpisodeNarrationAttributes attributes in speakerDetails.m_Attributes)
									{
										if(attributes.m_FightType == nodeFight.m_fightType && nodeFight.m_matchType == attributes.m_MatchType) 
											narrationMessage = attributes.m_MessageList[(int)narrationNode.m_messageType];
									}
								}

								if(speakerDetails.m_SpeakerType == speakerType || (isRival && speakerDetails.m_SpeakerType == eSpeakerType.RIVAL))
								{
									foreach(EpisodeNarrationAttributes attributes in speakerDetails.m_Attributes)
									{
										if(attributes.m_FightType == nodeFight.m_fightType 
											&& nodeFight.m_matchType == attributes.m_MatchType) message = attributes.m_MessageList[(int)narrationNode.m_messageType];
									}
								}
							}
						}
					}

                    if (!string.IsNullOrEmpty(narrationMessage))
                    {
                        ret.Add(new NarrationDataDisplay(speakerIcon, narrationMessage));
                    }

					if(!string.IsNullOrEmpty(message)) 
						ret.Add(new NarrationDataDisplay(speakerIcon, message));
				}
			}
		}
		
		return (GameManager.Instance.ProgressionData.GetStoryModeData(storyIndex).CurrentLosingStreak == 0 && ret.Count > 0 ? ret : null);
	}
	
	// Event Handler
	private void OnButton_Skip()
	{
		if(textActive) textActive = false;
		else if(!textSkip) textSkip = true;
	}
}
