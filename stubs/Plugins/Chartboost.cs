// Stand-in for the Chartboost plug-in: caching succeeds at once; showing is printed and raises the
// finished event.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Chartboost
{
	public static Action<string> didCacheInterstitialEvent, didFailToCacheInterstitialEvent, didFinishInterstitialEvent;
	public static Action didCacheMoreAppsEvent, didFailToCacheMoreAppsEvent;

	// Read back by tests.
	public static int cacheRequests, interstitialsShown;
	static List<string> cached = new List<string>();

	/// <summary>
	/// The app IDs, signatures and first-session flag are ignored and nothing is started, whereas
	/// the real plug-in starts its session with them.
	/// </summary>
	public static void init(string androidAppId, string androidAppSignature, string iosAppId, string iosAppSignature, bool shouldRequestInterstitialsInFirstSession) { }

	public static void cacheInterstitial(string location)
	{
		cacheRequests++;
		if (!cached.Contains(location)) cached.Add(location);
		if (didCacheInterstitialEvent != null) didCacheInterstitialEvent(location);
	}

	public static bool hasCachedInterstitial(string location) { return cached.Contains(location); }

	public static void showInterstitial(string location)
	{
		cached.Remove(location);
		interstitialsShown++;
		Engine.Output("Chartboost: interstitial shown (" + location + ")");
		if (didFinishInterstitialEvent != null) didFinishInterstitialEvent(location);
	}

	public static void cacheMoreApps()
	{
		if (didCacheMoreAppsEvent != null) didCacheMoreAppsEvent();
	}

	public static void showMoreApps() { Engine.Output("Chartboost: more apps shown"); }
}
