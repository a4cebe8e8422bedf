/*
 * Applies a chain of full-screen post effects to the attached camera's image through one
 * multi-pass material, driven by a PostProcessSettings object. Awake loads textures with
 * RefreshAssets, then creates the material, and creating it runs SetShaderParams to pick shader
 * keywords from the settings. Each frame, OnRenderImage either runs the Simple_Mode chain
 * (downsampled bloom, lens flares, depth of field, god rays, optional blurs) or hands the image to
 * ProcessVisionModes for the other vision modes. Public calls switch the hacker and jammer effects
 * on and off, and these are animated every frame; pause and barrel-distortion blurs are layered on
 * top.
 */
using System;
using Utils;
using UnityEngine;

/// <summary>
/// The attributes tie the component to a Camera, run it in edit mode as well as play mode, and
/// allow only one per GameObject.
/// </summary>
[AddComponentMenu("PostProcessing"), RequireComponent(typeof(Camera)), ExecuteInEditMode, DisallowMultipleComponent]
public class PostProcessingScriptable : MonoBehaviour
{
	/// <summary>
	/// Pass indices into the post-process shader, given as the last argument of Graphics.Blit;
	/// passes 4, 11, 16 and 17 appear as bare numbers further down. m_iPass_PauseComposite and
	/// m_iPass_GodRays are also read as plain numbers elsewhere (a sample count of 15 and a size
	/// divisor of 10), so changing either alters those uses too.
	/// </summary>
	const int m_iPass_Composite = 0;
	const int m_iPass_Downsample = 1;
	const int m_iPass_BrightPass = 2;
	const int m_iPass_Blur = 3;
	const int m_iPassBloomCombine = 5;
	const int m_iPass_UpBlur = 6;
	const int m_iPass_LeftDownBlur = 7;
	const int m_iPass_FinalBokeh = 8;
	const int m_iPass_DownsampleBrightPass = 9;
	const int m_iPass_GodRays = 10;
	const int m_iPass_GodRaysMask = 12;
	const int m_iPass_DownBrightPassVision = 13;
	const int m_iPass_VisionModeComposite = 14;
	const int m_iPass_PauseComposite = 15;

	/// <summary>
	/// Rate of the bloom-threshold easing in OnRenderImage: the lerp factor is Time.deltaTime times
	/// this, so at 60 fps about 0.083 of the remaining gap is closed each frame.
	/// </summary>
	const float m_fExposureSpeed = 5.0f;

	/// <summary>
	/// Not serialized: RefreshAssets fills it from m_PPSettingsPath, which is serialized. With an
	/// empty path the field keeps whatever was assigned to it; if that is null, the first
	/// OnRenderImage copies the image unchanged and disables the component.
	/// </summary>
	[NonSerialized]
	public PostProcessSettings m_PPSettings = null;
	public string m_PPSettingsPath = string.Empty;

	private Texture2D m_LensDirtTexture = null;
	private Texture2D m_LUT = null;
	private Texture2D m_GrainTex = null;
	/// <summary>
	/// Path caches: each holds the path last loaded for its texture, and RefreshAssets reloads only
	/// when the settings path differs from it or the matching texture is missing.
	/// </summary>
	private string m_sGrainTexPath = string.Empty;
	/// <summary>
	/// Scratch vector for the bokeh step sizes passed in _DOFParameter.
	/// </summary>
	private Vector4 tempVector = Vector4.zero;
	private string m_sCurrentLensDirtPath = string.Empty;
	private string m_sLUTPath = string.Empty;

	/// <summary>
	/// Sun transform, taken from the object named "Directional Light"; while it is null the god-ray
	/// keywords stay off and the god-ray passes are skipped.
	/// </summary>
	private Transform m_tSun = null;
    
	//-----
	//Sys
	//-----
	private bool m_bIsHDRTexturesSupported = false;
	/// <summary>
	/// Set once a material has been built; CheckResources returns it, and OnRenderImage bails out
	/// while it is false.
	/// </summary>
	private bool m_bMatCreated = false;
	/// <summary>
	/// Brightness for the current vision mode, chosen by the switch in RefreshAssets or
	/// SetShaderParams; the Simple_Mode chain reads the settings value directly instead.
	/// </summary>
	private float m_fBrightness = 1f;

	private Material m_PPMat = null;
	private Camera camComponent = null;
	private bool bHQ = false;

	//-----
	//Static Textures
	//-----
	private Texture2D m_waterDistortion = null;
	private string m_waterDistortionPath = string.Empty;

	/// <summary>
	/// Full-screen temporary that is kept across frames: it is allocated on the first Simple_Mode
	/// frame and released only in OnDestroy.
	/// </summary>
	private RenderTexture rtTemp = null;

	private Texture2D m_OnScreenCaustics = null;
	private string m_OnScreenCausticsPath = string.Empty;

	//-----
	//rendering
	//-----
	public PostProcessSettings[] m_PPSettingsMat = null;
	/// <summary>
	/// Grain amount of the current vision mode; it gates grain texture loading, the FILM_GRAIN
	/// keywords and the grain in ProcessVisionModes.
	/// </summary>
	private float m_fNoiseAmt = 0f;

	//-----
	//pausing
	//-----
	[NonSerialized]
	public bool m_bIsPaused = false;
	/// <summary>
	/// Blur offset shared by the pause blur and the barrel-distortion (_BlurSniper) blur in both
	/// render paths.
	/// </summary>
	public float m_fPauseBlurAmt = 6f;

	//----
	//hacker
	//----
	Texture2D m_texGlitchVector = null;
	/// <summary>
	/// Glitch state driven by ProcessHacker: the timers accumulate Time.deltaTime and are reset
	/// when random thresholds are crossed.
	/// </summary>
	float m_fGlitchAmount = 2f;
	int m_iMaxGlitchTimeInterval = 4;
	float glitchup = 0f;
	float glitchupTime = 0.05f;
	float flicker = 0f;
	float flickerTime = 0.5f;
	float m_fFlickerTime = 0f;
	float m_fFlipTime = 0f;
	bool m_bHacker = false;
    
	//----
	//jammer
	//----
	float fMaxJamVibrate = 3.5f;
	bool m_bJammer = false;
	/// <summary>
	/// Rebuilt on every jammer frame; see ProcessJammer for its ranges.
	/// </summary>
	Vector4 m_vAbberAmplitude = Vector4.zero;

	/// <summary>
	/// Screen-sized temporary taken in Awake and returned in OnDestroy.
	/// </summary>
	RenderTexture m_rtFinal = null;

	Texture2D m_BarrelDistort = null;
	Texture2D m_SniperScopeNormalMap = null;

	/// <summary>
	/// Caustics atlas cell, each index in 0..3, stepped by UpdateCaustics.
	/// </summary>
	private float m_fCurrentRow = 0f;
	private float m_fCurrentCol = 0f;

	private Matrix4x4 m_matView;
	private Matrix4x4 m_matProj;
	/// <summary>
	/// Set through SetBarrelDistortMult; any value above zero makes both render paths build the
	/// _BlurSniper texture each frame.
	/// </summary>
	private float fBarrelDistortMult = 0f;

	/// <summary>
	/// Wall-clock seconds spent in the last Simple_Mode frame of OnRenderImage.
	/// </summary>
	private float m_fTimeSpent = 0f;

	private float m_fCausticsTime = 0f;
	private float m_fJamInfluence = 0.5f;

	/// <summary>
	/// Eased bloom threshold; it starts at 0 and approaches m_fBloomThreshold over the first
	/// frames.
	/// </summary>
	private float m_fCurrentBloomThreshold = 0f;
	
	//isovolclouds
	private bool bRenderVolClouds = false;

