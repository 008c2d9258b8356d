/*
 * Displays one revenge-match opponent: their picture or a default image, name, defense rating and
 * level. It stores the session id, which the select button passes to
 * PanelMenuVersus.OnRivalsRevengeSelectEvent.
 */
using UnityEngine;

public class PanelMenuVersusRevengeObject : MonoBehaviour
{
	public UITexture textureUser;
	public UITexture textureDefault;
	public UILabel labelName;
	public UILabel labelRating;
	public UILabel labelLevel;

	public string sessionID;
	private int index;

	public void EnableRevengeObj(Texture pic, string sess_id, string name, int rating, int level)
	{
		if (pic != null) {
			if (textureUser != null) {
				// Releases the previous picture before assigning the new one.
				Utility.TextureRemove(textureUser);
				textureUser.mainTexture = pic;
				textureUser.enabled = true;
			}
			if (textureDefault != null) {
				textureDefault.enabled = false;
			}
		} else {
			if (textureUser != null) {
				textureUser.enabled = false;
			}
			if (textureDefault != null) {
				textureDefault.enabled = true;
			}
		}
		
		sessionID = sess_id;
		labelName.text = name;
		labelRating.text = string.Format(I2.Loc.ScriptLocalization.Get("k_VS_STAT_DEFENSE") + " {0}", rating.ToString());
		labelLevel.text = string.Format(I2.Loc.ScriptLocalization.Get("k_LEVEL_LABEL"), level);

		if (!gameObject.activeSelf) gameObject.SetActive(true);
	}

	public void DisableRevengeObj()
	{
		// Clearing the id means a select after disabling passes null.
		sessionID = null;
		if(textureUser != null) {
			textureUser.enabled = false; 
		}
		if (textureDefault != null) {
			textureDefault.enabled = true;
		}
		
		if (gameObject.activeSelf) gameObject.SetActive(false);
	}

	private void OnButton_Select ()
	{
		PanelMenuVersus.OnRivalsRevengeSelectEvent.Invoke(sessionID);
	}

	// ################################
	// MONOBEHAVIOURS
	// -------------------------------
	void OnDestroy ()
	{
		if (textureUser != null) {
			// Unloads the displayed texture when the object is destroyed.
			Resources.UnloadAsset(textureUser.mainTexture);
			textureUser = null;
		}
	}
}
