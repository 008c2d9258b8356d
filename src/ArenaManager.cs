/*
 * Prepares an arena scene for a fight and drives its big screen, lighting and special-moment
 * visuals. Start subscribes the handlers to the static events, links this component to the level
 * manager, and sets up a text render texture. It then loads big-screen materials chosen by the
 * current fight and episode, applies lighting and stage bounds, and spawns an optional ring
 * modifier. Other code raises the static events to switch the screen between default, player,
 * reversal, tag and ladder looks, to show a pin count, to show custom text that fades back to the
 * default texture, or to toggle special-moment effects. OnDestroy unsubscribes and releases what
 * Start created.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class ArenaManager : MonoBehaviour
{
    //Global events for big screen... ... ...
    public static System.Action<int> OnSetBigScreenCountEvent; //Episode Bonus Count
    public static System.Action<string, Color, float, float> OnSetBigScreenTextEvent; //custom text
    public static System.Action<BigScreenState, bool> OnSetBigScreenEvent; //Show Episodes
    public static System.Action<bool, eCardTier> OnSetSPMomentEvent; //Special Moment
    public static System.Action<string> OnAnimateModifierEvent;
    /// <summary>
    /// In OnSetBigScreen, NONE, DEFAULT and any unlisted value all restore the default material.
    /// LADDER blocks every later state except DEFAULT unless force is passed.
    /// </summary>
    public enum BigScreenState { NONE, DEFAULT, PLAYER1_0, PLAYER1_1, PLAYER1_2, PLAYER2_0, PLAYER2_1, PLAYER2_2, REVERSAL1, REVERSAL2, TANDEMTAG, LADDER};

    [Header("Auto Assign Fields... ... ...")]
    public LevelManager m_levelManager;

    [Header("Connect From Scene... ... ...")]
    public RopeController m_ropeController;
    public MultiRopeController m_multiRopeController;
    public Light m_characterLight;
    public ArenaVfxDock m_arenaVFXDocks;
    public ParticleSystem m_SpecialMomentVFX;
    public Renderer m_matRenderer;
    public Material m_matMaterialSP;

    //Big Screen
    public Renderer m_mainScreen;
    /// <summary>
    /// Chosen by SetDefaultJumbotron, which always leaves it non-null. Start copies its texture and
    /// scale offset into the next two fields so they can be put back after a pin count or text has
    /// replaced them.
    /// </summary>
    private Material m_screenDefault;
    private Texture m_screenDefaultTex;
    private Vector4 m_screenDefaultScale;

    /// <summary>
    /// The six player materials are only set through the public properties. While one is null,
    /// OnSetBigScreen keeps the current material and still animates it.
    /// </summary>
    private Material m_screenP1_0;
    private Material m_screenP1_1;
    private Material m_screenP1_2;
    public Material ScreenMatP1_0
    {
        get { return m_screenP1_0; }
        set { m_screenP1_0 = value; }
    }
    public Material ScreenMatP2_0
    {
        get { return m_screenP2_0; }
        set { m_screenP2_0 = value; }
    }
    public Material ScreenMatP1_1
    {
        get { return m_screenP1_1; }
        set { m_screenP1_1 = value; }
    }
    public Material ScreenMatP2_1
    {
        get { return m_screenP2_1; }
        set { m_screenP2_1 = value; }
    }
    public Material ScreenMatP1_2
    {
        get { return m_screenP1_2; }
        set { m_screenP1_2 = value; }
    }
    public Material ScreenMatP2_2
    {
        get { return m_screenP2_2; }
        set { m_screenP2_2 = value; }
    }
    private Material m_screenP2_0;
    private Material m_screenP2_1;
    private Material m_screenP2_2;
    /// <summary>
    /// Reversal materials are always loaded in Start. Tandem-tag and ladder materials are loaded
    /// only for matching fights, so they can stay null.
    /// </summary>
    private Material m_screenReversalP1;
    private Material m_screenReversalP2;
    private Material m_screenTandemTag;
    private Material m_screenLadder;

    public Camera m_textCamera;
    public UILabel m_textLabel;
    /// <summary>
    /// Indexed directly by the count in OnSetBigScreenCount, so it needs more entries than the
    /// highest count shown. Entry 0 is used for any count of zero or less.
    /// </summary>
    public Texture2D[] m_pinCountTex;

    /// <summary>
    /// Deactivated in Start when the quality level is 0 or lower; null entries are skipped.
    /// </summary>
    public System.Collections.Generic.List<GameObject> m_turnOffOnLow;

    private GameObject m_arenaModifier;
    private Animation m_modifierAnim;
    private string m_modifierIntroAnim;
    /// <summary>
    /// Starts at NONE, the enum's first value, so the DEFAULT request made in Start is never
    /// skipped by the same-state check.
    /// </summary>
    private BigScreenState m_bigScreenState;

    [Header("Arena Config... ... ...")]
    public float m_LeftBoundry;
    public float m_rightBoundry;
    public Vector3 m_cameraOffset;
    private Material m_matMaterial;

    [Header("Ambient Lighting... ... ...")]
    [ColorUsageAttribute(true, true, 0, 8, 0.125f, 3)]
    public Color m_topColor;
    [ColorUsageAttribute(true, true, 0, 8, 0.125f, 3)]
    public Color m_midColor;
    [ColorUsageAttribute(true, true, 0, 8, 0.125f, 3)]
    public Color m_bottomColor;
    public Cubemap m_reflectionSource;

    public bool m_disableShadows;
    PostProcessingScriptable m_PostProcess;
    Camera m_mainCamera;
    RenderTexture m_textRT;
    UnityEngine.ShaderVariantCollection m_BigScreenVariants;

    void Start()
    {
        //Setup event listeners
        OnSetBigScreenCountEvent += OnSetBigScreenCount;
        OnSetBigScreenTextEvent += OnSetBigScreenText;
        OnSetBigScreenEvent += OnSetBigScreen;
        OnSetSPMomentEvent += OnSetSPMoment;
        OnAnimateModifierEvent += OnAnimateModifier;

        //Set Text Rendering... ... ...
        m_textRT = new RenderTexture(512, 256, 0);
        m_textRT.wrapMode = TextureWrapMode.Clamp;
        m_textRT.useMipMap = false;
        m_textCamera.targetTexture = m_textRT;
        m_textCamera.cullingMask = 1 << LayerMask.NameToLayer("TransparentFX");

        //Set Level Manager data... ... ...
        SetLevelManager();

        //Adjust shadow mode... ... ...
        if (m_disableShadows && Shader.globalMaximumLOD == 500)
            Shader.globalMaximumLOD = 450;

        // RenderSettings belong to the active scene, so the arena scene is made active before
        // SetAmbientLighting writes to them.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(SceneIdentifier.GetSceneString(m_levelManager.m_currentArena)));

        // Instantiate gives each screen its own material copy, so the tweens on
        // _MainTexScaleOffset and the texture swaps never change the loaded asset.
        m_screenReversalP1 = (Material)Instantiate(Resources.Load("21_BigScreen/Reversal_P1"));
        m_screenReversalP2 = (Material)Instantiate(Resources.Load("21_BigScreen/Reversal_P2"));

        if (FightBase.GetFightTagAny(GameManager.Instance.CurrentFight.CurrentFightType))
            m_screenTandemTag = (Material)Instantiate(Resources.Load("21_BigScreen/TandemTag"));


        if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.LADDER ||
            GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.MITB)
            m_screenLadder = (Material)Instantiate(Resources.Load("21_BigScreen/Ladder"));

        // Warms up the big-screen shader variants once, ahead of the first screen switch.
        m_BigScreenVariants = Resources.Load("21_BigScreen/BigScreenVariants") as ShaderVariantCollection;
        if(!m_BigScreenVariants.isWarmedUp)
        {
            m_BigScreenVariants.WarmUp();
        }

        //Settings and Initializations... ... ...
        SetAmbientLighting();
        SetStageBoundries();

        m_mainCamera = Camera.main;
        m_PostProcess = m_mainCamera.GetComponent<PostProcessingScriptable>();
        // Reading .material gives this renderer's own instance; it is kept so OnSetSPMoment can
        // restore it after the special-moment material.
        m_matMaterial = m_matRenderer.material;

        // This must run before the next two lines, which read the texture and scale offset of the
        // chosen default material.
        SetDefaultJumbotron(); //Set Default Jumbotron

        m_screenDefaultTex = m_screenDefault.mainTexture;
        m_screenDefaultScale = m_screenDefault.GetVector("_MainTexScaleOffset");

        // Applies the default material and zeroes _BigScreenFade.
        OnSetBigScreen(BigScreenState.DEFAULT, false);

        // Turn off OnLow Graphics
        if (QualityLevel.m_iQualityLevel <= 0 && m_turnOffOnLow != null)
            for (int a = 0; a < m_turnOffOnLow.Count; a++)
                if (m_turnOffOnLow[a] != null)
                    m_turnOffOnLow[a].SetActive(false);

        //Setup Camera...
        PanelGameInput.ControlScript.cameraScript.arenaOffset = m_cameraOffset;

        // Must follow DelayedSetBigScreenText-free setup only in that m_mainCamera is already set;
        // it spawns the match or show modifier, if any.
        LoadArenaModifier();

        //Init Dotween
        DOTween.Init();
    }

    void OnDestroy()
    {
        OnSetBigScreenCountEvent -= OnSetBigScreenCount;
        OnSetBigScreenTextEvent -= OnSetBigScreenText;
        OnSetBigScreenEvent -= OnSetBigScreen;
        OnSetSPMomentEvent -= OnSetSPMoment;
        OnAnimateModifierEvent -= OnAnimateModifier;

        m_arenaModifier = null;

        // Restores the LOD lowered in Start, leaving it alone if something else has changed it
        // since.
        if (m_disableShadows && Shader.globalMaximumLOD == 450)
        {
            Shader.globalMaximumLOD = 500;
        }

        // Frees the GPU memory of the text render texture created in Start.
        m_textRT.Release();
        m_textRT = null;
        m_modifierAnim = null;

        m_screenReversalP1 = null;
        m_screenReversalP2 = null;
        m_screenTandemTag = null;
        m_screenLadder = null;

        ScreenMatP1_0 = null;
        ScreenMatP2_0 = null;
        ScreenMatP1_1 = null;
        ScreenMatP2_1 = null;
        ScreenMatP1_2 = null;
        ScreenMatP2_2 = null;

        // The variant collection came from Resources.Load, so it is unloaded with
        // Resources.UnloadAsset.
        if (m_BigScreenVariants)
        {
            UnityEngine.Resources.UnloadAsset(m_BigScreenVariants);
            m_BigScreenVariants = null;
        }
    }

    private void SetAmbientLighting()
    {
        // Trilight mode blends the three inspector colours from top to bottom, and custom
        // reflections come from the arena cubemap with one bounce.
        RenderSettings.ambientMode = AmbientMode.Trilight;
        RenderSettings.ambientSkyColor = m_topColor;
        RenderSettings.ambientEquatorColor = m_midColor;
        RenderSettings.ambientGroundColor = m_bottomColor;
        RenderSettings.customReflection = m_reflectionSource;
        RenderSettings.reflectionBounces = 1;
    }

    private void SetStageBoundries()
    {
        // For example, left -8 and right 8 give 16, so both values are written; 0 and 0 leave the
        // UFE stage bounds unchanged. Both stage 0 and the selected stage are updated.
        if (Mathf.Abs(m_LeftBoundry) + Mathf.Abs(m_rightBoundry) > 0)
        {
            UFE.config.stages[0].leftBoundary = m_LeftBoundry;
            UFE.config.stages[0].rightBoundary = m_rightBoundry;
            UFE.config.selectedStage.leftBoundary = m_LeftBoundry;
            UFE.config.selectedStage.rightBoundary = m_rightBoundry;
        }
    }

    /// <summary>
    /// Makes the link two-way: this component takes UFE's level manager and registers itself with
    /// it.
    /// </summary>
    public void SetLevelManager()
    {
        m_levelManager = UFE.MyLevelManager;
        m_levelManager.SetArenaManager(this);
    }

    /// <summary>
    /// Branches are checked in priority order: Money in the Bank show, title fight, opponent stat
    /// override, no show (NoDQ, tag, submission or plain), then any show type whose integer value
    /// is above 3. Any case left unassigned falls back to a copy of the screen's current material.
    /// </summary>
    public void SetDefaultJumbotron()
    {
        eFightType fight = GameManager.Instance.CurrentFight.CurrentFightType;
        string arena = GameManager.Instance.CurrentEpisode.m_arenaType.ToString();
        string showType = GameManager.Instance.CurrentEpisode.m_showType.ToString();

        if (GameManager.Instance.CurrentEpisode.m_showType == eShowType.PPV_MONEYINTHEBANK)
            m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/" + showType));
        else if (FightBase.GetFightTitle(fight))
        {
            //Set Title Screen
            m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/Title_" + arena));

            // On a title fight, the copied material's texture is swapped when the first player on
            // the player team is not male. Start then keeps this texture as the default.
            if (!GameManager.Instance.MyTagManager.PlayerTagTeam.PlayerList[0].CharacterDetails.m_IsMale)
                m_screenDefault.mainTexture = (Texture2D)Resources.Load("21_BigScreen/Logo_Title_F");
        }
        else if (GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[0].CharacterDetails.StatOverrideValid)
        {
            // DAMAGE and HEALTH get their own materials; HEALTH_DAMAGE and any other value use
            // BonusHealthDamage.
            switch(GameManager.Instance.MyTagManager.OpponentTagTeam.PlayerList[0].CharacterDetails.StatOverride)
            {
                case eOpponentOverride.DAMAGE:
                    m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/BonusDamage"));
                    break;
                case eOpponentOverride.HEALTH:
                    m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/BonusHealth"));
                    break;
                case eOpponentOverride.HEALTH_DAMAGE:
                default:
                    m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/BonusHealthDamage"));
                    break;
            }
        }
        else if (GameManager.Instance.CurrentEpisode.m_showType == eShowType.NONE)
        {
            if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.NoDQ)
                m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/NoDQ_" + arena));
            else if (FightBase.GetFightTagAny(fight))
                m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/Tag_" + arena));
            else if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.SUBMISSION)
                m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/Submission_" + arena));
            else
                m_screenDefault = (Material)Instantiate(m_mainScreen.material);
        }
        else if ((int)GameManager.Instance.CurrentEpisode.m_showType > 3)
            m_screenDefault = (Material)Instantiate(Resources.Load("21_BigScreen/" + showType));

        //If screen is still null use the default
        if (m_screenDefault == null)
            m_screenDefault = (Material)Instantiate(m_mainScreen.material);
    }

    /// <summary>
    /// The global _AlphaMult is 0.5 for charge or shared cards, 1 for signature cards, and 1.5 for
    /// super or any other tier. Disabling sets it to 0. Either branch swaps the post-process
    /// settings path, the mat material and the VFX, then refreshes the post-process assets.
    /// </summary>
    public void OnSetSPMoment(bool enable, eCardTier tier = eCardTier.NONE)
    {
        if (enable)
        {
            float val;
            switch (tier)
            {
                case eCardTier.SP_CHARGE:
                case eCardTier.SP_SHARED:
                    val = 2f;
                    Shader.SetGlobalFloat("_AlphaMult", 0.5f);
                    break;
                case eCardTier.SP_SIGNATURE:
                    val = 1.5f;
                    Shader.SetGlobalFloat("_AlphaMult", 1f);
                    break;
                case eCardTier.SP_SUPER:
                default:
                    val = 1.0f;
                    Shader.SetGlobalFloat("_AlphaMult", 1.5f);
                    break;
            }

            m_PostProcess.m_PPSettingsPath = "PostProcessSettings/PostProcessSettings_Special";
            m_matRenderer.material = m_matMaterialSP;
            m_SpecialMomentVFX.Play();
        }
        else
        {
            m_PostProcess.m_PPSettingsPath = "PostProcessSettings/PostProcessSettings";
            Shader.SetGlobalFloat("_AlphaMult", 0f);
            m_matRenderer.material = m_matMaterial;
            m_SpecialMomentVFX.Stop();
        }
        m_PostProcess.RefreshAssets();
    }

    public void OnSetBigScreen(BigScreenState newState, bool force)
    {
        // Repeating the current state is ignored unless force is set.
        if (m_bigScreenState == newState && !force)
            return;

        // For example, in LADDER a request for PLAYER1_0 without force is dropped, but DEFAULT
        // gets through.
        if (m_bigScreenState == BigScreenState.LADDER && newState != BigScreenState.DEFAULT && !force)
            return;

        // Stops a running text fade by name, so it cannot later put the default texture over the
        // state being set now.
        StopCoroutine("DelayedSetBigScreenTextFade");

        switch (newState)
        {
            case BigScreenState.NONE:
            case BigScreenState.DEFAULT:
            default:
                // The default material's texture and scale are restored because pin counts and
                // text write to whichever material is current.
                m_mainScreen.material = m_screenDefault;

                if (m_screenDefault != null)
                {
                    m_screenDefault.mainTexture = m_screenDefaultTex;
                    m_screenDefault.SetVector("_MainTexScaleOffset",m_screenDefaultScale);
                }
                Shader.SetGlobalFloat("_BigScreenFade", 0);
                break;
            case BigScreenState.PLAYER1_0:
                // If the player material is null, the current material stays in place and still
                // gets the tween below.
                if (m_screenP1_0 != null)
                    m_mainScreen.material = m_screenP1_0;

                // From() animates from (.2, .2, 0, 0) back to the material's current value over 2
                // seconds. Force skips the global screen fade.
                m_mainScreen.material.DOVector(new Vector4(.2f, .2f, 0f, 0f), "_MainTexScaleOffset", 2f).SetEase(Ease.OutElastic).From();

                if (!force)
                    DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;
            case BigScreenState.PLAYER1_1:
                if (m_screenP1_1 != null)
                    m_mainScreen.material = m_screenP1_1;

                m_mainScreen.material.DOVector(new Vector4(.2f, .2f, 0f, 0f), "_MainTexScaleOffset", 2f).SetEase(Ease.OutElastic).From();

                if (!force)
                    DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;
            case BigScreenState.PLAYER1_2:
                if (m_screenP1_2 != null)
                    m_mainScreen.material = m_screenP1_2;

                m_mainScreen.material.DOVector(new Vector4(.2f, .2f, 0f, 0f), "_MainTexScaleOffset", 2f).SetEase(Ease.OutElastic).From();

                if (!force)
                    DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;

            case BigScreenState.PLAYER2_0:
                if (m_screenP2_0 != null)
                    m_mainScreen.material = m_screenP2_0;

                m_mainScreen.material.DOVector(new Vector4(.2f, .2f, 0f, 0f), "_MainTexScaleOffset", 2f).SetEase(Ease.OutElastic).From();

                if (!force)
                    DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;
            case BigScreenState.PLAYER2_1:
                if (m_screenP2_1 != null)
                    m_mainScreen.material = m_screenP2_1;

                m_mainScreen.material.DOVector(new Vector4(.2f, .2f, 0f, 0f), "_MainTexScaleOffset", 2f).SetEase(Ease.OutElastic).From();

                if (!force)
                    DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;
            case BigScreenState.PLAYER2_2:
                if (m_screenP2_2 != null)
                    m_mainScreen.material = m_screenP2_2;

                m_mainScreen.material.DOVector(new Vector4(.2f, .2f, 0f, 0f), "_MainTexScaleOffset", 2f).SetEase(Ease.OutElastic).From();

                if (!force)
                    DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;

            case BigScreenState.REVERSAL1:
                if (m_screenReversalP1 != null)
                    m_mainScreen.material = m_screenReversalP1;

                // The texture scales up from zero while its x offset slides from 0.5 (REVERSAL2
                // uses -0.5) back to the current value. The fade runs even when forced.
                m_mainScreen.material.DOVector(new Vector4(0f, 0f, .5f, 0f), "_MainTexScaleOffset", 1.5f).SetEase(Ease.OutElastic).From();
                DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;
            case BigScreenState.REVERSAL2:
                if (m_screenReversalP2 != null)
                    m_mainScreen.material = m_screenReversalP2;

                m_mainScreen.material.DOVector(new Vector4(0f, 0f, -.5f, 0f), "_MainTexScaleOffset", 1.5f).SetEase(Ease.OutElastic).From();
                DOTween.To(SetBigScreenFade, 1, 0, 1.5f);
                break;

            case BigScreenState.TANDEMTAG:
                if (m_screenTandemTag != null)
                    m_mainScreen.material = m_screenTandemTag;

                // Unlike the player states, tag and ladder tween forward from a scale of 5 to
                // exactly (1, 1, 0, 0), whatever value the material held before.
                m_mainScreen.material.SetVector("_MainTexScaleOffset", new Vector4(5f, 5f, 0f, 0f));
                m_mainScreen.material.DOVector(new Vector4(1f, 1f, 0f, 0f), "_MainTexScaleOffset", 1.2f).SetEase(Ease.OutBounce);
                DOTween.To(SetBigScreenFade, 1, 0, 1f);
                break;
            case BigScreenState.LADDER:
                if (m_screenLadder != null)
                    m_mainScreen.material = m_screenLadder;

                m_mainScreen.material.SetVector("_MainTexScaleOffset", new Vector4(5f, 5f, 0f, 0f));
                m_mainScreen.material.DOVector(new Vector4(1f, 1f, 0f, 0f), "_MainTexScaleOffset", 1.2f).SetEase(Ease.OutBounce);
                DOTween.To(SetBigScreenFade, 1, 0, 1f);
                break;
        }
        // Resets the text alpha in case a fade was stopped part-way. The state is stored last, so
        // the guards above compare against the previous state.
        SetBigScreenTextFade(1.0f);
        m_bigScreenState = newState;
    }

    /// <summary>
    /// Works on whichever material is current, not only the default. Requesting DEFAULT later
    /// restores the default texture and scale.
    /// </summary>
    public void OnSetBigScreenCount(int count)
    {

        if (count > 0)
        {
            //Tween Big Screen:  
            m_mainScreen.material.SetVector("_MainTexScaleOffset", new Vector4(.425f, 1, 0, 0));
            // The scale is set to (.425, 1) first, so From() tweens from (1.5, 1.5) down to it in
            // 0.4 seconds. For example, a count of 2 shows m_pinCountTex[2].
            m_mainScreen.material.DOVector(new Vector4(1.5f, 1.5f, 0f, 0f), "_MainTexScaleOffset", .4f).SetEase(Ease.OutBounce).From();
            m_mainScreen.material.mainTexture = m_pinCountTex[count];
        }
        else
        {
            //Tween Big Screen:
            m_mainScreen.material.SetVector("_MainTexScaleOffset", Vector4.zero);
            // For a count of zero or less, the scale grows from zero to (1.15, 2) and texture 0 is
            // shown.
            m_mainScreen.material.DOVector(new Vector4(1.15f, 2f, 0f, 0f), "_MainTexScaleOffset", .6f).SetEase(Ease.OutBounce);
            m_mainScreen.material.mainTexture = m_pinCountTex[0];
        }
    }

    public void OnSetBigScreenText(string text, Color color, float delay, float length)
    {
        StopCoroutine("DelayedSetBigScreenTextFade");
        // Stops only a running fade before starting the new text sequence.
        StartCoroutine(DelayedSetBigScreenText(text, color, delay, length));
    }
    IEnumerator DelayedSetBigScreenText(string text, Color color, float delay, float length)
    {

        // The label changes right away, but it only reaches the screen after the delay, when the
        // camera renders it.
        m_textLabel.text = text;
        m_textLabel.color = color;

        m_textRT.DiscardContents();

        yield return new WaitForSeconds(delay);

        // Forces the label to rebuild. A fade started during the delay is stopped so it cannot
        // replace the text texture.
        m_textLabel.MarkAsChanged();
        StopCoroutine("DelayedSetBigScreenTextFade");

        yield return new WaitForEndOfFrame();

        // Renders the text camera once at frame end into the render texture, which then becomes
        // the screen's texture.
        m_textCamera.Render();
        //Tween Big Screen:
        m_mainScreen.material.SetVector("_MainTexScaleOffset", new Vector4(1,1.5f, 0, 0));
        m_mainScreen.material.mainTexture = m_textRT;
        SetBigScreenTextFade(1.0f);

        // The scale is set to (1, 1.5), so the tween runs from (1, 1) up to it.
        m_mainScreen.material.DOVector(new Vector4(1f, 1f, 0f, 0f), "_MainTexScaleOffset", .4f).SetEase(Ease.OutBounce).From();

        yield return new WaitForSeconds(length);
        // Started by name so StopCoroutine("DelayedSetBigScreenTextFade") elsewhere can cancel it.
        StartCoroutine("DelayedSetBigScreenTextFade", 1f);
    }
    IEnumerator DelayedSetBigScreenTextFade(float duration)
    {
        float timer = duration;
        // For example, a duration of 1 gives a rate of 1, so at 0.02 s per frame the alpha drops
        // 0.02 each frame and reaches about 0 after 50 frames. The last step can overshoot
        // slightly below zero.
        float rate = (1.0f / timer);
        float alpha = 1;

        while (timer > 0)
        {
            float dt = Time.deltaTime;
            timer -= dt;

            alpha -= (rate * dt);
            SetBigScreenTextFade(alpha);

            yield return 0;
        }
        // Once the text has faded out, the default texture and scale go onto the current material
        // and the alpha climbs back at the same rate. Without a default texture, the screen
        // texture is cleared instead.
        if (m_screenDefaultTex != null)
        {
            m_mainScreen.material.mainTexture = m_screenDefaultTex;
            m_mainScreen.material.SetVector("_MainTexScaleOffset",m_screenDefaultScale);

            timer = duration;
            while (timer > 0)
            {
                float dt = Time.deltaTime;
                timer -= dt;

                alpha += (rate * dt);
                SetBigScreenTextFade(alpha);

                yield return 0;
            }
        }
        else
        {
            m_mainScreen.material.mainTexture = null;
        }
        // Ends at exactly full alpha, whatever rounding the frame steps left.
        SetBigScreenTextFade(1);
    }
    void SetBigScreenTextFade(float alpha)
    {
        // Changes only the alpha of the current material's _Color and keeps its RGB.
        Color col = m_mainScreen.material.GetVector("_Color");
        col.a = alpha;
        m_mainScreen.material.SetVector("_Color", col);
    }
    void SetBigScreenFade(float alpha)
    {
        // DOTween drives this from 1 to 0 during state changes; the DEFAULT state sets it to 0
        // directly.
        Shader.SetGlobalFloat("_BigScreenFade", alpha);
    }

    //Go through Parent system to put light on the camera so the character is always lit
    public void AttachCharacterLight()
    {
        // m_mainCamera is assigned in Start, so this needs Start to have run first.
        m_characterLight.transform.parent = m_mainCamera.transform;
    }

    private void LoadArenaModifier()
    {
        // An Elimination match takes priority over the show type. Both PPV branches use the clip
        // name "BriefcaseIntro". With no match, the fields stay null and PlayModifierIntro does
        // nothing.
        if (GameManager.Instance.CurrentFight.CurrentMatchType == eMatchType.ELIMINATION)
        {
            m_arenaModifier = (GameObject)Instantiate(Resources.Load("18_ModifierAssets/Ring/EliminationChamber"));
            m_modifierAnim = m_arenaModifier.GetComponent<Animation>();
            m_modifierIntroAnim = "ChamberIntro";
        }
        else if (GameManager.Instance.CurrentEpisode.m_showType == eShowType.PPV_MONEYINTHEBANK)
        {
            m_arenaModifier = (GameObject)Instantiate(Resources.Load("18_ModifierAssets/Ring/MoneyInTheBank_Briefcase"));
            m_modifierAnim = m_arenaModifier.GetComponent<Animation>();
            m_modifierIntroAnim = "BriefcaseIntro";
        }
        else if (GameManager.Instance.CurrentEpisode.m_showType == eShowType.PPV_LADDER)
        {
            m_arenaModifier = (GameObject)Instantiate(Resources.Load("18_ModifierAssets/Ring/LadderMatch_Belt"));
            m_modifierAnim = m_arenaModifier.GetComponent<Animation>();
            m_modifierIntroAnim = "BriefcaseIntro";
        }
    }

    public void PlayModifierIntro()
    {
        if (!string.IsNullOrEmpty(m_modifierIntroAnim))
        {
            OnAnimateModifier(m_modifierIntroAnim);
        }
    }

    public void OnAnimateModifier(string a_animName)
    {
        // Does nothing when no modifier was spawned or it has no clip with that name, so any
        // string can be raised through OnAnimateModifierEvent.
        if (m_modifierAnim == null)
            return;

        if (m_modifierAnim.GetClip(a_animName) == null)
            return;

        m_modifierAnim.Play(a_animName);
    }
}
