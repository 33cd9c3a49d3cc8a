/*
 * Holds static settings and state that are shared by every scene, because a static class keeps its
 * values across scene loads. It also opens external store and social pages, builds a GUI scaling
 * matrix and decides whether the device counts as a tablet. MainMenu reads and writes the mode,
 * level name and interstitial counters here, and LoadingScreen reads the level name.
 */
using UnityEngine;

public static class GameManager {
	
	/// <summary>
	/// Reference resolution that AutoResize divides by; the width field is 640 and the height field
	/// is 960.
	/// </summary>
	private static int ScreenWidth = 640; 
	private static int ScreenHeight = 960;
	
	public static string productName = "Super Basketball Shoot";
	public static string bundleIdentifier = "com.prirero.superbasketballshoot";
	
	/// <summary>
	/// Name of the scene that LoadingScreen loads next; MainMenu sets it to "Street" or "Stadium"
	/// before switching to the loading scene.
	/// </summary>
	public static string level = "Splash";
	
	public static int gameLevel = 1;
	public static int gameLevelTarget = 5;
	
	public static Enums.GameState gameState = Enums.GameState.loading;
	
	/// <summary>
	/// Counter and threshold used by MainMenu.CheckInterstitial, which shows an interstitial once
	/// the count exceeds the max.
	/// </summary>
	public static int interstitialCount = 0;
	public static int interstitialMax = 3;
	
	public static bool firstRun = true;
	public static Enums.GameMode gameMode;
	
	public static float difficultySpeed = 1f;
	public static float difficultyDirection = 1f;
	
	public static float timeLeft = 60f;
	public static Vector3 playerPosition = Vector3.zero;
	
	/// <summary>
	/// Runs once, before the first access to any member: it keeps the screen awake, resets the mode
	/// to street and restores the saved level, with 1 as the default.
	/// </summary>
	static GameManager()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		gameMode = Enums.GameMode.street;
		gameLevel = PlayerPrefs.GetInt("GameLevel", 1);
	}
	
	public static void OpenApplicationPage()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + GameManager.bundleIdentifier );
	}
	
	public static void OpenFacebookPage()
	{
		Application.OpenURL("https://www.facebook.com/ExampleGameStudio");
	}
	
	public static void OpenTwitterPage()
	{
		Application.OpenURL("https://twitter.com/ExampleGameStudio");
	}
	
	public static Matrix4x4 AutoResize()
	{			
		// ratio.x is Screen.width / 960, so Screen.width / ratio.x comes back to about 960 and the
		// y scale to about 640; for a 1920x1280 screen the ratio is (2, 2) and the scale is (960,
		// 640, 1).
		Vector2 ratio = new Vector2((float)Screen.width / ScreenHeight, (float)Screen.height / ScreenWidth);
		return Matrix4x4.TRS(Vector3.zero, Quaternion.identity,
		                     new Vector3(Screen.width / ratio.x, Screen.height / ratio.y, 1));       
	}
	
	public static bool IsTablet()
	{		
		bool isTablet = false;
		// Only Android and iOS are checked; every other platform reports false.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The diagonal is found in inches from pixels divided by dpi; 1080x1920 at 320 dpi
			// gives 3.375 by 6 inches, a diagonal of about 6.88, so it counts as a tablet.
			float screenWidth = Screen.width / Screen.dpi;
			float screenHeight = Screen.height / Screen.dpi;
			double size = Mathf.Sqrt(Mathf.Pow(screenWidth, 2) + Mathf.Pow(screenHeight, 2));
			isTablet = (size >= 6.0);
		}
		return isTablet;
	}
}
