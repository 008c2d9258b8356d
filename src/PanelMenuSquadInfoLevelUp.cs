/*
 * Shows a character's stats before and after a level, rank or overdrive upgrade, on two side
 * panels that slide in from the screen edges. SetLevelUp stores the old rating, health, power and
 * level in the stat fields and displays them, so it must run while the details still hold the old
 * values. TallyLevelUp is then called with the updated details and starts DelayedTallyLevelUp. For
 * each stat, that coroutine flies a "+ n" badge into the stat's label, plays a particle and counts
 * the label up to the new value. TallyActive stays true until a pause after the last stat, and
 * OnButton_Skip can replace the count with DelayedSkipTally, which writes the final values at
 * once.
 */
using UnityEngine;

using System.Collections;

public class PanelMenuSquadInfoLevelUp : PanelBase
{
    /// <summary>
    /// Width of each side panel; half of it is the distance between a panel's centre and the screen
    /// edge it sits against.
    /// </summary>
    const float WIDTH_SIDE = 512;

    /// <summary>
    /// TIME_ADD is the badge's flight time, TIME_ADD_DELAY the wait before the flight, and
    /// TIME_TALLY both the count-up time per stat and the closing pause.
    /// </summary>
    const float TIME_ADD = 0.25f;
    const float TIME_ADD_DELAY = 0.75f;
    const float TIME_TALLY = 0.75f;

    [Header("Left")]
    public GameObject objLeft;
    public UISprite spriteLeftBackground;
    public UILabel labelNameFirst;
    public UILabel labelNameLast;
    public UILabel labelRating;
    public UISprite spriteType;
    public UIWidget widgetRatingAdd;
    public UILabel labelRatingAdd;
    public UISprite spriteRatingAdd;
    public GameObject objHero;
    public UISprite spriteHero;
    public UIGrid gridStars;
    public UISprite[] spriteStars;
    public UILabel labelHealth;
    public UIWidget widgetHealthAdd;
    public UILabel labelHealthAdd;
    public UISprite spriteHealthAdd;
    public UILabel labelPower;
    public UIWidget widgetPowerAdd;
    public UILabel labelPowerAdd;
    public UISprite spritePowerAdd;
    public GameObject objStatLevel;
    public UILabel labelLevelTitle;
    public UILabel labelLevel;
    public UIWidget widgetLevelAdd;
    public UILabel labelLevelAdd;
    public UISprite spriteLevelAdd;

    [Header("Right")]
    public GameObject objRight;
    public UISprite spriteRightBackground;

    [Header("VFX")]
    public ParticleSpawnner vfxStat;
    public ParticleSpawnner vfxOverdrive;

    /// <summary>
    /// Only the x components are computed, in InitializePanel: the "On" positions sit just inside
    /// the screen edges and the "Off" positions just outside them.
    /// </summary>
    Vector3 posLeftOn;
    Vector3 posRightOn;

    Vector3 posLeftOff;
    Vector3 posRightOff;

    /// <summary>
    /// Captured by TallyLevelUp so that DelayedSkipTally can display the final values.
    /// </summary>
    CharacterDetails character;

    /// <summary>
    /// The pre-upgrade values shown by SetLevelUp; they are the starting points of the count-up and
    /// are subtracted from the new values for the "+ n" badges.
    /// </summary>
    int statRating = 0;
    int statHealth = 0;
    int statPower = 0;
    int statLevel = 0;

    /// <summary>
    /// statSkip is set once the tally reaches its closing pause or skip is pressed, and blocks
    /// further skips; statRankUp chooses rank instead of level for the level row.
    /// </summary>
    bool statSkip = false;
    bool statRankUp = false;
    #region Public Properties / Methods

    bool statTallyActive = false;
    /// <summary>
    /// True from TallyLevelUp until the closing pause of either the full tally or a skip has
    /// finished.
    /// </summary>
    public bool TallyActive
    {
        get
        {
            return statTallyActive;
        }
    }
    #endregion

