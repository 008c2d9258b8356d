using UnityEngine;

/// <summary>
/// The swinging meter of a pin: a marker swings along the bar and the tap sets it; setting it in
/// the middle zone breaks the pin.
/// </summary>
public class PanelGameQTESwing : MonoBehaviour
{
    public UISprite barMeter;
    public bool tutorialFail;
    public float middleZone = 0.15f;
    bool m_tutorialPin, m_set;
    float m_value, m_time;

    public void SetTutorialPin(bool a_on) { m_tutorialPin = a_on; m_set = false; }
    // The tutorial's pin ends with its panel: a later pin's marker swings.
    void OnDisable() { m_tutorialPin = false; }
    public bool GetMeterSet() { return m_set; }
    public bool GetMeterMiddle() { return Mathf.Abs(m_value - 0.5f) <= middleZone; }

    // The next count of the pin: the marker swings again from its start.
    public void ResetMeter() { m_set = false; m_time = m_value = 0f; }

    void Update()
    {
        // In the tutorial's pin the marker waits in the middle zone for the tap.
        if (m_set || (m_tutorialPin && GetMeterMiddle())) return;
        m_time += Time.deltaTime;
        m_value = Mathf.PingPong(m_time, 1f);
    }

    public void OnButton_Set()
    {
        m_set = true;
        if (m_tutorialPin && !GetMeterMiddle())
        {
            tutorialFail = true;
            m_set = false;
        }
    }
}
