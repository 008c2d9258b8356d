/*
 * Runs a tutorial banner that other code drives through static events: slide in or out, height,
 * input-hint animations, a lifted and highlighted widget, background dimming, host portrait and
 * typed text. A text request localizes each key and types it out at about 100 characters per
 * second, pausing after punctuation. With blocking set, it waits for the skip button between lines
 * and then fires a one-shot callback. The skip button shares state with the typing loop: the first
 * press completes the current line and the next press advances. Layout widths are computed once in
 * InitializePanel, and the events are subscribed there as well.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class PanelTutorial : PanelBase
{
	public delegate void TutorialTextCallback();

	public static Action<bool, bool, bool> OnTutorialEnableEvent;

	public static Action<float> OnTutorialHeightEvent;

	public static Action<string, Vector3, bool> OnTutorialInputEvent;

	public static Action<GameObject, bool, bool> OnTutorialWidgetEvent;

	public static Action<bool, bool, bool> OnTutorialHideEvent;

	public static Action<List<string>, bool, TutorialTextCallback> OnTutorialTextEvent;

	public static Action<eTutorialTextType> OnTutorialTextTypeEvent;

	public static Action<bool> OnTutorialBlockEvent;

	public static Action<bool> OnTutorialContinueEvent;

	private const int CHARS_PER_SECOND = 100;

	private const float DELAY_PERIOD = 0.5f;

	private const float DELAY_NEWLINE = 0.5f;

	private const int BANNER_INIT = 384;

	private const int BANNER_HEIGHT = 190;

	private const float ALPHA_DARKEN = 0.5f;

	private const float WIDTH_EDGE = 18f;

	private const float WIDTH_SPACE = 12f;

	private const float WIDTH_CHARACTER = 460f;

	private const float WIDTH_BUFFER = 16f;

	private const string SPRITE_TH_TALKING = "tutor_HostA_Talking";

	private const string SPRITE_TH_SMIRK = "tutor_HostA_SmileSmirk";

	private const string SPRITE_TH_ANGRY = "tutor_HostA_Angry";

	private const string SPRITE_TH_SERIOUS = "tutor_HostA_Serious";

	private const string SPRITE_VM_TALKING = "tutor_HostB_Talking";

	private const string SPRITE_VM_SMIRK = "tutor_HostB_Smirk";

	private const string SPRITE_VM_SERIOUS = "tutor_HostB_Serious";

	public UISprite spriteBackground;

	public GameObject objText;

	public UISprite spriteBanner;

	public UISprite spriteInlay;

	public UILabel labelContinue;

	public UILabel labelTutorial;

	public GameObject objCharacter;

	public UISprite spriteCharacter;

	public Animator animInput;

	public UIWidget widgetHighlight;

	public GameObject objSkip;

	/// <summary>
	/// Holds the localized line being typed. textOffset is how many of its characters are shown,
	/// including skipped markup.
	/// </summary>
	private string textFull = string.Empty;

	private int textOffset;

	private int textCharacter;

	/// <summary>
	/// Stays true while a line is still typing. Clearing it, as the skip button does, makes the
	/// typing loop exit and show the whole line.
	/// </summary>
	private bool textActive;

	/// <summary>
	/// Set by the skip button to release the wait between blocking lines.
	/// </summary>
	private bool textSkip;

	private bool textPause;

	private bool textContinue = true;

	private int bannerWidth;

	private int labelWidth;

	private float bannerOffset;

	private float bannerOffsetRaised;

	private Vector3 posTextOn;

	private Vector3 posTextOff;

	/// <summary>
	/// Decided once at init from whether the game is in the menu state. It changes how re-enabling
	/// behaves and whether the skip object is hidden after a sequence.
	/// </summary>
	private bool bannerMenu;

	private TutorialTextCallback _callback;

	/// <summary>
	/// Original parent and local position of the widget lifted by OnTutorialWidget. There is only
	/// one slot, so a second lift before a restore overwrites it.
	/// </summary>
	private Transform widgetParent;

	private Vector3 widgetPos;

	public override void InitializePanel()
	{
		ResetText(string.Empty);
		if (GameManager.State == eGameState.MENU)
		{
			bannerMenu = true;
		}
		else
		{
			bannerMenu = false;
		}
		spriteBackground.alpha = 0.75f;
		// Puts the banner's centre half its height above the bottom edge, so it sits flush with
		// the screen bottom. For example, with a height of 1080 and a banner 256 high the result
		// is -540 + 128 = -412.
		posTextOn = new Vector3(0f, (0f - UIManager.RelativeSize.y) / 2f + (float)spriteBanner.height / 2f);
		posTextOff = new Vector3(0f, -2048f);
		bannerOffset = posTextOn.y;
		bannerOffsetRaised = bannerOffset + 256f;
		float num = UIManager.RelativeSize.x;
		float num2 = 36f;
		// This layout narrows the usable width by 208, drops the 36-unit overhang and lifts both
		// banner positions by 48.
		if (UIManager.ResolutionX)
		{
			bannerOffset += 48f;
			bannerOffsetRaised += 48f;
			num -= 208f;
			num2 = 0f;
		}
		spriteBanner.width = Mathf.CeilToInt(num + num2);
		// The inlay fills the width left after the 460-wide character area and two 18-unit edges,
		// plus 12 of spacing. For example, a width of 1920 gives 1920 - 460 - 36 + 12 = 1436.
		spriteInlay.width = Mathf.CeilToInt(num - 460f - 36f + 12f);
		// Right-aligns the inlay 18 units in from the edge. With the numbers above that is 960 -
		// 18 - 718 = 224.
		spriteInlay.cachedTransform.localPosition = new Vector3(num / 2f - 18f - (float)spriteInlay.width / 2f, 0f);
		// Centres the character in its 460-wide area 18 units from the left edge, so a width of
		// 1920 gives -960 + 248 = -712.
		objCharacter.transform.localPosition = new Vector3((0f - num) / 2f + 18f + 230f, 0f);
		labelContinue.width = spriteInlay.width;
		// Wrapped text uses the inlay width less 72 of padding, so 1436 becomes 1364.
		labelWidth = Mathf.CeilToInt(spriteInlay.width - 72);
		// Snaps the banner off screen right away, so the first enable slides it in from below.
		TweenPosition.Begin(objText, 0f, posTextOff);
		OnTutorialEnableEvent = (Action<bool, bool, bool>)Delegate.Combine(OnTutorialEnableEvent, new Action<bool, bool, bool>(OnTutorialEnable));
		OnTutorialHeightEvent = (Action<float>)Delegate.Combine(OnTutorialHeightEvent, new Action<float>(OnTutorialHeight));
		OnTutorialInputEvent = (Action<string, Vector3, bool>)Delegate.Combine(OnTutorialInputEvent, new Action<string, Vector3, bool>(OnTutorialInput));
		OnTutorialWidgetEvent = (Action<GameObject, bool, bool>)Delegate.Combine(OnTutorialWidgetEvent, new Action<GameObject, bool, bool>(OnTutorialWidget));
		OnTutorialHideEvent = (Action<bool, bool, bool>)Delegate.Combine(OnTutorialHideEvent, new Action<bool, bool, bool>(OnTutorialHide));
		OnTutorialTextEvent = (Action<List<string>, bool, TutorialTextCallback>)Delegate.Combine(OnTutorialTextEvent, new Action<List<string>, bool, TutorialTextCallback>(OnTutorialText));
		OnTutorialTextTypeEvent = (Action<eTutorialTextType>)Delegate.Combine(OnTutorialTextTypeEvent, new Action<eTutorialTextType>(OnTutorialTextType));
		OnTutorialBlockEvent = (Action<bool>)Delegate.Combine(OnTutorialBlockEvent, new Action<bool>(OnTutorialBlock));
		OnTutorialContinueEvent = (Action<bool>)Delegate.Combine(OnTutorialContinueEvent, new Action<bool>(OnTutorialContinue));
	}

	public override void DestroyPanel()
	{
		OnTutorialEnableEvent = (Action<bool, bool, bool>)Delegate.Remove(OnTutorialEnableEvent, new Action<bool, bool, bool>(OnTutorialEnable));
		OnTutorialHeightEvent = (Action<float>)Delegate.Remove(OnTutorialHeightEvent, new Action<float>(OnTutorialHeight));
		OnTutorialInputEvent = (Action<string, Vector3, bool>)Delegate.Remove(OnTutorialInputEvent, new Action<string, Vector3, bool>(OnTutorialInput));
		OnTutorialWidgetEvent = (Action<GameObject, bool, bool>)Delegate.Remove(OnTutorialWidgetEvent, new Action<GameObject, bool, bool>(OnTutorialWidget));
		OnTutorialHideEvent = (Action<bool, bool, bool>)Delegate.Remove(OnTutorialHideEvent, new Action<bool, bool, bool>(OnTutorialHide));
		OnTutorialTextEvent = (Action<List<string>, bool, TutorialTextCallback>)Delegate.Remove(OnTutorialTextEvent, new Action<List<string>, bool, TutorialTextCallback>(OnTutorialText));
		OnTutorialTextTypeEvent = (Action<eTutorialTextType>)Delegate.Remove(OnTutorialTextTypeEvent, new Action<eTutorialTextType>(OnTutorialTextType));
		OnTutorialBlockEvent = (Action<bool>)Delegate.Remove(OnTutorialBlockEvent, new Action<bool>(OnTutorialBlock));
		OnTutorialContinueEvent = (Action<bool>)Delegate.Remove(OnTutorialContinueEvent, new Action<bool>(OnTutorialContinue));
	}

	public override void PrepareEnablePanel(bool instant)
	{
		// Uses posTextOn as it stands, so a raised or custom height set before enabling takes
		// effect here.
		TweenPosition.Begin(objText, (!instant) ? delayOn : 0f, posTextOn);
		labelTutorial.alpha = 0f;
		ResetText(string.Empty);
	}

	public override void PrepareDisablePanel(bool instant)
	{
		TweenAlpha.Begin(labelTutorial.cachedGameObject, (!instant) ? (delayOff / 2f) : 0f, 0f);
		TweenPosition.Begin(objText, (!instant) ? delayOff : 0f, posTextOff);
		// Stops any typing, waits and callbacks in progress. A pending callback is not fired.
		StopAllCoroutines();
	}

	private void ResetText(string text)
	{
		textOffset = 0;
		// NGUI's ParseSymbol steps textOffset past any markup symbol at the start, so typing never
		// reveals a half-written tag.
		NGUIText.ParseSymbol(text, ref textOffset);
		labelContinue.enabled = false;
		labelTutorial.text = text;
		labelTutorial.pivot = UIWidget.Pivot.Center;
		labelTutorial.overflowMethod = UILabel.Overflow.ResizeFreely;
		// The layout is measured on the full line and then the label is cleared. Typing then fills
		// a box that is already sized and does not jump as it grows.
		if (!string.IsNullOrEmpty(text))
		{
			ResizeText();
			labelTutorial.text = string.Empty;
		}
	}

	private void ResizeText()
	{
		float x = labelTutorial.printedSize.x;
		// A line narrower than the wrap width keeps its free size but anchors left at minus half
		// its width. The text then ends up centred yet grows from left to right; for example, a
		// printed width of 800 is placed at x = -400.
		if (x < (float)labelWidth)
		{
			labelTutorial.pivot = UIWidget.Pivot.Left;
			labelTutorial.cachedTransform.localPosition = new Vector3((0f - x) / 2f, 0f);
			return;
		}
		labelTutorial.cachedTransform.localPosition = Vector3.zero;
		labelTutorial.width = labelWidth;
		labelTutorial.overflowMethod = UILabel.Overflow.ResizeHeight;
		labelTutorial.pivot = UIWidget.Pivot.TopLeft;
		float y = labelTutorial.printedSize.y;
		// Text that wraps to 190 or more shrinks to fit a 190-high box whose top sits at 95, half
		// of 190. Shorter wrapped text has its top at half its height, so the block is centred
		// vertically.
		if (y >= 190f)
		{
			labelTutorial.overflowMethod = UILabel.Overflow.ShrinkContent;
			labelTutorial.height = 190;
			labelTutorial.cachedTransform.localPosition = new Vector3((float)(-labelWidth) / 2f, 95f - labelTutorial.spacingY);
		}
		else
		{
			labelTutorial.cachedTransform.localPosition = new Vector3((float)(-labelWidth) / 2f, y / 2f);
		}
	}

	public void FinishText()
	{
		textOffset = textFull.Length;
		labelTutorial.text = textFull;
		textActive = false;
		// Only single-line layouts keep ResizeFreely, so only they are measured again on the full
		// text. Wrapped layouts keep the box set up before typing.
		if (labelTutorial.overflowMethod == UILabel.Overflow.ResizeFreely)
		{
			ResizeText();
		}
	}

	private IEnumerator DelayedUpdateTutorial(List<string> text, bool block)
	{
		labelTutorial.text = string.Empty;
		TweenAlpha.Begin(labelTutorial.cachedGameObject, delayOn, 1f);
		objSkip.SetActive(block);
		yield return StartCoroutine(Utility.WaitForRealSeconds(delayOn));
		// Typing waits for the panel transition and any running slide tween to end, so it starts
		// only once the banner has settled.
		while (InTransition)
		{
			yield return 0;
		}
		while (objText.GetComponent<TweenPosition>() != null && objText.GetComponent<TweenPosition>().enabled)
		{
			yield return 0;
		}
		// Each key is typed in order. With blocking on, a skip press is needed after every line,
		// including the last, before the callback runs.
		for (int i = 0; i < text.Count; i++)
		{
			yield return StartCoroutine("DelayedUpdateText", text[i]);
			if (block)
			{
				yield return StartCoroutine("DelayedTextDelay");
			}
		}
		// The callback fires once and is cleared. With an empty list it fires as soon as the waits
		// are over.
		if (_callback != null)
		{
			_callback();
			_callback = null;
		}
		if (!bannerMenu && block)
		{
			objSkip.SetActive(false);
		}
	}

	private IEnumerator DelayedUpdateText(string t)
	{
		int lastOffset = 0;
		int count = 0;
		float delay = 0f;
		textActive = true;
		textFull = ScriptLocalization.Get(t);
		int charMax = textFull.Length;
		// Sets how many characters are shown per frame to approach 100 per second, using integer
		// division. At 60 fps, 100 / 60 = 1; at 30 fps, 100 / 30 = 3. Above 100 fps the result is
		// 0, but the count check still stops after one character because count is then 1.
		int countMax = Mathf.Min(100 / Mathf.CeilToInt(1f / Time.unscaledDeltaTime), charMax);
		ResetText(textFull);
		while (textOffset < textFull.Length && textActive)
		{
			while (textPause)
			{
				yield return 0;
			}
			lastOffset = textOffset;
			count = 0;
			delay = 0f;
			// Reveals characters until a pause is due or the frame's quota is used.
			while (delay <= 0f)
			{
				textOffset++;
				count++;
				if (labelTutorial.supportEncoding)
				{
					// Markup symbols are skipped whole, so colour tags and similar markup add no
					// typing time.
					while (NGUIText.ParseSymbol(textFull, ref textOffset))
					{
					}
				}
				if (textOffset > textFull.Length)
				{
					break;
				}
				delay = 0f;
				// The pause is chosen from the first character of this step. A newline gives 0.5
				// s. A full stop, '!', '?' or ',' gives 0.5 s when the next character is
				// whitespace or the line ends.
				char c = ((lastOffset >= textFull.Length) ? '\n' : textFull[lastOffset]);
				if (c == '\n')
				{
					delay = 0.5f;
				}
				else if (lastOffset + 1 == textFull.Length || textFull[lastOffset + 1] <= ' ')
				{
					if (c == '.')
					{
						if (lastOffset + 2 < textFull.Length && textFull[lastOffset + 1] == '.' && textFull[lastOffset + 2] == '.')
						{
							delay += 1.5f;
							lastOffset += 2;
						}
						else
						{
							delay = 0.5f;
						}
					}
					else if (c == '!' || c == '?' || c == ',')
					{
						delay = 0.5f;
					}
				}
				if (count >= countMax || count >= charMax)
				{
					break;
				}
			}
			// Reaching the end leaves the loop, and FinishText then shows the complete line with
			// its final layout.
			if (textOffset >= charMax)
			{
				break;
			}
			labelTutorial.text = textFull.Substring(0, textOffset);
			if (delay > 0f)
			{
				yield return StartCoroutine(Utility.WaitForRealSeconds(delay));
			}
			else
			{
				yield return 0;
			}
		}
		FinishText();
	}

	private IEnumerator DelayedTextDelay()
	{
		// Shows the continue prompt only when it has not been turned off through
		// OnTutorialContinueEvent.
		labelContinue.enabled = textContinue;
		textSkip = false;
		while (!textSkip)
		{
			yield return 0;
		}
		labelContinue.enabled = false;
	}

	private void OnTutorialEnable(bool enable, bool raised, bool instant)
	{
		if (enable)
		{
			// Only chooses the target height. Moving the banner happens when the panel is enabled.
			posTextOn.y = ((!raised) ? bannerOffset : bannerOffsetRaised);
			// In the menu an already active banner is not enabled again; only its text is cleared.
			if (bannerMenu && Active)
			{
				labelTutorial.alpha = 0f;
				ResetText(string.Empty);
			}
			else
			{
				Enable(instant);
			}
		}
		else
		{
			Disable(instant);
		}
	}

	private void OnTutorialHeight(float height)
	{
		// Adds the same 48-unit lift that InitializePanel uses for this layout, then snaps the
		// banner to the new height.
		if (UIManager.ResolutionX)
		{
			height += 48f;
		}
		posTextOn.y = height;
		TweenPosition.Begin(objText, 0f, posTextOn);
	}

	private void OnTutorialText(List<string> text, bool block, TutorialTextCallback callback)
	{
		// A new list replaces any running sequence, and its callback overwrites the previous one
		// without firing it. A null list stops typing and clears the label.
		if (text != null)
		{
			_callback = callback;
			StopAllCoroutines();
			StartCoroutine(DelayedUpdateTutorial(text, block));
		}
		else
		{
			StopAllCoroutines();
			ResetText(string.Empty);
		}
	}

	private void OnTutorialTextType(eTutorialTextType type)
	{
		switch (type)
		{
		case eTutorialTextType.TH_TALKING:
			spriteCharacter.spriteName = SPRITE_TH_TALKING;
			break;
		case eTutorialTextType.TH_SMIRK:
			spriteCharacter.spriteName = SPRITE_TH_SMIRK;
			break;
		case eTutorialTextType.TH_ANGRY:
			spriteCharacter.spriteName = SPRITE_TH_ANGRY;
			break;
		case eTutorialTextType.TH_SERIOUS:
			spriteCharacter.spriteName = SPRITE_TH_SERIOUS;
			break;
		case eTutorialTextType.VM_TALKING:
			spriteCharacter.spriteName = SPRITE_VM_TALKING;
			break;
		case eTutorialTextType.VM_SMIRK:
			spriteCharacter.spriteName = SPRITE_VM_SMIRK;
			break;
		case eTutorialTextType.VM_SERIOUS:
			spriteCharacter.spriteName = SPRITE_VM_SERIOUS;
			break;
		}
		// Types with no matching case keep the current sprite. Either way the sprite is resized to
		// its native pixel size.
		spriteCharacter.MakePixelPerfect();
	}

	private void OnTutorialBlock(bool block)
	{
		objSkip.SetActive(block);
	}

	private void OnTutorialContinue(bool enabled)
	{
		textContinue = enabled;
	}

	private void OnTutorialInput(string anim, Vector3 pos, bool local)
	{
		if (!string.IsNullOrEmpty(anim))
		{
			if (!animInput.gameObject.activeSelf)
			{
				animInput.gameObject.SetActive(true);
			}
			// Restarts the hint animation from time zero on layer 0. The position is then set
			// locally or in world space as requested.
			animInput.Play(anim, 0, 0f);
			if (local)
			{
				animInput.transform.localPosition = pos;
			}
			else
			{
				animInput.transform.position = pos;
			}
		}
		else if (animInput.gameObject.activeSelf)
		{
			animInput.gameObject.SetActive(false);
		}
	}

	private void OnTutorialWidget(GameObject obj, bool set, bool highlight)
	{
		if (set)
		{
			// The original parent and local position are stored so the restore call can put the
			// object back exactly.
			widgetParent = obj.transform.parent;
			widgetPos = obj.transform.localPosition;
			// Moving the object under this panel lifts it above the tutorial overlay.
			obj.transform.parent = base.transform;
			if (highlight)
			{
				// Centres the highlight on the object's widget. A highlight request needs a
				// UIWidget on the object.
				widgetHighlight.cachedTransform.position = obj.GetComponent<UIWidget>().worldCenter;
				widgetHighlight.alpha = 1f;
			}
			else
			{
				widgetHighlight.alpha = 0f;
			}
		}
		else
		{
			obj.transform.parent = widgetParent;
			obj.transform.localPosition = widgetPos;
			widgetParent = null;
			widgetHighlight.alpha = 0f;
		}
		// Tells NGUI the parent changed, so the object is drawn by its new panel.
		NGUITools.MarkParentAsChanged(obj);
	}

	private void OnTutorialHide(bool hide, bool darken, bool instant)
	{
		// The background goes fully clear only when hiding without darkening. In every other case
		// it tweens to 0.5 alpha.
		TweenAlpha.Begin(spriteBackground.cachedGameObject, (!instant) ? 0.25f : 0f, (!hide) ? 0.5f : ((!darken) ? 0f : 0.5f));
		TweenAlpha.Begin(objText, (!instant) ? 0.25f : 0f, (!hide) ? 1f : 0f);
	}

	private void OnButton_Skip()
	{
		// The first press finishes the line being typed. A later press releases the wait between
		// blocking lines.
		if (textActive)
		{
			textActive = false;
		}
		else if (!textSkip)
		{
			textSkip = true;
		}
	}
}
