using UnityEngine;
using System.Text.RegularExpressions;
using System;

public class QualityLevel {

    /// <summary>
    /// Order matters: levels are compared with &lt; and the quality tables hold these numbers, 0
    /// lowest to 5 highest.
    /// </summary>
    public enum EQuality
    {
        ELowLOD,
        EMedLOD_NoPP,
        ELowLOD_LowPP,
        EMedLOD_LowPP,
        EHighLOD_LowPP,
        EHighLOD_HighPP,
    }

    public const int m_iShaderLowestLOD = 200;

    public const int m_iShaderLowLOD = 200;

    public const int m_iShaderMedLOD = 300;

    public const int m_iShaderHighLOD = 500;

    public const int m_iShaderUltraLOD = 500;

    public static bool m_bDisableVFX = false;

    public static bool m_bDisableReflection = false;

    /// <summary>
    /// Starts at the top level, EHighLOD_HighPP, until Initialize runs.
    /// </summary>
    public static int m_iQualityLevel = 5;

    public static int m_iShaderLODLevel = 1000;

    public static bool ForceHighQuality = false;


    /// <summary>
    /// Each ID table pairs with the vendor's quality table: the first ID at or above the number in
    /// the GPU name picks the index. For "adreno 330", 345 is at index 3, giving m_adrenoQuality[3]
    /// = 1.
    /// </summary>
    private static int[] m_adrenoID = new int[]
    {
        0,  210,
        281,
        345,
        380,
        420,
        583,
        600,
        796
    };
    
    private static int[] m_adrenoQuality = new int[]
    {
        0,
        0,
        1,
        1,
        2,
        3,
        4,
        5
    };
    
    private static int[] m_maliID = new int[]
    {
        0,
        360,
        400,
        520,
        800,
        1000,
        1900
    };

    
    private static int[] m_maliQuality = new int[]
    {
		 0,
        1,
        1,
        3,
        3,
		3,
        5,
        5,
    };

    
    private static int[] m_powerVRID = new int[]
    {
        0,
        200,
        450
    };
    
    private static int[] m_powerVRQuality = new int[]
    {
        0, 0, 0, 0, 0, 0, 0, 0, 0, 5
    };
    
    private static int[] m_tegraVRID = new int[]
    {
        0,  210,
        281,
        345,
        380,
        420,
        583,
        600,
        796
    };
    
    private static int[] m_tegraQuality = new int[]
    {
        0,
        0,
        1,
    };
    
    /// <summary>
    /// Only the first number in the name counts; every table starts at 0, so that number always
    /// returns. No digits, or a number too long to parse, gives index 0.
    /// </summary>
    private static int GetIndex(string a_name, int[] a_id)
    {
        // Compile one regular expression
        Regex myRegex = new Regex(@"\d+");
        
        // Search string
        MatchCollection matches = myRegex.Matches(a_name);
        int i = 0;
        
        foreach (Match m in matches)
        {
            string x = m.Groups[0].ToString();  
            int number = -1;

            try
            {
                number = int.Parse(x);
            } catch {}

            if(number == 720 && m_bIsMali) //special case for 720
            {
                m_bDisableReflection = true;
            }

            for(i=0; i<a_id.Length; ++i)
            {

                if(a_id[i] >= number)
                {
                    return i;
                }
            }
            if(a_id[a_id.Length-1] < number)//higher than best device
            {
                return a_id.Length - 1;
            }
        }
        return 0;
    }
    
    private static int GetQualityLevel(string a_name, int[] a_id, int[] a_rate)
    {
        int index = Math.Min(GetIndex(a_name, a_id), a_rate.Length - 1);

  
        return a_rate[index];
    }
    
    private static bool m_bIsMali = false;//just main devices need this check
    private static bool m_bIsTegra = false;//just main devices need this check

	//This function will check the type of GPU you are running on android or iOS device. If the GPU is not in our database, default settings will apply
	//We can set different settings according to the device (i.e. GPU power) it is running on. To start with we have three levels planned: low, medium, and high
    private static int GetQualityLevel(string a_name)
    {
        // Reset on each call so a previous vendor does not carry over.
        m_bIsMali = false;
        m_bIsTegra = false;
        
        // The caller lower-cases the name; the first vendor matched wins.
        if (a_name.Contains ("adreno"))
        {
            return GetQualityLevel(a_name, m_adrenoID, m_adrenoQuality);
        } else if (a_name.Contains("sgx"))
        {
            return GetQualityLevel(a_name, m_powerVRID, m_powerVRQuality);
        } else if (a_name.Contains ("mali"))//main devices mali
        {
            m_bIsMali = true;
            // Catches 720 anywhere in the name; GetIndex only sees it when it is the first number.
            if(a_name.Contains("720"))
            {
                m_bDisableReflection = true;
            }
            return GetQualityLevel(a_name, m_maliID, m_maliQuality);
        } else if (a_name.Contains ("tegra"))
        {
            m_bIsTegra = true;
            return GetQualityLevel(a_name, m_tegraVRID, m_tegraQuality);
        } else if (a_name.Contains ("intel"))
        {
            return 3;
        }
		// Unknown GPUs get the lowest level.
		return 0;
    }