	/// <summary>
	/// On hardware whose global shader LOD is under 300, the component disables itself before any
	/// asset or texture is taken, so OnDestroy then finds nothing to release.
	/// </summary>
	void Awake()
	{
		camComponent = GetComponent<Camera>();

		m_bIsHDRTexturesSupported = SystemInfo.SupportsRenderTextureFormat (RenderTextureFormat.ARGBHalf);
		if (Shader.globalMaximumLOD < 300)
		{
			enabled = false;
			return;
		}

		// RefreshAssets runs before the material is created, so SetShaderParams (reached through
		// CheckShaderAndCreateMaterial) sees the loaded LUT when it chooses COLOR_GRADING_ON or
		// OFF.
		RefreshAssets();

		m_rtFinal = RenderTexture.GetTemporary(Screen.width, Screen.height);

		// Looked up by object name; if no such object exists, god rays stay off in both
		// SetShaderParams and OnRenderImage.
		GameObject tempObj = GameObject.Find("Directional Light");
		if(tempObj != null)
			m_tSun = tempObj.transform;
        
		// Same guard as CheckResources; if it fails here, the first OnRenderImage tries again.
		if (m_PPSettings != null && !m_bMatCreated && m_PPSettings.m_PPShader != null)
			CheckShaderAndCreateMaterial(ref m_PPSettings.m_PPShader);
	}
	//load all assets
	public void RefreshAssets()
	{
		//load the settings if a path is set
		if (m_PPSettingsPath != string.Empty)
		{
			// A loaded object replaces any settings already assigned; a failed load disables the
			// component and skips every texture load below.
			m_PPSettings = Utils.UtilityClass.Load(m_PPSettingsPath) as PostProcessSettings;
			if (m_PPSettings == null)
			{
				Debug.LogWarning("Failed to load post processing settings. Disabling.");
				
				enabled = false;
				return;				
			}
		}
		
		
		//hacker texture
		if(m_texGlitchVector == null)
		{
			// Fixed-path textures are loaded once and kept, even when the settings change.
			m_texGlitchVector = Utils.UtilityClass.Load("Common/RandomVectors2") as Texture2D;
		}
        
		
		//barrel distort
		if(m_BarrelDistort == null)
		{
			m_BarrelDistort = Utils.UtilityClass.Load("Common/BarrelDistort") as Texture2D;
		}

		//sniper scope
		if(m_SniperScopeNormalMap == null)
		{
			m_SniperScopeNormalMap = Utils.UtilityClass.Load("Common/SniperScopeNormalMap") as Texture2D;
			if(m_SniperScopeNormalMap != null)
				Debug.Log("Sniper Scope Loaded.");
			else
				Debug.Log("Sniper Scope failed to load.");
		}
        
		if (m_PPSettings != null)
		{
			// Picks the noise and brightness of the active vision mode, and FLIR and FLIR_Black
			// share the same values. A mode outside these cases keeps the previous values.
			switch (m_PPSettings.m_PPvisionMode)
			{
				case EVisionModes.Simple_Mode:
					m_fNoiseAmt = m_PPSettings.m_fNoiseAmt;
					m_fBrightness = m_PPSettings.m_fBrightness;
					break;

				case EVisionModes.NightVision:
					m_fNoiseAmt = m_PPSettings.m_fNVNoiseAmt;
					m_fBrightness = m_PPSettings.m_fNVBrightness;
					break;

				case EVisionModes.FLIR:
					m_fNoiseAmt = m_PPSettings.m_fFlirNoiseAmt;
					m_fBrightness = m_PPSettings.m_fFlirBrightness;
					break;

				case EVisionModes.FLIR_Black:
					m_fNoiseAmt = m_PPSettings.m_fFlirNoiseAmt;
					m_fBrightness = m_PPSettings.m_fFlirBrightness;
					break;

				case EVisionModes.HeatVision:
					m_fNoiseAmt = m_PPSettings.m_fThermalNoiseAmt;
					m_fBrightness = m_PPSettings.m_fThermalBrightness;
					break;

				case EVisionModes.ENV:
					m_fNoiseAmt = m_PPSettings.m_fENVNoiseAmt;
					m_fBrightness = m_PPSettings.m_fENVBrightness;
					break;
			}

			//check path
			if(string.IsNullOrEmpty(m_PPSettings.m_LensDirtPath) == true)
			{
				m_LensDirtTexture = null;
				m_sCurrentLensDirtPath = string.Empty;
			}
			else
			{
				// The dirt texture is loaded only while lens dirt is on; turning it off keeps
				// whatever texture was already loaded. The reload test looks at the settings' own
				// texture field and the cached path.
				if(m_PPSettings.m_bLensDirt == true)
				{
					//only if really needed for performance
					if(m_PPSettings.m_LensDirtTexture == null || m_PPSettings.m_LensDirtPath != m_sCurrentLensDirtPath)
					{
						//load the lens dirt texture
						m_LensDirtTexture = Utils.UtilityClass.Load(m_PPSettings.m_LensDirtPath) as Texture2D;
						m_sCurrentLensDirtPath = m_PPSettings.m_LensDirtPath;
					}
				}
			}


			//check for lut
			if(string.IsNullOrEmpty(m_PPSettings.m_LUTPath) == true)
			{
				m_LUT = null;
				m_sLUTPath = string.Empty;
			}
			else
			{
				// The LUT is loaded only when the grading strength is positive. With a multiplier
				// of 0, a LUT loaded earlier stays, and SetShaderParams still turns
				// COLOR_GRADING_ON because it tests only for the texture.
				if(m_PPSettings.m_fColorGradingMult > 0)
				{
					//only if really needed for performance
					if(m_LUT == null || m_PPSettings.m_LUTPath != m_sLUTPath)
					{
						//load the lut texture
						m_LUT = Utils.UtilityClass.Load(m_PPSettings.m_LUTPath) as Texture2D;
						Debug.Log("LUT texture loaded..");
						m_sLUTPath = m_PPSettings.m_LUTPath;
					}
				}
			}


			//check for noise path
			if(string.IsNullOrEmpty(m_PPSettings.m_sNoiseTexPath) == true)
			{
				m_GrainTex = null;
				m_sGrainTexPath = string.Empty;
			}
			else
			{
				// The grain texture is gated on the current vision mode's noise amount, picked above.
				if(m_fNoiseAmt > 0)
				{
					//only if really needed for performance
					if(m_GrainTex == null || m_PPSettings.m_sNoiseTexPath != m_sGrainTexPath)
					{
						//load the grain texture
						m_GrainTex = Utils.UtilityClass.Load(m_PPSettings.m_sNoiseTexPath) as Texture2D;
						m_sGrainTexPath = m_PPSettings.m_sNoiseTexPath;
					}
				}
			}
            

			//check for distortion path
			if(string.IsNullOrEmpty(m_PPSettings.m_waterDistortionPath) == true)
			{
				m_waterDistortion = null;
				m_waterDistortionPath = string.Empty;
			}
			else
			{
				// Water distortion and the on-screen caustics are both loaded only when
				// m_bWaterDistortion is set.
				if(m_PPSettings.m_bWaterDistortion == true)
				{
					//only if really needed for performance
					if(m_PPSettings.m_waterDistortion == null || m_PPSettings.m_waterDistortionPath != m_waterDistortionPath)
					{
						//load the water distortion texture
						m_waterDistortionPath = m_PPSettings.m_waterDistortionPath;
						m_waterDistortion = Utils.UtilityClass.Load(m_waterDistortionPath) as Texture2D;
					}
				}
			}


			//check for caustics path
			if(string.IsNullOrEmpty(m_PPSettings.m_OnScreenCausticsPath) == true)
			{
				m_OnScreenCaustics = null;
				m_OnScreenCausticsPath = string.Empty;
			}
			else
			{
				// Shares the water-distortion flag; caustics have no switch of their own.
				if(m_PPSettings.m_bWaterDistortion == true)
				{
					//only if really needed for performance
					if(m_PPSettings.m_OnScreenCaustics == null || m_PPSettings.m_OnScreenCausticsPath != m_OnScreenCausticsPath)
					{
						//load the caustics texture
						m_OnScreenCausticsPath = m_PPSettings.m_OnScreenCausticsPath;
						m_OnScreenCaustics = Utils.UtilityClass.Load(m_OnScreenCausticsPath) as Texture2D;
					}
				}
			}
		}
	}

	/// <summary>
	/// Steps through a 4 by 4 grid of caustics cells on each call: the row runs 0 to 3, then wraps
	/// and advances the column, so the pattern repeats every 16 calls. Camera.current, m_tSun and
	/// m_PPMat must all be non-null.
	/// </summary>
	void UpdateCaustics()
	{
		float fDeltaTime = 0f;
		float fTime = 0f;

		Vector2 vTexOffset = Vector2.zero;

		m_fCurrentRow += 1;
		if(m_fCurrentRow >= 4f)
		{
			m_fCurrentRow = 0f;
			m_fCurrentCol += 1;
			if(m_fCurrentCol >= 4)
			{
				m_fCurrentCol = 0;
			}
		}
		float mag = Vector3.Magnitude(Camera.current.transform.position);
		// Maps the angle between world forward and the camera's forward from 0..180 degrees to
		// -1..1; for example, 90 degrees gives 90/180*2-1 = 0.
		float fAngle = Vector3.Angle(Vector3.forward, Camera.current.transform.forward) / 180f * 2 - 1;

		// The camera's distance from the world origin is added to both cell indices, so moving the
		// camera shifts the caustics lookup.
		m_PPMat.SetVector("_CausticsOffset", new Vector3(m_fCurrentRow + mag, m_fCurrentCol + mag, fAngle));

		m_matView = m_tSun.transform.worldToLocalMatrix;
		// Builds a transposed 60-degree perspective with square aspect, near plane 1 and far plane
		// 1000, and multiplies it by the sun's world-to-local matrix to project from the sun's
		// point of view.
		m_matProj = Matrix4x4.Perspective(60f, 1f, 1f, 1000).transpose;
		m_PPMat.SetMatrix("_CausticsProjMatrix", m_matProj * m_matView);
	}

