// Stand-in for Unity's engine (UnityEngine): it renders nothing, plays no sound and loads no scene.
// Here: camera, shaders, materials, textures and blits. No pixel is drawn; each blit is recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RenderTextureFormat { Default, ARGBHalf }

	public enum FilterMode { Point, Bilinear }

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
		}
	}

	public static class SystemInfo
	{
		// Nothing is drawn into a render texture here, so every format can be had.
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format)
		{
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera current { get; private set; }

		public bool hdr;
		public float fieldOfView = 60f;

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 offset = position - transform.position;
			float depth = Vector3.Dot(offset, transform.forward);
			float halfHeight = depth * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return new Vector3(0.5f + Vector3.Dot(offset, transform.right) / (2f * halfWidth), 0.5f + Vector3.Dot(offset, transform.up) / (2f * halfHeight), depth);
		}

		// Hands a screen-sized image to each enabled behaviour's OnRenderImage, with the screen
		// (null) as its destination.
		public void Render()
		{
			current = this;
			RenderTexture source = new RenderTexture(Screen.width, Screen.height, 0);
			foreach (Component component in gameObject.m_Components.ToArray())
				if (component is MonoBehaviour behaviour && behaviour.enabled)
					behaviour.Call("OnRenderImage", source, null);
			current = null;
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
		static readonly HashSet<string> s_Keywords = new HashSet<string>();
		static readonly Dictionary<string, Texture> s_Textures = new Dictionary<string, Texture>();

		public static int globalMaximumLOD = int.MaxValue;

		// No shader is compiled: each name gives its one shader object.
		public static Shader Find(string name)
		{
			// Unity's Shader.Find gives null for a name it has no shader for; this stub makes a
			// shader for any non-empty name.
			if (string.IsNullOrEmpty(name))
				return null;
			if (!s_Shaders.TryGetValue(name, out Shader shader))
				s_Shaders[name] = shader = new Shader { name = name };
			return shader;
		}

		public static void EnableKeyword(string keyword) { s_Keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_Keywords.Remove(keyword); }
		public static bool IsKeywordEnabled(string keyword) { return s_Keywords.Contains(keyword); }

		public static void SetGlobalTexture(string name, Texture value) { s_Textures[name] = value; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Values;
		readonly HashSet<string> m_Keywords;

		public Shader shader;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader.name;
			m_Values = new Dictionary<string, object>();
			m_Keywords = new HashSet<string>();
		}

		public Material(Material source)
		{
			shader = source.shader;
			name = source.name;
			hideFlags = source.hideFlags;
			m_Values = new Dictionary<string, object>(source.m_Values);
			m_Keywords = new HashSet<string>(source.m_Keywords);
		}

		public void SetFloat(string name, float value) { m_Values[name] = value; }
		public void SetVector(string name, Vector4 value) { m_Values[name] = value; }
		public void SetTexture(string name, Texture value) { m_Values[name] = value; }
		public void SetColor(string name, Color value) { m_Values[name] = value; }
		public void SetMatrix(string name, Matrix4x4 value) { m_Values[name] = value; }

		public float GetFloat(string name) { return Get<float>(name); }
		public Vector4 GetVector(string name) { return Get<Vector4>(name); }
		public Texture GetTexture(string name) { return Get<Texture>(name); }

		T Get<T>(string a_sName)
		{
			return m_Values.TryGetValue(a_sName, out object value) ? (T)value : default;
		}

		/// <summary>
		/// Unity's HasProperty asks the material's shader; here it is true only once a value was
		/// set on this material or on the one it was copied from.
		/// </summary>
		public bool HasProperty(string name) { return m_Values.ContainsKey(name); }

		public void EnableKeyword(string keyword) { m_Keywords.Add(keyword); }
		public void DisableKeyword(string keyword) { m_Keywords.Remove(keyword); }
		public bool IsKeywordEnabled(string keyword) { return m_Keywords.Contains(keyword); }
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		static readonly HashSet<RenderTexture> s_Temporaries = new HashSet<RenderTexture>();

		public RenderTextureFormat format;
		public FilterMode filterMode;

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			// The depth argument is ignored, unlike Unity, which keeps it as the depth buffer's
			// bits.
			this.width = width;
			this.height = height;
			this.format = format;
		}

		// Holds no pixels, so there is nothing to discard.
		public void DiscardContents() {}

		// The temporaries got and not yet released.
		public static int temporaryCount { get { return s_Temporaries.Count; } }

		public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default)
		{
			// Unity may hand back a released texture from its pool; this stub makes a new one on
			// each call.
			RenderTexture texture = new RenderTexture(width, height, depthBuffer, format);
			s_Temporaries.Add(texture);
			return texture;
		}

		public static void ReleaseTemporary(RenderTexture temp)
		{
			// Nothing is pooled or freed, unlike Unity; the texture only leaves the count of
			// unreleased temporaries.
			s_Temporaries.Remove(temp);
		}
	}

	// One recorded blit; material is a copy of the blit's material as it stood at that moment.
	public class BlitRecord
	{
		public Texture source;
		public RenderTexture dest;
		public Material material;
		public int pass;
	}

	public static class Graphics
	{
		// Every blit since the host last cleared it, in order.
		public static readonly List<BlitRecord> blits = new List<BlitRecord>();

		public static void Blit(Texture source, RenderTexture dest)
		{
			Blit(source, dest, null, -1);
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass)
		{
			blits.Add(new BlitRecord { source = source, dest = dest, material = mat == null ? null : new Material(mat), pass = pass });
		}
	}
}
