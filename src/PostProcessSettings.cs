/*
 * Holds only data: the vision modes and the settings asset's fields, with no behaviour of its own.
 * The stub Resources.Load matches a settings text asset to these fields by name, so a renamed
 * field keeps its default there. Enum fields are stored as numbers, so the order of EVisionModes
 * and EQuality decides which value a stored number selects: the tests' m_PPvisionMode 1 is
 * NightVision and 2 is FLIR.
 */
using UnityEngine;

/// <summary>
/// Vision modes of the post-processing; SetShaderParams turns the upper-cased names into global
/// shader keywords.
/// </summary>
public enum EVisionModes
{
	/// <summary>
	/// Renaming a member renames its keyword, and the example's report finds the active mode by
	/// upper-casing these same names.
	/// </summary>
	Simple_Mode,
	NightVision,
	FLIR,
	FLIR_Black,
	HeatVision,
	ENV
}

/// <summary>
/// Settings asset of PostProcessingScriptable, loaded from its m_PPSettingsPath.
/// </summary>
public class PostProcessSettings : ScriptableObject
{
	public enum EQuality { Low, Medium, High }

	/// <summary>
	/// A text asset names the shader, and the stub loader turns that name into a shader with
	/// Shader.Find.
	/// </summary>
	public Shader m_PPShader;
	public EVisionModes m_PPvisionMode;

	//-----
	//bloom
	//-----
	public bool m_bBloom;
	public int m_iBloomIterations;
	public float m_fBloomBlurSize;
	public float m_fBloomIntensity;
	public float m_fBloomThreshold;
	public Color m_cBloomColor;

	//-----
	//lens flares and dirt
	//-----
	public bool m_bLensFlares;
	public int m_iLensFlareInterations;
	public float m_fLensFlareSize;
	public Color m_cLensFlareColor;
	public bool m_bLensDirt;
	public string m_LensDirtPath;
	public Texture2D m_LensDirtTexture;
	public float m_fLensDirtMultiplier;
	public float m_fLensDirtExtent;

	//-----
	//depth of field
	//-----
	public bool m_bDOF;
	public float m_fFocusDistance;
	public float m_fApature;
	public bool m_bBokeh;
	public float m_fBokehSize;

	//-----
	//god rays
	//-----
	public bool m_bGodRays;
	public EQuality m_GodRaysQuality;
	public float m_fGodRaysExposure;
	public float m_fWeight;
	public float m_fDensity;

	public bool m_bSmartBlur;

	//-----
	//grading and grain
	//-----
	public string m_LUTPath;
	public float m_fColorGradingMult;
	public string m_sNoiseTexPath;
	public float m_fNoiseAmt;
	public float m_fNoiseFlickerAmt;
	public float m_fBrightness;
	public float m_fContrast;
	public float m_fSaturation;
	public Color m_cMoodColor;

	//-----
	//water
	//-----
	public bool m_bWaterDistortion;
	public string m_waterDistortionPath;
	public Texture2D m_waterDistortion;
	public string m_OnScreenCausticsPath;
	public Texture2D m_OnScreenCaustics;

	//-----
	//vision modes
	//-----
	public float m_fNVNoiseAmt;
	public float m_fNVBrightness;
	public float m_fNVBloomThreshold;
	public int m_iNVBloomIterations;
	public float m_fNVBloomRadius;
	public float m_fNVLargeBloomRadius;
	public float m_fFlirNoiseAmt;
	public float m_fFlirBrightness;
	public float m_fThermalNoiseAmt;
	public float m_fThermalBrightness;
	public float m_fENVNoiseAmt;
	public float m_fENVBrightness;
}