	/// <summary>
	/// Builds a new material only when none exists or its shader differs, marks it DontSave so it
	/// is never written into the scene, then applies all keywords through SetShaderParams.
	/// </summary>
	void CheckShaderAndCreateMaterial(ref Shader a_PPShader)
	{
		if (a_PPShader != null)
		{
			if (m_PPMat == null || m_PPMat.shader != a_PPShader)
			{
				m_PPMat = new Material(a_PPShader);
				if (m_PPMat != null)
				{
					m_PPMat.hideFlags = HideFlags.DontSave;
					m_bMatCreated = true;
					SetShaderParams();
				}
			}
		}
	}

	/// <summary>
	/// Stores the multiplier for the per-frame _BlurSniper check and pushes it to the shader at
	/// once; m_PPMat must already exist, so this cannot be called before the material is created.
	/// </summary>
	public void SetBarrelDistortMult(float a_fVal = 0f)
	{
		fBarrelDistortMult = a_fVal;
		m_PPMat.SetFloat("_BarrelDistort", a_fVal);
	}
	
	void Update()
	{
		float aspect = (float)Screen.width / Screen.height;
	}
    
	/// <summary>
	/// Retries material creation on every frame until it succeeds; after that, m_bMatCreated stays
	/// true and creation is no longer attempted.
	/// </summary>
	bool CheckResources()
	{
		if (m_PPSettings != null && !m_bMatCreated && m_PPSettings.m_PPShader != null)
			CheckShaderAndCreateMaterial(ref m_PPSettings.m_PPShader);
        
		return (m_bMatCreated);
	}

	/// <summary>
	/// Turns the settings into shader keyword pairs: for each feature it enables one keyword of an
	/// ON/OFF pair and disables the other, so exactly one variant is active. OnRenderImage does not
	/// call this, so it has to be called again after settings change or a LUT is loaded.
	/// </summary>
	public void SetShaderParams()
	{
		if (m_PPSettings != null)
		{
			switch (m_PPSettings.m_PPvisionMode)
			{
				case EVisionModes.Simple_Mode:
					m_fNoiseAmt = m_PPSettings.m_fNoiseAmt;
					m_fBrightness = m_PPSettings.m_fBrightness;
					break;

				case EVisionModes.NightVision:
					m_fNoiseAmt = m_PPSettings.m_fNVNoiseAmt;
					m_fBrightness = m_PPSettings.m_fNVBrightness;
					break;

				case EVisionModes.FLIR:
					m_fNoiseAmt = m_PPSettings.m_fFlirNoiseAmt;
					m_fBrightness = m_PPSettings.m_fFlirBrightness;
					break;

				case EVisionModes.FLIR_Black:
					m_fNoiseAmt = m_PPSettings.m_fFlirNoiseAmt;
					m_fBrightness = m_PPSettings.m_fFlirBrightness;
					break;

				case EVisionModes.HeatVision:
					m_fNoiseAmt = m_PPSettings.m_fThermalNoiseAmt;
					m_fBrightness = m_PPSettings.m_fThermalBrightness;
					break;

				case EVisionModes.ENV:
					m_fNoiseAmt = m_PPSettings.m_fENVNoiseAmt;
					m_fBrightness = m_PPSettings.m_fENVBrightness;
					break;
			}
		}
        
		// Requires m_PPSettings to be set whenever m_PPMat exists, since the settings are read
		// without a check inside this block.
		if (m_PPMat != null)
		{
			// The bloom keyword uses the same test OnRenderImage uses before running the bloom
			// blur, so the shader variant and the bound _Bloom texture agree.
			if (m_PPSettings.m_bBloom && m_PPSettings.m_iBloomIterations > 0)
			{
				m_PPMat.EnableKeyword("BLOOM_ON");
				m_PPMat.DisableKeyword("BLOOM_OFF");
			}
			else
			{
				m_PPMat.EnableKeyword("BLOOM_OFF");
				m_PPMat.DisableKeyword("BLOOM_ON");
			}

			if (m_PPSettings.m_bLensFlares && m_PPSettings.m_iLensFlareInterations > 0)
			{
				m_PPMat.EnableKeyword("LENS_FLARES_ON");
				m_PPMat.DisableKeyword("LENS_FLARES_OFF");
			}
			else
			{
				m_PPMat.EnableKeyword("LENS_FLARES_OFF");
				m_PPMat.DisableKeyword("LENS_FLARES_ON");
			}

			if (m_PPSettings.m_bLensDirt && m_PPSettings.m_fLensDirtMultiplier > 0.0f)
			{
				m_PPMat.EnableKeyword("LENS_DIRT_ON");
				m_PPMat.DisableKeyword("LENS_DIRT_OFF");
			}
			else
			{
				m_PPMat.EnableKeyword("LENS_DIRT_OFF");
				m_PPMat.DisableKeyword("LENS_DIRT_ON");
			}

			// Keyed on whether the LUT texture is loaded, not on m_fColorGradingMult.
			if (m_LUT != null)
			{
				m_PPMat.EnableKeyword("COLOR_GRADING_ON");
				m_PPMat.DisableKeyword("COLOR_GRADING_OFF");
			}
			else
			{
				m_PPMat.EnableKeyword("COLOR_GRADING_OFF");
				m_PPMat.DisableKeyword("COLOR_GRADING_ON");
			}

			// DOF and god rays set global Shader keywords as well as material keywords, so they
			// affect every shader that reads WITH_DOF/NO_DOF or WITH_GODRAYS/NO_GODRAYS, not only
			// this material.
			if (m_PPSettings.m_bDOF)
			{
				Shader.EnableKeyword("WITH_DOF");
				Shader.DisableKeyword("NO_DOF");

				m_PPMat.DisableKeyword("DOF_OFF");
				m_PPMat.EnableKeyword("DOF_ON");
			}
			else
			{
				Shader.EnableKeyword("NO_DOF");
				Shader.DisableKeyword("WITH_DOF");

				m_PPMat.DisableKeyword("DOF_ON");
				m_PPMat.EnableKeyword("DOF_OFF");
			}

			// Matches OnRenderImage: god rays need both the setting and a sun that was found.
			if (m_PPSettings.m_bGodRays && m_tSun != null)
			{
				Shader.DisableKeyword("NO_GODRAYS");
				Shader.EnableKeyword("WITH_GODRAYS");

				m_PPMat.DisableKeyword("GODRAYS_OFF");
				m_PPMat.EnableKeyword("GODRAYS_ON");
			}
			else
			{
				Shader.DisableKeyword("WITH_GODRAYS");
				Shader.EnableKeyword("NO_GODRAYS");

				m_PPMat.DisableKeyword("GODRAYS_ON");
				m_PPMat.EnableKeyword("GODRAYS_OFF");
			}

			if (m_PPSettings.m_bSmartBlur)
			{
				m_PPMat.DisableKeyword("SIMPLE_BLUR");
				m_PPMat.EnableKeyword("SMART_BLUR");
			}
			else
			{
				m_PPMat.DisableKeyword("SMART_BLUR");
				m_PPMat.EnableKeyword("SIMPLE_BLUR");
			}

			if (m_fNoiseAmt > 0.0f)
			{
				m_PPMat.DisableKeyword("FILM_GRAIN_OFF");
				m_PPMat.EnableKeyword("FILM_GRAIN_ON");
			}
			else
			{
				m_PPMat.DisableKeyword("FILM_GRAIN_ON");
				m_PPMat.EnableKeyword("FILM_GRAIN_OFF");
			}

			//NV
			for (int i = 0; i < 6; i++)
			{
				Shader.DisableKeyword(((EVisionModes)i).ToString().ToUpper());
			}

			Shader.EnableKeyword(m_PPSettings.m_PPvisionMode.ToString().ToUpper());
		}
	}
    
	/// <summary>
	/// Gaussian weight at offset n, with sigma taken from m_fBloomBlurSize, scaled by
	/// 1/sqrt(2*pi*sigma). With sigma 1, n=0 gives about 0.399, and n=1 gives 0.399*e^-0.5, about
	/// 0.242.
	/// </summary>
	float ComputeGaussian(float n)
	{
		float sigma = m_PPSettings.m_fBloomBlurSize;
		return (float)((1.0 / Mathf.Sqrt(2.0f * Mathf.PI * sigma)) * Mathf.Exp(-(n * n) / (2.0f * sigma * sigma)));
	}