    #region Base Methods
    public override void InitializePanel()
    {
        float width = UIManager.RelativeSize.x;
        // For example, 512 / 2 = 256, or 344 after the extra 88 shift; with a relative width of
        // 1920 the left panel's on-screen x is -960 + 256 = -704 and its off-screen x is -1216.
        float shiftSides = WIDTH_SIDE / 2;

        // Under ResolutionX the panels are pushed a further 88 outward, and the backgrounds are
        // made 352 taller and moved down 48; the right background copies the left one's height so
        // both match.
        if (UIManager.ResolutionX)
		{
            shiftSides += 88f;

            spriteLeftBackground.height = Mathf.CeilToInt(spriteLeftBackground.height + 352f);
            spriteRightBackground.height = spriteLeftBackground.height;

            Vector3 pos = spriteLeftBackground.cachedTransform.localPosition;

            pos.x -= 88f;
            pos.y -= 48f;

            spriteLeftBackground.cachedTransform.localPosition = pos;

            pos = spriteRightBackground.cachedTransform.localPosition;

            pos.x += 88f;
            pos.y -= 48f;

            spriteRightBackground.cachedTransform.localPosition = pos;
        }

        posLeftOn.x = -width / 2 + shiftSides;
        posRightOn.x = width / 2 - shiftSides;

        posLeftOff.x = -width / 2 - shiftSides;
        posRightOff.x = width / 2 + shiftSides;

        // Both panels start off screen, so the first PrepareEnablePanel slides them in.
        objLeft.transform.localPosition = posLeftOff;
        objRight.transform.localPosition = posRightOff;
    }

    public override void PrepareEnablePanel(bool instant)
    {
        // Save in case of character rename.
        PanelMenuSubNavigation.OnSubNavigationNavEvent(-1, null, null);

        // Reset the tallies.

        TweenAlpha.Begin(widgetRatingAdd.cachedGameObject, 0f, 0f);
        TweenAlpha.Begin(widgetHealthAdd.cachedGameObject, 0f, 0f);
        TweenAlpha.Begin(widgetPowerAdd.cachedGameObject, 0f, 0f);
        TweenAlpha.Begin(widgetLevelAdd.cachedGameObject, 0f, 0f);

        // Animate the panels.

        TweenPosition objTweenLeft = TweenPosition.Begin(objLeft, (instant) ? 0f : delayOn, posLeftOn);

        // delayOn is passed as the tween duration, so instant makes the panels jump into place;
        // the easing is set on the tween that has just started.
        objTweenLeft.method = UITweener.Method.EaseInOut;

        TweenPosition objTweenRight = TweenPosition.Begin(objRight, (instant) ? 0f : delayOn, posRightOn);

        objTweenRight.method = UITweener.Method.EaseInOut;
    }

    public override void PrepareDisablePanel(bool instant)
    {
        // Mirrors the enable slide back to the off-screen positions, using delayOff as the
        // duration.
        TweenPosition objTweenLeft = TweenPosition.Begin(objLeft, (instant) ? 0f : delayOff, posLeftOff);

        objTweenLeft.method = UITweener.Method.EaseInOut;

        TweenPosition objTweenRight = TweenPosition.Begin(objRight, (instant) ? 0f : delayOff, posRightOff);

        objTweenRight.method = UITweener.Method.EaseInOut;
    }
    #endregion

