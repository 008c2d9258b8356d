/*
 * Picks the graphics tier at startup. QualityLevel detects a device level, and a saved
 * GraphicsLevel other than -1 replaces it. Global shader LOD and paired keywords are then set, the
 * screen drops to the scaled resolution, and OnQualityChanged listeners such as ShadowSettings
 * react.
 */
using UnityEngine;


public class QualityCheck : MonoBehaviour
{
	public delegate void QualityChanged();
	public static event QualityChanged OnQualityChanged;

	public static int m_GraphicsDefaultLevel;
	public static float m_ResolutionDefaultLevel;

	// Use this for initialization
	void Start () {

		Init();
		// Read after Init, so these defaults hold the saved level and scale factor when one
		// exists.
		m_GraphicsDefaultLevel = QualityLevel.m_iQualityLevel;
		m_ResolutionDefaultLevel = ResolutionManager.ScaleFactor;
	}

	public static bool IsBatterySaverOnDefault()
	{
		return (m_GraphicsDefaultLevel < (int)QualityLevel.EQuality.EHighLOD_LowPP);

	}

	public static void Init()
	{
		QualityLevel.Initialize();

		// -1 means no saved choice, so the detected level is stored in the settings data instead.
		if(GameManager.Instance.MyGameSettingsData.GraphicsLevel != -1)
		{
			QualityLevel.m_iQualityLevel = GameManager.Instance.MyGameSettingsData.GraphicsLevel;
			QualityLevel.AdjustQualitySettings();
		}
		else
		{
			GameManager.Instance.MyGameSettingsData.GraphicsLevel = QualityLevel.m_iQualityLevel;
		}

		Shader.globalMaximumLOD = QualityLevel.m_iShaderLODLevel;

		if(Shader.globalMaximumLOD >=  QualityLevel.m_iShaderMedLOD)
		{
			Shader.DisableKeyword("_BOX_PROJ_OFF");
			Shader.EnableKeyword("_BOX_PROJ_ON");
		}
		else
		{
			Shader.DisableKeyword("_BOX_PROJ_ON");
			Shader.EnableKeyword("_BOX_PROJ_OFF");
		}

		if(QualityLevel.m_iQualityLevel < (int)QualityLevel.EQuality.EHighLOD_LowPP)
		{
			Shader.DisableKeyword("PER_OBJECT_TONE_MAPPING_OFF");
			Shader.EnableKeyword("PER_OBJECT_TONE_MAPPING_ON");
		}
		else
		{
			Shader.DisableKeyword("PER_OBJECT_TONE_MAPPING_ON");
			Shader.EnableKeyword("PER_OBJECT_TONE_MAPPING_OFF");
		}
		ResolutionManager.SetLowResolution();
		GameManager.Instance.RemoveNativeBGAndShowLogo();
		if (OnQualityChanged != null) {
			OnQualityChanged();
		}
	}
	
}
