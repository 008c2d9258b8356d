/*
 * Shows the reward popup for a duplicate character that raises its overdrive level, then reveals
 * the reward items. ShowPopup looks up the owned character and decides whether it was already at
 * the overdrive cap. It sets the title, name, frame, texture, stars and a pre-reward level label,
 * then passes the item list to LoadItems. LoadItems builds hidden item objects and starts
 * DelayedLoadCharacter, which animates the character, stars and level and finally starts
 * DelayedLoadItems, while ForceLoadItems jumps straight to the end state. overdriveDetails and
 * overdriveMax are set in ShowPopup and read by the coroutine and ForceLoadItems, so ShowPopup
 * must run before either.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PanelPopupOverdriveReward : PanelPopupItemReward
{
	/// <summary>
	/// Played once at the character widget after its fade-in; vfxStar plays on each star as it
	/// turns to the overdrive sprite, and vfxOverdrive plays on the level label when the level
	/// rises.
	/// </summary>
	public ParticleSpawnner vfxInit;
	public ParticleSpawnner vfxStar;
	public ParticleSpawnner vfxOverdrive;

	[Header("Character")]
	public GameObject objCharacter;
	public UIWidget widgetCharacter;
	public UILabel labelName;
	public UISprite spriteFrame;
	public UITexture textureCharacter;
	public GameObject objHero;
	public UISprite spriteHero;
    public UIGrid gridStars;
    public UISprite[] spriteStars;

	public GameObject objOverdrive;
	public UILabel labelOverdrive;

	/// <summary>
	/// True when the copies owned before this reward already reached MAX_OVERDRIVE_COUNT; the level
	/// label then starts at the current level and the level-up step in DelayedLoadCharacter is
	/// skipped.
	/// </summary>
	bool overdriveMax = false;

	CharacterDetails overdriveDetails;

	public void ShowPopup(OverdriveInfo squad, List<ItemInfo> info)
	{
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        COwnedCharacter ownedChar = GameManager.Instance.MyPlayerData.GetOwnedCharacter(squad.ID, squad.Rarity);
        overdriveDetails = ownedChar.Character;
        // Quantity minus squad.Count is the number owned before this reward: with Quantity 7 and
        // Count 2, 5 were owned, so if the cap were 5 this gives true.
        overdriveMax = (ownedChar.Quantity - squad.Count >= GameVariables.Instance.CharData.MAX_OVERDRIVE_COUNT);

        if (squad.Rarity == eRarity.COMMON || overdriveMax)
        {
            //unlocked new level / already maxed level
            labelTitle.text = I2.Loc.ScriptLocalization.Get("k_OVERDRIVE_DUPE_TITLE");
        }
        else
        {
            //new overdrive level / new overdrive rank
            labelTitle.text = I2.Loc.ScriptLocalization.Get("k_OVERDRIVE_RWD_TITLE");
        }


        //make character panel
        labelName.text = overdriveDetails.NameDisplay.ToUpper();
		spriteFrame.spriteName = PanelMenuSquadObject.GetCharacterFrame(overdriveDetails.CharacterRarity);
        textureCharacter.mainTexture = overdriveDetails.GetCharacterTexture();

        // Starts the label at the level before the reward, so DelayedLoadCharacter can animate the
        // rise: OverDriveLevel 3 with Count 1 shows "LVL 2". When maxed, nothing is subtracted.
        labelOverdrive.text = string.Format("LVL {0}", ((int)overdriveDetails.OverDriveLevel-(overdriveMax? 0 : squad.Count)));

        // All three start fully transparent so DelayedLoadCharacter or ForceLoadItems can fade
        // them in.
        widgetCharacter.alpha = labelOverdrive.alpha = labelName.alpha = 0f;

        // Common characters are centred lower and get no overdrive label, matching the later skip
        // of the level step for COMMON.
        if(squad.Rarity == eRarity.COMMON)
        {
            objCharacter.transform.localPosition = new Vector3(0f, -32f);
            objOverdrive.SetActive(false);
        }

        if(overdriveDetails.CharacterRarity != eRarity.HERO)
        {
            int charStars = overdriveDetails.GetCharacterStars();
            // OverDriveLevel is the level after the reward, so at level 1 the stars start plain
            // and DelayedLoadCharacter upgrades them; at level 2 or more they are drawn in
            // overdrive style from the start.
            int overdriveLevel = (int)overdriveDetails.OverDriveLevel - 1;
            for (int i = 0; i < spriteStars.Length; i++)
            {
                spriteStars[i].spriteName = overdriveLevel > 0 ? "SquadStarOverdrive" : "SquadStar";
                // Resizes each star to its new sprite's native size; stars past the character's
                // star count are hidden.
                spriteStars[i].MakePixelPerfect();
                spriteStars[i].cachedGameObject.SetActive(i < charStars);
            }
            objHero.SetActive(false);
            gridStars.gameObject.SetActive(true);
            // The grid is enabled and repositioned so only the active stars are laid out and
            // centred.
            gridStars.enabled = true;
            gridStars.Reposition();
        }
        else
        {
            // Heroes show a single hero sprite instead of stars, using the same level-1 rule as
            // the star branch.
            spriteHero.spriteName = ((int)overdriveDetails.OverDriveLevel - 1) > 0 ? "StarHeroOverdrive" : "StarHero";
            spriteHero.MakePixelPerfect();
            objHero.SetActive(true);
            gridStars.gameObject.SetActive(false);
        }

        //make items
        navActive = UIManager.Instance.NavigationActive;
        LoadItems(info, true);
	}

    /// <summary>
    /// Removes null entries from the caller's list in place, optionally sorts by
    /// ItemBase.GetItemOrder, and appends one new PanelMenuItemObject per item to itemObjects.
    /// </summary>
    protected override void LoadItems(List<ItemInfo> items, bool sort = false)
    {
        // Updated after null entries are removed, so the loop below runs over the remaining count.
        int totalItemCount = items.Count;
        GameObject childItem = Resources.Load<GameObject>("03_UI_Assets/Prefabs/Menu/PanelMenuItemObject");
        PanelMenuItemObject itemObject = null;

        // Walking backwards keeps RemoveAt from shifting an unchecked entry into the current
        // index.
        for (int i = items.Count - 1; i >= 0; i--)
        {
            if (items[i] == null)
            {
                items.RemoveAt(i);
            }
        }
        totalItemCount = items.Count;

        if (sort)
        {
            // OrderBy is a stable sort, so items with the same order keep their incoming order.
            items = items.OrderBy(x => ItemBase.GetItemOrder(x.Item)).ToList();
        }

        itemCount = 0;
        itemInfo = null;

        if (this.itemObjects == null)
        {
            this.itemObjects = new List<PanelMenuItemObject>();
        }

        for (int i = 0; i < totalItemCount; i++)
        {
            GameObject child = NGUITools.AddChild(gridItems.gameObject, childItem);
            // Names run "00_Reward", "01_Reward" and so on, counted from the itemCount reset
            // above.
            child.name = itemCount.ToString("00") + "_Reward";
            itemObject = child.GetComponent<PanelMenuItemObject>();
            itemObject.InitItem(false);
            itemObject.EnableItem(items[i]);
			// Each item starts transparent and with its collider off, so it cannot be clicked
			// while hidden.
			itemObject.GetComponent<UIWidget>().alpha = 0f;
			itemObject.GetComponent<Collider>().enabled = false;

			itemObjects.Add(itemObject);
            itemCount++;
        }

		Vector3 temp = Vector3.zero;

		// When the items fit in two rows, the grid is moved to the origin with a centred pivot:
		// with maxPerLine 4, up to 8 items are centred.
		if(totalItemCount <= gridItems.maxPerLine * 2)
		{
			temp = gridItems.transform.localPosition;
			temp.x = 0;
			temp.y = 0;
			gridItems.pivot = UIWidget.Pivot.Center;
			gridItems.transform.localPosition = temp;
		}

		// The scroll view is reset both before and after the grid repositions, so it settles on
		// the final layout.
		this.panelItems.GetComponent<UIScrollView>().ResetPosition();
        this.panelItems.SetRect(0, 0, 516, 516);
        this.widgetDrag.height = spriteOverlay[0].height;
        this.widgetDrag.SetDirty();

        gridItems.enabled = true;
        gridItems.Reposition();
        this.panelItems.GetComponent<UIScrollView>().ResetPosition();

		// Stops any reveal already running before starting a new one. Unity cannot start a
		// coroutine on an inactive object, so an inactive popup relies on OnEnableRewards instead.
		StopAllCoroutines();
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine("DelayedLoadCharacter");
		}
    }

	/// <summary>
	/// Starts the reveal on enable only if items were built and DelayedLoadCharacter has not yet
	/// set stateInit.
	/// </summary>
	protected override void OnEnableRewards()
	{
		if (!stateInit && itemObjects != null)
		{
			StopAllCoroutines();
			StartCoroutine("DelayedLoadCharacter");
		}
	}

	/// <summary>
	/// Zero-length tweens jump to the end state of DelayedLoadCharacter. All visible stars get the
	/// overdrive sprite regardless of level, and the label shows the current level.
	/// </summary>
	protected override void ForceLoadItems(bool closeText)
	{
		TweenAlpha.Begin(labelName.cachedGameObject, 0f, 1f);
		TweenAlpha.Begin(widgetCharacter.cachedGameObject, 0f, 1f);
		TweenAlpha.Begin(labelOverdrive.cachedGameObject, 0f, 1f);
		TweenScale.Begin(widgetCharacter.cachedGameObject, 0f, Vector3.one);

		// Common characters are skipped because their overdrive label was hidden in ShowPopup.
		if (overdriveDetails.CharacterRarity != eRarity.COMMON)
		{
			if (overdriveDetails.CharacterRarity != eRarity.HERO)
			{
				int stars = overdriveDetails.GetCharacterStars();
				for (int i = 0; i < stars; i++)
				{
                    spriteStars[i].spriteName = "SquadStarOverdrive";
                    TweenScale.Begin(spriteStars[i].cachedGameObject, 0f, Vector3.one);
                }
			}
			else
			{
                spriteHero.spriteName = "StarHeroOverdrive";
                TweenScale.Begin(spriteHero.cachedGameObject, 0f, Vector3.one);
            }
			labelOverdrive.text = string.Format("LVL {0}", overdriveDetails.OverDriveLevel);
			TweenScale.Begin(labelOverdrive.cachedGameObject, 0f, Vector3.one);
		}
		// Slides the character to x = -265 and keeps its current y.
		TweenPosition.Begin(objCharacter, 0f, new Vector3(-265f, objCharacter.transform.localPosition.y)).method = UITweener.Method.EaseInOut;

		base.ForceLoadItems(closeText);
	}

	/// <summary>
	/// Timeline: a 0.25 s fade and shrink from 2x scale, then a 0.5 s pause, the star step, the
	/// level step and a 0.5 s slide. With 3 stars at level 1, the star step takes 3 × 0.25 + 0.75 =
	/// 1.5 s.
	/// </summary>
	IEnumerator DelayedLoadCharacter()
	{
		// Set first so OnEnableRewards does not start a second copy.
		stateInit = true;

        int overdriveLevel = (int)overdriveDetails.OverDriveLevel;

        widgetCharacter.cachedTransform.localScale = Vector3.one * 2f;
		TweenAlpha.Begin(labelName.cachedGameObject, 0.5f, 1f);
		TweenAlpha.Begin(widgetCharacter.cachedGameObject, 0.25f, 1f);
		TweenAlpha.Begin(labelOverdrive.cachedGameObject, 0.5f, 1f);
		TweenScale.Begin(widgetCharacter.cachedGameObject, 0.25f, Vector3.one);
		yield return new WaitForSeconds(0.25f);
		vfxInit.PlayParticle(widgetCharacter.cachedTransform.position);
        if (AudioManager.Instance != null)
            AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Upgrade_Level");

        yield return new WaitForSeconds(0.5f);

        
        // Only at level 1 were the stars drawn plain by ShowPopup, so only then do they animate to
        // overdrive.
        if (overdriveLevel == 1)
        {

            if (overdriveDetails.CharacterRarity != eRarity.HERO)
            {
                int stars = overdriveDetails.GetCharacterStars();
                for (int i = 0; i < stars; i++)
                {
                    vfxStar.PlayParticle(spriteStars[i].cachedTransform.position);
                    if (AudioManager.Instance != null)
                        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Upgrade_Level");

                    spriteStars[i].spriteName = "SquadStarOverdrive";
                    // Each star pops to 1.2x and tweens back to 1 over 0.125 s.
                    spriteStars[i].cachedTransform.localScale = Vector3.one * 1.2f;
                    TweenScale.Begin(spriteStars[i].cachedGameObject, 0.125f, Vector3.one);
                    yield return new WaitForSeconds(0.25f);
                }
                yield return new WaitForSeconds(0.75f);
            }
            else
            {
                spriteHero.spriteName = "StarHeroOverdrive";
                spriteHero.cachedTransform.localScale = Vector3.one * 1.2f;
                TweenScale.Begin(spriteHero.cachedGameObject, 0.125f, Vector3.one);
                yield return new WaitForSeconds(0.75f);
            }
        }
        else
            yield return new WaitForSeconds(0.75f);


        // Skipped for common characters, whose label is hidden, and when maxed, where the label
        // already shows the current level.
        if (overdriveDetails.CharacterRarity != eRarity.COMMON && !overdriveMax)
		{
			vfxOverdrive.PlayParticle(labelOverdrive.cachedTransform.position);
            if (AudioManager.Instance != null)
                AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Upgrade_Level");

            labelOverdrive.text = string.Format("LVL {0}", overdriveDetails.OverDriveLevel);
            labelOverdrive.cachedTransform.localScale = Vector3.one * 1.2f;
			TweenScale.Begin(labelOverdrive.cachedGameObject, 0.125f, Vector3.one);
			yield return new WaitForSeconds(0.5f);
		}

		TweenPosition.Begin(objCharacter, 0.5f, new Vector3(-265f, objCharacter.transform.localPosition.y)).method = UITweener.Method.EaseInOut;

		yield return new WaitForSeconds(0.5f);

		StartCoroutine("DelayedLoadItems");
	}
}