    #region Public Methods
    // Update the UI in case of a level up.
    public void SetLevelUp(CharacterDetails details, bool rankUp = false, bool overdrive = false)
    {
        // An overdriven character's stats are prefixed with the overdrive colour markup; otherwise
        // the prefix is NGUI's "[-]" tag, which ends a colour.
        string textHTML = (details.OverDriveLevel > eCharOverDriveLevel.None) ? CharacterDetails.ColorHTMLOverDriveText : "[-]";

        // Name.

        labelNameFirst.text = details.GetLocalizedFirstName.ToUpper();
        labelNameLast.text = details.GetLocalizedLastName.ToUpper();

        // Rating.

        statRating = Mathf.CeilToInt(details.CharRating);
        // The rating is rounded up before being stored, so 123.2 is shown and tallied from 124.
        labelRating.text = textHTML + statRating;

        // Type.

        spriteType.spriteName = PanelMenuSquadObject.GetTypeSprite(details.CharacterColor);
        spriteType.MakePixelPerfect();

        // Stars.

        int starMax = details.GetCharacterStars();
        int overdriveLevel = (int)details.OverDriveLevel;

        // A star count of -1 shows the hero badge instead of stars; otherwise the first starMax
        // star sprites are enabled, so 3 lights the first three.
        if (starMax != -1)
        {
            for (int i = 0; i < spriteStars.Length; i++)
            {
                spriteStars[i].enabled = (i < starMax);

                spriteStars[i].spriteName = (overdriveLevel > 0) ? "SquadStarOverdrive" : "SquadStar";
            }

            gridStars.gameObject.SetActive(true);
            objHero.SetActive(false);
        }
        else
        {
            spriteHero.spriteName = (details.OverDriveLevel > eCharOverDriveLevel.None) ? "StarHeroOverdrive" : "StarHero";
            spriteHero.MakePixelPerfect();

            gridStars.gameObject.SetActive(false);
            objHero.SetActive(true);
        }

        // Health.
        statHealth = Mathf.CeilToInt(details.Health);
        labelHealth.text = textHTML + statHealth;

        // Power.
        statPower = Mathf.CeilToInt(details.Damage);
        labelPower.text = textHTML + statPower;

        // Level.

        if (!overdrive)
        {
            // Outside overdrive, the level row is shown and statLevel is set to the stored rank or
            // level plus one; overdrive hides the row.
            if (!objStatLevel.activeSelf)
            {
                objStatLevel.SetActive(true);
            }
            
            if (rankUp)
            {
                statLevel = (int)details.CurrentRank + 1;
                labelLevelTitle.text = "RANK";
            }
            else
            {
                statLevel = (int)details.CurrentLevel + 1; 
                labelLevelTitle.text = "LEVEL";
            }
        }
        else
        {
            if (objStatLevel.activeSelf)
            {
                objStatLevel.SetActive(false);
            }
        }

        labelLevel.text = statLevel.ToString(); 
    }

    /// <summary>
    /// Records the state that skipping needs, styles the badges, then stops any running coroutines
    /// so that only one tally runs at a time.
    /// </summary>
    public void TallyLevelUp(CharacterDetails details, bool rankUp, bool overdrive)
    {
        statSkip = false;
        statTallyActive = true;
        statRankUp = rankUp;

        character = details;

        // Overdrive turns the gradients off and tints the badges with ColorOverDrive2, with their
        // sprites at 0.25 alpha; otherwise the badges are white with gradients on.
        if (overdrive)
        {
            labelRatingAdd.applyGradient = labelLevelAdd.applyGradient = labelPowerAdd.applyGradient = labelHealthAdd.applyGradient =
                spriteRatingAdd.applyGradient = spriteLevelAdd.applyGradient = spritePowerAdd.applyGradient = spriteHealthAdd.applyGradient = false;

            labelRatingAdd.color = labelLevelAdd.color = labelPowerAdd.color = labelHealthAdd.color = CharacterDetails.ColorOverDrive2;
            spriteRatingAdd.color = spriteLevelAdd.color = spritePowerAdd.color = spriteHealthAdd.color =
                CharacterDetails.ColorOverDrive2.CopyAlpha(0.25f);
        }
        else
        {
            labelRatingAdd.applyGradient = labelLevelAdd.applyGradient = labelPowerAdd.applyGradient = labelHealthAdd.applyGradient =
                spriteRatingAdd.applyGradient = spriteLevelAdd.applyGradient = spritePowerAdd.applyGradient = spriteHealthAdd.applyGradient = true;

            labelRatingAdd.color = labelLevelAdd.color = labelPowerAdd.color = labelHealthAdd.color = Color.white;
            spriteRatingAdd.color = spriteLevelAdd.color = spritePowerAdd.color = spriteHealthAdd.color = new Color(1f, 1f, 1f, 0.25f);
        }

        StopAllCoroutines();
        StartCoroutine(DelayedTallyLevelUp(details, overdrive));
    }

