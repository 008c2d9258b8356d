using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The on-screen log of the game's steps; lines are kept (the last MAX_LINES) and written to
/// the log when the on-screen logs are switched on.
/// </summary>
public class DebugUI
{
    private const int MAX_LINES = 100;
    private static DebugUI _instance;
    private readonly List<string> _lines = new List<string>();

    public static DebugUI Instance
    {
        get { if (_instance == null) _instance = new DebugUI(); return _instance; }
    }

    public List<string> Lines { get { return _lines; } }

    public void LogOnScreen(string text)
    {
        _lines.Add(text);
        if (_lines.Count > MAX_LINES) _lines.RemoveAt(0);
        if (GameManager.Instance != null && GameManager.Instance.m_displayOnScreenLogs) Debug.Log(text);
    }

    public void ClearLogs()
    {
        _lines.Clear();
    }
}
