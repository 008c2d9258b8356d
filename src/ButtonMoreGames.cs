/*
 * Cycles a UITexture through the banners of GameManager's more-games feeds. UpdateTextures
 * rebuilds the list and restarts the cycle, and DelayedNextTexture then moves on one banner every
 * TIME_BANNER seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The "more games" button: shows the banners of the more-games feeds in turn. Its tap is wired
// to the panel's OnButton_MoreGames.
public class ButtonMoreGames : MonoBehaviour
{
    private const float TIME_BANNER = 3f;

    public UITexture textureGame;

    private List<Texture> _textures = new List<Texture>();
    private int _index;

    public void UpdateTextures()
    {
        _textures.Clear();
        List<UIFeed> feeds = GameManager.Instance.moreGamesFeeds;
        if (feeds != null)
        {
            for (int i = 0; i < feeds.Count; i++)
            {
                // A feed's newFeed banner wins over its own banner. Feeds with no texture are
                // skipped, so indices here need not match the feed list.
                Texture t = (feeds[i].newFeed != null) ? feeds[i].newFeed.GetBannerImage() : feeds[i].banner;
                if (t != null) _textures.Add(t);
            }
        }
        _index = 0;
        ShowTexture();
        // Stopped by name before restarting, so repeated calls never leave two cycles running.
        StopCoroutine("DelayedNextTexture");
        // Starts only with two or more banners and only while the object is active, since Unity
        // cannot start a coroutine on an inactive object.
        if (_textures.Count > 1 && gameObject.activeInHierarchy) StartCoroutine("DelayedNextTexture");
    }

    private void ShowTexture()
    {
        // An empty list clears the shown texture.
        if (textureGame != null) textureGame.mainTexture = (_index < _textures.Count) ? _textures[_index] : null;
    }

    private IEnumerator DelayedNextTexture()
    {
        while (true)
        {
            yield return new WaitForSeconds(TIME_BANNER);
            // Wraps to the first banner after the last: with 3 banners the index runs 0, 1, 2, 0.
            _index = (_index + 1) % _textures.Count;
            ShowTexture();
        }
    }
}
