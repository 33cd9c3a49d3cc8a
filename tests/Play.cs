using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the program as its start command does, on a fresh data folder, and types the commands in.
static class Play
{
	public static string dataPath;
	private static StringWriter output;

	public static string Run(string platform, params string[] commands)
	{
		// GameManager's state as a new launch with no saved level has it.
		GameManager.firstRun = true;
		GameManager.gameLevel = 1;
		GameManager.gameMode = Enums.GameMode.street;
		GameManager.interstitialCount = 0;
		GameManager.interstitialMax = 3;
		GameManager.playerPosition = Vector3.zero;

		string home = Directory.CreateTempSubdirectory().FullName;
		Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
		dataPath = Path.Combine(home, "basketball");
		output = new StringWriter();
		Console.SetOut(output);
		Console.SetIn(new StringReader(string.Join("\n", commands)));
		Program.Main(new[] { platform });
		return output.ToString();
	}

	// Types more commands into the running program; returns all that it printed.
	public static string Type(params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(command);
		return output.ToString();
	}

	// What `show` printed for NAME, in order.
	public static string[] Shown(string output, string name)
	{
		return Regex.Matches(output, "^" + name + ": (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value.TrimEnd('\r')).ToArray();
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	// The commands that open the court and wait through its countdown.
	public static readonly string[] Court = { "click btnPlay", "wait 3" };

	public static string[] Then(this string[] first, params string[] more)
	{
		return first.Concat(more).ToArray();
	}
}
