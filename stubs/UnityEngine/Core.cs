// Stand-in for Unity's engine (UnityEngine): it renders nothing, plays no sound and loads no scene.
// Here: time, random numbers, the log and Resources.Load.
using System;
using System.Buffers.Binary;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();

		// The last frame's length in seconds; the host's frame loop sets it.
		public static float deltaTime { get; set; }
		public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }
	}

	public static class Random
	{
		static System.Random s_Random = new System.Random();

		public static void InitState(int seed) { s_Random = new System.Random(seed); }

		public static float value { get { return (float)s_Random.NextDouble(); } }

		public static float Range(float minInclusive, float maxInclusive)
		{
			return minInclusive + (maxInclusive - minInclusive) * value;
		}

		public static int Range(int minInclusive, int maxExclusive)
		{
			return s_Random.Next(minInclusive, maxExclusive);
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
	}

	public static class Resources
	{
		// Reads Resources/<path>.asset or Resources/<path>.png beside the running program; null when
		// there is neither.
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (File.Exists(file + ".asset"))
				return LoadAsset(File.ReadAllLines(file + ".asset"));
			if (!File.Exists(file + ".png"))
				return null;
			// A PNG's IHDR chunk holds its width and height from byte 16.
			byte[] png = File.ReadAllBytes(file + ".png");
			return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) { name = path };
		}

		// Unity's text layout of a ScriptableObject: one "name: value" line a field under the
		// "MonoBehaviour:" header. There is no asset database, so m_Script names the class, and a
		// reference to another asset ({fileID: ...}) stays null.
		static Object LoadAsset(string[] a_Lines)
		{
			Object asset = null;
			foreach (string line in a_Lines.SkipWhile(l => l != "MonoBehaviour:").Skip(1))
			{
				int colon = line.IndexOf(':');
				string key = line.Substring(0, colon).Trim();
				string value = line.Substring(colon + 1).Trim();
				if (key == "m_Script")
					asset = (Object)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(value)).First(t => t != null));
				else if (key == "m_Name")
					asset.name = value;
				else if (asset?.GetType().GetField(key) is FieldInfo field && !value.StartsWith("{fileID"))
					field.SetValue(asset, ParseValue(field.FieldType, value));
			}
			return asset;
		}

		// Bools are 0 or 1, enums their number, colours {r: 1, g: 1, b: 1, a: 1}, shaders their name.
		static object ParseValue(Type a_Type, string a_sValue)
		{
			if (a_Type == typeof(bool))
				return a_sValue == "1";
			if (a_Type.IsEnum)
				return Enum.ToObject(a_Type, int.Parse(a_sValue, CultureInfo.InvariantCulture));
			if (a_Type == typeof(Shader))
				return Shader.Find(a_sValue);
			if (a_Type == typeof(Color))
			{
				float[] c = a_sValue.Trim('{', '}').Split(',').Select(part => float.Parse(part.Split(':')[1], CultureInfo.InvariantCulture)).ToArray();
				return new Color(c[0], c[1], c[2], c[3]);
			}
			return Convert.ChangeType(a_sValue, a_Type, CultureInfo.InvariantCulture);
		}
	}
}
