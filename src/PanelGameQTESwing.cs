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
    float m_value;

    public void SetTutorialPin(bool a_on) { m_tutorialPin = a_on; m_set = false; }
    public bool GetMeterSet() { return m_set; }
    public bool GetMeterMiddle() { return Mathf.Abs(m_value - 0.5f) <= middleZone; }

    void Update()
    {
        if (!m_set) m_value = Mathf.PingPong(Time.time, 1f);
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
