/*
 * Runs the loading screen: it picks a background, toggles the centre loading text, shows a
 * progress spinner and fills in a random localized tip. TipsAttributes records how many tips exist
 * for each tip category. Before enabling, the panel notes any changed download image URL and
 * starts a download for https URLs. It shows the game texture while playing and the menu texture
 * otherwise. It applies a downloaded image to the menu texture only when no theme texture from
 * Resources has been loaded. SetThemeTexture swaps in such a texture, which OnDestroy unloads.
 */
using System;
using ZalreLia;
using ZalreLia.Utilities;
using UnityEngine;

[Serializable]
public class TipsAttributes
{
    public enum eTipsType
    {
        GENERAL,
        STORY_MODE,
        PVE_EVENT,
        PVP_DEFENSE,
        PVP_EVENT,
    };
    public eTipsType type;
    public int numberOfTips;
}

public class PanelLoading : PanelBase
{
    private const string PATH_TEXTURE = "03_UI_Assets/Textures/Menu/Loading/{0}";

    public TipsAttributes[] gameTips;
    public UILabel labelLoading;
    public UILabel labelTip;
    public UITexture textureGame;
    public UITexture textureMenu;
    public float tipsCharDelay = 0.1825f;
    /// <summary>
    /// Name of the theme texture loaded from Resources; while set, a downloaded image is not
    /// applied.
    /// </summary>
    private string textureMenuLoaded;
    /// <summary>
    /// Last download URL seen, so each new URL starts its download once.
    /// </summary>
    private string textureMenuURL;

    public override void PrepareEnablePanel(bool instant)
    {
        // Setup Background Image
        if (textureMenuURL != GameManager.Instance.m_DownloadLoadingImageUrl)
        {
            textureMenuURL = GameManager.Instance.m_DownloadLoadingImageUrl;
            if (!string.IsNullOrEmpty(textureMenuURL) && textureMenuURL.Contains("https"))
            {
                // The callback is ignored; a later enable tries GetImageFromUrl and applies the
                // texture only when one comes back.
                RGImageUtil.DownloadImagesFromUrl(textureMenuURL, (callBack) =>{/* Do Nothing*/ });
            }
        }

        UpdateCenterLoadingText();

        textureGame.enabled = GameManager.State == eGameState.GAME;
        textureMenu.enabled = !(GameManager.State == eGameState.GAME);
        if (textureMenu.enabled && string.IsNullOrEmpty(textureMenuLoaded) &&
            !string.IsNullOrEmpty(textureMenuURL) && textureMenuURL.Contains("https"))
        {
            var loadedTexture = RGImageUtil.GetImageFromUrl(textureMenuURL);
            if (loadedTexture != null)
            {
                Utility.TextureRemove(textureMenu);
                textureMenu.mainTexture = loadedTexture;
                loadedTexture = null;
            }
        }

        RGProgressBar_Circle.ShowProgressBar(ProgressBarPosition.BOTTOMCENTER, 5);

        if (!GameManager.Instance.bShowLoadingTips)
        {
            labelTip.text = string.Empty;
        }
        else
        {
            SetTips();
        }
    }

    public override void PrepareDisablePanel(bool instant)
    {
        RGProgressBar_Circle.HideProgressBar();
    }

    private void UpdateCenterLoadingText()
    {
        // The centre text is always on during gameplay; elsewhere the game manager's flag decides.
        if (GameManager.State == eGameState.GAME || GameManager.Instance.bEnableCentreLoadingText)
        {
            if (!labelLoading.cachedGameObject.activeSelf)
            {
                labelLoading.cachedGameObject.SetActive(true);
            }

            labelLoading.enabled = true;
            labelLoading.MarkAsChanged();
        }
        else
        {
            labelLoading.enabled = false;
            labelLoading.MarkAsChanged();
        }
    }

    public void SetThemeTexture(string tex)
    {
        // An empty name only refreshes the download URL and leaves the current texture in place.
        if (string.IsNullOrEmpty(tex))
        {
            if (textureMenuURL != GameManager.Instance.m_DownloadLoadingImageUrl)
            {
                textureMenuURL = GameManager.Instance.m_DownloadLoadingImageUrl;
                if (!string.IsNullOrEmpty(textureMenuURL) && textureMenuURL.Contains("https"))
                {
                    RGImageUtil.DownloadImagesFromUrl(textureMenuURL, (callBack) =>{/* Do Nothing*/ });
                }
            }
            return;
        }

        if (tex == textureMenuLoaded)
        {
            return;
        }

        Texture texTemp = Resources.Load<Texture>(string.Format(PATH_TEXTURE, tex));
        // A missing resource leaves the current texture and name unchanged.
        if (texTemp == null) return;

        textureMenu.mainTexture = null;
        textureMenu.mainTexture = texTemp;
        textureMenuLoaded = tex;
    }

    /// <summary>
    /// Returns the count of the first entry of that type, or 0 when none matches.
    /// </summary>
    int GetTipsCount(TipsAttributes.eTipsType type)
    {
        foreach (var item in gameTips)
        {
            if (item.type == type)
                return item.numberOfTips;
        }

        return 0;
    }

    void SetTips()
    {
        int tipNo = -1;
        int count = 0;
        string key = string.Empty;

        UpdateCenterLoadingText();

        if (GameManager.State == eGameState.GAME)
        {
            switch (GameManager.Instance.CurrentMode)
            {
                case eGameMode.STORY_MODE:
                    count = GetTipsCount(TipsAttributes.eTipsType.STORY_MODE);
                    key = eGameMode.STORY_MODE.ToString();
                    break;
                // Rival matches share the PVP event tips.
                case eGameMode.PVP_EVENT:
                case eGameMode.PVP_RIVAL:
                    count = GetTipsCount(TipsAttributes.eTipsType.PVP_EVENT);
                    key = eGameMode.PVP_EVENT.ToString();
                    break;

                case eGameMode.PVE_EVENT:
                    count = GetTipsCount(TipsAttributes.eTipsType.PVE_EVENT);
                    key = eGameMode.PVE_EVENT.ToString();
                    break;
                case eGameMode.PVP_DEFENSE:
                    count = GetTipsCount(TipsAttributes.eTipsType.PVP_DEFENSE);
                    key = eGameMode.PVP_DEFENSE.ToString();
                    break;
            }
        }
        else
        {
            count = GetTipsCount(TipsAttributes.eTipsType.GENERAL);
            key = TipsAttributes.eTipsType.GENERAL.ToString();
        }

        // The integer overload excludes the upper bound, so the tip number runs from 1 to count; a
        // count of 3 picks 1, 2 or 3 and can give k_TIP_STORY_MODE_2. A count of 0 gives 1, so a
        // mode not listed above yields k_TIP__1.
        tipNo = UnityEngine.Random.Range(1, count + 1);

        string tipKey = "k_TIP_" + key + "_" + tipNo;
        string s = I2.Loc.ScriptLocalization.Get(tipKey);
        // Without a translation the raw key is shown, which makes a missing tip visible.
        if (string.IsNullOrEmpty(s))
        {
            labelTip.text = tipKey;
        }
        else
        {
            labelTip.text = s;
        }
    }

    private void OnDestroy()
    {
        // Only a texture loaded through SetThemeTexture is unloaded here.
        if (!string.IsNullOrEmpty(textureMenuLoaded) && textureMenu != null)
        {
            Resources.UnloadAsset(textureMenu.mainTexture);
            textureMenu.mainTexture = null;
            textureMenu = null;
        }
    }
}
