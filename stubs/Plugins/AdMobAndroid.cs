// Stand-in for the AdMob ads plugin (AdMobAndroid, AdMobAndroidAd, AdMobAdPlacement): a banner shown and removed,
// and an interstitial that is ready once requested and is used up when shown.
using System;
using System.Collections.Generic;

public enum AdMobAndroidAd
{
	smartBanner
}

public enum AdMobAdPlacement
{
	BottomCenter
}

public static class AdMobAndroid
{
	// Everything the game asked, in order, e.g. "createBanner ca-app-pub-.../111 smartBanner BottomCenter".
	public static readonly List<string> calls = new List<string>();
	public static bool bannerShown;
	public static bool interstitialReady;
	public static int interstitialsShown;

	public static void createBanner(string adUnitId, AdMobAndroidAd adType, AdMobAdPlacement placement)
	{
		calls.Add("createBanner " + adUnitId + " " + adType + " " + placement);
		bannerShown = true;
		Console.WriteLine("[ads] banner shown (" + adType + ", " + placement + ")");
	}

	public static void destroyBanner()
	{
		calls.Add("destroyBanner");
		if (!bannerShown)
		{
			return;
		}
		bannerShown = false;
		Console.WriteLine("[ads] banner removed");
	}

	public static void requestInterstital(string adUnitId)
	{
		calls.Add("requestInterstital " + adUnitId);
		interstitialReady = true;
	}

	public static bool isInterstitalReady()
	{
		calls.Add("isInterstitalReady");
		return interstitialReady;
	}

	public static void displayInterstital()
	{
		calls.Add("displayInterstital");
		if (!interstitialReady)
		{
			return;
		}
		interstitialReady = false;
		interstitialsShown++;
		Console.WriteLine("[ads] interstitial shown");
	}

	internal static void Reset()
	{
		calls.Clear();
		bannerShown = false;
		interstitialReady = false;
		interstitialsShown = 0;
	}
}
