// Stand-in for the Flurry Android analytics and ads plug-in's FlurryAndroid: there is no Flurry
// service here, so nothing is recorded and by default no ad space has an ad: fetchAdsForSpace and
// displayAd answer with FlurryAndroidManager.adNotAvailableForSpaceEvent. Only a test can make an ad
// available, by setting testAdAvailable. Events are raised synchronously. Flurry's server side pays
// a completed view: it queues the reward on the game's server (the stand-in in stubs/GameServer, when
// it runs). The game gives Flurry no user id, so the reward goes to the next player who asks.
public static class FlurryAndroid
{
	/// <summary>
	/// Host side: only tests set this. When true, fetchAdsForSpace raises adAvailableForSpaceEvent
	/// and displayAd shows the ad to its end and queues its reward (no shown-ad event is used).
	/// </summary>
	public static bool testAdAvailable;

	/// <summary>The coins a completed view pays (the game's own offer shows 20 by default).</summary>
	public const int viewRewardCoins = 20;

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
		else if (GameServer.address != null)
			GameServer.QueueNotification(null, "flurry", viewRewardCoins, 0, string.Empty, string.Empty);
	}
}
