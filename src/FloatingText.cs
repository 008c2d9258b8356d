using UnityEngine;

/// <summary>
/// A short message floating over the screen for a while (written to the log here).
/// </summary>
public class FloatingText : MonoBehaviour
{
    public static void Show(string a_text, float a_duration)
    {
        Show(a_text, Color.white, a_duration);
    }

    public static void Show(string a_text, Color a_color, float a_duration)
    {
        Debug.Log("FloatingText: " + a_text);
    }
}
