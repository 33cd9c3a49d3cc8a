// The scenes that Unity would load from its scene files, made in code: each makes the objects that
// src/ finds by name, with the inspector's values that the scripts expect, blank placeholder art and
// silent placeholder sounds. The court lies along z: the hoop above the centre, the player behind it.
using System;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// This must run before Engine.Launch, whose load looks the name up in Engine.scenes; Street
	/// and Stadium build the same court.
	/// </summary>
	public static void Register()
	{
		Engine.scenes["Menu"] = Menu;
		Engine.scenes["LoadingScreen"] = Loading;
		Engine.scenes["Street"] = Court;
		Engine.scenes["Stadium"] = Court;
	}

	private static void Menu()
	{
		GameObject menuObject = new GameObject("Menu");
		// Sounds adds the AudioSource before SoundController, so the audio property finds it ahead
		// of the ambiance source that SoundController's Awake adds later.
		Sounds(menuObject);
		MainMenu menu = menuObject.AddComponent<MainMenu>();
		// Two one-pixel textures stand in for the menu's backgrounds.
		menu.backgroundTexture = new Texture[] { new Texture2D(1, 1), new Texture2D(1, 1) };

		Make<UISprite>("blackBackground");
		// The message panel parents its label and the Yes, No and OK buttons, so deactivating it
		// hides them from Find, from the click command and from the frame loop.
		Transform panel = Make<UIWidget>("pnlMessage").transform;
		Make<UILabel>("lblMessage", panel);
		Button("btnYes", menu.YesOnClick, panel);
		Button("btnNo", menu.NoOnClick, panel);
		Button("btnOK", menu.OkOnClick, panel);

		Button("btnPlay", menu.PlayOnClick);
		Button("btnExit", menu.ExitOnClick);
		Button("btnLeft", menu.LeftOnClick);
		Button("btnRight", menu.RightOnClick);
		Button("btnAndroidShare", menu.ShareOnClick);
		Button("btnRate", menu.RateOnClick);
		Button("btnFacebook", menu.FacebookOnClick);
		Button("btnTwitter", menu.TwitterOnClick);
		Make<UILabel>("lblGameMode");
		Make<UITexture>("imgBackground");
	}

	private static void Loading()
	{
		LoadingScreen loading = Make<LoadingScreen>("LoadingScreen");
		loading.splashHorizontal = new Texture2D(1, 1);
		loading.splashVertical = new Texture2D(1, 1);
		loading.loadingbar = new Texture2D(1, 1);
		loading.loadingColor = new Texture2D(1, 1);
	}

	private static void Court()
	{
		Transform playerObject = Place("Player", null, new Vector3(0, 0, -8));
		Sounds(playerObject.gameObject);
		playerObject.gameObject.AddComponent<Animation>();
		Player player = playerObject.gameObject.AddComponent<Player>();
		player.gravity = new Vector3(0, -9.81f, 0);
		// Place sets the parent before the position, so (0, 2, -7.5) is kept as a world position;
		// the local offset under the player at (0, 0, -8) is (0, 2, 0.5).
		player.playerParent = Place("PlayerParent", playerObject, new Vector3(0, 2, -7.5f));
		player.launchPosition = Place("LaunchPosition", playerObject, new Vector3(0, 2, -7.5f));
		player.mainCamera = Make<Camera>("MainCamera", null, new Vector3(0, 4, -14));
		player.topCamera = Make<Camera>("TopCamera", null, new Vector3(0, 20, 0));
		player.cameraDifference = 6;
		player.xLimits = new float[] { -8, 8 };
		player.zLimits = new float[] { -4, -16 };
		for (int i = 1; i <= 3; i++)
		{
			// Each ball is parked at z -999, far off the court. The Rigidbody makes each frame
			// step it under gravity, and the Collider lets the hit command pick it as the nearest
			// ball.
			Transform ball = Place("Ball" + i, null, new Vector3(0, 0, -999));
			ball.gameObject.AddComponent<Rigidbody>();
			ball.gameObject.AddComponent<Collider>();
			player.balls.Add(ball);
		}
		player.ballTargetContainer = Place("BallTargetContainer", null, Vector3.zero);
		// BallTarget ends at world (0, 3, 0), the hoop's position, because the container sits at
		// the origin.
		player.ballTarget = Place("BallTarget", player.ballTargetContainer, new Vector3(0, 3, 0));
		player.sensitivity = 3;
		player.playerSpeed = 5;
		player.speedRate = 1;
		// The pad is 3 x 3 cells at the bottom left; the top band starts above row 9 or 7.
		player.portraitHorizontalUnit = 6;
		player.portraitVerticalUnit = 10;
		player.landscapeHorizontalUnit = 10;
		player.landscapeVerticalUnit = 8;
		player.imgLeft = new Texture2D(1, 1);
		player.imgRight = new Texture2D(1, 1);
		player.imgUp = new Texture2D(1, 1);
		player.imgDown = new Texture2D(1, 1);

		Place("PlayerShadow", null, new Vector3(0, 0, -8));
		// The hit command finds these triggers by name: Basket sits 0.2 below Hoop, Fence 4 beyond
		// the centre along z, and Ground at the origin.
		Make<HoopTrigger>("Hoop", null, new Vector3(0, 3, 0));
		Make<BasketTrigger>("Basket", null, new Vector3(0, 2.8f, 0));
		Make<FenceTrigger>("Fence", null, new Vector3(0, 0, 4));
		Make<GroundTrigger>("Ground");
		Place("Skybox", null, Vector3.zero);

		Transform scoreboard = Make<UITexture>("Scoreboard").transform;
		Make<UILabel>("lblScore", scoreboard);
		Make<UILabel>("lblRemainder", scoreboard);
		Make<UILabel>("lblGameTime", scoreboard);
		Make<UILabel>("lblScoreRate", scoreboard).text = "x2";
		Make<UILabel>("lblLevel");
		Make<UILabel>("lblStart");
		Make<UITexture>("blackBackground");
		Make<UISprite>("lightBlackBackground");
		Make<UISlider>("PowerSlider");
		Button("btnPause", player.PauseOnClick);

		Transform pause = Make<UIWidget>("PauseContainer").transform;
		Button("btnResume", player.ResumeOnClick, pause);
		// Restart is wired to both the pause panel and the game over panel.
		Button("btnPauseRestart", player.RestartOnClick, pause);
		Button("btnPauseMenu", player.MenuOnClick, pause);

		Transform gameOver = Make<UIWidget>("GameOverContainer").transform;
		Make<UILabel>("lblScoreTitle", gameOver);
		Make<UILabel>("lblGameOverScore", gameOver);
		Button("btnNextLevel", player.NextLevelOnClick, gameOver);
		Button("btnRestart", player.RestartOnClick, gameOver);
		Button("btnMenu", player.MenuOnClick, gameOver);
	}

	private static Transform Place(string name, Transform parent, Vector3 position)
	{
		Transform transform = new GameObject(name).transform;
		// The parent goes first so that the position set next is read in world space; new
		// GameObject has already added the object to Engine.objects, so it is live at once.
		transform.parent = parent;
		transform.position = position;
		return transform;
	}

	/// <summary>
	/// Without a position the object sits at the origin, default(Vector3).
	/// </summary>
	private static T Make<T>(string name, Transform parent = null, Vector3 position = default(Vector3)) where T : Component, new()
	{
		return Place(name, parent, position).gameObject.AddComponent<T>();
	}

	// An NGUI button: a sprite, and the handler wired to its click.
	private static void Button(string name, Action onClick, Transform parent = null)
	{
		UIButton button = Make<UIButton>(name, parent);
		// The sprite follows the UIButton that the click command checks for; the stub's OnClick
		// calls the handler set here.
		button.gameObject.AddComponent<UISprite>();
		button.onClick = onClick;
	}

	private static void Sounds(GameObject gameObject)
	{
		gameObject.AddComponent<AudioSource>();
		SoundController sounds = gameObject.AddComponent<SoundController>();
		// Every public AudioClip field gets a silent clip named after the field, so a one-shot
		// prints, for example, Sound: shootSound.
		foreach (FieldInfo field in typeof(SoundController).GetFields())
			if (field.FieldType == typeof(AudioClip))
				field.SetValue(sounds, new AudioClip { name = field.Name });
	}
}
