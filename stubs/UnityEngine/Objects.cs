// Stand-in for Unity's engine (UnityEngine): it renders nothing, plays no sound and loads no scene.
// It holds only the members that the scripts in src/, the example and the tests call. Here: objects,
// game objects, components, messages and the scripts' attributes.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum HideFlags { None, DontSave }

	public class Object
	{
		public string name;
		public HideFlags hideFlags;
		bool m_bDestroyed;

		// As in Unity, an object tests false once destroyed, not only when null.
		public static implicit operator bool(Object a_Obj)
		{
			return a_Obj is not null && !a_Obj.m_bDestroyed;
		}

		public static void Destroy(Object a_Obj)
		{
			if (!a_Obj)
				return;
			a_Obj.m_bDestroyed = true;
			a_Obj.OnDestroyed();
		}

		// Nothing is deferred here, so both destroy at once.
		public static void DestroyImmediate(Object a_Obj) { Destroy(a_Obj); }

		internal virtual void OnDestroyed() {}
	}

	public class ScriptableObject : Object {}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		internal override void OnDestroyed()
		{
			gameObject.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		// Calls the script's own method of that name, public or private, as Unity's messages do.
		internal void Call(string a_sMethod, params object[] a_Args)
		{
			GetType().GetMethod(a_sMethod, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, a_Args);
		}

		internal override void OnDestroyed()
		{
			Call("OnDestroy");
			base.OnDestroyed();
		}
	}

	public sealed class GameObject : Object
	{
		static readonly List<GameObject> s_Scene = new List<GameObject>();
		internal readonly List<Component> m_Components = new List<Component>();

		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			s_Scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			m_Components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in m_Components)
				if (component is T found)
					return found;
			return null;
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		public void SendMessage(string methodName)
		{
			foreach (Component component in m_Components.ToArray())
				(component as MonoBehaviour)?.Call(methodName);
		}

		public static GameObject Find(string name)
		{
			return s_Scene.Find(go => go.activeSelf && go.name == name);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return s_Scene.Find(go => go.activeSelf && go.tag == tag);
		}

		internal override void OnDestroyed()
		{
			foreach (Component component in m_Components.ToArray())
				Destroy(component);
			s_Scene.Remove(this);
		}
	}

	public class Transform : Component
	{
		public Vector3 position;
		Vector3 m_vForward = Vector3.forward;

		public Vector3 forward
		{
			get { return m_vForward; }
			set { m_vForward = value.normalized; }
		}

		// Unity's axes are left-handed: right is world up crossed with forward.
		internal Vector3 right { get { return Vector3.Cross(Vector3.up, m_vForward).normalized; } }
		internal Vector3 up { get { return Vector3.Cross(m_vForward, right); } }

		public Matrix4x4 worldToLocalMatrix
		{
			get { return Matrix4x4.WorldToLocal(right, up, m_vForward, position); }
		}
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) {}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent) {}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute {}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ImageEffectTransformsToLDR : Attribute {}
}
