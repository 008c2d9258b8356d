/*
 * A camera image effect that, on each rendered frame, makes sure a material exists for the
 * serialized shader and fills it with camera matrices, a background texture and unprojection
 * constants. It then blits the source image through the material's first pass. Start must run
 * first to cache the camera and request a depth texture; until then cameraComp is null and
 * OnRenderImage skips the blit. PostProcessSettings below is a separate ScriptableObject that only
 * holds tuning values.
 */
using UnityEngine;

[ImageEffectAllowedInSceneView]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class OutlinePostProcess : MonoBehaviour
{
    [SerializeField]
    Shader ppShader;
    
    Camera cameraComp;
    public bool m_bBlur = true;
    public float m_fBlurRadius = 5.0f;
    public float m_iBlurIterations = 2.0f;
    
    Material m_ppMat;

    void Start ()
    {
		cameraComp = GetComponent<Camera>();
		// Makes the camera render a depth texture that the effect's shader can sample.
		cameraComp.depthTextureMode = DepthTextureMode.Depth;
	}

	/// <summary>
	/// The ref parameters let this replace the caller's material field. A new material is built
	/// only when none exists or its shader no longer matches, and a null shader leaves the material
	/// untouched.
	/// </summary>
	void CheckShaderAndCreateMaterial(ref Shader a_iPPShader, ref Material a_iPPMat)
	{
		// sanity: shader set?
		if (a_iPPShader != null)
		{
			if (a_iPPMat == null || a_iPPMat.shader != a_iPPShader)
			{
				a_iPPMat = new Material(a_iPPShader);

				if (a_iPPMat != null)
					a_iPPMat.hideFlags = HideFlags.DontSave;
			}
		}
	}

	private Matrix4x4 currentViewProjMat;
	void CalculateCameraFrustumCorners()
	{
		float camNear = cameraComp.nearClipPlane;
		float camFar = cameraComp.farClipPlane;
		// This is the tangent of half the vertical field of view, so 60 degrees gives tan(30°) ≈
		// 0.577.
		float camFov = Mathf.Tan(cameraComp.fieldOfView * 0.5f * Mathf.Deg2Rad);

		Matrix4x4 frustumCorners = Matrix4x4.identity;

		// Half-width and half-height of the near plane in world space, built from the camera's own
		// axes.
		Vector3 vRight = transform.right * camNear * camFov * cameraComp.aspect;
		Vector3 vUp = transform.up * camNear * camFov;
		Vector3 vForward = transform.forward * camNear;

		Vector3 topLeft = (vForward - vRight + vUp);
		Vector3 topRight = (vForward + vRight + vUp);
		Vector3 bottomLeft = (vForward - vRight - vUp);
		Vector3 bottomRight = (vForward + vRight - vUp);

		// All four corners are symmetric and share one length, so topLeft's length serves for
		// each. Scaling by far/near stretches the near-plane rays out to the far plane: near 0.3
		// and far 1000 lengthen them by about 3333 times.
		float camScale = topLeft.magnitude * camFar / camNear;

		topLeft.Normalize();
		bottomLeft.Normalize();
		topRight.Normalize();
		bottomRight.Normalize();

		topLeft *= camScale;
		bottomLeft *= camScale;
		topRight *= camScale;
		bottomRight *= camScale;

		frustumCorners.SetRow(0, topLeft);
		frustumCorners.SetRow(1, topRight);
		frustumCorners.SetRow(2, bottomLeft);
		frustumCorners.SetRow(3, bottomRight);

		m_ppMat.SetMatrix("_FrustumCorners", frustumCorners);
	}

	void CalculateViewProjection()
	{
		Matrix4x4 viewMatrix = cameraComp.worldToCameraMatrix;
		// Passing true adapts the projection to the platform's conventions for rendering into a
		// render texture.
		Matrix4x4 projectionMatrix = GL.GetGPUProjectionMatrix(cameraComp.projectionMatrix, true);

		currentViewProjMat = projectionMatrix * viewMatrix;

	}
    public Texture2D m_BackgroundTex = null;

	void OnRenderImage(RenderTexture a_src, RenderTexture a_dest)
	{
		CheckShaderAndCreateMaterial(ref ppShader, ref m_ppMat);

		if (m_ppMat != null && cameraComp != null)
		{
			CalculateViewProjection();

			m_ppMat.SetMatrix("_ViewProjectInverse", currentViewProjMat.inverse);
			m_ppMat.SetMatrix("_Camera2World", cameraComp.cameraToWorldMatrix);
			m_ppMat.SetMatrix("_MatrixVP", currentViewProjMat);
			m_ppMat.SetMatrix("_ClipToWorld", cameraComp.cameraToWorldMatrix * cameraComp.projectionMatrix.inverse);
			m_ppMat.SetTexture("_BackgroundTex", m_BackgroundTex);

            Matrix4x4 projection = cameraComp.projectionMatrix;
            
            bool isDirect3D = UnityEngine.SystemInfo.graphicsDeviceVersion.IndexOf("Direct3D") > -1;
     
            if (isDirect3D)
            {
                for (int i = 0; i < 4; ++i)
                {
                    // Replaces the z row with the average of the z and w rows, so z' = (z + w) /
                    // 2. A point at z = -w maps to 0 and one at z = w stays at w, which moves clip
                    // depth from the -w..w range to 0..w.
                    projection[2, i] = projection[2, i] * 0.5f + projection[3, i] * 0.5f;
                }
            }
             
            Shader.SetGlobalMatrix("_ProjMatrix", projection);
            Shader.SetGlobalMatrix("_ProjectionInv", projection.inverse);
            
			// Matrix4x4 is a struct, so this is a fresh copy of the unmodified projection, not the
			// Direct3D-adjusted one above.
			Matrix4x4 projection2 = cameraComp.projectionMatrix;
			Matrix4x4 projectionInv2 = projection2.inverse;
			Vector4 projInfo = new Vector4(
				((-2.0f / (Screen.width * projection2[0]))),                                         // (x) * (R - L)/(2*n) * (1/n)
				((-2.0f / (Screen.height * projection2[5]))),                                        // (y) * (T - B)/(2*n) * (1/n)
				((1.0f - projection2[2]) / projection2[0]),                                          // L/(2*n)
				((1.0f + projection2[6]) / projection2[5]));                                         // B/(2*n)
			m_ppMat.SetVector("_ProjInfo", projInfo); // used for unprojection;

			// Pass 0 of the material writes the processed image into the destination.
			Graphics.Blit(a_src, a_dest, m_ppMat, 0);
		}
	}
}

