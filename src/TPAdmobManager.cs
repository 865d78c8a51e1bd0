/*
 * Wraps the AdMob plugin for one top banner and interstitial ads, all through static state. Init
 * must run first, because it registers the load handlers that set bannerCreated and show a pending
 * interstitial. ShowTopBanner reuses the banner once it has loaded. RequestInterstitial either
 * shows a cached ad or loads one, and forceShowAd decides whether the load handler shows it.
 */
using UnityEngine;

public class TPAdmobManager
{	
	private const string ADMOB_INTERSTITIAL_ANDROID_ID = "YOUR_ADMOB_INTERSTITIAL_ANDROID_ID";
	private const string ADMOB_BANNER_TOP_ANDROID_ID = "YOUR_ADMOB_BANNER_TOP_ANDROID_ID";
	private const string ADMOB_INTERSTITIAL_IOS_ID = "YOUR_ADMOB_INTERSTITIAL_IOS_ID";	
	private const string ADMOB_BANNER_TOP_IOS_ID = "YOUR_ADMOB_BANNER_TOP_IOS_ID";	
	private const string ADMOB_PUBLISHER_ID = "YOUR_ADMOB_PUBLISHER_ID";
		
    private static bool bannerCreated = false;

    /// <summary>
    /// Lets ReceivedAdEvent hide a menu banner that finishes loading after the menuScene level is
    /// no longer loaded.
    /// </summary>
    private static bool isBannerForMenu = false;
    private static bool forceShowAd = false;

	public static void Init()
	{
		AdMob.init(ADMOB_PUBLISHER_ID, ADMOB_PUBLISHER_ID);
				
		AdMob.receivedAdEvent += ReceivedAdEvent;        
        AdMob.failedToReceiveAdEvent += FailedToReceiveAdEvent;
		
        AdMob.interstitialReceivedAdEvent += InterstitialReceivedAdEvent;
		AdMob.interstitialFailedToReceiveAdEvent += InterstitialFailedToReceiveAdEvent;
	}

    public static void HideBanner()
    {
        AdMobAndroid.hideBanner(true);
    }

    public static void ShowTopBanner(bool isMenu)
    {
        if (Globals.playerStats.hasPermanentRemoveAds)
        {
            return;
        }

        isBannerForMenu = isMenu;
		// bannerCreated is set only when an ad has loaded, so a call before that requests another
		// banner.
		if (bannerCreated)
		{
			AdMobAndroid.hideBanner(false);
		}
        else
        {
            // Screens at least 500 pixels tall get the fixed 320x50 phone banner, and shorter ones
            // get a smart banner.
            if(Screen.height >= 500)
            {
                AdMob.createBanner (ADMOB_BANNER_TOP_IOS_ID, ADMOB_BANNER_TOP_ANDROID_ID, AdMobBanner.Phone_320x50, AdMobLocation.TopCenter);
            }
            else
            {
                AdMob.createBanner (ADMOB_BANNER_TOP_IOS_ID, ADMOB_BANNER_TOP_ANDROID_ID, AdMobBanner.SmartBanner, AdMobLocation.TopCenter);
            }
		}
	}

    public static void RequestInterstitial(bool forceShow)
    {
        forceShowAd = forceShow;

        // A forced request shows a cached ad at once; otherwise the ad shows when the request loads.
        if (!HasCachedInterstitial())
        {
            AdMob.requestInterstital(ADMOB_INTERSTITIAL_ANDROID_ID, ADMOB_INTERSTITIAL_IOS_ID);
        }
        else if (forceShow)
        {
            ShowInterstitial();
        }
    }
	
	public static void ShowInterstitial()
	{
		AdMob.displayInterstital();
		// Showing an interstitial also hides the banner and clears the pending force flag.
		AdMobAndroid.hideBanner (true);

        forceShowAd = false;
    }

    public static bool HasCachedInterstitial()
    {
        return AdMob.isInterstitalReady();
    }

	private static void ReceivedAdEvent()
    {
        bannerCreated = true;

        if (isBannerForMenu && Application.loadedLevelName != "menuScene")
        {
            AdMobAndroid.hideBanner(true);
        }
	}
	
    private static void FailedToReceiveAdEvent(string error)
    {
        bannerCreated = false;
    }

    private static void InterstitialReceivedAdEvent()
    {
        if (forceShowAd)
        {
            ShowInterstitial();
        }
    }

    private static void InterstitialFailedToReceiveAdEvent(string error)
    {
        // A failed load drops the pending show, so a later load only caches the ad unless
        // forceShow is given again.
        forceShowAd = false;
    }
}