    public IEnumerator DelayedTallyLevelUp(CharacterDetails details, bool overdrive)
    {
        string textHTML = (details.OverDriveLevel > eCharOverDriveLevel.None) ? CharacterDetails.ColorHTMLOverDriveText : "[-]";

        // The badges start at the negated x of the left panel, for example 704 when the panel sits
        // at -704.
        float offset = -objLeft.transform.localPosition.x;

        ParticleSpawnner vfx = overdrive ? vfxOverdrive : vfxStat;

        // Set the add text.
        labelRatingAdd.text = string.Format("+ {0}", Mathf.CeilToInt(details.CharRating - statRating));
        // Each badge shows the new value minus the recorded one, rounded up: a new health of 250.4
        // against a recorded 240 gives "+ 11".
        labelHealthAdd.text = string.Format("+ {0}", Mathf.CeilToInt(details.Health - statHealth));
        labelPowerAdd.text = string.Format("+ {0}", Mathf.CeilToInt(details.Damage - statPower));
        labelLevelAdd.text = string.Format("+ {0}", Mathf.CeilToInt((statRankUp ? details.CurrentRank : details.CurrentLevel) + 1 - statLevel));

        // Rating.

        yield return StartCoroutine(DelayedTallyStat(widgetRatingAdd, labelRating, textHTML, statRating, details.CharRating, TIME_TALLY, offset, vfx));

        // Health.
        yield return StartCoroutine(DelayedTallyStat(widgetHealthAdd, labelHealth, textHTML, statHealth, details.Health, TIME_TALLY, offset, vfx));

        // Power.

        yield return StartCoroutine(DelayedTallyStat(widgetPowerAdd, labelPower, textHTML, statPower, details.Damage, TIME_TALLY, offset, vfx));

        // Level.
        if (!overdrive)
        {
            // Each stat is awaited, so the stats run one after another; the level row counts in
            // half the time and is skipped for overdrive.
            yield return StartCoroutine(DelayedTallyStat(widgetLevelAdd, labelLevel, textHTML, statLevel, (statRankUp ? details.CurrentRank : details.CurrentLevel) + 1, TIME_TALLY / 2f, offset, vfx));
        }

        // Set before the closing pause, so a skip pressed during that pause does nothing.
        statSkip = true;

        // Delay for tally.
        yield return new WaitForSeconds(TIME_TALLY);

        statTallyActive = false;
    }
    /// <summary>
    /// The badge fades in at the start point, waits TIME_ADD_DELAY, then flies over TIME_ADD to the
    /// label's world centre while shrinking to 0.1 scale. A particle then plays there, the badge is
    /// hidden and the label counts up with a sound that plays until the count ends.
    /// </summary>
    IEnumerator DelayedTallyStat(UIWidget widgetAdd, UILabel label, string html, float current, float target, float time, float offset, ParticleSpawnner vfx)
    {
        // Set values.
        float step = (target - current) / time;
        // step makes the count reach the target in `time` seconds: from 100 to 160 over 0.75 s it
        // rises by 80 per second.
        float display = current;

        Vector3 pos = widgetAdd.cachedTransform.localPosition;

        Vector3 posTarget = label.worldCenter;

        pos.x = offset;
        // The start point is set in local space, while the flight at the next tween uses world
        // space because posTarget comes from worldCenter.
        TweenPosition.Begin(widgetAdd.cachedGameObject, 0f, pos, false);

        TweenScale.Begin(widgetAdd.cachedGameObject, 0f, Vector3.one);

        TweenAlpha.Begin(widgetAdd.cachedGameObject, TIME_TALLY / 2, 1f, 0f).method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(TIME_ADD_DELAY);

        TweenPosition.Begin(widgetAdd.cachedGameObject, TIME_ADD, posTarget, true).method = UITweener.Method.EaseOut;

        TweenScale.Begin(widgetAdd.cachedGameObject, TIME_ADD, Vector3.one * 0.1f).method = UITweener.Method.EaseOut;

        yield return new WaitForSeconds(TIME_ADD);

        vfx.PlayParticle(posTarget);

        TweenAlpha.Begin(widgetAdd.cachedGameObject, 0f, 0f);


        // Actual tally.

        bool audioStarted = false;

        audioStarted = true;

        if (AudioManager.Instance != null)
        {
            // The "Numbers" sound runs only during the count-up and is stopped after the loop.
            AudioManager.Instance.PlayAudio(eAudioSource.UI_STATE, "Numbers", true);
        }

        // If the target is not above the current value, the loop never runs; Mathf.Min stops the
        // last frame from overshooting the target.
        while (display < target)
        {
            float dt = Time.deltaTime;

            display = Mathf.Min(display + step * dt, target);

            label.text = html + Mathf.CeilToInt(display);

            yield return null;
        }

        if (audioStarted && AudioManager.Instance != null)
        {
            AudioManager.Instance.StopAudio(eAudioSource.UI_STATE);
        }

        // The final write shows exactly the target value, rounded up.
        display = target;
        label.text = html + Mathf.CeilToInt(display);
    }
    #endregion

