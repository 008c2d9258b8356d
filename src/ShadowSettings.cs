/*
 * Sets the attached Light's shadows to none below shader LOD 500 and to soft at or above it. It
 * checks at Start and whenever OnQualityChanged fires while enabled.
 */
using UnityEngine;

public class ShadowSettings : MonoBehaviour {

	void SetShadowSettings()
	{
		if(Shader.globalMaximumLOD < QualityLevel.m_iShaderHighLOD)
		{
			this.GetComponent<Light>().shadows = LightShadows.None;
		}
		else
		{
			this.GetComponent<Light>().shadows = LightShadows.Soft;
		}
	}

	void OnEnable()
	{
		QualityCheck.OnQualityChanged+= SetShadowSettings;
	}

	void OnDisable()
	{
		QualityCheck.OnQualityChanged-= SetShadowSettings;
	}
	void Start () {
		SetShadowSettings();
	}
}
