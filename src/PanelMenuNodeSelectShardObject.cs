/*
 * Shows progress toward the current game mode's gacha reward as a shard counter and animates newly
 * earned shards into it. SetShards stores the mode and difficulty and sets up the art shared by
 * the static shard and a flying copy. When both progress flags are set, it draws the count as it
 * stood before this fight's shards. A TallyShards overload then places the flying copy near a node
 * or at a world point and runs DelayedTallyShards, which flies the earned amount in, ticks the
 * number up to the new total and, on reaching the limit, plays DelayedUnlock. Once the limit is
 * shown, collectActive lets the collect button open the loot screen for this mode's gacha.
 */
using UnityEngine;
using System.Collections;

public class PanelMenuNodeSelectShardObject : MonoBehaviour
{
	private const float TIME_TALLY = 1.0f;
	private const string SFX_TALLY = "Numbers";
	#region Members
	public GameObject objCount;
	
	public GameObject objShard;
	public UISprite spriteShard;
	public UISprite spriteShardOverlay;
	public UISprite spriteShardOverlay2;
	public UIWidget widgetCount;
	public UILabel labelCount;
	public UIProgressBar barCount;
	public UISprite spriteShine;
	
	public GameObject objCollect;
	public UILabel labelCollect;
	public UISprite spriteGacha;
	public UISprite spriteGachaOverlay;
	public UISprite spriteGachaOverlay2;
	
	public GameObject objTween;
	public UILabel labelTween;
	public UISprite spriteTween;
	public UISprite spriteTweenOverlay;
	public UISprite spriteTweenOverlay2;
	
	public ParticleSpawnner vfxShardCollect;
	
	/// <summary>
	/// OnButton_Collect does nothing while this is false. SetShards sets it, and it is turned on at
	/// the end of a tally that finds the limit already reached or at the end of DelayedUnlock.
	/// </summary>
	private bool collectActive;
	
	/// <summary>
	/// True while DelayedTallyShards is animating, from the flying shard until the count settles;
	/// callers can poll TallyActive to wait for it.
	/// </summary>
	private bool tallyActive;
	public bool TallyActive
	{
		get	{ return this.tallyActive; }
	}
	#endregion
	
	#region Interface
	public void InitShards()
	{
		// Saves the shard's resting position, which SetShards restores after DelayedUnlock has
		// moved the shard onto the gacha icon, so this must run before SetShards.
		posShardInit = objShard.transform.localPosition;
		vfxShardCollect.InitParticle();
	}
	
