// Stand-in for the ad service, which is not rebuilt: prints what would be shown.
using System;

public class AdMobManager
{
	public static AdMobManager instance = new AdMobManager();

	public void BannerShow()
	{
		Console.WriteLine("Ad: banner shown");
	}

	public void BannerHide()
	{
		Console.WriteLine("Ad: banner hidden");
	}

	public void InterstitialShow()
	{
		Console.WriteLine("Ad: interstitial shown");
	}
}
