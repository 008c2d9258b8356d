/*
 * Drives one selectable tile on the versus mode menu: it shows the mode name and background art,
 * locks the tile below a level requirement, and shows an optional tag. InitEvent must be called
 * before EnableEvent, since EnableEvent changes the tile's own material. Pressing the tile reports
 * its mode to PanelMenuVersus, and DisableEvent hides it and resets the mode to NONE.
 */
using UnityEngine;
using I2.Loc;

public class PanelMenuVersusModeObject : MonoBehaviour
{
    /// <summary>
    /// Folder for event banner textures; the single and rivals defaults are final fallbacks when no
    /// configured image loads.
    /// </summary>
    private const string PATH_TEXTURE = "03_UI_Assets/Textures/Events/";
    private const string PATH_TEXTURE_SINGLE_DEFAULT = "03_UI_Assets/Textures/Events/PvpBanner1v1";
    private const string PATH_TEXTURE_RIVALS_DEFAULT = "03_UI_Assets/Textures/Events/PvpBannerRivals";

    public UITexture textureBackground;
    public UILabel labelName;
    public GameObject objLocked;
    public UILabel labelLocked;
    public GameObject objTag;
    public UILabel labelTag;

    protected eVersusMode _mode;
    protected Material _mat;

    /// <summary>
    /// Gives each tile its own material copy, so changing mainTexture on one tile does not change
    /// other tiles sharing the original.
    /// </summary>
    public virtual void InitEvent()
    {
        // Always Initialize a new Material
        _mat = new Material(textureBackground.material);
        textureBackground.material = _mat;
    }
    /// <summary>
    /// Sets the tile up for mode m and places it at x = offset; only rivals has a level
    /// requirement, so other modes stay unlocked.
    /// </summary>
    public void EnableEvent(eVersusMode m, float offset)
    {
        int iReq = 0;
        int iXPLevel = (int)GameManager.Instance.MyPlayerData.MyXpLevels.CurrentXpLevel;

        if(m != eVersusMode.NONE)
        {
            Debug.LogError("EnableEvent -> " + m.ToString());
        }

        _mode = m;
        switch (m)
        {
            case eVersusMode.SINGLE:
                labelName.text = ScriptLocalization.Get("k_VS_EVENT_1V1");
                // Try to load the 1v1 background from the Event Config 
                _mat.mainTexture = null;
                // Texture lookup runs in three steps, each tried only if the one before left
                // mainTexture null: the configured texture, then a Resources load by the
                // configured image name, then the fixed default path.
                if (GameManager.Instance.PVP_SingleBG != null && GameManager.Instance.PVP_SingleBG.m_texture2D != null)
                {
                    _mat.mainTexture = null;
                    _mat.mainTexture = GameManager.Instance.PVP_SingleBG.m_texture2D;
                }

                // Check if previous condition failed and load from resources
                if (_mat.mainTexture == null)
                    _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + (GameManager.Instance.PVP_SingleBG != null ? GameManager.Instance.PVP_SingleBG.imageName : "PvpBanner1v1"));

                // check if load from resource failed and use default
                if (_mat.mainTexture == null)
                    _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_SINGLE_DEFAULT);

                break;
            case eVersusMode.RIVALS:
                // Rivals reads its unlock level from the rivals config; a player below it sees the
                // tile locked.
                iReq = GameVariables.Instance.m_PvP_Rivals_Config.LevelRequirement;
                labelName.text = ScriptLocalization.Get("k_VS_EVENT_RIVALS");
                // Try to load the Rivals background from the Event Config 
                _mat.mainTexture = null;
                if (GameManager.Instance.PVP_RivalsBG != null && GameManager.Instance.PVP_RivalsBG.m_texture2D != null)
                {
                    _mat.mainTexture = null;
                    _mat.mainTexture = GameManager.Instance.PVP_RivalsBG.m_texture2D;
                }

                // Check if previous condition failed and load from resources
                if (_mat.mainTexture == null)
                    _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + (GameManager.Instance.PVP_RivalsBG != null ? GameManager.Instance.PVP_RivalsBG.imageName : "PvpBannerRivals"));

                // check if load from resource failed and use default
                if (_mat.mainTexture == null)
                    _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE_RIVALS_DEFAULT);

                break;
            case eVersusMode.TAG:
                labelName.text = ScriptLocalization.Get("k_VS_EVENT_TAG");
                _mat.mainTexture = null;
                // Tag has no configured image and no further fallback, so a failed load leaves the
                // texture null.
                _mat.mainTexture = Resources.Load<Texture>(PATH_TEXTURE + "PvpBannerTag");

                break;
        }
        // Locked tiles dim the art and name to 25% gray and show the required level.
        if(iXPLevel < iReq)
        {
            labelLocked.text = string.Format(ScriptLocalization.Get("k_EVENT_UNLOCKED_LEVEL"), iReq);
            textureBackground.color = labelName.color = new Color(0.25f, 0.25f, 0.25f, 1);
            if (!objLocked.activeSelf)
                objLocked.SetActive(true);

            // Turning off the collider stops presses, so a locked tile cannot reach
            // OnButton_Select.
            GetComponent<Collider>().enabled = false;
        }
        else
        {
            textureBackground.color = labelName.color = Color.white;
            if (objLocked.activeSelf)
                objLocked.SetActive(false);

            GetComponent<Collider>().enabled = true;
        }

        transform.localPosition = new Vector3(offset, 0f);

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
    }

    /// <summary>
    /// An empty or null tag hides the tag badge; tiles built without a badge ignore the call.
    /// </summary>
    public virtual void EnableTag(string tag)
    {
        // No Tag BB has it
        if (objTag == null)
            return;

        if (string.IsNullOrEmpty(tag))
        {
            objTag.SetActive(false);
        }
        else
        {
            objTag.SetActive(true);
            labelTag.text = tag;
        }
    }

    /// <summary>
    /// Clearing the mode to NONE means a later press cannot report a stale mode.
    /// </summary>
    public virtual void DisableEvent()
    {
        _mode = eVersusMode.NONE;

        if (gameObject.activeSelf)
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Before a tag tile reports its mode, the unplayed tag match counter resets and navigation
    /// refreshes, so the counter shown there updates.
    /// </summary>
    private void OnButton_Select()
    {
        // Reset the count of unplayed matches for the game mode 
        if (_mode == eVersusMode.TAG)
        {
            GameManager.Instance.ProgressionData.PvPProgressionData.m_TagModeUnPlayed = 0;
            if (PanelMenuNavigation.OnRefreshNavigationEvent != null)
            {
                PanelMenuNavigation.OnRefreshNavigationEvent.Invoke(PanelMenuNavigation.NavigationState.VERSUS);
            }
        }
        // Reports whatever mode the tile holds, including NONE after DisableEvent.
        PanelMenuVersus.OnVersusModeSelectEvent(_mode);
    }
}