	/// <summary>
	/// Builds 15 symmetric taps (the sample count is the value of m_iPass_PauseComposite) for a
	/// 512-pixel-high reference size. Tap 0 sits at the centre, and each pair at indices 1-2, 3-4
	/// up to 13-14 shares the weight ComputeGaussian(1) up to ComputeGaussian(7). All weights are
	/// then divided by their sum, so they add up to 1.
	/// </summary>
	void CalculateGaussianWeights ()
	{
		int NumberOfSamples = m_iPass_PauseComposite; //must be an odd number
		float resY = 512.0f;
		float aspect = (float)Screen.width / Screen.height;
		float resX = resY * aspect;
		
		// storage for weights and positions
		float[] weights = new float[NumberOfSamples];
		Vector2[] offsets = new Vector2[NumberOfSamples];
		
		// put the first weight
		weights[0] = ComputeGaussian(0);
		offsets[0] = new Vector2(0.0f, 0.0f);

		// track the total spread to normalize color
		float totalSpread = weights[0];
		
		// Seven pairs, since 15/2 is 7 in integer division; each pair adds its weight twice to the
		// total.
		for( int i=0; i < NumberOfSamples/2; ++i )
		{	
			float pos 		 = i * 2 + 1.5f;
			weights[i * 2 + 1] = ComputeGaussian( i + 1 );
			weights[i * 2 + 2] = weights[i * 2 + 1];
			totalSpread += weights[i * 2 + 1] * 2;
			
			// place each pair of on-center between sample texel centers
			Vector2 pixelOffset = new Vector2(1.0f / resX, 1.0f / resY);
			offsets[i * 2 + 1] = pixelOffset;
			offsets[i * 2 + 2] = -pixelOffset;
		}
		
		// normalize the weights so the spread has a weight of 1.0
		for( int i=0; i < weights.Length; ++i )
		{
			weights[i] /= totalSpread;
		}
	}
    
	/// <summary>
	/// Releases the pooled textures this component keeps between frames, and destroys its material.
	/// All per-frame temporaries are released within the frame.
	/// </summary>
	public void OnDestroy()
	{
		if (m_PPMat != null)
		{
			// DestroyImmediate is used because the component also runs in edit mode, where Destroy
			// cannot be called.
			DestroyImmediate(m_PPMat);
			m_PPMat = null;
		}

		if (rtTemp != null)
		{
			RenderTexture.ReleaseTemporary(rtTemp);
			rtTemp = null;
		}
        
		if(m_rtFinal != null)
		{
			RenderTexture.ReleaseTemporary(m_rtFinal);
			m_rtFinal = null;
		}
	}
    
	/// <summary>
	/// Renders every mode except Simple_Mode. The source is halved twice, bright-passed into a
	/// texture at 1/10 of the screen, blurred into _Bloom, then blurred again with a larger radius
	/// into _LargeBloom. It is then composited with pass 14, or through a blurred pause composite
	/// when paused. Every temporary is taken and released within the call.
	/// </summary>
	void ProcessVisionModes(RenderTexture a_Src, RenderTexture a_Dest)
	{
		FilterMode fm = FilterMode.Bilinear;
        
		float resY = 512.0f;
		float aspect = (float)Screen.width / Screen.height;
		float resX = resY * aspect;
        
		bool bIsHDRCamera = camComponent.hdr && m_bIsHDRTexturesSupported;
		RenderTextureFormat rtFormat = bIsHDRCamera ? RenderTextureFormat.ARGBHalf : RenderTextureFormat.Default;
        
		//full
		int fullHeight = Screen.height / 2;
		int fullWidth = Screen.width / 2;
        
		//half
		int halfHeight = Screen.height / 4;
		int halfWidth = Screen.width / 4;
        
		//godrays
		int godRaysHeight = Screen.height / m_iPass_GodRays;
		int godRaysWidth = Screen.width / m_iPass_GodRays;
        
		RenderTexture bloomTexUp = null;
		RenderTexture bloomTexLargeUp = null;
        
		// The FLIR modes use a bloom threshold of 0 and the plain bright pass (pass 2) instead of
		// the vision down-bright pass (pass 13).
		bool bIsHotCamera = (m_PPSettings.m_PPvisionMode == EVisionModes.FLIR || m_PPSettings.m_PPvisionMode == EVisionModes.FLIR_Black);
		//render rt
		RenderTexture rtTempFull = RenderTexture.GetTemporary(fullWidth, fullHeight, 0, rtFormat);
		rtTempFull.filterMode = fm;
        
		RenderTexture rtTempHalf = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, rtFormat);
		rtTempHalf.filterMode = fm;
        
		RenderTexture rtTempQuarter = RenderTexture.GetTemporary(godRaysWidth, godRaysHeight, 0, rtFormat);
		rtTempQuarter.filterMode = fm;
        
		Graphics.Blit(a_Src, rtTempFull, m_PPMat, m_iPass_Downsample);
		Graphics.Blit(rtTempFull, rtTempHalf, m_PPMat, m_iPass_Downsample);
        
		float bloomThresh = m_PPSettings.m_fNVBloomThreshold;
		if(bIsHotCamera)
			bloomThresh = 0f;
        
		m_PPMat.SetVector("_BloomParams", new Vector4(1.0f / resX, 1.0f / resY, 1.0f, bloomThresh));
		Graphics.Blit(rtTempHalf, rtTempQuarter, m_PPMat, bIsHotCamera ? m_iPass_BrightPass : m_iPass_DownBrightPassVision);
        
		bloomTexUp = RenderTexture.GetTemporary(godRaysWidth, godRaysHeight, 0, rtFormat);
		bloomTexUp.filterMode = fm;
        
		RenderTexture bloomTexDown = RenderTexture.GetTemporary(godRaysWidth, godRaysHeight, 0, rtFormat);
		bloomTexDown.filterMode = fm;
        
		//blur pass
		for (int j = 0; j < m_PPSettings.m_iNVBloomIterations; ++j)
		{
			float fValX = m_PPSettings.m_fNVBloomRadius;
			m_PPMat.SetVector("_Offsets", new Vector4(0, fValX, 0, 0));
            
			if (j == 0)
			{
				Graphics.Blit(rtTempQuarter, bloomTexDown, m_PPMat, m_iPass_Blur);
			}
			else
			{
				bloomTexDown.DiscardContents();
				Graphics.Blit(bloomTexUp, bloomTexDown, m_PPMat, m_iPass_Blur);
				bloomTexUp.DiscardContents();
			}
            
			m_PPMat.SetVector("_Offsets", new Vector4(fValX, 0, 0, 0));
			Graphics.Blit(bloomTexDown, bloomTexUp, m_PPMat, m_iPass_Blur);
		}
        
		m_PPMat.SetTexture("_Bloom", bloomTexUp);
        
		bloomTexLargeUp = RenderTexture.GetTemporary(godRaysWidth, godRaysHeight, 0, rtFormat);
		bloomTexLargeUp.filterMode = fm;
        
		bloomTexDown.DiscardContents();
        
		//blur pass
		for (int j = 0; j < m_PPSettings.m_iNVBloomIterations; ++j)
		{
			float fValX = m_PPSettings.m_fNVLargeBloomRadius;
			m_PPMat.SetVector("_Offsets", new Vector4(0, fValX, 0, 0));
            
			if (j == 0)
			{
				Graphics.Blit(bloomTexUp, bloomTexDown, m_PPMat, m_iPass_Blur);
			}
			else
			{
				bloomTexDown.DiscardContents();
				Graphics.Blit(bloomTexLargeUp, bloomTexDown, m_PPMat, m_iPass_Blur);
				bloomTexLargeUp.DiscardContents();
			}
            
			m_PPMat.SetVector("_Offsets", new Vector4(fValX, 0, 0, 0));
			Graphics.Blit(bloomTexDown, bloomTexLargeUp, m_PPMat, m_iPass_Blur);
		}
        
		m_PPMat.SetTexture("_LargeBloom", bloomTexLargeUp);
		
		m_PPMat.SetFloat("_Brightness", m_fBrightness);
        
		// Grain drops to 0 while paused. The noise UV gets a new random offset within plus or
		// minus m_fNoiseFlickerAmt on every frame, which makes the grain move.
		float fNoiseMult = m_bIsPaused ? 0.0f : m_fNoiseAmt;
		if (m_fNoiseAmt > 0 && m_GrainTex != null)
		{
			m_PPMat.SetTexture("_FilmNoiseTex", m_GrainTex);
			m_PPMat.SetVector("_NoiseUV", new Vector4(UnityEngine.Random.Range(-m_PPSettings.m_fNoiseFlickerAmt, m_PPSettings.m_fNoiseFlickerAmt), UnityEngine.Random.Range(-m_PPSettings.m_fNoiseFlickerAmt, m_PPSettings.m_fNoiseFlickerAmt), 0, 0));
			m_PPMat.SetFloat("_NoiseMult", fNoiseMult);
		}
        
