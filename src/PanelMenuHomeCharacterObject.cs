/*
 * Fills the home screen's featured-character card: stars from rarity, the rating out of its
 * maximum, upper-cased first and last names, and a class icon. EnableCharacter applies the details
 * at once after the first setup or while the object is inactive. The first time on an active
 * object it waits for the end of the frame, restarting any pending wait so only the latest details
 * are used.
 */
using UnityEngine;

public class PanelMenuHomeCharacterObject : MonoBehaviour
{
	public UILabel labelRating;
	public UILabel labelRatingOutOff;
	public UILabel labelNameFirst;
	public UILabel labelNameLast;

	public UISprite spriteType;

	public UIGrid gridStars;
	public UISprite[] spriteStars;

	private bool init;

	public void EnableCharacter(CharacterDetails details)
	{
		if (init || !gameObject.activeInHierarchy)
		{
			SetCharacter(details);
		}
		else
		{
			StopCoroutine("DelayedEnableCharacter");
			StartCoroutine("DelayedEnableCharacter", details);
		}
	}

	private System.Collections.IEnumerator DelayedEnableCharacter(CharacterDetails details)
	{
		yield return new WaitForEndOfFrame();

		SetCharacter(details);

		init = true;
	}

	private void SetCharacter(CharacterDetails details)
	{
		int i = 0;
		// The star count is the rarity enum value plus one; for example, a value of 2 lights three
		// sprites and hides the rest.
		int stars = ((int)details.CharacterRarity) + 1;

		for (; i < spriteStars.Length; i++)
		{
			spriteStars[i].cachedGameObject.SetActive(i < stars);
		}

		labelRating.text = Mathf.FloorToInt(details.CharRating).ToString();
		labelRatingOutOff.text = "/" + Mathf.FloorToInt(details.m_MaxCharRating).ToString();
		// The out-of label sits just after the rating's printed width and 10 units lower, so it
		// follows ratings of any length.
		labelRatingOutOff.cachedTransform.localPosition = labelRating.cachedTransform.localPosition + new Vector3(labelRating.printedSize.x, -10);

		labelNameFirst.text = details.GetLocalizedFirstName.ToUpper();
		labelNameLast.text = details.GetLocalizedLastName.ToUpper();

		spriteType.spriteName = GetTypeSprite(details.CharacterColor);
		spriteType.MakePixelPerfect();
	}

	/// <summary>
	/// Colours not listed here return an empty sprite name.
	/// </summary>
	public static string GetTypeSprite(eCharacterColors type)
	{
		switch (type)
		{
			case eCharacterColors.BRAWLER: return "ClassBrawler";
			case eCharacterColors.TECHNICAL: return "ClassTechnical";
			case eCharacterColors.HIGHFLYER: return "ClassHighflyer";
			case eCharacterColors.POWERHOUSE: return "ClassPowerhouse";
			case eCharacterColors.WILDCARD: return "ClassWildcard";
			case eCharacterColors.SHOWMAN: return "ClassShowman";
		}

		return string.Empty;
	}
}
