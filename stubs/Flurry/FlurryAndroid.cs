// Stand-in for the Flurry Android analytics and ads plug-in's FlurryAndroid: there is no Flurry
// service here, so nothing is recorded and by default no ad space has an ad: fetchAdsForSpace and
// displayAd answer with FlurryAndroidManager.adNotAvailableForSpaceEvent. Only a test can make an ad
// available, by setting testAdAvailable. Events are raised synchronously.
public static class FlurryAndroid
{
	/// <summary>
	/// Host side: only tests set this. When true, fetchAdsForSpace raises adAvailableForSpaceEvent
	/// and displayAd shows the ad (which raises nothing, as no shown-ad event is used).
	/// </summary>
	public static bool testAdAvailable;

	public static void onStartSession(string apiKey, bool initializeAds, bool enableTestAds)
	{
	}

	public static void fetchAdsForSpace(string adSpace, FlurryAdPlacement adSize)
	{
		if (testAdAvailable)
			FlurryAndroidManager.RaiseAdAvailable(adSpace);
		else
			FlurryAndroidManager.RaiseAdNotAvailable(adSpace);
	}

	public static void displayAd(string adSpace, FlurryAdPlacement adSize, int timeout)
	{
		if (!testAdAvailable)
			FlurryAndroidManager.RaiseAdNotAvailable(adSpace);
	}
}
