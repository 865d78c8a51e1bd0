// Stand-in for the AdMob plug-in: banners and interstitials load on the next frame and raise their
// events; what a player would see is printed.
using System;
using UnityEngine;

public class AdMob
{
	public static Action receivedAdEvent, interstitialReceivedAdEvent;
	public static Action<string> failedToReceiveAdEvent, interstitialFailedToReceiveAdEvent;

	// Read back by tests: banners created, whether the banner is on screen, interstitials shown.
	public static int bannersCreated, interstitialsShown;
	public static bool bannerShown;
	static bool interstitialReady;

	public static void init(string androidPublisherId, string iosPublisherId) { }

	public static void createBanner(string iosAdUnitId, string androidAdUnitId, AdMobBanner type, AdMobLocation location)
	{
		bannersCreated++;
		bannerShown = true;
		Engine.Output("AdMob: banner shown");
		PluginCallbacks.Later(() => { if (receivedAdEvent != null) receivedAdEvent(); });
	}

	public static void requestInterstital(string androidAdUnitId, string iosAdUnitId)
	{
		PluginCallbacks.Later(() =>
		{
			interstitialReady = true;
			if (interstitialReceivedAdEvent != null) interstitialReceivedAdEvent();
		});
	}

	public static bool isInterstitalReady() { return interstitialReady; }

	public static void displayInterstital()
	{
		if (!interstitialReady) return;
		interstitialReady = false;
		interstitialsShown++;
		Engine.Output("AdMob: interstitial shown");
	}
}