		//pausewise
		RenderTexture rtTempQuarter2 = null;
		// Barrel distortion needs a blurred copy: the screen/4 image is blurred twice with
		// m_fPauseBlurAmt into rtTempQuarter2, using bloomTexDown as the scratch target, and bound
		// as _BlurSniper.
		if(fBarrelDistortMult > 0f)
		{
			//change render target
			bloomTexDown.DiscardContents();
			rtTempQuarter2 = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, rtFormat);
			rtTempQuarter2.filterMode = fm;
            
			m_PPMat.SetVector("_BloomParams", new Vector4(1.0f / resX, 1.0f / resY, m_PPSettings.m_fBloomIntensity, m_PPSettings.m_fBloomThreshold));
            
			for (int j = 0; j < 2; ++j)
			{
				float fBlurAmount = m_fPauseBlurAmt;
				m_PPMat.SetVector("_Offsets", new Vector4(0, fBlurAmount, 0, 0));
                
				if (j == 0)
				{
					Graphics.Blit(rtTempHalf, bloomTexDown, m_PPMat, m_iPass_Blur);
				}
				else
				{
					bloomTexDown.DiscardContents();
					Graphics.Blit(rtTempQuarter2, bloomTexDown, m_PPMat, m_iPass_Blur);
					rtTempQuarter2.DiscardContents();
				}
                
				m_PPMat.SetVector("_Offsets", new Vector4(fBlurAmount, 0, 0, 0));
				Graphics.Blit(bloomTexDown, rtTempQuarter2, m_PPMat, m_iPass_Blur);
			}
            
