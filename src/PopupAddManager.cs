/*
 * Shows one interstitial unless ads were removed, trying AdMob's cached one first, else
 * Chartboost's, and asks the same network to load the next.
 */
using UnityEngine;

public class PopupAddManager
{
	public static void ShowPopupAd(PopupAddType type)
	{
		if (Globals.playerStats.hasPermanentRemoveAds)
			return;

		if (TPAdmobManager.HasCachedInterstitial())
		{
			TPAdmobManager.ShowInterstitial();
			TPAdmobManager.RequestInterstitial(false);
		}
		else if (TPChartboostManager.HasCachedInterstitial())
		{
			TPChartboostManager.DisplayAd();
			TPChartboostManager.CacheInterstitial();
		}
	}
}
