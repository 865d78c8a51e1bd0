/*
 * Wraps the Vungle plugin: Init registers the app IDs and hooks its ad events, DisplayAd shows an
 * ad, and adCompleted tells listeners a view has ended. A flag cleared at ad start and set when
 * nearly all of the ad was watched is read once through HasWatchedCompletely.
 */
using UnityEngine;

public delegate void VungleAdCompleteHandler();

public class TPVungleManager  {

	private const string VUNGLE_ANDROID_ID = "YOUR_VUNGLE_ANDROID_APP_ID";
	private const string VUNGLE_IOS_ID = "YOUR_VUNGLE_IOS_APP_ID";

	private static bool hasWatchedCompletely = false;
	public static event VungleAdCompleteHandler adCompleted = null;
	
	public static void Init() {
		Vungle.init(VUNGLE_ANDROID_ID, VUNGLE_IOS_ID);
		
		Vungle.onAdStartedEvent += OnAdStarted;
		Vungle.onAdEndedEvent += OnAdEnded;
		Vungle.onAdViewedEvent += OnAdViewed;
	}

	public static void ClearAllEvents() {		
		adCompleted = null;
	}

	public static bool IsAdAvailable() {
		return Vungle.isAdvertAvailable();
	}

	public static void DisplayAd() {
		Vungle.displayAdvert(true);
	}

	// what happens on vungle ad event watching completely
	private static void OnAdStarted () {
		hasWatchedCompletely = false;	
	}
	
	private static void OnAdEnded () {
	}

	private static void OnAdViewed (double watched, double length) {
		// A view counts as complete within 1 of the full length; for example, length 30 and
		// watched 29.2 sets the flag. adCompleted fires either way.
		if(watched >= length - 1) {
			hasWatchedCompletely = true;
		}
		
		if (adCompleted != null) adCompleted();
	}

	public static bool HasWatchedCompletely () {
		// Reading clears the flag, so a second call returns false until the next complete view.
		bool value = hasWatchedCompletely;
		hasWatchedCompletely = false;
		return value;
	}

}
