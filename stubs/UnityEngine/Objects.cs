// Stand-in for the Unity engine, which is not rebuilt: objects, components, transforms and scripts,
// with only the members that src/ calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Destroying a component does nothing here, while Unity removes it from its object; a game
		/// object goes at once here, while Unity waits until the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			// Only a game object has anything here to take down; an asset has no native memory.
			if (obj is GameObject)
				Engine.Destroy((GameObject)obj);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		private bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		// An object under an inactive parent gets no messages and is not found.
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value)
		{
			active = value;
		}

		/// <summary>
		/// A name containing / is matched as it stands here, while Unity reads it as a path.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public Component GetComponent(string type)
		{
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			// A script added here is woken only at the next scene load or frame, while Unity runs
			// its Awake at once on an active object.
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		// Calls the method of that name on every script of the object, with the value where it takes one.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component component in components.ToArray())
				Engine.Call(component, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component
	{
		private Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		// A new parent keeps the world position and rotation, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform = value;
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		// Moves along the transform's own axes.
		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void LookAt(Transform target)
		{
			rotation = Quaternion.LookRotation(target.position - position);
		}

		internal bool IsUnder(Transform ancestor)
		{
			for (Transform t = this; t != null; t = t.parentTransform)
			{
				if (t == ancestor)
					return true;
			}
			return false;
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			Engine.coroutines.RemoveAll(c => c.routine == routine);
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float resumeAt;
		internal int frame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		internal string level;
		public bool isDone;
		public float progress;
	}
}
