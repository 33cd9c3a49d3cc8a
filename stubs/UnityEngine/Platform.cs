// Stand-in for the Unity engine's platform side, which is not rebuilt: application, screen, time,
// input and saved preferences. The host and tests set the platform, screen and input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxEditor, WindowsEditor, OSXEditor, LinuxPlayer, WindowsPlayer, OSXPlayer, Android, IPhonePlayer }
	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public enum KeyCode { None, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxEditor;
		public static string persistentDataPath = ".";
		public static string loadedLevelName;

		public static bool isEditor
		{
			get { return platform == RuntimePlatform.LinuxEditor || platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; }
		}

		// The level loads at the end of the frame.
		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
		}

		public static AsyncOperation LoadLevelAsync(string name)
		{
			Engine.pendingAsync = new AsyncOperation { level = name };
			return Engine.pendingAsync;
		}

		public static void OpenURL(string url)
		{
			// Prints the URL, where Unity would open it in a browser.
			Console.WriteLine("Open URL: " + url);
		}

		public static void Quit()
		{
			Console.WriteLine("Application quit");
			// Unity ignores Quit in the editor; this stub prints and sets the quit flag on every
			// platform.
			Engine.quit = true;
		}
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static float dpi = 320;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static int sleepTimeout;
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = Engine.FrameTime;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	// Keys and mouse presses hold for one frame; axes until set again; a touch from Began until Ended.
	public static class Input
	{
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		private static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		private static bool mouseDown;
		private static bool mouseUp;

		public static int touchCount { get { return touches.Length; } }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		/// <summary>
		/// Only button 0 is tracked here; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		public static float GetAxis(string axisName)
		{
			float value;
			// An axis never set gives 0 here, where Unity throws for an axis that is not set up.
			return axes.TryGetValue(axisName, out value) ? value : 0;
		}

		public static void SetKey(KeyCode key) { keys.Add(key); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		public static void SetMouse(bool down, Vector2 position)
		{
			mousePosition = new Vector3(position.x, position.y, 0);
			mouseDown = down;
			mouseUp = !down;
		}

		public static void SetTouch(TouchPhase phase, Vector2 position)
		{
			touches = new[] { new Touch { phase = phase, position = position } };
		}

		internal static void EndFrame()
		{
			keys.Clear();
			mouseDown = false;
			mouseUp = false;
			touches = touches.Where(t => t.phase != TouchPhase.Ended)
				.Select(t => new Touch { phase = TouchPhase.Stationary, position = t.position }).ToArray();
		}

		internal static void Clear()
		{
			EndFrame();
			axes.Clear();
			touches = new Touch[0];
		}
	}

	// Kept in a file under persistentDataPath, one key=value a line.
	public static class PlayerPrefs
	{
		private static string path { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Read()
		{
			if (!File.Exists(path))
				return new Dictionary<string, string>();
			return File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => p[1]);
		}

		public static int GetInt(string key, int defaultValue)
		{
			string value;
			return Read().TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, string> prefs = Read();
			prefs[key] = value.ToString();
			File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}
