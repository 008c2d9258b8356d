/*
 * Debug pause panel. On each enable it copies live values into NGUI sliders and toggles: both
 * fighters' energy, game speed, the EasyTouch swipe and stationary tolerances, and the god and log
 * flags. Its handlers then write slider or toggle changes back into the game. Each slider holds a
 * 0..1 position, which SetDebugSlider and GetDebugSlider map onto a constant min/max range. The
 * initLoad flag is set only after the first full load, so handlers do not write back before the
 * controls are filled. The Resume, Skip, Lose and Menu buttons all unpause the game, and Skip and
 * Lose also end the round.
 */
using UnityEngine;

public class PanelGamePause : PanelBase
{
    /// <summary>
    /// Ranges that the slider positions 0..1 map onto; changing a pair rescales both the position
    /// shown on load and the value written back.
    /// </summary>
    private const float DEBUG_ENERGY_MIN = 0.0f;
    private const float DEBUG_ENERGY_MAX = 10.0f;
    private const float DEBUG_GAMESPEED_MIN = 0.0f;
    private const float DEBUG_GAMESPEED_MAX = 3.0f;
    private const float DEBUG_SWIPE_MIN = 1.0f;
    private const float DEBUG_SWIPE_MAX = 50.0f;
    private const float DEBUG_STATIONARY_MIN = 0.0f;
    private const float DEBUG_STATIONARY_MAX = 500.0f;

    [Header("Debug")]
    public UISlider sliderEnergyPlayer;
    public UILabel labelEnergyPlayer;
    public UISlider sliderEnergyOpponent;
    public UILabel labelEnergyOpponent;
    public UISlider sliderGameSpeed;
    public UILabel labelGameSpeed;
    public UISlider sliderSwipe;
    public UILabel labelSwipe;
    public UISlider sliderStationary;
    public UILabel labelStationary;
    public UIToggle toggleGodPlayer;
    public UIToggle toggleGodOpponent;
    public UIToggle toggleScreenLogs;
    public UIToggle toggleLockMoves;
    public UIToggle toggleAIOff;

    /// <summary>
    /// Kept on the panel so the AI-off toggle shows the last choice when the panel is reopened.
    /// </summary>
    private bool isAIOff = false;

    private bool initLoad = false;

    public override void PrepareEnablePanel(bool instant)
    {
        LoadDebug();
    }

    /// <summary>
    /// Runs on every enable, so values changed elsewhere since the last pause are shown fresh.
    /// </summary>
    private void LoadDebug()
    {
        SetDebugSlider(sliderEnergyPlayer, labelEnergyPlayer, DEBUG_ENERGY_MIN, DEBUG_ENERGY_MAX, UFE.MyLevelManager.m_playerEnergySystem.m_energy);
        SetDebugSlider(sliderEnergyOpponent, labelEnergyOpponent, DEBUG_ENERGY_MIN, DEBUG_ENERGY_MAX, UFE.MyLevelManager.m_opponentEnergySystem.m_energy);
        SetDebugSlider(sliderGameSpeed, labelGameSpeed, DEBUG_GAMESPEED_MIN, DEBUG_GAMESPEED_MAX, UFE.config.gameSpeed);
        SetDebugSlider(sliderSwipe, labelSwipe, DEBUG_SWIPE_MIN, DEBUG_SWIPE_MAX, EasyTouch.instance.swipeTolerance);
        SetDebugSlider(sliderStationary, labelStationary, DEBUG_STATIONARY_MIN, DEBUG_STATIONARY_MAX, EasyTouch.instance.StationaryTolerance);

        toggleGodPlayer.Set(GameManager.Instance.m_playerGod, false);
        toggleGodOpponent.Set(GameManager.Instance.m_opponentGod, false);
        toggleScreenLogs.Set(GameManager.Instance.m_displayOnScreenLogs, false);
        toggleLockMoves.Set(GameManager.Instance.m_lockMoveTypeInSlot, false);
        toggleAIOff.value = isAIOff;

        // Set last and never cleared, so on the first open any handler fired while the controls
        // above are filled returns early.
        initLoad = true;
    }

    private void SetDebugSlider(UISlider slider, UILabel label, float min, float max, float value)
    {
        // Normalizes value to the slider's 0..1 position: game speed 1.5 in 0..3 gives 0.5, and
        // player energy 2.5 in 0..10 gives 0.25.
        float v = (value - min) / (max - min);

        slider.Set(v, false);

        // The label is rebuilt from slider.value rather than from value, so it shows what the
        // slider actually holds, with two decimals.
        label.text = (min + (max - min) * slider.value).ToString("F2");
    }

    /// <summary>
    /// Inverse of the mapping in SetDebugSlider: a swipe slider at 0.5 gives 1 + 49 × 0.5 = 25.5.
    /// </summary>
    private float GetDebugSlider(UISlider slider, float min, float max)
    {
        return min + (max - min) * slider.value;
    }