	private eGameMode gameMode;
	private eDifficulty gameDifficulty;
	private Vector3 posShardInit;
	public void SetShards(eGameMode mode, eDifficulty diff, bool progress, bool progressShards)
	{
		// Set gacha specific details
		gameMode = mode;
		gameDifficulty = diff;
		
		// Fetch values
		int shardsEarned = (progress && progressShards) ? 
			Gacha.GetFightRewardShards(gameMode, gameDifficulty): 
			0;
		int shardsTotal = Gacha.GetTotalGachaShards(mode);
		int shardsMax = Gacha.GetMaxGachaShardLimit(mode);
		// For example, total 12, earned 3 and max 10 give a display of 9, a 9/10 label and a bar
		// at 0.9; total 2 with 3 earned clamps to 0.
		int shardsDisplay = Mathf.Clamp(shardsTotal - shardsEarned, 0, shardsMax);
		GachaType type = Gacha.GetGachaType(mode);
		Gacha gacha = GameManager.Instance.MyWareHouse.MyGachaWarehouse.GetGachaReference(type);
		
		// Set current
		labelCount.text = (shardsDisplay < shardsMax) ? 
			string.Format("[FFFFFF]{0}/{1}[-]", shardsDisplay, shardsMax): 
			string.Format("[FFFFFF]{0}[-]", shardsDisplay);
		barCount.Set((float)shardsDisplay / (float)shardsMax, true);
		
		// Set tween as well
		spriteShard.spriteName = spriteTween.spriteName = gacha.m_PathShardBase;
		spriteShard.color = spriteTween.color = gacha.m_ColorBase;
		spriteShard.MakePixelPerfect();
		spriteTween.MakePixelPerfect();
		
		// Shard Overlay (from base info)
		if(!string.IsNullOrEmpty(gacha.m_PathShardOverlay1))
		{
			spriteTweenOverlay.enabled = spriteShardOverlay.enabled = true;
			spriteShardOverlay.spriteName = spriteTweenOverlay.spriteName = gacha.m_PathShardOverlay1;
			spriteShardOverlay.color = spriteTweenOverlay.color = gacha.m_ColorOverlay;
			spriteShardOverlay.MakePixelPerfect();
			spriteTweenOverlay.MakePixelPerfect();
		}
		else
		{
			spriteShardOverlay.enabled = false;
		}
		
		// Third Overlay
		if(!string.IsNullOrEmpty(gacha.m_PathShardOverlay2))
		{
			spriteTweenOverlay2.enabled = spriteShardOverlay2.enabled = true;
			spriteShardOverlay2.spriteName = spriteTweenOverlay2.spriteName = gacha.m_PathShardOverlay2;
			spriteShardOverlay2.MakePixelPerfect();
			spriteTweenOverlay2.MakePixelPerfect();
		}
		else
		{
			spriteShardOverlay2.enabled = false;
		}
		
		// Gacha (from base info)
		spriteGacha.spriteName = gacha.m_Path2DBase;
		spriteGacha.color = gacha.m_ColorBase;
		spriteGacha.MakePixelPerfect();
		
		// Gacha Overlay
		if(!string.IsNullOrEmpty(gacha.m_Path2DOverlay1))
		{
			spriteGachaOverlay.enabled = true;
			spriteGachaOverlay.spriteName = gacha.m_Path2DOverlay1;
			spriteGachaOverlay.color = gacha.m_ColorOverlay;
			spriteGachaOverlay.MakePixelPerfect();
		}
		else
		{
			spriteGachaOverlay.enabled = false;
		}
		
		
		// Gacha Overlay 2
		if(!string.IsNullOrEmpty(gacha.m_Path2DOverlay2))
		{
			spriteGachaOverlay2.enabled = true;
			spriteGachaOverlay2.spriteName = gacha.m_Path2DOverlay2;
			spriteGachaOverlay2.MakePixelPerfect();
					
		}
		else
		{
			spriteGachaOverlay2.enabled = false;
		}
		
		// Set predefined settings
		this.collectActive = (!progress && shardsDisplay >= shardsMax);
		this.spriteShine.enabled = false;
		objCount.SetActive(shardsDisplay < shardsMax);
		objShard.transform.localPosition = posShardInit;
		objCollect.SetActive(shardsDisplay >= shardsMax);
		objTween.SetActive(false);
		
		if(shardsDisplay >= shardsMax)
		{
			vfxShardCollect.PlayParticle();
		}
		else
		{
			vfxShardCollect.StopParticle(true);
		}
		
		// Tween back to initial state
		TweenAlpha.Begin(widgetCount.cachedGameObject, 0.0f, 1.0f, 0.0f);
		TweenAlpha.Begin(spriteShard.cachedGameObject, 0.0f, 1.0f, 0.0f);
		TweenScale.Begin(objShard, 0.25f, Vector3.one);
		TweenAlpha.Begin(spriteGacha.cachedGameObject, 0.0f, 1.0f, 0.0f);
		TweenAlpha.Begin(labelCollect.cachedGameObject, 0.0f, 1.0f, 0.0f);
		TweenAlpha.Begin(objTween, 0.0f, 0.0f, 0.0f);
	}
	
	public void EnableShards()
	{
		// Uses the full total with no subtraction, so the collect particles match the final count;
		// it relies on gameMode from an earlier SetShards or TallyShards.
		int shardsTotal = Gacha.GetTotalGachaShards(gameMode);
		int shardsMax = Gacha.GetMaxGachaShardLimit(gameMode);
		int shardsDisplay = Mathf.Clamp(shardsTotal, 0, shardsMax);
		
		if(shardsDisplay >= shardsMax)
		{
			vfxShardCollect.PlayParticle();
		}
		else
		{
			vfxShardCollect.StopParticle(true);
		}
	}
	