    #region Button Callbacks
    /// <summary>
    /// Writes every final value straight from the captured character, hides all the badges, then
    /// waits TIME_TALLY before clearing TallyActive.
    /// </summary>
    public IEnumerator DelayedSkipTally()
    {
        string textHTML = (character.OverDriveLevel > eCharOverDriveLevel.None) ? CharacterDetails.ColorHTMLOverDriveText : "[-]";

        float offset = -objLeft.transform.localPosition.x;

        labelRating.text = textHTML + Mathf.CeilToInt(character.CharRating);
        labelHealth.text = textHTML + Mathf.CeilToInt(character.Health);
        labelPower.text = textHTML + Mathf.CeilToInt(character.Damage);

        labelLevel.text = textHTML + Mathf.CeilToInt((statRankUp ? character.CurrentRank : character.CurrentLevel) + 1);

        TweenAlpha.Begin(widgetRatingAdd.cachedGameObject, 0f, 0f);
        TweenAlpha.Begin(widgetHealthAdd.cachedGameObject, 0f, 0f);
        TweenAlpha.Begin(widgetPowerAdd.cachedGameObject, 0f, 0f);
        TweenAlpha.Begin(widgetLevelAdd.cachedGameObject, 0f, 0f);

        // Delay for tally.
        yield return new WaitForSeconds(TIME_TALLY);

        statTallyActive = false;
    }
    #endregion
    /// <summary>
    /// Ignored while the panel is transitioning or when no tally is running.
    /// </summary>
    void OnButton_Skip()
    {
        // Check for state.

        if (InTransition || !statTallyActive)
        {
            return;
        }

        // Only the first press acts. Stopping the coroutines interrupts DelayedTallyStat before it
        // can stop its own sound, so the sound is stopped here.
        if (!statSkip)
        {
            statSkip = true;

            StopAllCoroutines();

            if (AudioManager.Instance != null)
            {
                AudioManager.Instance.StopAudio(eAudioSource.UI_STATE);
            }

            // Starts the skip coroutine by its name.
            StartCoroutine("DelayedSkipTally");
        }

    }
}
