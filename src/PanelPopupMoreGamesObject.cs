/*
 * Shows one feed banner, using the newer feed's image when present. It opens the feed URL on click
 * when one is set and unloads the texture when destroyed.
 */
using UnityEngine;

public class PanelPopupMoreGamesObject : MonoBehaviour
{
    [Header("Offer Object")]
    public UITexture textureGame;
    private UIFeed m_feed;

    public void EnableItem(UIFeed feed)
    {
        m_feed = feed;
        textureGame.mainTexture = (feed.newFeed != null) ? feed.newFeed.GetBannerImage() : feed.banner;
    }

    void OnDestroy()
    {
        if (textureGame != null)
        {
            Resources.UnloadAsset(textureGame.mainTexture);
            textureGame = null;
        }
    }

    private void OnButton_GameClick()
    {
        if (!string.IsNullOrEmpty(m_feed.url))
        {
            Application.OpenURL(m_feed.url);
        }
    }
}