	public void TallyShards(PanelMenuNodeSelectObject nodeObj, eGameMode mode, eDifficulty diff)
	{
		// Places the flying copy 64 units above the node in this panel's local space. Any running
		// tally or pulse is stopped before the new one starts.
		objTween.transform.localPosition = this.transform.InverseTransformPoint(nodeObj.transform.position) + new Vector3(0.0f, 64.0f);
		this.gameMode = mode;
		this.gameDifficulty = diff;
		
		StopAllCoroutines();
		StartCoroutine("DelayedTallyShards");
	}
	
	/// <summary>
	/// Same as the node overload but takes a world position directly.
	/// </summary>
	public void TallyShards(Vector3 pos, eGameMode mode, eDifficulty diff)
	{
		objTween.transform.position = pos;
		this.gameMode = mode;
		this.gameDifficulty = diff;
		
		StopAllCoroutines();
		StartCoroutine("DelayedTallyShards");
	}
	
	IEnumerator DelayedTallyShards()
	{
		// Fetch values
		int shardsEarned = Gacha.GetFightRewardShards(gameMode, gameDifficulty);
		int shardsTotal = Gacha.GetTotalGachaShards(gameMode);
		int shardsMax = Gacha.GetMaxGachaShardLimit(gameMode);
		// The start value is worked out as in SetShards, and stepVal lets the count climb the gap
		// in about 0.75 seconds: total 12 from 9 gives 4 per second.
		float shardsDisplay = Mathf.Clamp(shardsTotal - shardsEarned, 0, shardsMax);
		float stepVal = (shardsTotal - shardsDisplay) / 0.75f;
		
		// Exit if already reached
		if(shardsDisplay >= shardsTotal)
		{
			yield break;
		}
		
		// Tallying Start
		this.tallyActive = true;
		
		// Activate tween helper
		objTween.SetActive(true);
		objTween.transform.localScale = Vector3.one;
		
		// Wait for end of frame
		yield return new WaitForEndOfFrame();
		
		// Set character position
		labelTween.text = shardsEarned.ToString();
		// The number and the shard icon are centred as a pair: the label sits left by half the
		// combined width and the icon right, with 20 units of padding.
		float width = labelTween.printedSize.x + spriteTween.width + 20.0f;
		labelTween.cachedTransform.localPosition = new Vector3(-width / 2.0f, 0.0f);
		spriteTween.cachedTransform.localPosition = new Vector3(width / 2.0f, 6.0f);
		
		// Set animation
		objTween.transform.localScale = Vector3.one * 0.2f;
		// The copy rises 96 units while growing from 0.2 to full size and fading in, then holds
		// until the 0.625 second wait ends.
		TweenPosition posTween = TweenPosition.Begin(objTween, 0.4f, objTween.transform.localPosition + new Vector3(0.0f, 96.0f));
		posTween.method = UITweener.Method.EaseInOut;
		TweenAlpha.Begin(objTween, 0.2f, 1.0f, 0.0f);
		TweenScale.Begin(objTween, 0.2f, Vector3.one);
		
		// Yield
		yield return new WaitForSeconds(0.625f);
		
		// Return
		posTween = TweenPosition.Begin(objTween, 0.25f, spriteShard.cachedTransform.position, true);
		posTween.method = UITweener.Method.EaseIn;
		TweenScale.Begin(objTween, 0.25f, Vector3.one * 0.2f);
		TweenAlpha.Begin(objTween, 0.25f, 0.0f, 0.0f);
		
		// Shard
		yield return new WaitForSeconds(0.25f);
		StartCoroutine("DelayedPulseShards");
		
		// Show previous count / no count incremental when max
		if(shardsDisplay >= shardsMax)
		{
			yield return new WaitForSeconds(0.25f);
			tallyActive = false;
			collectActive = true;
			yield break;
		}
		
		// Tick sfx
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, SFX_TALLY, true);
		}
		
		// Start tally, light effect on
		spriteShine.enabled = true;
		// Advances by unscaled frame time, so it also runs with Time.timeScale at zero, and Min
		// lands exactly on the total so the loop ends.
		while(shardsDisplay < shardsTotal)
		{
			// Increment
			shardsDisplay = Mathf.Min(shardsDisplay + stepVal * Time.unscaledDeltaTime, shardsTotal);
			// Green markup highlights the number while it climbs; the final text set after the
			// loop drops the colour.
			labelCount.text = (shardsDisplay < shardsMax) ? 
				string.Format("[00FF00]{0}[-]/{1}", Mathf.FloorToInt(shardsDisplay), shardsMax): 
				string.Format("[00FF00]{0}[-]", Mathf.FloorToInt(shardsDisplay));
			barCount.Set(shardsDisplay / shardsMax, false);
			
			// Next
			yield return 0;
		}
		if(AudioManager.Instance != null)
		{
			AudioManager.Instance.StopAudio(eAudioSource.UI_STATE);
		}
		
		// End tween
		spriteShine.enabled = false;
		labelCount.text = (shardsDisplay < shardsMax) ? 
				string.Format("{0}/{1}", Mathf.FloorToInt(shardsDisplay), shardsMax): 
				string.Format("{0}", Mathf.FloorToInt(shardsDisplay));
		
		// Unlock
		if(shardsDisplay >= shardsMax)
		{
			yield return StartCoroutine("DelayedUnlock");
		}
		
		// Tallying end
		this.tallyActive = false;
	}
	
	/// <summary>
	/// Bumps the whole panel to 110% scale and back over 0.25 seconds as the flying shard lands.
	/// </summary>
	private IEnumerator DelayedPulseShards()
	{
		TweenScale scaleTween = TweenScale.Begin(this.gameObject, 0.125f, Vector3.one * 1.1f);
		yield return new WaitForSeconds(0.125f);
		scaleTween = TweenScale.Begin(this.gameObject, 0.125f, Vector3.one);
	}
	
	/// <summary>
	/// Turns the full counter into a collectable gacha. It hides the collect label and icon at
	/// once, fades the count out while the icon fades in, then moves and shrinks the shard onto the
	/// icon's parent. Next it pops that parent to 1.25 times its 0.6 base scale and back, and
	/// finally shows the collect label, removes the count and enables collecting.
	/// </summary>
	private IEnumerator DelayedUnlock()
	{
		// Tween out collect label, gacha icon
		TweenAlpha.Begin(labelCollect.cachedGameObject, 0.0f, 0.0f, 0.0f);
		TweenAlpha.Begin(spriteGacha.cachedGameObject, 0.0f, 0.0f, 0.0f);
		
		// Pop on collect vfx
		objCollect.SetActive(true);
		vfxShardCollect.PlayParticle();
		
		// Tween out count, in gacha icon
		TweenAlpha.Begin(widgetCount.cachedGameObject, 0.5f, 0.0f, 0.0f);
		TweenAlpha.Begin(spriteGacha.cachedGameObject, 0.5f, 1.0f, 0.0f);
		
		// Delay
		yield return new WaitForSeconds(0.75f);
		
		// Tween in gacha, out shard
		TweenPosition scaleTween = TweenPosition.Begin(objShard, 0.5f, spriteGacha.cachedTransform.parent.position, true);
		scaleTween.method = UITweener.Method.EaseIn;
		TweenScale.Begin(objShard, 0.5f, Vector3.one * 0.25f);
		TweenAlpha.Begin(spriteShard.cachedGameObject, 0.5f, 0.0f, 0.0f);
		
		// Delay
		yield return new WaitForSeconds(0.5f);
		
		// Scale up gacha and down
		TweenScale.Begin(spriteGacha.cachedTransform.parent.gameObject, 
			0.125f, Vector3.one * 0.6f * 1.25f);
		yield return new WaitForSeconds(0.125f);
		TweenScale.Begin(spriteGacha.cachedTransform.parent.gameObject, 
			0.125f, Vector3.one * 0.6f);
		
		// Tween in collect label, remove count
		TweenAlpha.Begin(labelCollect.cachedGameObject, 0.5f, 1.0f, 0.0f);
		objCount.SetActive(false);
		
		// Collect
		collectActive = true;
	}
	#endregion
	
	#region Callbacks
	void OnButton_Collect()
	{
		// Presses are ignored until collecting is enabled. The loot panel is first told to return
		// to the current menu state, then the menu moves to loot and claims this mode's gacha.
		if(collectActive)
		{
			// Prepare landing FROM shop
			PanelMenuLoot.OnLootBackOverrideEvent(UIManager.StateMenu);

			// Change to loot
			UIManager.OnMenuUITransitionEvent(UIManager.MenuState.LOOT);
			PanelMenuLoot.OnAttemptLootClaimEvent(Gacha.GetGachaType(gameMode), true);
		}
	}
	#endregion
}
