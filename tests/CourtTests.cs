/*
 * Each test starts the game through Play.Run with a platform name and a script of commands
 * (clicks, waits, axis values, touches, mouse presses, hits and `show`), then checks what `show`
 * printed through Play.Shown and the scene's objects and GameManager's static fields. Play.Court
 * opens the court and waits out the countdown, so most scripts begin with it. Play.Type goes on in
 * the same run and returns everything printed since Run began, which is why some checks cut
 * earlier text off with Substring. Launch instead starts a separate process, so a value saved by
 * one run can be read by the next.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CourtTests
{
	/// <summary>
	/// Looked up again on every read, so after a new Run it gives the shadow of the scene just
	/// loaded rather than one held from an earlier test.
	/// </summary>
	private static Vector3 Shadow { get { return GameObject.Find("PlayerShadow").transform.position; } }

	[Fact]
	public void RoundStartsAtTheLevelWithItsTargetAndCountsIn()
	{
		GameManager.firstRun = false;
		// The shows fall 0.35, 0.65, 0.95, 1.15 and 2.65 seconds after Play, so the countdown
		// label is caught at each of its four steps.
		string output = Play.Run("Android", "click btnRight", "click btnPlay", "wait 0.35", "show", "wait 0.3", "show", "wait 0.3", "show", "wait 0.2", "show", "wait 1.5", "show");

		Assert.Equal(new[] { "Level 1", "Level 1", "Level 1", "Level 1" }, Play.Shown(output, "lblLevel"));
		Assert.Equal("0010", Play.Shown(output, "lblRemainder").Last());
		Assert.Equal("0000", Play.Shown(output, "lblScore").Last());
		Assert.Equal(new[] { "3", "2", "1", "Go!" }, Play.Shown(output, "lblStart"));
		Assert.StartsWith("btnPause ", Play.Shown(output, "Buttons").Last());
		Assert.Equal(Enums.GameState.play, GameManager.gameState);
		// On Android the court has no Skybox object; the editor run below has one.
		Assert.Null(GameObject.Find("Skybox"));

		// Play.Run sets gameLevel back to 1 before the program starts, so this 3 is overwritten
		// and the label still reads Level 1.
		GameManager.gameLevel = 3;
		Play.Run("LinuxEditor", "click btnPlay", "wait 1");
		Assert.Equal("Level 1", Play.Find<UILabel>("lblLevel").text);
		Assert.NotNull(GameObject.Find("Skybox"));
	}

	[Fact]
	public void MovesInsideTheLimitsByAxesOrPadWithTheCameraAndTheRateFollowing()
	{
		string output = Play.Run("LinuxEditor", Play.Court.Then("axis Vertical -1", "wait 3", "show", "axis Vertical 1", "wait 1", "show"));
		// Three seconds moving back shows rate x3; one second forward again brings it to x2.
		Assert.Equal(new[] { "x3", "x2" }, Play.Shown(output, "lblScoreRate"));
		Assert.InRange(Shadow.z, -11.5f, -10.5f);
		Transform camera = GameObject.Find("MainCamera").transform;
		Assert.InRange(camera.position.z, Shadow.z - 6.1f, Shadow.z - 5.5f);
		// camera.rotation * (0,0,1) is the camera's forward direction; a difference under 0.01
		// from the unit vector toward the Hoop means the camera faces the hoop.
		Assert.InRange((camera.rotation * new Vector3(0, 0, 1) - (GameObject.Find("Hoop").transform.position - camera.position).normalized).magnitude, 0, 0.01f);

		// The pad's right cell, held.
		Play.Run("Android", Play.Court.Then("touch began 250 150", "wait 4"));
		// Four seconds holding right runs the shadow into the side limit near x = 8, and the
		// player follows it there.
		Assert.InRange(Shadow.x, 8, 8.2f);
		Assert.InRange(GameObject.Find("Player").transform.position.x, 7.9f, 8.2f);
	}

	[Fact]
	public void LimitsStopOnlyTheComponentHeadingFurtherOut()
	{
		Play.Run("LinuxEditor", Play.Court.Then("axis Vertical 1", "axis Horizontal -1", "wait 3"));
		// Forward and left for three seconds pins both components: x at the left limit near -8 and
		// z at the front limit near -4.
		Assert.InRange(Shadow.x, -8.2f, -8);
		Assert.InRange(Shadow.z, -4, -3.8f);

		Play.Run("LinuxEditor", Play.Court.Then("axis Vertical -1", "axis Horizontal 1", "wait 3", "axis Vertical 0", "axis Horizontal -1", "wait 0.5"));
		// After reaching the back limit near z = -16 and the right limit, half a second with only
		// Horizontal -1 takes x down to 5 to 6 while z stays put, so a component moving inward is
		// not stopped.
		Assert.InRange(Shadow.z, -16.2f, -16);
		Assert.InRange(Shadow.x, 5, 6);
	}

	[Fact]
	public void ADragShootsTheBallAtTheHoopAndTheNextIsReadyASecondLater()
	{
		// The drag runs 480 pixels down a 960-pixel-high screen; the power slider shows 0.31 for
		// it.
		string output = Play.Run("LinuxEditor", Play.Court.Then("mouse down 320 200", "mouse up 320 680", "show", "wait 0.5"));
		Assert.Contains("Sound: shootSound", output);
		Assert.Equal("0.31", Play.Shown(output, "PowerSlider").Single());
		Transform ball = GameObject.Find("Ball1").transform;
		Assert.Null(ball.parent);
		Assert.InRange(ball.position.z, -5, -3);
		Assert.InRange(ball.position.y, 3, 4);
		// Ball2 waits off the court at z = -999 until the next ball is due.
		Assert.Equal(-999, GameObject.Find("Ball2").transform.position.z);

		Play.Type("wait 0.5");
		// A second after the shot (0.5 + 0.5), Ball2 is at the launch point.
		Assert.Equal(GameObject.Find("LaunchPosition").transform.position, GameObject.Find("Ball2").transform.position);
		Play.Type("wait 5");
		// Six seconds after its shot the first ball is parked at (0, 0, -999).
		Assert.Equal(new Vector3(0, 0, -999), ball.position);

		// Shot a second apart, the three balls come round before the first one's six seconds end.
		string[] shot = { "mouse down 320 200", "mouse up 320 680", "wait 1" };
		Play.Run("LinuxEditor", Play.Court.Then(shot).Then(shot).Then(shot).Then("wait 3.5"));
		Assert.Equal(GameObject.Find("LaunchPosition").transform.position, GameObject.Find("Ball1").transform.position);

		// On Android a swipe shoots; a touch on the pad or the top band does not.
		output = Play.Run("Android", Play.Court.Then("touch began 100 50", "touch moved 150 60", "touch ended 150 60", "touch began 320 900", "touch ended 320 900"));
		Assert.DoesNotContain("shootSound", output);
		// Type returns the whole output, but the check above proved nothing before this swipe
		// played shootSound, so a match here comes from the swipe.
		Assert.Contains("shootSound", Play.Type("touch began 320 300", "touch moved 320 780", "touch ended 320 780"));
		// This swipe also covers 480 pixels, so its power matches the mouse drag's 0.31.
		Assert.InRange(Play.Find<UISlider>("PowerSlider").value, 0.3f, 0.32f);
	}

	[Fact]
	public void ABasketAddsTheRateAndReachingTheTargetCompletesTheLevel()
	{
		// Android run with no waits: the first basket scores at rate 2, and the four that follow
		// bring the total to 2 + 4 × 2 = 10, the level 1 target.
		string output = Play.Run("Android", Play.Court.Then("hit Basket", "show", "axis Vertical -1", "hit Basket", "hit Basket", "hit Basket", "hit Basket", "show"));

		// One entry only, from the first show; the second show comes after the round ended and
		// prints no score label.
		Assert.Equal(new[] { "0002" }, Play.Shown(output, "lblScore"));
		Assert.Equal(new[] { "0008" }, Play.Shown(output, "lblRemainder"));
		// Empty titles printed while the panel is hidden are filtered out before the check.
		Assert.Equal(new[] { "Level Completed" }, Play.Shown(output, "lblScoreTitle").Where(t => t != ""));
		Assert.Equal(new[] { "10/10" }, Play.Shown(output, "lblGameOverScore").Where(t => t != ""));
		Assert.Contains("Sound: endSound\nSound: winSound", output);
		Assert.Contains("btnNextLevel", Play.Shown(output, "Buttons").Last());
		Assert.Equal(2, GameManager.gameLevel);
		// The reached level is saved to PlayerPrefs.txt in the run's data folder as a key=value
		// line.
		Assert.Equal("GameLevel=2", File.ReadAllText(Path.Combine(Play.dataPath, "PlayerPrefs.txt")).Trim());
	}

	[Fact]
	public void TheClockCountsDownAndAtZeroARoundBelowTargetIsLost()
	{
		string output = Play.Run("LinuxEditor", Play.Court.Then("hit Basket", "wait 10.4", "show", "wait 48.5"));
		// 10.4 seconds into the round the clock reads 00:49.
		Assert.Equal(new[] { "00:49" }, Play.Shown(output, "lblGameTime"));
		Assert.Equal(Enums.GameState.play, GameManager.gameState);

		output = Play.Type("wait 1", "show");
		Assert.Equal(Enums.GameState.gameOver, GameManager.gameState);
		Assert.Equal("Score", Play.Shown(output, "lblScoreTitle").Last());
		// One basket at rate 2 leaves the score at 2 of the target 10.
		Assert.Equal("2/10", Play.Shown(output, "lblGameOverScore").Last());
		Assert.Contains("Sound: endSound\nSound: loseSound", output);
		Assert.DoesNotContain("btnNextLevel", Play.Shown(output, "Buttons").Last());
		Assert.Equal(1, GameManager.gameLevel);
	}

	[Fact]
	public void PauseSlidesThePanelInAndStopsTimeAndResumeGoesOnFromThere()
	{
		string output = Play.Run("Android", Play.Court.Then("wait 5", "click btnPause", "wait 0.5", "show", "wait 10", "show"));
		Assert.Equal(0, Time.timeScale);
		// Pausing sets timeScale to 0 and, half a second later, the pause panel's top anchor sits
		// at 120.
		Assert.Equal(120, Play.Find<UIWidget>("PauseContainer").topAnchor.absolute);
		Assert.Contains("Sound: selectSound\nSound: menuSound", output);

		output = Play.Type("click btnResume", "show", "wait 2", "show", "wait 2", "show");
		// Resuming starts a countdown again; only its first step, 3, is caught by the show that
		// follows the click.
		Assert.Equal(new[] { "3" }, Play.Shown(output, "lblStart"));
		Assert.Equal(Enums.GameState.play, GameManager.gameState);
		Assert.True(Play.Find<UIWidget>("PauseContainer").topAnchor.absolute <= -1500);
		// Shown reads the whole output, so the first two 00:54 values are from the paused shows;
		// the clock stays at 00:54 through the resume countdown and reads 00:52 two seconds later.
		Assert.Equal(new[] { "00:54", "00:54", "00:54", "00:54", "00:52" }, Play.Shown(output, "lblGameTime"));
		Assert.StartsWith("btnPause ", Play.Shown(output, "Buttons").Last());
	}

	[Fact]
	public void AfterTheRoundNextLevelRestartAndMenuLoadThroughTheLoadingScreen()
	{
		string[] win = Enumerable.Repeat("hit Basket", 5).ToArray();
		// One second moving right, then five baskets, then Next Level.
		string output = Play.Run("LinuxEditor", Play.Court.Then("axis Horizontal 1", "wait 1", "axis Horizontal 0").Then(win).Then("click btnNextLevel", "wait 1", "show"));
		Assert.Contains("Scene loaded: LoadingScreen\nScene loaded: Street", output);
		Assert.Equal("Level 2", Play.Shown(output, "lblLevel").Last());
		Assert.Equal("0012", Play.Shown(output, "lblRemainder").Last());
		// The shadow keeps its x of about 5 from the last round, so the position carries into the
		// next level.
		Assert.InRange(Shadow.x, 4.5f, 5.5f);

		// Waiting 64 seconds lets the clock run out; Restart then replays level 2.
		output = Play.Type("wait 64", "click btnRestart", "wait 1", "show");
		Assert.Equal("Level 2", Play.Shown(output, "lblLevel").Last());
		output = Play.Type("click btnPause", "wait 1", "click btnPauseMenu", "wait 1", "show");
		Assert.Equal("Menu", Play.Shown(output, "Scene").Last());
		// Going to the menu from the pause panel sets timeScale back to 1.
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TheCourtPlaysTheFenceGroundAndHoopSounds()
	{
		string output = Play.Run("LinuxEditor", Play.Court.Then("hit Fence", "hit Ground", "hit Hoop"));

		Assert.Contains("Sound: fenceSound\nSound: ballGroundSound\nSound: hoopSound", output);
	}

	[Fact]
	public void ANewRunStartsAtTheLevelReached()
	{
		// The same folder serves both launches, so the level saved by the first is read by the
		// second.
		string home = Directory.CreateTempSubdirectory().FullName;
		Assert.Contains("lblScoreTitle: Level Completed", Launch(home, Play.Court.Then(Enumerable.Repeat("hit Basket", 5).ToArray()).Then("show")));
		Assert.Contains("lblLevel: Level 2", Launch(home, new[] { "click btnPlay", "wait 1", "show" }));
	}

	// A new run of the program, as its start command makes one.
	private static string Launch(string home, string[] commands)
	{
		// Runs the built program under dotnet with no arguments, using the same assembly the tests
		// call directly.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Program).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
		// The program's data folder is taken from XDG_DATA_HOME, so this points saved preferences
		// at the given folder.
		start.Environment["XDG_DATA_HOME"] = home;
		using (Process game = Process.Start(start))
		{
			game.StandardInput.Write(string.Join("\n", commands));
			// Closing stdin ends the program's input, so it finishes after the last command and
			// ReadToEnd returns.
			game.StandardInput.Close();
			string output = game.StandardOutput.ReadToEnd();
			game.WaitForExit();
			return output;
		}
	}

	[Fact]
	public void PauseAndTheRoundsEndShowTheBannerAndCountAnInterstitial()
	{
		string output = Play.Run("Android", Play.Court);
		// Setting the count to its limit makes the next ad check show an interstitial.
		GameManager.interstitialCount = GameManager.interstitialMax;
		// Keeps only what the pause click printed, not the text from the run before it.
		output = Play.Type("click btnPause").Substring(output.Length);
		Assert.Equal("Ad: banner shown\nAd: interstitial shown\n", string.Concat(output.Split('\n').Where(l => l.StartsWith("Ad:")).Select(l => l + "\n")));
		Assert.Contains("Ad: banner hidden", Play.Type("click btnResume", "wait 2").Substring(output.Length));

		GameManager.interstitialCount = GameManager.interstitialMax;
		output = Play.Type(Enumerable.Repeat("hit Basket", 5).ToArray());
		Assert.EndsWith("Ad: banner shown\nAd: interstitial shown\n", output);
		Assert.Contains("Ad: banner hidden", Play.Type("click btnMenu").Substring(output.Length));
	}
}
