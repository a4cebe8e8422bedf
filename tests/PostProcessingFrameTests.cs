/*
 * Runs Example frames through PostProcessingScriptable and checks the stub's blit record: the
 * order of shader passes, the final blit going to the screen (null), values set on the composite
 * material and how many temporary render textures stay unreleased. Graphics.blits is cleared at
 * each Frame, so every check reads only the latest frame. RenderTexture.temporaryCount is static
 * and shared by every scene built in the process, so each test compares with a count it read
 * itself rather than with zero.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PostProcessingFrameTests : SceneTest
{
	static float BrightPassThreshold()
	{
		// Single throws unless pass 9 occurs exactly once in the frame; the threshold is read from
		// w of _BloomParams.
		return Graphics.blits.Single(blit => blit.pass == 9).material.GetVector("_BloomParams").w;
	}

	[Fact]
	public void SimpleModeFrameRunsEachFeatureAndReleasesItsTemporaries()
	{
		Example scene = Build();
		int before = RenderTexture.temporaryCount;
		scene.Frame(100f);

		// Downsamples, bright pass, bloom, lens dirt, lens flares, DOF with bokeh, god rays, composite.
		Assert.Equal(new[] { 1, 1, 9, 3, 3, 3, 3, 3, 3, 3, 3, 3, 4, 6, 7, 8, 12, 10, 11, 11, 0 }, Passes);
		Assert.Null(Graphics.blits.Last().dest);
		Assert.Same(Graphics.blits.Last(blit => blit.pass == 11).dest, Composite.GetTexture("_GodRaysOutput"));
		// Only rtTemp stays out after the first frame.
		Assert.Equal(before + 1, RenderTexture.temporaryCount);

		// The bright pass gets the threshold eased from 0 toward the target 0.8.
		float first = BrightPassThreshold();
		scene.Frame(100f);
		// The second frame's threshold is above the first yet still below 0.8, so each frame moves
		// it only part of the way to the target.
		Assert.InRange(first, 0.01f, BrightPassThreshold() - 0.01f);
		Assert.InRange(BrightPassThreshold(), first, 0.79f);
		Assert.Equal(before + 1, RenderTexture.temporaryCount);
	}

	[Fact]
	public void GodRaysPlaceTheSunTheSameWhereverTheCameraStands()
	{
		Example scene = Build();
		scene.Frame(100f);
		Vector4 atOrigin = Composite.GetVector("_ScreenLightPos");

		// The camera moves thousands of units without turning, so the sun's screen position must
		// stay the same to three decimals.
		scene.m_Camera.transform.position = new Vector3(3000f, 200f, 5000f);
		scene.Frame(100f);
		Vector4 farAway = Composite.GetVector("_ScreenLightPos");
		Assert.Equal(atOrigin.x, farAway.x, 3);
		Assert.Equal(atOrigin.y, farAway.y, 3);
	}

	[Fact]
	public void VisionModeFramesBloomAndCompositeThroughTheVisionPasses()
	{
		Example scene = Build(WriteSettings("NightVision", "m_PPvisionMode: 1"));
		int before = RenderTexture.temporaryCount;
		scene.Frame(100f);

		// Downsamples, vision bright pass, bloom and wide bloom of two iterations each, composite.
		Assert.Equal(new[] { 1, 1, 13, 3, 3, 3, 3, 3, 3, 3, 3, 14 }, Passes);
		Assert.Equal(0.5f, Graphics.blits[2].material.GetVector("_BloomParams").w);
		Assert.Null(Graphics.blits.Last().dest);
		// Unlike simple mode, a vision-mode frame leaves no extra temporary out.
		Assert.Equal(before, RenderTexture.temporaryCount);

		Example flir = Build(WriteSettings("FLIR", "m_PPvisionMode: 2"));
		flir.Frame(100f);
		// FLIR's third blit is pass 2 rather than NightVision's 13, with a threshold of 0.
		Assert.Equal(2, Graphics.blits[2].pass);
		Assert.Equal(0f, Graphics.blits[2].material.GetVector("_BloomParams").w);
	}

	[Fact]
	public void PauseBlursTheImageTwiceIntoThePauseComposite()
	{
		Example scene = Build();
		scene.m_PostProcessing.m_bIsPaused = true;
		scene.Frame(100f);
		// Pausing ends a frame with two pairs of pass-3 blurs into the pause composite 15; the
		// pass before them is 0 in simple mode and 14 in a vision mode.
		Assert.Equal(new[] { 0, 3, 3, 3, 3, 15 }, Passes.TakeLast(6));
		Assert.Equal(6f, Graphics.blits.Last(blit => blit.pass == 3).material.GetVector("_Offsets").x);
		Assert.Null(Graphics.blits.Last().dest);

		Example vision = Build(WriteSettings("PausedNightVision", "m_PPvisionMode: 1"));
		vision.m_PostProcessing.m_bIsPaused = true;
		vision.Frame(100f);
		Assert.Equal(new[] { 14, 3, 3, 3, 3, 15 }, Passes.TakeLast(6));
		// Paused in a vision mode, the composite gets no noise.
		Assert.Equal(0f, Composite.GetFloat("_NoiseMult"));
	}

	[Fact]
	public void SniperScopeSetsTheDistortionAndBlursTheHalfSizeImage()
	{
		Example scene = Build();
		scene.Frame(100f);
		int blits = Graphics.blits.Count;

		// A barrel multiplier of 1 adds four blits to an otherwise identical frame, and the
		// blurred sniper texture is a quarter of the screen width, 480 at the stub's default 1920.
		scene.m_PostProcessing.SetBarrelDistortMult(1f);
		scene.Frame(100f);
		Assert.Equal(1f, Composite.GetFloat("_BarrelDistort"));
		Assert.Equal(blits + 4, Graphics.blits.Count);
		Assert.Equal(Screen.width / 4, Composite.GetTexture("_BlurSniper").width);
	}

	[Fact]
	public void HackerAndJammerToggleTheirKeywordsAndSetTheirValuesEachFrame()
	{
		// Seeding Random makes the thirty frames' random values the same on every run.
		Random.InitState(7);
		Example scene = Build();
		scene.m_PostProcessing.ToggleHacker();
		scene.m_PostProcessing.ToggleJammer();
		for (int frame = 0; frame < 30; frame++)
		{
			scene.Frame(100f);
			Assert.True(Composite.IsKeywordEnabled("GLITCH_ON") && !Composite.IsKeywordEnabled("GLITCH_OFF"));
			Assert.True(Composite.IsKeywordEnabled("JAMMED") && !Composite.IsKeywordEnabled("JAMMED_OFF"));
			Assert.Equal(2f, Composite.GetFloat("_GlitchInfluence"));
			Assert.Contains(Composite.GetFloat("_Flip_up"), new[] { 0f, 1f });
			Assert.Equal("Common/RandomVectors2", Composite.GetTexture("_GlitchTex").name);

			// Influence 0 to 3.5 gives x 0.01 to 0.01525, y 0.04 to 0.061, z = 4y, w 0.8 to 0.87, halved.
			Vector4 aberration = Composite.GetVector("_AbberAmplitude");
			Assert.InRange(aberration.x, 0.005f, 0.007625f);
			Assert.InRange(aberration.y, 0.02f, 0.0305f);
			Assert.Equal(aberration.y * 4f, aberration.z, 5);
			Assert.InRange(aberration.w, 0.4f, 0.435f);
		}
		// These two are checked once, after the loop, on the last frame's composite.
		Assert.True(Composite.HasProperty("_Displace") && Composite.HasProperty("_Scale"));
		Assert.InRange(Composite.GetFloat("_Displace"), 0f, 2f);
		Assert.InRange(Composite.GetFloat("_Scale"), -1f, 1f);

		// Toggling each again turns it off, so the next frame sets the two _OFF keywords instead.
		scene.m_PostProcessing.ToggleHacker();
		scene.m_PostProcessing.ToggleJammer();
		scene.Frame(100f);
		Assert.True(Composite.IsKeywordEnabled("GLITCH_OFF") && !Composite.IsKeywordEnabled("GLITCH_ON"));
		Assert.True(Composite.IsKeywordEnabled("JAMMED_OFF") && !Composite.IsKeywordEnabled("JAMMED"));
	}

	[Fact]
	public void DestroyingTheCameraReleasesTheTexturesKeptBetweenFrames()
	{
		int before = RenderTexture.temporaryCount;
		Example scene = Build();
		scene.Frame(100f);
		// The count is read before Build here, so the texture the first test sees left out after
		// one frame is counted together with one more got before that frame, giving two.
		Assert.Equal(before + 2, RenderTexture.temporaryCount);

		// Destroying the GameObject destroys its components, which must release both textures.
		Object.Destroy(scene.m_Camera.gameObject);
		Assert.Equal(before, RenderTexture.temporaryCount);
	}
}
