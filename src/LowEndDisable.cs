/*
 * Deactivates its GameObject on Awake when the quality level is below minQuality.
 */
using UnityEngine;

public class LowEndDisable : MonoBehaviour {

    public int minQuality = 4;

    void Awake()
    {
        if (QualityLevel.m_iQualityLevel < minQuality)
        {
            gameObject.SetActive(false);
        }
    }
}
