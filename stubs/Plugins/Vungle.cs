// Stand-in for the Vungle plug-in: an ad is always available and is reported watched to its end
// (a test may set watchedSeconds lower); the showing and how it ended are printed.
using System;
using UnityEngine;

public class Vungle
{
	public static Action onAdStartedEvent, onAdEndedEvent;
	public static Action<double, double> onAdViewedEvent;

	public static double videoLength = 30, watchedSeconds = 30;
	public static int adsShown;

	public static void init(string androidAppId, string iosAppId) { }

	public static bool isAdvertAvailable() { return true; }

	public static void displayAdvert(bool showCloseButtonOnIOS)
	{
		adsShown++;
		Engine.Output("Vungle: video shown");
		if (onAdStartedEvent != null) onAdStartedEvent();
		Engine.Output("Vungle: video watched " + watchedSeconds + " of " + videoLength + " s");
		if (onAdViewedEvent != null) onAdViewedEvent(watchedSeconds, videoLength);
		if (onAdEndedEvent != null) onAdEndedEvent();
	}
}
