/*
 * Switches the screen between its full size and a reduced size. Each Init recomputes the reduced
 * size by multiplying the full size by a scale factor, so SetLowResolution and SetHighResolution
 * can be called repeatedly.
 */
using UnityEngine;

public class ResolutionManager
{
	private static int LowResolutionWidth;
	private static int LowResolutionHeight;
	private static int HighResolutionWidth;
	private static int HighResolutionHeight;
	private static	float scaleFactor;

	public static float ScaleFactor {
		get { return ResolutionManager.scaleFactor; }
		set { ResolutionManager.scaleFactor = value; }
	}

	public static void Init()
	{
		// Captured once, guarded by bInit, so later calls scale from the first size rather than
		// from an already lowered screen.
		if(!bInit)
		{
			HighResolutionWidth = Screen.width;
			HighResolutionHeight = Screen.height;
			bInit = true;
		}

		// Levels 0 and 1 use the NoPP factor and other levels use the Android factor, though both
		// are 0.7 here. A saved ResoultionFactor other than -1 overrides this choice; otherwise
		// the chosen value is saved.
		if(QualityLevel.m_iQualityLevel < (int)QualityLevel.EQuality.ELowLOD_LowPP)
		{
			scaleFactor = xScaleFactorAndroidNoPP;
		}
		else
		{
			scaleFactor = xScaleFactorAndroid;
		}

		if(GameManager.Instance)
		{
			if(GameManager.Instance.MyGameSettingsData.ResoultionFactor == -1)
			{
				GameManager.Instance.MyGameSettingsData.ResoultionFactor = scaleFactor;
			}
			else
			{
				scaleFactor = GameManager.Instance.MyGameSettingsData.ResoultionFactor;
			}
		}


		// The cast truncates, so 1920x1080 at 0.7 gives 1344x756.
		LowResolutionWidth = (int)(HighResolutionWidth * scaleFactor);
		LowResolutionHeight = (int)(HighResolutionHeight * scaleFactor);


	}


	public static void Init(float xScale, float yScale)
	{
		if(!bInit)
		{
			HighResolutionWidth = Screen.width;
			HighResolutionHeight = Screen.height;
			bInit = true;
		}

		// Scales outside the open range 0 to 1 are ignored, and the previous values are kept.
		if(xScale > 0 && xScale < 1 && yScale > 0 && yScale < 1)
		{
			xScaleFactor = xScale;
			yScaleFactor = yScale;
		}


		LowResolutionWidth = (int)(HighResolutionWidth * xScaleFactor);
		LowResolutionHeight = (int)(HighResolutionHeight * yScaleFactor);


	}

	public static void SetScaleFactor(float xScale, float yScale)
	{
		if(xScale > 0 && xScale < 1 && yScale > 0 && yScale < 1)
		{
			xScaleFactor = xScale;
			yScaleFactor = yScale;
			// Init() recomputes the size with the quality-based scaleFactor, not the xScaleFactor
			// values just stored.
			Init();
		}
	}

	public static void SetLowResolution()
	{
		Init();
		UnityEngine.Screen.SetResolution(LowResolutionWidth, LowResolutionHeight, true);
	}

	public static void SetHighResolution()
	{
		Init();
		UnityEngine.Screen.SetResolution(HighResolutionWidth, HighResolutionHeight, true);
	}

	public static void UpdateUI()
	{
	}


	public static void UpdateUI(GameObject go)
	{
	}

	static float xScaleFactor = 0.8f;
	static float yScaleFactor = 0.8f;
	static float xScaleFactorIpad3 = 0.7f;
	static float yScaleFactorIpad3 = 0.7f;

	static float xScaleFactor70 = 0.7f;

	static float xScaleFactor50 = 0.5f;

	static float xScaleFactorIpad1NoPP = 0.9f;
	static float yScaleFactorIpad1NoPP = 0.9f;

	static float xScaleFactorAndroid = 0.7f;
	static float yScaleFactorAndroid = 0.7f;


	static float xScaleFactorAndroidNoPP = 0.7f;
	static float yScaleFactorAndroidNoPP = 0.7f;
	
	static bool bInit = false;
}
