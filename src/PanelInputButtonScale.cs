using System.Collections;
using UnityEngine;

/// <summary>
/// A button that pulses to draw the eye (call to action): it scales up and back a few times.
/// </summary>
public class PanelInputButtonScale : MonoBehaviour
{
    public float scale = 1.2f;
    public float duration = 0.25f;
    public int pulses = 2;

    public IEnumerator ShowScaleCTA()
    {
        for (int i = 0; i < pulses; i++)
        {
            transform.localScale = Vector3.one * scale;
            yield return new WaitForSeconds(duration);
            transform.localScale = Vector3.one;
            yield return new WaitForSeconds(duration);
        }
    }
}
