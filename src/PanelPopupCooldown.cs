/*
 * Shows a popup for a character whose versus cooldown is running, with the portrait, the stars or
 * hero badge, a live countdown, the cost of ending the wait and an optional rewarded-video button
 * that shortens the cooldown. ShowPopup fills in the view, lays out the cost, starts the
 * DelayedUpdateCooldown coroutine and decides whether the ad button appears. The coroutine polls
 * the character's PVPCoolDownTimer and closes the popup once the time runs out. OnButton_SpeedUp
 * looks the character up again by the _id and _rarity that ShowPopup stored, and after a rewarded
 * ad it moves the timer's end earlier, saves, and then either finishes or refreshes the button.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using NorneRex;
using BriviTec;
using ZalreLia.AdMediation;

public class PanelPopupCooldown : PopUpBase
{
    [Header("Character")]
    public UILabel labelCharacter;
    public UISprite spriteFrame;
    public UITexture textureCharacter;
    public UIGrid gridStars;
    public UISprite[] spriteStars;
    public GameObject objHero;
    public UISprite spriteHero;
    public UILabel labelTimer;
    public ParticleSpawnner vfxTimer;

    [Header("Buttons")]
    public UIGrid gridButtons;
    public UILabel labelCost;
    public UISprite spriteCost;
    public UISprite spriteButton;
    public GameObject buttonSpeedUp;
    public UILabel labelSpeedUp;
    public UILabel labelSpeedUpTime;

    /// <summary>
    /// _id and _rarity are kept so that OnButton_SpeedUp can fetch the owned character again from
    /// player data instead of holding on to the passed instance.
    /// </summary>
    eCharacterNames _id;
    eRarity _rarity;

    public void ShowPopup( COwnedCharacter character, dm cost )
    {
        AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Popup", false);

        _id = character.CharacterName;
        _rarity = character.CharacterRarity;
        CharacterDetails chardeets = character.Character;

        if (chardeets != null)
        {
            spriteFrame.spriteName = PanelMenuSquadObject.GetCharacterFrame(chardeets.CharacterRarity, true);
            textureCharacter.mainTexture = chardeets.GetCharacterTexture();

            int stars = chardeets.GetCharacterStars();
            // A star count of -1 selects the single hero badge instead of the row of stars.
            bool showStars = stars != -1;

            if (showStars)
            {
                for (int e = 0; e < spriteStars.Length; e++)
                {
                    // Every star uses the overdrive sprite when OverDriveLevel is above 0, and
                    // only the first stars entries stay active, for example 3 of 5.
                    spriteStars[e].spriteName = ((int)chardeets.OverDriveLevel > 0 ? "SquadStarOverdrive" : "SquadStar");
                    spriteStars[e].cachedGameObject.SetActive(e < stars);
                }

                // Reposition runs after the toggling so that hidden stars leave no gaps in the
                // row.
                gridStars.Reposition();
                gridStars.gameObject.SetActive(true);
                objHero.SetActive(false);
            }
            else
            {
                spriteHero.spriteName = (int)chardeets.OverDriveLevel > 0 ? "StarHeroOverdrive" : "StarHero";
                gridStars.gameObject.SetActive(false);
                objHero.SetActive(true);
            }

            labelCharacter.text = chardeets.NameDisplay;
        }

        labelCost.text = string.Format("{0:n0}", cost.ayp);
        spriteCost.spriteName = PanelMenuItemObject.GetCurrencyIcon(cost.ayo, true);
        spriteCost.MakePixelPerfect();

        // Centres the label and icon as a pair: with a label of 100 and an icon of 40, the width
        // is 150, the label sits at -75, the icon at 75, and the button stays at its 292 minimum.
        float width = labelCost.width + spriteCost.width + 10f;
        labelCost.cachedTransform.localPosition = new Vector3(-width / 2f, 0);
        spriteCost.cachedTransform.localPosition = new Vector3(width / 2f, 0);
        spriteButton.width = Mathf.Max((int)width, 292);

        // The coroutine is started by name, so it can also be stopped by name.
        StartCoroutine("DelayedUpdateCooldown", character);

        
        // param_1 is read as minutes, so a value of 5 gives a speed-up of 300 seconds.
        MONETIZATION_DATA ad = AdMonetizationVariables.Instance.GetAdMonetizationItem("SpeedUp_Versus");
        if (ad != null && ad.IsEnable && RGAdSupportManager.IsVideoAvailable("SpeedUp_Versus"))
        {
            LoadButtons(true, (long)character.PVPCoolDownTimer.TimeLeftInSeconds, (long)TimeSpan.FromMinutes(ad.param_1).TotalSeconds);
        }
        else
        {
            LoadButtons(false, 0, 0);
        }
    }

    private void LoadButtons(bool showAds, long remainingSecs, long speedSecs)
    {
        buttonSpeedUp.SetActive(showAds);

        if (showAds)
        {
            // Shows whichever is smaller, the remaining seconds or the speed-up seconds; for
            // example, 200 remaining against 300 gives "3m 20s".
            if (remainingSecs <= speedSecs)
            {
                var time = System.TimeSpan.FromSeconds(remainingSecs);
                labelSpeedUpTime.text = string.Format("{0}m {1}s", time.Minutes, time.Seconds);
            }
            else
            {
                var time = System.TimeSpan.FromSeconds(speedSecs);
                labelSpeedUpTime.text = string.Format("{0}m {1}s", time.Minutes, time.Seconds);
            }
        }

        // The grid is repositioned whether or not the ad button is shown, so the remaining buttons
        // are laid out again.
        gridButtons.Reposition();
    }

    private IEnumerator DelayedUpdateCooldown(COwnedCharacter character)
    {
        // Polls four times a second; the loop ends once the time left is 0 or less, which also
        // covers a speed-up that ends the cooldown.
        while ((long)character.PVPCoolDownTimer.TimeLeftInSeconds > 0)
        {
            labelTimer.text = BriviTecMultiplayer.FormattedTime((long)character.PVPCoolDownTimer.TimeLeftInSeconds);

            // The cost is recomputed only on whole multiples of ten seconds; with four polls a
            // second, it can run more than once within such a second.
            if ((long)character.PVPCoolDownTimer.TimeLeftInSeconds % 10 == 0)
            {
                labelCost.text = string.Format("{0:n0}", character.CalculateCoolDownCost());
            }

            yield return new WaitForSeconds(0.25f);
        }

        ClosePopup(true);
    }

    private void OnButton_SpeedUp()
    {
        COwnedCharacter speedUpCharacter = GameManager.Instance.MyPlayerData.GetOwnedCharacter(_id, _rarity);
        if (speedUpCharacter == null)
        { return; }

        RGAdSupportManager.ShowVideoRewardAd("SpeedUp_Versus", (ZalreLia.AdMediation.AdRequestInfo callBackObj) =>
        {
            RGAdSupportManager.ResumeAudio();
            MONETIZATION_DATA ad = AdMonetizationVariables.Instance.GetAdMonetizationItem("SpeedUp_Versus");
            if (callBackObj.IsRequestSuccessfull && callBackObj.ShouldReleaseReward)
            {
                // TimeInSeconds is compared with the current time below, so it acts as the end
                // moment: an end of 1000 and a 300-second speed-up give 700, and if the current
                // time is 800 that is not later, so the value becomes -1.
                var time = speedUpCharacter.PVPCoolDownTimer.TimeInSeconds;
                long seconds = (long)time - (long)TimeSpan.FromMinutes(ad.param_1).TotalSeconds;
                seconds = seconds > BriviTecMultiplayer.Instance.TimeInSeconds ? seconds : -1;
                speedUpCharacter.PVPCoolDownTimer.TimeInSeconds = (ObscuredLong)seconds;
                speedUpCharacter.PVPCoolDownTimer.UpdateTime();

                // The new end time is saved at once, right after the timer is updated.
                GameManager.Instance.MySaveData.Save(false, false);


                RGA.On_Ad_Clicked("Skip Timer", new RewardItem(eItemCategory.CHARACTERS, (int)_id, (int)_rarity, (int)TimeSpan.FromMinutes(ad.param_1).TotalSeconds));
                // The particle effect plays only when some cooldown still remains.
                if ((long)speedUpCharacter.PVPCoolDownTimer.TimeInSeconds > 0)
                {
                    vfxTimer.PlayParticle();
                }
            }

            // This check runs whether or not a reward was granted: -1 marks the cooldown as ended
            // and hands off to OnButton_Right; otherwise the button is reloaded with the new
            // remaining time and the current ad availability.
            if ((long)speedUpCharacter.PVPCoolDownTimer.TimeInSeconds <= -1)
            {
                OnButton_Right();
            }
            else if (ad != null)
            {
                LoadButtons(ad.IsEnable && RGAdSupportManager.IsVideoAvailable("SpeedUp_Versus"),
                            (long)speedUpCharacter.PVPCoolDownTimer.TimeLeftInSeconds,
                            (long)TimeSpan.FromMinutes(ad.param_1).TotalSeconds);
            }
        });
    }
}
