/*
 * A large squad slot for a giant opponent. It shows health or a defeated overlay, and picks a
 * badge from the node type and stat override. On completion it shifts the layout, and for alliance
 * co-op nodes it toggles the claim objects. UpdateHealth, EnableBadge and UpdateStatus each drive
 * their own widgets independently.
 */
using UnityEngine;
using I2.Loc;

public class PanelMenuSquadGiantObject : PanelMenuSquadObject
{
	//	GIANT:
	[Header("Giant")]
	public UISprite spriteGradient;
	
	public GameObject objStats;
	public UIProgressBar barHealth;
	public UILabel labelHealth;

	public GameObject objDefeated;
	public GameObject objClaimActive;
	public GameObject objClaimInactive;

	public PanelMenuNodeSelectBadgeObject objBadge;


	//	BUILT IN:
	protected override bool SquadLarge
	{
		get { return true; }
	}


	/// <summary>
	/// When defeated, the label reads "0", the character dims to 25% grey and the stats give way to
	/// the defeated object. Otherwise the floored values show, e.g. 1234.7 and 5000 give "1234 /
	/// 5000". SetActive is called only when the active state differs.
	/// </summary>
	public override void UpdateHealth(float health, float healthMax, bool defeated)
	{
		//	Set variables:
		labelHealth.text = (!defeated ? string.Format("{0} / {1}", Mathf.FloorToInt(health), Mathf.FloorToInt(healthMax)) : "0");
		barHealth.Set(health / healthMax, false);
		textureCharacter.color = (!defeated ? Color.white : new Color(0.25f, 0.25f, 0.25f, 1.0f));

		if (objDefeated.activeSelf	!= defeated)	objDefeated.SetActive(defeated);
		if (objStats.activeSelf		!= !defeated)	objStats.SetActive(!defeated);
	}


	/// <summary>
	/// Co-op nodes always get the co-op badge whatever the override. Other nodes pick the badge by
	/// override, and any override not listed leaves the badge unchanged.
	/// </summary>
	public void EnableBadge(eNodeType nodeType, eOpponentOverride statOverride)
	{
		//	Enable icon:
		switch (nodeType)
		{
			case eNodeType.ALLIANCE_COOP_NODE:
			{
				objBadge.EnableBadge(PanelMenuNodeSelectBadgeObject.eNodeBadgeType.MATCH_COOP);
				break;
			}
			default:
			{
				switch (statOverride)
				{
					case eOpponentOverride.HEALTH_DAMAGE:
					{
						objBadge.EnableBadge(PanelMenuNodeSelectBadgeObject.eNodeBadgeType.MATCH_GIANT);
						break;
					}
					case eOpponentOverride.HEALTH:
					{
						objBadge.EnableBadge(PanelMenuNodeSelectBadgeObject.eNodeBadgeType.MATCH_GIANT_HEALTH);
						break;
					}
					case eOpponentOverride.DAMAGE:
					{
						objBadge.EnableBadge(PanelMenuNodeSelectBadgeObject.eNodeBadgeType.MATCH_GIANT_DAMAGE);
						break;
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Completion lowers the gradient from -64 to -120 and the character from 48 to 8, and greys
	/// the badge.
	/// </summary>
	public void UpdateStatus(eNodeType nodeType, eStatus newStatus)
	{
		bool completed = newStatus == eStatus.COMPLETED;

		//	Object:
		spriteGradient.cachedTransform.localPosition	= new Vector3(0.0f, (completed == false ?  -64.0f : -120.0f));
		textureCharacter.cachedTransform.localPosition	= new Vector3(0.0f, (completed == false ?  48.0f : 8.0f));

		//	Icon:
		objBadge.Inactive = completed;

		//	Claim:
		if (nodeType == eNodeType.ALLIANCE_COOP_NODE)
		{
			// Claim shows as active for ACTIVE or UNLOCKED, and as inactive otherwise.
			bool active = newStatus == eStatus.ACTIVE || newStatus == eStatus.UNLOCKED;

			if (objClaimActive.activeSelf	!= active)	objClaimActive.SetActive(active);
			if (objClaimInactive.activeSelf	!= !active)	objClaimInactive.SetActive(!active);
		}
	}
}
