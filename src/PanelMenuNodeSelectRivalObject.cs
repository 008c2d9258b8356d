/*
 * Shows the current story rival on the node select panel. EnableRival looks up the character in
 * the player's master collection and fills in the portrait, the star row and the upper-case name.
 * It then reveals the object, with a short fade-in, particles and a sound when progress is set, or
 * at once otherwise. InitRival prepares the particle spawner and starts the object hidden. The
 * info button reads the rival and its reward from the current story mode data and opens the rival
 * info popup.
 */
using UnityEngine;

public class PanelMenuNodeSelectRivalObject : MonoBehaviour
{
	#region Members
	public UITexture textureCharacter;
	public UILabel labelCharacter;
	public UIGrid gridStars;
	public UISprite[] spriteStars;
	public ParticleSpawnner vfxProgress;
	#endregion
	
	#region Interface
	public void InitRival()
	{
		vfxProgress.InitParticle();
		this.DisableRival();
	}
	
	public void EnableRival(eCharacterNames id, eRarity rarity, bool progress)
	{			
		// When the lookup returns null, the whole object is hidden so no portrait, stars or name
		// from an earlier call stay visible.
		CharacterDetails charDetails = GameManager.Instance.MyWareHouse.MyCharMasterCollection.GetCharacter(id, rarity, false);
		if(charDetails == null)
		{
			this.DisableRival();
			return;
		}
		
		// Switching to Simple before MakePixelPerfect sizes the widget to the new texture's native
		// size, and Advanced is restored afterwards for display.
		textureCharacter.type = UIBasicSprite.Type.Simple;
		textureCharacter.mainTexture = charDetails.GetCharacterTexture();
		textureCharacter.MakePixelPerfect();
		textureCharacter.type = UIBasicSprite.Type.Advanced;
		
		int i;
		int characterStars = charDetails.GetCharacterStars();
		// Stars past the character's count are hidden: 5 sprites and 3 stars leaves indices 0 to 2
		// active. The grid is then repositioned so its layout follows the changed active set.
		for(i = 0; i < spriteStars.Length; i++)
		{
			spriteStars[i].cachedGameObject.SetActive(i < characterStars);
		}
		gridStars.enabled = true;
		gridStars.Reposition();
		
		labelCharacter.text = charDetails.NameDisplay.ToUpper();
		
		if(!this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(true);
		}
		
		if(progress)
		{
			this.gameObject.GetComponent<UIWidget>().alpha = 0.0f;
			TweenAlpha tweenAlphaChange = TweenAlpha.Begin(this.gameObject, 0.125f, 1.0f, 0.0f);
			tweenAlphaChange.method = UITweener.Method.EaseIn;
			
			vfxProgress.PlayParticle();
			
			AudioManager.Instance.PlayAudio(eAudioSource.UI, "Upgrade_Level", false);
		}
		else
		{			
			// A zero-duration tween snaps alpha straight to 1, so a fade left partway by an
			// earlier call does not linger.
			TweenAlpha.Begin(this.gameObject, 0.0f, 1.0f, 0.0f);
		}
		
	}
	
	public void DisableRival()
	{
		if(this.gameObject.activeSelf)
		{
			this.gameObject.SetActive(false);
		}
	}
	#endregion
	
	#region Callbacks
	void OnButton_Info()
	{
		Reward myMidgameReward = GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentRivalChoice.GetReward(GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentRivalCharacter);
		// The reward counts as collected when it is missing or has no items, and this flag is
		// passed on to the popup.
		bool isCollected = myMidgameReward == null || 
			myMidgameReward.ItemList == null || 
			myMidgameReward.ItemList.Count == 0;
			
		PopupManager.GetInstance.ActivatePopUp<PanelPopupRivalInfo>(
			"PanelPopupRivalInfo", string.Empty, null).ShowPopup(
				GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentRivalCharacter,
				GameManager.Instance.ProgressionData.GetStoryModeData(GameManager.Instance.StoryModeMgr.StoryIndex).CurrentRivalRarity,
				false, 
				isCollected);
	}
	#endregion
}
