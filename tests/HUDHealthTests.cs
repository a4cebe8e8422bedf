/*
 * Builds Example's scene and checks, frame by frame, which of the four cracks, the centre crack
 * and the blood are shown and which of the two sounds play. Example.Frame sets the drone's health,
 * sends Update and renders, so each check reads the HUD's response to that one frame's health.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HUDHealthTests : SceneTest
{
	static bool[] Shown(HUDHealth a_HUD)
	{
		return a_HUD.crackObjects.Append(a_HUD.CenterCrackObjects).Append(a_HUD.m_BloodObj).Select(go => go.activeSelf).ToArray();
	}

	[Fact]
	public void StartHidesEverythingAndEachUpdateShowsTheCracksForTheHealth()
	{
		Example scene = Build();
		// Four cracks, the centre crack, then the blood.
		Assert.Equal(new[] { false, false, false, false, false, false }, Shown(scene.m_HUD));

		scene.Frame(40f);
		Assert.Equal(new[] { false, false, false, true, false, false }, Shown(scene.m_HUD));

		scene.Frame(0f);
		// At 0 every crack shows, yet the blood stays off; only ShowBlood turns it on.
		Assert.Equal(new[] { true, true, true, true, true, false }, Shown(scene.m_HUD));

		scene.Frame(100f);
		Assert.Equal(new[] { false, false, false, false, false, false }, Shown(scene.m_HUD));
	}

	[Fact]
	public void TheAlertPlaysOnceUnderTheThresholdAndAgainOnlyAfterHealthCameBackAndTheCrackSoundWhenMoreCracksShow()
	{
		Example scene = Build();
		AudioSource alert = scene.m_HUD.healthAlertSound.GetComponent<AudioSource>();
		AudioSource crack = scene.m_HUD.crackSounds.GetComponent<AudioSource>();

		// Frame stops both sources before Update, so isPlaying here means the sound was played
		// during that very frame.
		scene.Frame(45f);
		Assert.True(alert.isPlaying && crack.isPlaying);
		scene.Frame(25f);
		Assert.True(!alert.isPlaying && crack.isPlaying);
		// Rising to 50 plays nothing, and the alert then sounds again when health falls to 30.
		scene.Frame(50f);
		Assert.False(alert.isPlaying || crack.isPlaying);
		scene.Frame(30f);
		Assert.True(alert.isPlaying && crack.isPlaying);
	}

	[Fact]
	public void ShowBloodShowsTheBloodAndADestroyedDroneHidesEverything()
	{
		Example scene = Build();
		scene.m_HUD.gameObject.SendMessage("ShowBlood");
		scene.Frame(0f);
		Assert.Equal(new[] { true, true, true, true, true, true }, Shown(scene.m_HUD));

		// Destroying only the health component, not its GameObject, is enough to hide the whole
		// HUD on the next frame.
		Object.Destroy(scene.m_DroneHealth);
		scene.Frame(0f);
		Assert.Equal(new[] { false, false, false, false, false, false }, Shown(scene.m_HUD));
	}
}