			m_PPMat.SetTexture("_BlurSniper", rtTempQuarter2);
		}
        
		// When paused, the vision composite (pass 14) is first drawn into the small rtTempHalf,
		// blurred twice, then written to the destination with the pause composite pass 15;
		// otherwise pass 14 goes straight to the destination.
		if (m_bIsPaused)
		{
			rtTempHalf.DiscardContents();
			Graphics.Blit(a_Src, rtTempHalf, m_PPMat, m_iPass_VisionModeComposite); //no blurring
            
			bloomTexDown.DiscardContents();
			RenderTexture rtBlurred = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, rtFormat);
			rtBlurred.filterMode = fm;
            
			m_PPMat.SetVector("_BloomParams", new Vector4(1.0f / resX, 1.0f / resY, m_PPSettings.m_fBloomIntensity, m_PPSettings.m_fBloomThreshold));
            
			for (int j = 0; j < 2; ++j)
			{
				float fBlurAmount = m_fPauseBlurAmt;
				m_PPMat.SetVector("_Offsets", new Vector4(0, fBlurAmount, 0, 0));
                
				if (j == 0)
				{
					Graphics.Blit(rtTempHalf, bloomTexDown, m_PPMat, m_iPass_Blur);
				}
				else
				{
					bloomTexDown.DiscardContents();
					Graphics.Blit(rtBlurred, bloomTexDown, m_PPMat, m_iPass_Blur);
					rtBlurred.DiscardContents();
				}
                
				m_PPMat.SetVector("_Offsets", new Vector4(fBlurAmount, 0, 0, 0));
				Graphics.Blit(bloomTexDown, rtBlurred, m_PPMat, m_iPass_Blur);
			}
            
			if (m_PPSettings.m_PPvisionMode != EVisionModes.Simple_Mode)
				m_PPMat.SetFloat("_Brightness", m_fBrightness);

			Graphics.Blit (rtBlurred, a_Dest, m_PPMat, m_iPass_PauseComposite);

			if(rtBlurred != null)
				RenderTexture.ReleaseTemporary(rtBlurred);
		}
		else
		{
			Graphics.Blit(a_Src, a_Dest, m_PPMat, m_iPass_VisionModeComposite); //no blurring
		}

		// Each temporary taken above goes back to the pool; rtTempQuarter2 exists only when the
		// barrel-distortion blur ran.
		if(rtTempQuarter2 != null)
			RenderTexture.ReleaseTemporary(rtTempQuarter2);

		RenderTexture.ReleaseTemporary(bloomTexDown);
		RenderTexture.ReleaseTemporary(rtTempFull);
		RenderTexture.ReleaseTemporary(rtTempHalf);
		RenderTexture.ReleaseTemporary(rtTempQuarter);
        
		if (bloomTexLargeUp != null)
			RenderTexture.ReleaseTemporary(bloomTexLargeUp);
        
		if(bloomTexUp != null)
			RenderTexture.ReleaseTemporary(bloomTexUp);
	}
    
	/// <summary>
	/// Flips the glitch effect; the Enable and Disable methods switch the GLITCH keyword pair and
	/// the flag that makes OnRenderImage call ProcessHacker.
	/// </summary>
	public void ToggleHacker()
	{
		if(m_bHacker)
			DisableHacker();
		else
			EnableHacker();
	}

	/// <summary>
	/// Flips the jammer effect in the same way, through the JAMMED keyword pair and m_bJammer.
	/// </summary>
	public void ToggleJammer()
	{
		if(m_bJammer)
			DisableJammer();
		else
			EnableJammer();
	}

	/// <summary>
	/// Needs m_PPMat to exist; the keyword is set on the material only, not globally.
	/// </summary>
	public void EnableHacker()
	{
		m_PPMat.DisableKeyword("GLITCH_OFF");
		m_PPMat.EnableKeyword("GLITCH_ON");

		m_bHacker = true;
	}

	public void DisableHacker()
	{
		m_PPMat.DisableKeyword("GLITCH_ON");
		m_PPMat.EnableKeyword("GLITCH_OFF");

		m_bHacker = false;
	}

	/// <summary>
	/// JAMMED pairs with JAMMED_OFF; while the flag is set, OnRenderImage calls ProcessJammer every
	/// frame.
	/// </summary>
	public void EnableJammer()
	{
		m_PPMat.DisableKeyword("JAMMED_OFF");
		m_PPMat.EnableKeyword("JAMMED");

		m_bJammer = true;
	}

	public void DisableJammer()
	{
		m_PPMat.DisableKeyword("JAMMED");
		m_PPMat.EnableKeyword("JAMMED_OFF");

		m_bJammer = false;
	}

	/// <summary>
	/// Animates the glitch parameters from three timers. Once glitchup passes glitchupTime (0.05 s
	/// at first), _Flip_up is randomly 0 or 1 each frame until m_fFlipTime beats a fresh random 0.3
	/// to 1.5 s, which resets the cycle with a new wait. Separately, whenever m_fFlickerTime beats
	/// a random whole number from 0 to 3, a new displacement and scale are set.
	/// </summary>
	void ProcessHacker()
	{
		if (m_fGlitchAmount > 0.0f)
		{
			//hacker
			m_fFlickerTime += Time.deltaTime;
			glitchup += Time.deltaTime;
			flicker += Time.deltaTime;

			if (glitchup > glitchupTime)
			{
				m_fFlipTime += Time.deltaTime;
				if (m_fFlipTime > UnityEngine.Random.Range(0.3f, 1.5f))
				{
					glitchup = 0;
					m_fFlipTime = 0;
					// The int overload of Random.Range excludes the maximum, so this yields 1, 2,
					// 3 or 4 seconds.
					glitchupTime = UnityEngine.Random.Range(1, 5);
				}

				// Int overload: 0 or 1.
				m_PPMat.SetFloat("_Flip_up", UnityEngine.Random.Range(0, 2));
			}
			else 
			{
				m_fFlipTime = 0;
				m_PPMat.SetFloat("_Flip_up", 0);
			}

			if (m_fFlickerTime > UnityEngine.Random.Range(0,m_iMaxGlitchTimeInterval))
			{
				// With m_fGlitchAmount at 2, the test is value < 1.0, so a displacement is picked
				// almost every time, and _Scale then lies between -1 and 1.
				if (UnityEngine.Random.value < 0.5 * m_fGlitchAmount)
				{
					m_PPMat.SetFloat("_Displace", UnityEngine.Random.value * m_fGlitchAmount);
					m_PPMat.SetFloat("_Scale", 1 - UnityEngine.Random.value * m_fGlitchAmount);
				}
				else
				{
					m_PPMat.SetFloat("_Displace", 0);
					m_PPMat.SetFloat("_Scale", 0);
				}
				m_fFlickerTime = 0;
			}

			m_PPMat.SetFloat("_GlitchInfluence", m_fGlitchAmount);

			if(m_texGlitchVector != null)
			{
				m_PPMat.SetTexture("_GlitchTex", m_texGlitchVector);
			}
		}
	}

	/// <summary>
	/// Draws a random strength in 0..3.5 each frame, derives four aberration amplitudes from it,
	/// and scales them all by m_fJamInfluence (0.5). At 3.5: x = (0.0105+0.02)*0.5 = 0.01525, y =
	/// 0.061, z = 0.244 and w = 0.87 before scaling; at 0 they are 0.01, 0.04, 0.16 and 0.8.
	/// </summary>
	void ProcessJammer()
	{
		float fInfluence = UnityEngine.Random.Range(0.0f, fMaxJamVibrate);

		m_vAbberAmplitude.x = (fInfluence * 0.003f + 0.02f) * 0.5f;		
		m_vAbberAmplitude.y = (fInfluence * 0.003f + 0.02f) * 2f;		
		m_vAbberAmplitude.z = m_vAbberAmplitude.y * 4f;		
		m_vAbberAmplitude.w = fInfluence * 0.020f + 0.8f;

		m_PPMat.SetVector("_AbberAmplitude", m_vAbberAmplitude * m_fJamInfluence);
	}

	/// <summary>
	/// The attribute marks this effect as turning HDR input into LDR output for the effects after
	/// it. The source is published as the global _FinalRenderTexture before any check, so it is set
	/// even on a frame that bails out.
	/// </summary>
	[ImageEffectTransformsToLDR]
	void OnRenderImage(RenderTexture a_Src, RenderTexture a_Dest)
	{
		float fStartTime = Time.realtimeSinceStartup;

		Shader.SetGlobalTexture("_FinalRenderTexture", a_Src);
		// Without a material, the image is copied unchanged and the component disables itself, and
		// it stays off until something enables it again.
		if (!CheckResources())
		{
			Graphics.Blit(a_Src, a_Dest);
			enabled = false;
			return;
		}

		if (m_bHacker)
		{
			ProcessHacker();
		}

		if (m_bJammer)
		{
			ProcessJammer();
		}

		//do the camera rendering
		if (m_PPSettings.m_PPvisionMode == EVisionModes.Simple_Mode)
		{
			FilterMode fm = FilterMode.Bilinear;

			//resolution
			float resY = 512.0f;
			float aspect = (float)Screen.width / Screen.height;
			float resX = resY * aspect;
            
			bool bIsHDRCamera = camComponent.hdr && m_bIsHDRTexturesSupported;
			RenderTextureFormat rtFormat = bIsHDRCamera ? RenderTextureFormat.ARGBHalf : RenderTextureFormat.Default;
            
			//full render size
			int fullHeight = Screen.height / 2;
			int fullWidth = Screen.width / 2;
            
			//half render size
			int halfHeight = Screen.height / 4;
			int halfWidth = Screen.width / 4;
            
			//quarter render size
			int quarterHeight = Screen.height / 6;
			int quarterWidth = Screen.width / 6;

			// Taken once and kept across frames, so its format is fixed by the camera's HDR state
			// on first use.
			if (rtTemp == null)
			{
				rtTemp = RenderTexture.GetTemporary(Screen.width, Screen.height, 0, rtFormat);
			}
            
			//full
			RenderTexture rtTempHalf = RenderTexture.GetTemporary(fullWidth, fullHeight, 0, rtFormat);
			rtTempHalf.filterMode = fm;
			
			//half
			RenderTexture rtTempQuarter = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, rtFormat);
			rtTempQuarter.filterMode = fm;
			
			// Two downsample passes: at 1920x1080, rtTempHalf is 960x540 and rtTempQuarter is
			// 480x270; the bright pass below then writes a screen/6 texture of 320x180.
			Graphics.Blit(a_Src, rtTempHalf, m_PPMat, m_iPass_Downsample);
			Graphics.Blit(rtTempHalf, rtTempQuarter, m_PPMat, m_iPass_Downsample);
			
			RenderTexture bloomTexUp = null;
			RenderTexture bloomTexDown = null;
			RenderTexture bloomTexLargeUp = null;
			RenderTexture bloomTexLensDirt = null;
			
			bloomTexDown = RenderTexture.GetTemporary(quarterWidth, quarterHeight, 0, rtFormat);
			bloomTexDown.filterMode = fm;

			// Eases the stored threshold toward the target at m_fExposureSpeed.
			m_fCurrentBloomThreshold = Mathf.Lerp(m_fCurrentBloomThreshold, m_PPSettings.m_fBloomThreshold, Time.deltaTime*m_fExposureSpeed);

			// The bright pass uses the eased threshold; later _BloomParams writes use the raw
			// settings threshold.
			m_PPMat.SetVector("_BloomParams", new Vector4(1.0f / resX, 1.0f / resY, m_PPSettings.m_fBloomIntensity, m_fCurrentBloomThreshold));
			Graphics.Blit(rtTempQuarter, bloomTexDown, m_PPMat, m_iPass_DownsampleBrightPass);
            
			// These size variables start at the bloom size and serve the bloom, lens-dirt and
			// flare textures; the DOF block later reassigns them to screen/2.
			int dofWidth = quarterWidth;
			int dofHeight = quarterHeight;

			//for d.o.f
			bloomTexUp = RenderTexture.GetTemporary(dofWidth, dofHeight, 0, rtFormat);
			bloomTexUp.filterMode = fm;

			RenderTexture rtBlur = null;
			if(bRenderVolClouds)
			{
				rtBlur = RenderTexture.GetTemporary(quarterHeight, quarterHeight, 0, rtFormat);
				
				Graphics.Blit (rtTempQuarter, rtBlur, m_PPMat, 16);
			}

			//blur computation
			if (m_PPSettings.m_bBloom && m_PPSettings.m_iBloomIterations > 0)
			{
				//for bloom
				bloomTexLargeUp = RenderTexture.GetTemporary(dofWidth, dofHeight, 0, rtFormat);
				bloomTexLargeUp.filterMode = fm;
                
				//blur pass
				for (int j = 0; j < m_PPSettings.m_iBloomIterations; ++j)
				{
					float fValX = m_PPSettings.m_fBloomBlurSize;
					m_PPMat.SetVector("_Offsets", new Vector4(0, fValX, 0, 0));
                    
					if (j == 0)
					{
						Graphics.Blit(bloomTexDown, bloomTexUp, m_PPMat, m_iPass_Blur);
					}
					else
					{
						bloomTexUp.DiscardContents();
						Graphics.Blit(bloomTexLargeUp, bloomTexUp, m_PPMat, m_iPass_Blur);
						bloomTexLargeUp.DiscardContents();
					}
                    
					m_PPMat.SetVector("_Offsets", new Vector4(fValX, 0, 0, 0));
					Graphics.Blit(bloomTexUp, bloomTexLargeUp, m_PPMat, m_iPass_Blur);
				}
                
				//lens dirt texture
				if (m_PPSettings.m_fLensDirtMultiplier > 0)
				{
					bloomTexLensDirt = RenderTexture.GetTemporary(dofWidth, dofHeight, 0, rtFormat);
					bloomTexLensDirt.filterMode = fm;
					
					float fValLensDirt = m_PPSettings.m_fLensDirtExtent;
					m_PPMat.SetVector("_Offsets", new Vector4(0, fValLensDirt, 0, 0));
					m_PPMat.SetVector("_Offsets", new Vector4(fValLensDirt, 0, 0, 0));
					
					Graphics.Blit(bloomTexUp, bloomTexLensDirt, m_PPMat, m_iPass_Blur);
					
					m_PPMat.SetTexture("_LensBlur", bloomTexLensDirt);     //blurred bloom texture       
					m_PPMat.SetTexture("_LensDirt", m_LensDirtTexture);    //dirt texture
					m_PPMat.SetFloat("_LensDirtIntensity", m_PPSettings.m_fLensDirtMultiplier);  //dirt intensity
				}
                
				m_PPMat.SetTexture("_Bloom", bloomTexLargeUp);
			}
            
			RenderTexture extraBlurTex = null;
			// Resets _BloomParams to the raw settings threshold for the passes that follow.
			m_PPMat.SetVector("_BloomParams", new Vector4(1.0f / resX, 1.0f / resY, m_PPSettings.m_fBloomIntensity, m_PPSettings.m_fBloomThreshold));
            
			if (m_PPSettings.m_bLensFlares && m_PPSettings.m_iLensFlareInterations > 0)
			{
				extraBlurTex = RenderTexture.GetTemporary(quarterWidth, quarterHeight, 0, rtFormat);
				extraBlurTex.filterMode = fm;
                
				// Lens flares start again from the bright-pass texture bloomTexDown and use
				// horizontal offsets on both passes, growing with each iteration: with
				// m_fLensFlareSize at 1, the offsets are 5, 7.5 and 10 for j = 0, 1 and 2.
				for (int j = 0; j < m_PPSettings.m_iLensFlareInterations; ++j)
				{
					float fValX = m_PPSettings.m_fLensFlareSize * 5f * ( 1 + j*0.5f);
					m_PPMat.SetVector("_Offsets", new Vector4(fValX, 0, 0, 0));
                    
					if (j == 0)
					{
						Graphics.Blit(bloomTexDown, bloomTexUp, m_PPMat, m_iPass_Blur);
					}
					else
					{
						bloomTexUp.DiscardContents();
						Graphics.Blit(extraBlurTex, bloomTexUp, m_PPMat, m_iPass_Blur);
						extraBlurTex.DiscardContents();
					}
                    
					m_PPMat.SetVector("_Offsets", new Vector4(fValX, 0, 0, 0));
					Graphics.Blit(bloomTexUp, extraBlurTex, m_PPMat, m_iPass_Blur);
				}
                
				m_PPMat.SetTexture("_LensFlare", extraBlurTex);
				m_PPMat.SetColor("_LensFlareColor", m_PPSettings.m_cLensFlareColor);
			}
            
			//------------------
			//d.o.f computation
			//------------------
            
			RenderTexture destRT = null;
			// DOF runs at half screen size, and pass 4 computes it from the full source into
			// destRT. With bokeh on, destRT is blurred upward into halfDofBlur, then left-down
			// into leftDofBlur with halfDofBlur bound as _VertBlurRT, and the two are combined
			// back into destRT.
			if (m_PPSettings.m_bDOF)
			{
				int dofDownLevel = 2; //must be set to 2
				dofWidth = Screen.width / dofDownLevel;
				dofHeight = Screen.height / dofDownLevel;
                
				m_PPMat.SetVector("_DOFParameter", new Vector4(m_PPSettings.m_fFocusDistance, m_PPSettings.m_fApature, 0, 0));
				destRT = RenderTexture.GetTemporary(dofWidth, dofHeight, 0, rtFormat);
				// Pass 4 computes the DOF from the full-resolution source.
				Graphics.Blit(a_Src, destRT, m_PPMat, 4); //actual DOF calculation
                
				RenderTexture halfDofBlur = RenderTexture.GetTemporary(dofWidth, dofHeight, 0, rtFormat);
                
				//Only 1 set of blurring needed, the second set is just for fake bokeh
				if (m_PPSettings.m_bBokeh)
				{
					// Bokeh step in UV units: with m_fBokehSize at 2 on a 16:9 screen, x = 2/512 =
					// 0.0039 and y = 2/(512/1.778) = 0.0069.
					tempVector.x = m_PPSettings.m_fBokehSize / resY;                        //Whatever contains the 512
					tempVector.y = m_PPSettings.m_fBokehSize / (resY / aspect);
					tempVector.z = 0;
					tempVector.w = 1;
                    
					m_PPMat.SetVector("_DOFParameter", tempVector);
					Graphics.Blit(destRT, halfDofBlur, m_PPMat, m_iPass_UpBlur); // up
                    
					RenderTexture leftDofBlur = RenderTexture.GetTemporary(dofWidth, dofHeight, 0, rtFormat);
                    
					m_PPMat.SetTexture("_VertBlurRT", halfDofBlur);
					m_PPMat.SetVector("_DOFParameter", tempVector);
					Graphics.Blit(destRT, leftDofBlur, m_PPMat, m_iPass_LeftDownBlur); // left
                    
					m_PPMat.SetTexture("_VertBlurRT", halfDofBlur);
					m_PPMat.SetVector("_DOFParameter", tempVector);
					destRT.DiscardContents();
					Graphics.Blit(leftDofBlur, destRT, m_PPMat, m_iPass_FinalBokeh); // combine
                    
					RenderTexture.ReleaseTemporary(halfDofBlur);
					RenderTexture.ReleaseTemporary(leftDofBlur);
                    
					m_PPMat.SetTexture("_DOFTexture", destRT);
					// Restores the focus and aperture values that the bokeh passes overwrote.
					m_PPMat.SetVector("_DOFParameter", new Vector4(m_PPSettings.m_fFocusDistance, m_PPSettings.m_fApature, 0, 0));
				}
				else
				{
					// Without bokeh the extra texture is not needed, and destRT keeps the raw
					// pass-4 result.
					RenderTexture.ReleaseTemporary(halfDofBlur);
				}
			}
            
			//------------------
			//god rays computation
			//------------------
			RenderTexture godRaysMask2 = null;
			RenderTexture godRaysOutput = null;
			if (m_PPSettings.m_bGodRays && m_tSun != null)
			{
				// The quality sets the divisor: 4 for Low and any other value, 2 for Medium, 1 for
				// High; for example, Medium at 1920x1080 gives 960x540. The mask source is chosen
				// to match: rtTempQuarter (screen/4) for Low, rtTempHalf (screen/2) for Medium,
				// and the full source otherwise.
				int godRayDiv = 4; //godRays
				if(m_PPSettings.m_GodRaysQuality == PostProcessSettings.EQuality.Medium)
					godRayDiv = 2;
				else if(m_PPSettings.m_GodRaysQuality == PostProcessSettings.EQuality.High)
					godRayDiv = 1;
				
				int godRaysWidth = Screen.width/godRayDiv;
				int godRaysHeight = Screen.height/godRayDiv;

				godRaysMask2 = RenderTexture.GetTemporary(godRaysWidth, godRaysHeight, 0, rtFormat);
				godRaysOutput = RenderTexture.GetTemporary(godRaysWidth, godRaysHeight, 0, rtFormat);
				
				// Projects a point 500 units from the camera along the direction toward the sun,
				// which is taken as minus the sun's forward, to find the sun's screen position.
				Vector3 lightPos = -m_tSun.transform.forward;
				lightPos.Normalize();

				// The viewport result runs 0..1 across the screen, with z being the distance in
				// front of the camera.
				Vector3 vScreenLightPosition = Camera.current.WorldToViewportPoint (Camera.current.transform.position + lightPos * 500);

				m_PPMat.SetVector ("_ScreenLightPos", vScreenLightPosition);

				if (m_PPSettings.m_GodRaysQuality == PostProcessSettings.EQuality.Low)
				{
					Graphics.Blit (rtTempQuarter, godRaysMask2, m_PPMat, m_iPass_GodRaysMask);
				}
				else if (m_PPSettings.m_GodRaysQuality == PostProcessSettings.EQuality.Medium)
				{
					Graphics.Blit (rtTempHalf, godRaysMask2, m_PPMat, m_iPass_GodRaysMask);
				}
				else
				{
					Graphics.Blit (a_Src, godRaysMask2, m_PPMat, m_iPass_GodRaysMask);
				}
				
				Vector3 lightDir = m_tSun.transform.position - Camera.current.transform.position;
				Vector3 eyeVecDir = Camera.current.transform.forward;
				float fAngle = Vector3.Angle(eyeVecDir, lightDir);
				
				float fGodExposure = m_PPSettings.m_fGodRaysExposure;
				
				fAngle = fAngle/180f;
				
				m_PPMat.SetVector ("_GodRaysParams", new Vector4(fGodExposure, 0f, m_PPSettings.m_fWeight, m_PPSettings.m_fDensity));

				// Pass 10 draws the rays from the mask into godRaysOutput. Pass 11 then runs twice
				// at 1.5 times the density, ping-ponging through godRaysMask2 so that the result
				// ends in godRaysOutput.
				Graphics.Blit (godRaysMask2, godRaysOutput, m_PPMat, m_iPass_GodRays);
				godRaysMask2.DiscardContents();

				//addition blurring, increases quality
				m_PPMat.SetVector ("_GodRaysParams", new Vector4(fGodExposure, 0f, m_PPSettings.m_fWeight, m_PPSettings.m_fDensity*1.5f));
				Graphics.Blit (godRaysOutput, godRaysMask2, m_PPMat, 11);
				godRaysOutput.DiscardContents();

				Graphics.Blit (godRaysMask2, godRaysOutput, m_PPMat, 11);

				m_PPMat.SetTexture ("_GodRaysOutput", godRaysOutput);
			}

			//camera lut
			if (m_LUT != null)
			{
				m_PPMat.SetTexture("_LUTexture", m_LUT);
			}

			//set noise
			if (m_PPSettings.m_fNoiseAmt > 0 && m_GrainTex != null)
			{
				m_PPMat.SetTexture("_FilmNoiseTex", m_GrainTex);
				m_PPMat.SetVector("_NoiseUV", new Vector4(UnityEngine.Random.Range(-m_PPSettings.m_fNoiseFlickerAmt, m_PPSettings.m_fNoiseFlickerAmt), UnityEngine.Random.Range(-m_PPSettings.m_fNoiseFlickerAmt, m_PPSettings.m_fNoiseFlickerAmt), 0, 0));
				m_PPMat.SetFloat("_NoiseMult", m_PPSettings.m_fNoiseAmt);
			}
			
			m_PPMat.SetFloat("_Brightness", m_PPSettings.m_fBrightness);
			m_PPMat.SetFloat("_Contrast", m_PPSettings.m_fContrast);
			m_PPMat.SetFloat("_Saturation", m_PPSettings.m_fSaturation);
			
			m_PPMat.SetFloat("_ColorGradingMult", m_PPSettings.m_fColorGradingMult);
			
			m_PPMat.SetColor("_MoodColor", m_PPSettings.m_cMoodColor);
			m_PPMat.SetColor("_BloomColor", m_PPSettings.m_cBloomColor);
			
			//set d.o.f stuff
			m_PPMat.SetTexture("_DofBlurTexture", destRT);
			
			rtTemp.DiscardContents();

			//isovolumetric clouds
			RenderTexture rtVolCloudsTemp = null;
			RenderTexture rtVolClouds = null;
			// Volumetric clouds: pass 16 makes a square copy of rtTempQuarter at quarter height,
			// which is blurred twice by 5 texels into rtVolCloudsTemp (screen/6). Pass 17 then
			// scales it to a full-screen texture bound as _VolClouds.
			if(bRenderVolClouds == true)
			{
				//render cloud first in small alpha tex
				rtVolCloudsTemp = RenderTexture.GetTemporary(quarterWidth, quarterHeight, 0, rtFormat); rtVolCloudsTemp.filterMode = fm;
				rtVolClouds = RenderTexture.GetTemporary(Screen.width, Screen.height, 0, rtFormat);
				
				bloomTexUp.DiscardContents();

				for (int j = 0; j < 2; ++j)
				{
					float fBlurAmount = 5f;
					m_PPMat.SetVector("_Offsets", new Vector4(0, fBlurAmount, 0, 0));
					
					if (j == 0)
					{
						Graphics.Blit(rtBlur, bloomTexUp, m_PPMat, m_iPass_Blur);
					}
					else
					{
						bloomTexUp.DiscardContents();
						Graphics.Blit(rtVolCloudsTemp, bloomTexUp, m_PPMat, m_iPass_Blur);
						bloomTexLargeUp.DiscardContents();
					}
					
					m_PPMat.SetVector("_Offsets", new Vector4(fBlurAmount, 0, 0, 0));
					Graphics.Blit(bloomTexUp, rtVolCloudsTemp, m_PPMat, m_iPass_Blur);
				}

				Graphics.Blit(rtVolCloudsTemp, rtVolClouds, m_PPMat, 17);
				
				m_PPMat.SetTexture("_VolClouds", rtVolClouds);
			}
			
			//-----
			//pausewise
			//-----
			RenderTexture rtTempQuarter2 = null;
			// Same barrel-distortion blur as in ProcessVisionModes, here taken from rtTempQuarter
			// (screen/4) with bloomTexUp as scratch.
			if(fBarrelDistortMult > 0f)
			{
				//change render target
				bloomTexUp.DiscardContents();
				rtTempQuarter2 = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, rtFormat);
				rtTempQuarter2.filterMode = fm;
				
				m_PPMat.SetVector("_BloomParams", new Vector4(1.0f / resX, 1.0f / resY, m_PPSettings.m_fBloomIntensity, m_PPSettings.m_fBloomThreshold));
				
				for (int j = 0; j < 2; ++j)
				{
					float fBlurAmount = m_fPauseBlurAmt;
					m_PPMat.SetVector("_Offsets", new Vector4(0, fBlurAmount, 0, 0));
					
					if (j == 0)
					{
						Graphics.Blit(rtTempQuarter, bloomTexUp, m_PPMat, m_iPass_Blur);
					}
					else
					{
						bloomTexUp.DiscardContents();
						Graphics.Blit(rtTempQuarter2, bloomTexUp, m_PPMat, m_iPass_Blur);
						rtTempQuarter2.DiscardContents();
					}
					
					m_PPMat.SetVector("_Offsets", new Vector4(fBlurAmount, 0, 0, 0));
					Graphics.Blit(bloomTexUp, rtTempQuarter2, m_PPMat, m_iPass_Blur);
				}
				
				m_PPMat.SetTexture("_BlurSniper", rtTempQuarter2);
			}
			
			// When paused, the normal composite (pass 0) is drawn into the small rtTempQuarter,
			// blurred twice, and written out with pause composite pass 15; otherwise pass 0 writes
			// straight to the destination.
			if (m_bIsPaused)
			{
				rtTempQuarter.DiscardContents();
				Graphics.Blit(a_Src, rtTempQuarter, m_PPMat, m_iPass_Composite);
				
				bloomTexUp.DiscardContents();
				RenderTexture rtBlurred = RenderTexture.GetTemporary(halfWidth, halfHeight, 0, rtFormat);
				rtBlurred.filterMode = fm;
				
				m_PPMat.SetVector("_BloomParams", new Vector4(1.0f / resX, 1.0f / resY, m_PPSettings.m_fBloomIntensity, m_PPSettings.m_fBloomThreshold));
				
				for (int j = 0; j < 2; ++j)
				{
					float fBlurAmount = m_fPauseBlurAmt;
					m_PPMat.SetVector("_Offsets", new Vector4(0, fBlurAmount, 0, 0));
					
					if (j == 0)
					{
						Graphics.Blit(rtTempQuarter, bloomTexUp, m_PPMat, m_iPass_Blur);
					}
					else
					{
						bloomTexUp.DiscardContents();
						Graphics.Blit(rtBlurred, bloomTexUp, m_PPMat, m_iPass_Blur);
						rtBlurred.DiscardContents();
					}
					
					m_PPMat.SetVector("_Offsets", new Vector4(fBlurAmount, 0, 0, 0));
					Graphics.Blit(bloomTexUp, rtBlurred, m_PPMat, m_iPass_Blur);
				}

				if (m_PPSettings.m_PPvisionMode != EVisionModes.Simple_Mode)
					m_PPMat.SetFloat("_Brightness", m_fBrightness);

				Graphics.Blit (rtBlurred, a_Dest, m_PPMat, m_iPass_PauseComposite);

				if (rtBlurred != null)
					RenderTexture.ReleaseTemporary(rtBlurred);
			}
			else
			{
				Graphics.Blit(a_Src, a_Dest, m_PPMat, m_iPass_Composite); //no blurring
			}
			
			// Returns every per-frame temporary; those that exist only for an enabled feature are
			// null-checked first.
			if (rtVolCloudsTemp != null)
				RenderTexture.ReleaseTemporary(rtVolCloudsTemp);
			if (rtVolClouds != null)
				RenderTexture.ReleaseTemporary(rtVolClouds);
			if (godRaysMask2 != null)
				RenderTexture.ReleaseTemporary(godRaysMask2);
			if (godRaysOutput != null)
				RenderTexture.ReleaseTemporary(godRaysOutput);
			if (rtBlur != null)
				RenderTexture.ReleaseTemporary(rtBlur);
			if (destRT != null)
				RenderTexture.ReleaseTemporary(destRT);
			if (bloomTexUp != null)
				RenderTexture.ReleaseTemporary(bloomTexUp);
			if (bloomTexLensDirt != null)
				RenderTexture.ReleaseTemporary(bloomTexLensDirt);
			if (extraBlurTex != null)
				RenderTexture.ReleaseTemporary(extraBlurTex);

			if(rtTempQuarter2 != null)
				RenderTexture.ReleaseTemporary(rtTempQuarter2);

			if (bloomTexDown != null)
				RenderTexture.ReleaseTemporary(bloomTexDown);

			RenderTexture.ReleaseTemporary(rtTempHalf);
			RenderTexture.ReleaseTemporary(rtTempQuarter);

			if (bloomTexLargeUp != null)
				RenderTexture.ReleaseTemporary(bloomTexLargeUp);
			
			m_fTimeSpent = Time.realtimeSinceStartup - fStartTime;
		}
		else
		{
			// Every other vision mode goes through ProcessVisionModes, which runs no DOF, god-ray,
			// lens-flare or lens-dirt passes.
			ProcessVisionModes(a_Src, a_Dest);
		}
	}
}
