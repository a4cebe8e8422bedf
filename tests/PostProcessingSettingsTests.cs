/*
 * Tests a post-processing component through scenes from SceneTest: each test builds an Example,
 * runs a frame, and checks the last blit's material (Composite), global shader keywords, the
 * console log or the blit list. Variant settings come from WriteSettings, which copies the shipped
 * asset with a few fields replaced. Console.Out and Shader.globalMaximumLOD are process-wide, so
 * the tests restore them in finally blocks.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PostProcessingSettingsTests : SceneTest
{
	[Fact]
	public void AwakeLoadsTheSettingsByPathAndDisablesWithoutThemOrBelowLod300()
	{
		// Console output is captured in log so the load messages can be checked. The original
		// writer is kept so it can be put back afterwards.
		TextWriter console = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		try
		{
			Example scene = Build();
			scene.Frame(100f);
			Assert.True(scene.m_PostProcessing.enabled);
			Assert.Contains("Sniper Scope Loaded.", log.ToString());
			Assert.Equal("PostProcessing/LensDirt", Composite.GetTexture("_LensDirt").name);
			Assert.Equal("PostProcessing/LUT", Composite.GetTexture("_LUTexture").name);
			Assert.Equal("PostProcessing/Grain", Composite.GetTexture("_FilmNoiseTex").name);

			// A path with no asset behind it makes loading fail in Awake. After this scene's
			// frame, Graphics.blits holds nothing.
			Example missing = Build("PostProcessing/Missing");
			missing.Frame(100f);
			Assert.Contains("Failed to load post processing settings. Disabling.", log.ToString());
			Assert.False(missing.m_PostProcessing.enabled);
			Assert.Empty(Graphics.blits);
		}
		finally
		{
			Console.SetOut(console);
		}

		// Below LOD 300 the component turns off during Build and leaves m_PPSettings null. The
		// global LOD is reset to int.MaxValue so later tests are not affected.
		Shader.globalMaximumLOD = 200;
		try
		{
			Example low = Build();
			Assert.False(low.m_PostProcessing.enabled);
			Assert.Null(low.m_PostProcessing.m_PPSettings);
		}
		finally
		{
			Shader.globalMaximumLOD = int.MaxValue;
		}
	}

	[Fact]
	public void EachVisionModeRendersWithItsOwnBrightnessAndNoise()
	{
		// Brightness and noise of each mode in DefaultSettings.asset; FLIR and FLIR_Black share them.
		float[,] expected = { { 1f, 0.1f }, { 1.5f, 0.2f }, { 1.2f, 0.3f }, { 1.2f, 0.3f }, { 1.3f, 0.15f }, { 1.1f, 0.25f } };
		// Each mode gets its own asset, e.g. "Test/Mode3". Only mode 0 keeps m_fNoiseAmt at 0.1,
		// so for mode 1 _NoiseMult must come out as 0.2 from that mode's own noise.
		for (int mode = 0; mode < 6; mode++)
		{
			// In the vision modes only their own noise is above 0, and the grain still loads.
			Example scene = Build(WriteSettings("Mode" + mode, "m_PPvisionMode: " + mode, "m_fNoiseAmt: " + (mode == 0 ? "0.1" : "0")));
			scene.Frame(100f);
			Assert.Equal(expected[mode, 0], Composite.GetFloat("_Brightness"));
			Assert.Equal(expected[mode, 1], Composite.GetFloat("_NoiseMult"));
			Assert.Equal("PostProcessing/Grain", Composite.GetTexture("_FilmNoiseTex").name);
		}
	}

	/// <summary>
	/// For every feature, exactly the keyword matching a_bOn must be enabled and its opposite
	/// disabled. The feature name is the failure message.
	/// </summary>
	static void AssertPairs(Material a_Material, bool a_bOn, params string[] a_Features)
	{
		foreach (string feature in a_Features)
		{
			Assert.True(a_Material.IsKeywordEnabled(feature + (a_bOn ? "_ON" : "_OFF")), feature);
			Assert.False(a_Material.IsKeywordEnabled(feature + (a_bOn ? "_OFF" : "_ON")), feature);
		}
	}

	[Fact]
	public void TheMaterialGetsOneKeywordOfEachPairFromTheSettings()
	{
		// Without the "Directional Light" god rays stay off though the settings enable them.
		Example noSun = Build(a_bWithSun: false);
		noSun.Frame(100f);
		AssertPairs(Composite, false, "GODRAYS");
		Assert.True(Shader.IsKeywordEnabled("NO_GODRAYS"));

		Example scene = Build();
		scene.Frame(100f);
		Assert.Equal(HideFlags.DontSave, Composite.hideFlags);
		AssertPairs(Composite, true, "BLOOM", "LENS_FLARES", "LENS_DIRT", "COLOR_GRADING", "DOF", "GODRAYS", "FILM_GRAIN");
		Assert.True(Composite.IsKeywordEnabled("SMART_BLUR") && !Composite.IsKeywordEnabled("SIMPLE_BLUR"));
		Assert.True(Shader.IsKeywordEnabled("WITH_DOF") && !Shader.IsKeywordEnabled("NO_DOF"));
		Assert.True(Shader.IsKeywordEnabled("WITH_GODRAYS") && !Shader.IsKeywordEnabled("NO_GODRAYS"));
		Assert.True(Shader.IsKeywordEnabled("SIMPLE_MODE") && !Shader.IsKeywordEnabled("NIGHTVISION"));

		// Settings with the features off; the empty LUT path clears the LUT loaded before.
		scene.m_PostProcessing.m_PPSettingsPath = WriteSettings("Off", "m_PPvisionMode: 1", "m_bBloom: 0", "m_bLensFlares: 0",
			"m_bLensDirt: 0", "m_LUTPath: ", "m_bDOF: 0", "m_bGodRays: 0", "m_bSmartBlur: 0", "m_fNVNoiseAmt: 0");
		// The new path takes effect only after RefreshAssets reloads the settings and
		// SetShaderParams reapplies them, both before the frame.
		scene.m_PostProcessing.RefreshAssets();
		scene.m_PostProcessing.SetShaderParams();
		scene.Frame(100f);
		AssertPairs(Composite, false, "BLOOM", "LENS_FLARES", "LENS_DIRT", "COLOR_GRADING", "DOF", "GODRAYS", "FILM_GRAIN");
		Assert.True(Composite.IsKeywordEnabled("SIMPLE_BLUR") && !Composite.IsKeywordEnabled("SMART_BLUR"));
		Assert.True(Shader.IsKeywordEnabled("NO_DOF") && !Shader.IsKeywordEnabled("WITH_DOF"));
		Assert.True(Shader.IsKeywordEnabled("NO_GODRAYS") && !Shader.IsKeywordEnabled("WITH_GODRAYS"));
		// Vision mode 1 in the "Off" settings swaps the global SIMPLE_MODE keyword for
		// NIGHTVISION.
		Assert.True(Shader.IsKeywordEnabled("NIGHTVISION") && !Shader.IsKeywordEnabled("SIMPLE_MODE"));
	}

	[Fact]
	public void WithoutAShaderTheFrameIsCopiedAndTheEffectTurnsOff()
	{
		// An empty m_PPShader leaves the component with no shader for its material.
		Example scene = Build(WriteSettings("NoShader", "m_PPShader: "));
		scene.Frame(100f);

		// The only blit has no material and a null destination, so it is a plain copy of the
		// screen-sized source to the screen. The component then disables itself, so the second
		// frame blits nothing.
		BlitRecord copy = Assert.Single(Graphics.blits);
		Assert.Null(copy.material);
		Assert.Null(copy.dest);
		Assert.Equal((Screen.width, Screen.height), (copy.source.width, copy.source.height));
		Assert.False(scene.m_PostProcessing.enabled);

		scene.Frame(100f);
		Assert.Empty(Graphics.blits);
	}
}
