// Stand-in for the AdMob plug-in's Android calls: hides or shows the banner.
using UnityEngine;

public class AdMobAndroid
{
	public static void hideBanner(bool shouldHide)
	{
		if (AdMob.bannersCreated == 0) return;
		AdMob.bannerShown = !shouldHide;
		Engine.Output("AdMob: banner " + (shouldHide ? "hidden" : "shown"));
	}
}