/// <summary>
/// Plain settings container. Its texture fields are not serialized, so only their path strings
/// persist with the asset.
/// </summary>
public class PostProcessSettings : ScriptableObject
{
	public enum EQuality
	{
		Low = 0,
		Medium,
		High,
	}

	public float m_fBloomThreshold = 1.0f;
	public float m_fBloomIntensity = 1.0f;
	public int m_iBloomIterations = 1;
	public float m_fBloomBlurSize = 0.5f;
	public float[] m_fBloomIntensities = new float[3] { 1.0f, 1.0f, 1.0f };
	public float[] m_fBloomBlurSizes = new float[3] { 0.5f, 0.5f, 0.5f };

	public bool m_bBloom;
	public bool m_bHQBloom;

	//Color lut
	public float m_fExposure = 2.0f;
	public float m_fBrightness = 1.0f;
	public float m_fContrast = 1.0f;
	public float m_fSaturation = 1.0f;

	//Lens flares
	public bool m_bLensFlares;
	public Color m_cLensFlareColor = Color.white;
	public float m_fLensFlareSize = 1.0f;
	public int m_iLensFlareInterations = 1;

	//Lens dirt
	public bool m_bLensDirt;
	[System.NonSerialized]
	public Texture2D m_LensDirtTexture;
	public string m_LensDirtPath = string.Empty;
	public float m_fLensDirtMultiplier = 1.0f;
	public float m_fLensDirtExtent = 1.0f;

	//LUT (Color Grading)
	[System.NonSerialized]
	public Texture2D m_LUT;
	public string m_LUTPath = string.Empty;
	public float m_fColorGradingMult;
	public float A;
	public float B;
	public float C;
	public float D;
	public float E;
	public float F;


	//Depth of field
	public bool m_bDOF;
	public bool m_bBokeh;
	public float m_fBokehSize = 1.2f;
	public float m_fFocusDistance = 0.5f;
	public float m_fApature = 1.0f;
	public bool m_bSmartBlur = true;

	//God rays
	public bool m_bGodRays;
	public EQuality m_GodRaysQuality;
	public float m_fGodRaysExposure = 0.5f;
	public float m_fDensity = 0.29f;
	public float m_fWeight = 1.2f;

	//Shader
	public Shader m_PPShader;

}
