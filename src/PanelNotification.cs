/*
 * Keeps notification messages in a static queue and plays them through the single registered
 * panel, each one for a fixed real-time span. Outside the GAME state a new message starts playback
 * at once; in it, messages wait for ShowPendingNotifications.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The banner for finished quest tasks and achievements. Messages queue up; outside a fight they
/// are shown one after another, in a fight they wait for ShowPendingNotifications.
/// </summary>
public class PanelNotification : PanelBase
{
    private const float SHOW_TIME = 2.5f;
    /// <summary>
    /// Static, so messages queued while no panel is registered are kept until one shows them.
    /// </summary>
    private static readonly Queue<KeyValuePair<string, string>> _pending = new Queue<KeyValuePair<string, string>>();
    private static PanelNotification _instance;

    public UILabel labelTitle;
    public UILabel labelInfo;

    /// <summary>
    /// Prevents a second playing coroutine from starting while one runs.
    /// </summary>
    private bool _showing;

    public static void AddMessage(TaskBase task, bool completed = true)
    {
        string title = I2.Loc.ScriptLocalization.Get(completed ? "k_QUEST_TASK_COMPLETE" : "k_QUEST_TASK_PROGRESS");
        string info = task.TaskDescription + (completed ? string.Empty : " " + task.TaskProgress);
        Queue(title, info);
    }

    public static void AddMessage(AchivementBase achievement)
    {
        Queue(I2.Loc.ScriptLocalization.Get("k_ACHIEVEMENT_UNLOCKED"), achievement.GetAchHeadingText());
    }

    static void Queue(string title, string info)
    {
        _pending.Enqueue(new KeyValuePair<string, string>(title, info));
        if (GameManager.State != eGameState.GAME) ShowPendingNotifications();
    }

    public static void ShowPendingNotifications()
    {
        if (_instance != null && !_instance._showing && _pending.Count > 0)
        {
            _instance._showing = true;
            _instance.Enable(true);
            _instance.StartCoroutine(_instance.DelayedShow());
        }
    }

    public override void InitializePanel()
    {
        _instance = this;
    }

    public override void DestroyPanel()
    {
        if (_instance == this) _instance = null;
    }

    IEnumerator DelayedShow()
    {
        // A message is dequeued before it is shown; if the state turns GAME mid-play, the rest
        // stay queued.
        while (_pending.Count > 0 && GameManager.State != eGameState.GAME)
        {
            KeyValuePair<string, string> message = _pending.Dequeue();
            labelTitle.text = message.Key;
            labelInfo.text = message.Value;
            // Real time, so changes to the time scale don't stretch the display.
            yield return new WaitForSecondsRealtime(SHOW_TIME);
        }
        _showing = false;
        Disable(false);
    }
}
