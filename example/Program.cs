// The start: does the engine's part for the scripts in src/. It builds the scene that a scene file
// would hold, sends Awake and Start, then for each frame sets the drone's health, sends Update,
// renders the camera and prints the HUD's state and the frame's blits.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Example
{
	public readonly List<GameObject> m_Objects = new List<GameObject>();
	public readonly HealthScript m_DroneHealth;
	public readonly HUDHealth m_HUD;
	public readonly Camera m_Camera;
	public readonly PostProcessingScriptable m_PostProcessing;

	public Example(string a_sSettingsPath, bool a_bWithSun = true)
	{
		// The sun shines toward the camera from ahead and above it.
		if (a_bWithSun)
			Add("Directional Light").transform.forward = new Vector3(-0.2f, -0.3f, -1f);

		GameObject drone = Add("Drone");
		drone.tag = "Drone";
		m_DroneHealth = drone.AddComponent<HealthScript>();

		m_HUD = Add("HUD").AddComponent<HUDHealth>();
		for (int i = 0; i < 4; i++)
			m_HUD.crackObjects.Add(Add("Crack" + i));
		m_HUD.CenterCrackObjects = Add("CenterCrack");
		m_HUD.m_BloodObj = Add("Blood");
		m_HUD.healthAlertSound = AddSound("HealthAlertSound");
		m_HUD.crackSounds = AddSound("CrackSound");

		GameObject camera = Add("Main Camera");
		m_Camera = camera.AddComponent<Camera>();
		m_PostProcessing = camera.AddComponent<PostProcessingScriptable>();
		m_PostProcessing.m_PPSettingsPath = a_sSettingsPath;
	}

	GameObject Add(string a_sName)
	{
		GameObject go = new GameObject(a_sName);
		m_Objects.Add(go);
		return go;
	}

	GameSoundScript AddSound(string a_sName)
	{
		GameObject go = Add(a_sName);
		go.AddComponent<AudioSource>();
		return go.AddComponent<GameSoundScript>();
	}

	public void Send(string a_sMessage)
	{
		foreach (GameObject go in m_Objects)
			go.SendMessage(a_sMessage);
	}

	// One frame at 60 fps. The sounds have no clips here, so what played last frame has ended.
	public void Frame(float a_fHealth)
	{
		Time.deltaTime = 1f / 60f;
		Graphics.blits.Clear();
		m_HUD.healthAlertSound.GetComponent<AudioSource>().Stop();
		m_HUD.crackSounds.GetComponent<AudioSource>().Stop();
		m_DroneHealth.m_Health = a_fHealth;
		Send("Update");
		m_Camera.Render();
	}

	static string Size(Texture a_Texture)
	{
		return a_Texture == null ? "screen" : a_Texture.width + "x" + a_Texture.height;
	}

	// Arguments: the settings asset's path under Resources/ (or an absolute path without .asset),
	// then the drone's health for each frame.
	static void Main(string[] args)
	{
		Screen.SetResolution(1280, 720, false);
		Example scene = new Example(args.Length > 0 ? args[0] : "PostProcessing/DefaultSettings");
		float[] healths = args.Length > 1 ? args.Skip(1).Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray() : new float[] { 100f, 45f, 25f, 60f, 0f };

		scene.Send("Awake");
		scene.Send("Start");
		for (int frame = 0; frame < healths.Length; frame++)
		{
			scene.Frame(healths[frame]);

			HUDHealth hud = scene.m_HUD;
			Console.WriteLine("Frame {0}: health {1}", frame + 1, healths[frame]);
			Console.WriteLine("  HUD: cracks [{0}], centre crack {1}, blood {2}, sounds [{3}]",
				string.Join(",", Enumerable.Range(0, hud.crackObjects.Count).Where(i => hud.crackObjects[i].activeSelf)),
				hud.CenterCrackObjects.activeSelf ? "on" : "off", hud.m_BloodObj.activeSelf ? "on" : "off",
				string.Join(",", new[] { hud.healthAlertSound, hud.crackSounds }.Where(s => s.GetComponent<AudioSource>().isPlaying).Select(s => s.gameObject.name)));

			if (Graphics.blits.Count == 0)
			{
				Console.WriteLine("  post-processing: off");
				continue;
			}
			Material composite = Graphics.blits.Last().material;
			Console.WriteLine("  post-processing: {0}, brightness {1}, {2} blits",
				Enum.GetNames(typeof(EVisionModes)).Select(n => n.ToUpper()).FirstOrDefault(Shader.IsKeywordEnabled) ?? "no mode",
				composite == null ? "-" : composite.GetFloat("_Brightness").ToString(CultureInfo.InvariantCulture), Graphics.blits.Count);
			// Repeated blits of the same pass and sizes print as one line with their count.
			List<string> lines = Graphics.blits.Select(b => string.Format("{0} {1} -> {2}", b.material == null ? "copy" : "pass " + b.pass, Size(b.source), Size(b.dest))).ToList();
			for (int i = 0, count; i < lines.Count; i += count)
			{
				for (count = 1; i + count < lines.Count && lines[i + count] == lines[i]; count++) {}
				Console.WriteLine("    " + lines[i] + (count > 1 ? " (x" + count + ")" : ""));
			}
		}
	}
}