    public void OnDebugPlayerEnergy()
    {
        // Ignores slider events until LoadDebug has finished once; every debug handler below opens
        // with the same guard.
        if (!initLoad)
            return;

        float value = GetDebugSlider(sliderEnergyPlayer, DEBUG_ENERGY_MIN, DEBUG_ENERGY_MAX);

        UFE.MyLevelManager.m_playerEnergySystem.m_energy = value;

        labelEnergyPlayer.text = value.ToString("F2");
    }

    public void OnDebugOpponentEnergy()
    {
        if (!initLoad)
            return;

        float value = GetDebugSlider(sliderEnergyOpponent, DEBUG_ENERGY_MIN, DEBUG_ENERGY_MAX);

        UFE.MyLevelManager.m_opponentEnergySystem.m_energy = value;

        labelEnergyOpponent.text = value.ToString("F2");
    }

    public void OnDebugGameSpeed()
    {
        if (!initLoad)
            return;

        float value = GetDebugSlider(sliderGameSpeed, DEBUG_GAMESPEED_MIN, DEBUG_GAMESPEED_MAX);

        UFE.config.gameSpeed = value;

        labelGameSpeed.text = value.ToString("F2");
    }

    public void OnDebugSwipeTolerance()
    {
        if (!initLoad)
            return;

        float value = GetDebugSlider(sliderSwipe, DEBUG_SWIPE_MIN, DEBUG_SWIPE_MAX);

        // Writes through EasyTouch's static setter, while LoadDebug reads the tolerance from
        // EasyTouch.instance.
        EasyTouch.SetSwipeTolerance(value);

        labelSwipe.text = value.ToString("F2");
    }

    public void OnDebugStationaryTolerance()
    {
        if (!initLoad)
            return;

        float value = GetDebugSlider(sliderStationary, DEBUG_STATIONARY_MIN, DEBUG_STATIONARY_MAX);

        EasyTouch.SetStationaryTolerance(value);

        labelStationary.text = value.ToString("F2");
    }

    public void OnDebugPlayerGod()
    {
        if (!initLoad)
            return;

        GameManager.Instance.m_playerGod = toggleGodPlayer.value;
    }

    public void OnDebugOpponentGod()
    {
        if (!initLoad)
            return;

        GameManager.Instance.m_opponentGod = toggleGodOpponent.value;
    }

    public void OnDebugLockMoves()
    {
        if (!initLoad)
            return;
    }

    public void OnDebugScreenLogs()
    {
        if (!initLoad)
            return;
    }


    /// <summary>
    /// The cast requires player 2's cpuController to be a RalletecRandomAI; any other controller
    /// type throws InvalidCastException.
    /// </summary>
    public void OnDebugAIOff()
    {
        if (!initLoad)
            return;

        // Stored before the cast so LoadDebug restores the toggle on the next open.
        isAIOff = toggleAIOff.value;

        ((RalletecRandomAI)UFE.GetPlayer2Controller().cpuController).DisableAIDecisions(isAIOff);
    }

    #region BUTTONS

    #region OBSERVERS

    void OnButton_Restart()
    {
        
    }

    void OnButton_Skip()
    {
        // Presses are ignored while InTransition is set on the panel.
        if (InTransition)
            return;

        // Returns the UI to the fight and unpauses, then ends the round through Player 2's
        // controls script; Lose below does the same through Player 1's.
        UIManager.OnGameUITransitionEvent.Invoke(UIManager.GameState.FIGHT);
        UFE.PauseGame(false);

        UFE.GetPlayer2ControlsScript().EndRound();
    }

    void OnButton_Lose()
    {
        if (InTransition)
            return;

        UIManager.OnGameUITransitionEvent.Invoke(UIManager.GameState.FIGHT);
        UFE.PauseGame(false);

        UFE.GetPlayer1ControlsScript().EndRound();
    }

    void OnButton_Resume()
    {
        if (InTransition)
            return;

        UIManager.OnGameUITransitionEvent.Invoke(UIManager.GameState.FIGHT);
        UFE.PauseGame(false);
    }

    void OnButton_Menu()
    {
        if (InTransition)
            return;

        // Requests the MENU game state and unpauses. It then stops ambient audio and music, calls
        // FadeMusic with 0.25 and unloads the audio groups.
        GameManager.Instance.AttemptChangeState(eGameState.MENU);
        UFE.PauseGame(false);
        AudioManager.Instance.StopAudio(eAudioSource.AMBIENT);
        AudioManager.Instance.StopMusic();
        AudioManager.Instance.FadeMusic(0.25f);
        AudioManager.Instance.UnloadAudioGroups();
    }

    #endregion

    #endregion
}
