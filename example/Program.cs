// The engine's part for the game's scripts: starts the stand-in engine at the Menu scene, runs its
// frame loop and passes a player's typed commands in, one a line. The platform is the optional
// argument (Android when none is given).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		// Enum.Parse matches the platform name exactly, case included; an unknown name throws
		// ArgumentException here, outside the command loop's catch, so the program stops.
		Application.platform = args.Length > 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0]) : RuntimePlatform.Android;
		Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "basketball");
		Directory.CreateDirectory(Application.persistentDataPath);
		Scenes.Register();
		Engine.Launch("Menu");
		// Launch only loads Menu and runs Awake; this first frame runs Start and the first Update
		// before any command is read.
		Engine.Frame();

		string line;
		// Reading stops at the end of input, at a line that reads quit once trimmed, or once a
		// script has set Engine.quit; quit itself runs no frame.
		while (!Engine.quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
			Run(line);
	}

	// Runs one typed command, and at least one frame.
	public static void Run(string line)
	{
		// Runs of spaces are dropped, so a blank line gives no words and returns without a frame.
		string[] word = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (word.Length == 0)
			return;
		try
		{
			switch (word[0])
			{
				case "click":
					GameObject button = GameObject.Find(word[1]);
					if (button != null && button.GetComponent<UIButton>() != null)
						button.SendMessage("OnClick");
					else
						Console.WriteLine("No active button: " + word[1]);
					break;
				case "key":
					Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), word[1]));
					break;
				case "axis":
					Input.SetAxis(word[1], Number(word[2]));
					break;
				case "mouse":
					// Any word but down counts as the button released.
					Input.SetMouse(word[1] == "down", new Vector2(Number(word[2]), Number(word[3])));
					break;
				case "touch":
					// Unlike the other Enum.Parse calls here, this one ignores case, so began
					// reads as Began.
					Input.SetTouch((TouchPhase)Enum.Parse(typeof(TouchPhase), word[1], true), new Vector2(Number(word[2]), Number(word[3])));
					break;
				case "hit":
					Hit(GameObject.Find(word[1]));
					break;
				case "wait":
					// wait 1 gives round(1 / 0.02) = 50: this loop runs 49 frames and the frame
					// after the switch makes 50; wait 0 still runs that one frame.
					for (int i = 1; i < Math.Round(Number(word[1]) / Engine.FrameTime); i++)
						Engine.Frame();
					break;
				case "show":
					Show();
					break;
				default:
					Console.WriteLine("Unknown command: " + word[0]);
					// An unknown command returns before the frame, so the game does not advance.
					return;
			}
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			Console.WriteLine("Cannot read: " + line);
			return;
		}
		Engine.Frame();
	}

	private static float Number(string text)
	{
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// The physics stand-in reports that the ball nearest to the object hit it or entered it.
	private static void Hit(GameObject target)
	{
		if (target == null)
		{
			Console.WriteLine("No active object to hit");
			return;
		}
		// The ball is the active object with a Collider nearest the target; if there is none it is
		// null, and OnTriggerEnter is still sent with null.
		Collider ball = Engine.activeObjects.Select(o => o.GetComponent<Collider>()).Where(c => c != null)
			.OrderBy(c => Vector3.Distance(c.transform.position, target.transform.position)).FirstOrDefault();
		target.SendMessage("OnCollisionEnter", new Collision());
		target.SendMessage("OnTriggerEnter", ball);
	}

	private static void Show()
	{
		Console.WriteLine("Scene: " + Application.loadedLevelName);
		foreach (GameObject o in Engine.activeObjects)
		{
			if (o.GetComponent<UILabel>() != null)
				Console.WriteLine(o.name + ": " + o.GetComponent<UILabel>().text);
			if (o.GetComponent<UISlider>() != null)
				Console.WriteLine(o.name + ": " + o.GetComponent<UISlider>().value.ToString("0.00", CultureInfo.InvariantCulture));
		}
		Console.WriteLine("Buttons: " + string.Join(" ", Engine.activeObjects.Where(o => o.GetComponent<UIButton>() != null).Select(o => o.name)));
		GameObject player = GameObject.Find("Player");
		if (player != null)
			Console.WriteLine("Player: " + player.transform.position);
	}
}
