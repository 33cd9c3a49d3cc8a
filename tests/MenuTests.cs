/*
 * Tests of the menu scene, each started through Play.Run and checked through printed `show` lines,
 * the scene's objects and GameManager's fields. They cover the mode switch, the exit dialog, the
 * rate and social links, the shared screenshot, the counting of banner and interstitial ads, and
 * how IsTablet judges screen size per platform.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MenuOpensWithTheDialogHiddenAndTheFirstVisitShowsTheAds()
	{
		string output = Play.Run("Android", "show");

		Assert.Equal(new[] { "STREET" }, Play.Shown(output, "lblGameMode"));
		Assert.Equal("btnPlay btnExit btnLeft btnRight btnAndroidShare btnRate btnFacebook btnTwitter", Play.Shown(output, "Buttons").Single());
		Assert.Contains("Ad: banner shown\nAd: interstitial shown", output);
		// The editor run, with no commands at all, prints no ad lines.
		Assert.DoesNotContain("Ad:", Play.Run("LinuxEditor"));
	}

	[Fact]
	public void LeftAndRightSwitchTheModeBothWaysWrapping()
	{
		string output = Play.Run("LinuxEditor", "click btnLeft", "show", "click btnLeft", "show", "click btnRight", "show", "click btnRight", "show", "click btnRight");

		// Two modes wrap both ways: left from STREET gives STADIUM, and right from STADIUM gives
		// STREET; the last click, with no show after it, leaves stadium.
		Assert.Equal(new[] { "STADIUM", "STREET", "STADIUM", "STREET" }, Play.Shown(output, "lblGameMode"));
		Assert.Equal(Enums.GameMode.stadium, GameManager.gameMode);
		// Stadium's background is index 1 in the menu's texture array.
		Assert.Same(Play.Find<MainMenu>("Menu").backgroundTexture[1], Play.Find<UITexture>("imgBackground").mainTexture);
	}

	[Fact]
	public void PlayLoadsTheChosenCourtThroughTheLoadingScreen()
	{
		string output = Play.Run("Android", "click btnRight", "click btnPlay", "wait 1", "show");

		Assert.Contains("Sound: selectSound\nAd: banner hidden\nScene loaded: LoadingScreen\nScene loaded: Stadium", output);
		Assert.Equal("Stadium", Play.Shown(output, "Scene").Single());
	}

	[Fact]
	public void ExitDialogBlocksTheMenuUntilNoAndYesQuits()
	{
		string output = Play.Run("Android", "click btnExit", "show", "click btnRate", "click btnPlay", "click btnNo", "show", "key Escape", "show", "click btnYes", "show");

		// The dialog is shown twice: once from Exit and once from Escape.
		Assert.Equal(new[] { "Do you want to Exit?", "Do you want to Exit?" }, Play.Shown(output, "lblMessage"));
		Assert.Equal(new[] { "btnYes btnNo btnAndroidShare btnRate btnFacebook btnTwitter", "btnPlay btnExit btnLeft btnRight btnAndroidShare btnRate btnFacebook btnTwitter",
			"btnYes btnNo btnAndroidShare btnRate btnFacebook btnTwitter" }, Play.Shown(output, "Buttons"));
		Assert.DoesNotContain("Open URL", output);
		// While the dialog is up, Rate opens no page and Play is reported as inactive.
		Assert.Contains("No active button: btnPlay", output);
		Assert.EndsWith("Application quit\n", output);

		// Escape is Android's and iPhone's Back only.
		Assert.DoesNotContain("lblMessage", Play.Run("LinuxEditor", "key Escape", "show"));
	}

	[Fact]
	public void RateFacebookAndTwitterOpenTheirPages()
	{
		string output = Play.Run("LinuxEditor", "click btnRate", "click btnFacebook", "click btnTwitter");

		Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=" + GameManager.bundleIdentifier, "https://www.facebook.com/ExampleGameStudio",
			"https://twitter.com/ExampleGameStudio" }, Play.Shown(output, "Open URL"));
	}

	[Fact]
	public void ShareWritesAScreenshotAndOffTheEditorSendsTheIntent()
	{
		string output = Play.Run("Android", "click btnAndroidShare", "show");

		string file = Directory.GetFiles(Play.dataPath, "*.png").Single();
		byte[] png = File.ReadAllBytes(file);
		// The first four bytes are the PNG signature.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
		// Bytes 16 to 23 are the IHDR width and height as big-endian integers: 0x280 = 640 and
		// 0x3C0 = 960, the screen size.
		Assert.Equal(new byte[] { 0, 0, 2, 128, 0, 0, 3, 192 }, png.Skip(16).Take(8));
		Assert.Matches("startActivity\\(android.content.Intent setAction\\(android.content.Intent.ACTION_SEND\\) putExtra\\(android.content.Intent.EXTRA_STREAM, android.net.Uri.parse\\(file://"
			+ Regex.Escape(file) + "\\)\\).* setType\\(image/png\\)\\)", output);
		Assert.Contains("btnAndroidShare", Play.Shown(output, "Buttons").Single());

		output = Play.Run("LinuxEditor", "click btnAndroidShare");
		// The editor run has a fresh data folder too, so exactly one file there shows the
		// screenshot is still written even though no intent is sent.
		Assert.Single(Directory.GetFiles(Play.dataPath, "*.png"));
		Assert.DoesNotContain("startActivity", output);
	}

	[Fact]
	public void MenuButtonsShowTheBannerAndEveryFifthCheckAnInterstitial()
	{
		// The first visit's interstitial raises the limit to 4, so the fifth check after it shows the next.
		string[] clicks = Enumerable.Repeat("click btnLeft", 4).ToArray();
		string output = Play.Run("Android", clicks);
		// Four clicks plus the first visit give five banner shows.
		Assert.Equal(5, Regex.Matches(output, "Ad: banner shown").Count);
		Assert.Single(Regex.Matches(output, "Ad: interstitial shown"));

		output = Play.Run("Android", clicks.Then("click btnLeft", "click btnPlay"));
		// The fifth click reaches the raised limit and shows the second interstitial; Play then
		// hides the banner.
		Assert.Equal(2, Regex.Matches(output, "Ad: interstitial shown").Count);
		Assert.Contains("Ad: banner hidden", output);
	}

	[Fact]
	public void IsTabletFromADiagonalOfSixInchesOnPhonesOnly()
	{
		// The screen fields are shared statics, so the finally block puts back the defaults that
		// later tests expect.
		try
		{
			Application.platform = RuntimePlatform.Android;
			Screen.width = 1080;
			Screen.height = 1920;
			Screen.dpi = 400;
			// 1080 × 1920 has a diagonal of about 2203 pixels; at 400 dpi that is about 5.5
			// inches, below six.
			Assert.False(GameManager.IsTablet());
			Screen.dpi = 320;
			// At 320 dpi the same diagonal is about 6.9 inches, so the phone counts as a tablet.
			Assert.True(GameManager.IsTablet());
			Application.platform = RuntimePlatform.IPhonePlayer;
			Assert.True(GameManager.IsTablet());
			Application.platform = RuntimePlatform.LinuxEditor;
			// The same screen in the editor is not a tablet, since only phone platforms are judged
			// by size.
			Assert.False(GameManager.IsTablet());
		}
		finally
		{
			Screen.width = 640;
			Screen.height = 960;
			Screen.dpi = 320;
		}
	}
}
