// Stand-in for the Unity engine's own part, which is not rebuilt: the scenes by name, the frame loop
// that calls the scripts' messages, coroutines, level loads and the rigidbodies' fall.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 0.02f;

		// A scene is code that makes its objects; the host registers them by name.
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static bool quit;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingAsync;
		private static int frame;

		public static IEnumerable<GameObject> activeObjects
		{
			get { return objects.Where(o => o.activeInHierarchy).ToList(); }
		}

		// Starts the game afresh at its first scene.
		public static void Launch(string level)
		{
			quit = false;
			Time.time = 0;
			Time.timeScale = 1;
			Input.Clear();
			Load(level);
		}

		public static void Frame()
		{
			frame++;
			float deltaTime = FrameTime * Time.timeScale;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;

			// The scripts of the objects active as the frame begins; each call checks that its own
			// object is still active.
			List<MonoBehaviour> scripts = Scripts();
			foreach (MonoBehaviour script in scripts)
				Wake(script);
			foreach (MonoBehaviour script in scripts)
			{
				if (!script.started && script.gameObject.activeInHierarchy)
				{
					script.started = true;
					Call(script, "Start");
				}
			}

			if (Time.timeScale > 0)
			{
				Time.deltaTime = Time.fixedDeltaTime;
				foreach (GameObject o in activeObjects)
				{
					Rigidbody body = o.GetComponent<Rigidbody>();
					if (body != null)
						body.Step(Time.fixedDeltaTime);
				}
				Send(scripts, "FixedUpdate");
				Time.deltaTime = deltaTime;
			}

			Send(scripts, "Update");
			Resume(false);
			Send(scripts, "OnGUI");
			Resume(true);
			Input.EndFrame();

			if (pendingAsync != null)
			{
				pendingAsync.progress += 0.125f;
				if (pendingAsync.progress >= 1)
				{
					pendingAsync.isDone = true;
					pendingLevel = pendingAsync.level;
				}
			}
			if (pendingLevel != null)
				Load(pendingLevel);
		}

		private static void Load(string level)
		{
			foreach (GameObject o in objects)
				o.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			pendingLevel = null;
			pendingAsync = null;

			// Awake comes after the whole scene is built, as Unity sets the inspector's values first.
			scenes[level]();
			Application.loadedLevelName = level;
			Console.WriteLine("Scene loaded: " + level);
			foreach (MonoBehaviour script in Scripts())
				Wake(script);
		}

		internal static void Destroy(GameObject gameObject)
		{
			foreach (GameObject o in objects.Where(o => o.transform.IsUnder(gameObject.transform)).ToList())
			{
				o.destroyed = true;
				objects.Remove(o);
			}
		}

		private static List<MonoBehaviour> Scripts()
		{
			return activeObjects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		private static void Wake(MonoBehaviour script)
		{
			if (!script.awoken && script.gameObject.activeInHierarchy)
			{
				script.awoken = true;
				Call(script, "Awake");
			}
		}

		private static void Send(List<MonoBehaviour> scripts, string methodName)
		{
			foreach (MonoBehaviour script in scripts)
			{
				if (script.started && script.gameObject.activeInHierarchy)
					Call(script, methodName);
			}
		}

		// Calls a script's message, private or public, by reflection.
		internal static void Call(Component component, string methodName, object value = null)
		{
			MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try
			{
				method.Invoke(component, method.GetParameters().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		// null and WaitForSeconds resume after Update from the next frame on; WaitForEndOfFrame at
		// the end of the frame it was given in.
		private static void Resume(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToList())
			{
				if (!coroutines.Contains(coroutine) || coroutine.owner.gameObject.destroyed)
					continue;
				bool waitsForEnd = coroutine.routine.Current is WaitForEndOfFrame;
				if (waitsForEnd == endOfFrame && (endOfFrame || coroutine.frame < frame) && Time.time >= coroutine.resumeAt)
					Step(coroutine);
			}
		}

		private static void Step(Coroutine coroutine)
		{
			if (!coroutine.routine.MoveNext())
			{
				coroutines.Remove(coroutine);
				return;
			}
			WaitForSeconds wait = coroutine.routine.Current as WaitForSeconds;
			coroutine.resumeAt = wait == null ? 0 : Time.time + wait.seconds;
			coroutine.frame = frame;
		}
	}
}