	//This function will check the type of GPU you are running on android or iOS device. If the GPU is not in our database, default settings will apply
	//And we can set different settings according to the device (i.e. GPU power) it is running on. 
    public static void Initialize()
    {

        int m_iDeviceQuality = 0;
        m_iDeviceQuality = GetQualityLevel(SystemInfo.graphicsDeviceName.ToLower());
		
        // Only ELowLOD falls here.
        if(m_iDeviceQuality < (int)EQuality.EMedLOD_NoPP)
        {
            QualitySettings.softVegetation = false;
            Shader.DisableKeyword("HIGH_QUALITY");
            Shader.EnableKeyword("LOW_QUALITY");

        }
        else
        {
            QualitySettings.softVegetation = true;
            Shader.EnableKeyword("HIGH_QUALITY");
            Shader.DisableKeyword("LOW_QUALITY");
            Shader.SetGlobalFloat("ShadowIntensityMult", 1.0f);
        }

		
        if (m_bIsMali)
        {
            Shader.EnableKeyword("SELF_SHADOW_OFF");
            Shader.DisableKeyword("SELF_SHADOW_ON");
        }
        else
        {
            Shader.DisableKeyword("SELF_SHADOW_OFF");
            Shader.EnableKeyword("SELF_SHADOW_ON");
        }

        //we need stencil buffer for adreno
        if (SystemInfo.supportsStencil > 0)
        {
            Shader.EnableKeyword("STENCIL_SUPPORTED");
        }
        else
        {
            QualitySettings.softVegetation = false;
            Shader.DisableKeyword("STENCIL_SUPPORTED");
        }



        //tegra k1 shadow bug workaround
        if(m_bIsTegra && SystemInfo.systemMemorySize > 1500)
        {
            m_iShaderLODLevel = QualityLevel.m_iShaderHighLOD;
            m_iDeviceQuality = (int)EQuality.EHighLOD_HighPP;
        }

        if(m_bIsMali && SystemInfo.systemMemorySize < 2000)
        {
            m_iDeviceQuality = (int)EQuality.ELowLOD;
        }


			
        //very low res
        if(Screen.height < 700)
        {
            m_iDeviceQuality = (int)EQuality.ELowLOD;
            m_iShaderLODLevel = 0;
        }

		if(ForceHighQuality)
		{
			m_iDeviceQuality = (int)EQuality.EHighLOD_HighPP;
		}

        m_iQualityLevel = m_iDeviceQuality;

		//Final line in the initiazition: apply quality level applying graphics settings in correspondence to QualityLevel.cs class
        AdjustQualitySettings();

    }


	//This function applies settings in accordance to the GPU type of a device determined by initialization function above
	public static void AdjustQualitySettings()
	{
		// Values outside the enum, such as an old saved setting, get the medium shader LOD of 300.
		switch (m_iQualityLevel)
		{
		case (int)EQuality.ELowLOD:
			m_iShaderLODLevel = QualityLevel.m_iShaderLowLOD;
			break;
		case (int)EQuality.EMedLOD_NoPP:
			m_iShaderLODLevel = QualityLevel.m_iShaderMedLOD;
			break;
		case (int)EQuality.ELowLOD_LowPP:
			m_iShaderLODLevel = QualityLevel.m_iShaderLowLOD;
			break;
		case (int)EQuality.EMedLOD_LowPP:
			m_iShaderLODLevel = QualityLevel.m_iShaderMedLOD;
			break;
		case (int)EQuality.EHighLOD_LowPP:
			m_iShaderLODLevel = QualityLevel.m_iShaderHighLOD;
			break;
		case (int)EQuality.EHighLOD_HighPP:
			m_iShaderLODLevel = QualityLevel.m_iShaderUltraLOD;
			break;
		default:
			m_iShaderLODLevel = QualityLevel.m_iShaderMedLOD;
			break;
		}


		// Levels 0 to 2 disable VFX.
		if(m_iQualityLevel < (int)EQuality.EMedLOD_LowPP)
		{
			QualityLevel.m_bDisableVFX = true;
		}
		else
		{
			QualityLevel.m_bDisableVFX = false;
		}

		// Unity quality level 1 needs more than 2100 MB, or a Tegra with more than 1500 MB; level
		// 0 or below forces 0 over both.
		if(SystemInfo.systemMemorySize > 2100)
		{
			QualitySettings.SetQualityLevel(1);
		} else {
			QualitySettings.SetQualityLevel(0);
		}

		if (m_bIsTegra && SystemInfo.systemMemorySize > 1500)
		{
			QualitySettings.SetQualityLevel(1);
		}

		if (m_iQualityLevel <= 0) {
			QualitySettings.SetQualityLevel(0);
		}
	}

}
