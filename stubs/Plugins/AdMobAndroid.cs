// Stand-in for the AdMob plug-in's Android calls: hides or shows the banner.
public class AdMobAndroid
{
	public static void hideBanner(bool shouldHide)
	{
		if (AdMob.bannersCreated > 0) AdMob.bannerShown = !shouldHide;
	}
}
