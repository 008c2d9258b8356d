/*
 * Announces a newly unlocked story, episode or season. Each ShowPopup overload sets a localized
 * title and info text plus a one-based number and then starts DelayedShowPopup. That coroutine
 * plays the unlock particles and shows the number after 0.35 s, then plays the badge sound 0.5 s
 * later. Each call first stops running coroutines, so a repeated call restarts the sequence
 * instead of overlapping it.
 */
using System.Collections;
using UnityEngine;

public class PanelPopupEpisodeUnlocked : PopUpBase
{
    private const string KEY_UNLOCKED_SEASON_TITLE = "k_STORY_UNLOCKED_SEASON_TITLE";
    private const string KEY_UNLOCKED_EPISODE_TITLE = "k_STORY_UNLOCKED_EPISODE_TITLE";
    private const string KEY_UNLOCKED_STORY_TITLE = "k_STORY_UNLOCKED_STORY_TITLE";
    private const string KEY_UNLOCKED_SEASON = "k_SEASON_TITLE";
    private const string KEY_UNLOCKED_EPISODE = "k_EPISODE_TITLE";
    private const string KEY_UNLOCKED_STORY = "k_STORY_EX_TITLE";


    public UILabel labelTitle;
    public UILabel labelInfo;
    public UILabel labelIndex;
    public ParticleSpawnner vfxUnlock;

    #region POPUP_METHODS

    public void ShowPopup(int story)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");

        StopAllCoroutines();

        labelTitle.text = I2.Loc.ScriptLocalization.Get(KEY_UNLOCKED_STORY_TITLE);

        labelInfo.text = I2.Loc.ScriptLocalization.Get(KEY_UNLOCKED_STORY);
        // Indices arrive zero-based, so story 0 is shown as "1".
        labelIndex.text = (story + 1).ToString();

        // The coroutine is started by its name, so the string must match the method name exactly.
        StartCoroutine("DelayedShowPopup");
    }

    public void ShowPopup(int season, int episode, bool seasonComplete)
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup");
        StopAllCoroutines();

        // A completed season shows the season texts and the season number; otherwise the episode
        // texts and the episode number are shown.
        if (seasonComplete)
        {
            labelTitle.text = I2.Loc.ScriptLocalization.Get(KEY_UNLOCKED_SEASON_TITLE);

            labelInfo.text = I2.Loc.ScriptLocalization.Get(KEY_UNLOCKED_SEASON);
            labelIndex.text = (season + 1).ToString();
        }
        else
        {
            labelTitle.text = I2.Loc.ScriptLocalization.Get(KEY_UNLOCKED_EPISODE_TITLE);

            labelInfo.text = I2.Loc.ScriptLocalization.Get(KEY_UNLOCKED_EPISODE);
            labelIndex.text = (episode + 1).ToString();
        }

        StartCoroutine("DelayedShowPopup");
    }

    private IEnumerator DelayedShowPopup()
    {
        yield return new WaitForSeconds(0.35f);

        vfxUnlock.PlayParticle();
        labelIndex.enabled = true;

        yield return new WaitForSeconds(0.5f);

        PlayBadgeSound();
    }

    #endregion

    #region AUDIO_METHODS

    public void PlayBadgeSound()
    {
        // Skips the sound when no audio manager exists.
        if (AudioManager.Instance != null)
        {
            AudioManager.Instance.PlayAudio(eAudioSource.UI, "Badge_Unlock");
        }
    }

    #endregion
}
