/*
 * Wraps the Chartboost plugin: interstitials are cached and shown at the single location
 * CB_LOCATION, and more-apps pages are cached and shown on request. Init must run first, since it
 * registers the plugin handlers. Only the more-apps cache handler acts, raising moreAppsCached for
 * subscribers.
 */
using UnityEngine;

public delegate void ChartboostCachedMoreAppsHandler();

public class TPChartboostManager
{
	private const string CB_LOCATION = "cblocation";

    private const string CB_ANDROID_APP_ID = "YOUR_CHARTBOOST_ANDROID_APP_ID";
    private const string CB_ANDROID_APP_SIGNATURE = "YOUR_CHARTBOOST_ANDROID_APP_SIGNATURE";

    private const string CB_IOS_APP_ID = "YOUR_CHARTBOOST_IOS_APP_ID";
    private const string CB_IOS_APP_SIGNATURE = "YOUR_CHARTBOOST_IOS_APP_SIGNATURE";

    /// <summary>
    /// Raised from DidCacheMoreAppsEvent, and ClearAllEvents removes every subscriber at once.
    /// </summary>
    public static event ChartboostCachedMoreAppsHandler moreAppsCached;


	static TPChartboostManager()
	{
	}
			
	public static void Init()
	{        
        Chartboost.init(CB_ANDROID_APP_ID, CB_ANDROID_APP_SIGNATURE, CB_IOS_APP_ID, CB_IOS_APP_SIGNATURE, true);
        
        Chartboost.didCacheInterstitialEvent += DidCacheInterstitialEvent;
        Chartboost.didFailToCacheInterstitialEvent += DidFailToCacheInterstitialEvent;
        Chartboost.didCacheMoreAppsEvent += DidCacheMoreAppsEvent;
        Chartboost.didFailToCacheMoreAppsEvent += DidFailToCacheMoreAppsEvent;
        Chartboost.didFinishInterstitialEvent += DidFinishInterstitialEvent;
	}

    public static void ClearAllEvents()
    {
        moreAppsCached = null;
    }

    public static void CacheInterstitial()
	{
		// Skips the cache request when an interstitial for the location is already cached.
		if (!HasCachedInterstitial()) 
		{
			Chartboost.cacheInterstitial(CB_LOCATION);
		}
	}
	
	public static bool HasCachedInterstitial()
	{
		return Chartboost.hasCachedInterstitial(CB_LOCATION);
	}

    public static void DisplayAd()
    {
        Chartboost.showInterstitial(CB_LOCATION);		    
	}
	
	public static void CacheMoreApps()
	{
		Chartboost.cacheMoreApps();
	}
	
	public static void ShowMoreApps()
	{
		Chartboost.showMoreApps();
	}
	
    static void DidCacheInterstitialEvent(string location)
	{
    }

    static void DidFailToCacheInterstitialEvent(string location)
	{		
	}
	
    static void DidCacheMoreAppsEvent()
	{
        // The null check covers the case where nothing is subscribed or ClearAllEvents has run.
        if (moreAppsCached != null)
        {
            moreAppsCached();
        }
	}
	
	static void DidFailToCacheMoreAppsEvent()
	{
    }

    static void DidFinishInterstitialEvent(string location)
    {
    }
}
