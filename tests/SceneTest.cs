using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state (scene, keywords, blits, temporaries) is shared, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds scenes as the example does, sends them Awake and Start, and destroys them after the test.
/// </summary>
public abstract class SceneTest : IDisposable
{
	readonly List<Example> m_Scenes = new List<Example>();

	protected Example Build(string a_sSettingsPath = "PostProcessing/DefaultSettings", bool a_bWithSun = true)
	{
		Example scene = new Example(a_sSettingsPath, a_bWithSun);
		m_Scenes.Add(scene);
		scene.Send("Awake");
		scene.Send("Start");
		return scene;
	}

	public void Dispose()
	{
		foreach (GameObject go in m_Scenes.SelectMany(scene => scene.m_Objects))
			UnityEngine.Object.Destroy(go);
	}

	/// <summary>
	/// Writes Resources/Test/name.asset beside the tests: the shipped settings with the given
	/// "field: value" lines in place of theirs. Gives its path for m_PPSettingsPath.
	/// </summary>
	protected static string WriteSettings(string a_sName, params string[] a_Fields)
	{
		string resources = Path.Combine(AppContext.BaseDirectory, "Resources");
		string[] lines = File.ReadAllLines(Path.Combine(resources, "PostProcessing", "DefaultSettings.asset"));
		foreach (string field in a_Fields)
			lines[Array.FindIndex(lines, line => line.TrimStart().StartsWith(field.Split(':')[0] + ":"))] = "  " + field;
		Directory.CreateDirectory(Path.Combine(resources, "Test"));
		File.WriteAllLines(Path.Combine(resources, "Test", a_sName + ".asset"), lines);
		return "Test/" + a_sName;
	}

	// The last blit of a frame is the composite to the screen.
	protected static Material Composite { get { return Graphics.blits.Last().material; } }
	protected static int[] Passes { get { return Graphics.blits.Select(blit => blit.pass).ToArray(); } }
}
