// Stand-in for the Chartboost ad plug-in: there is no ad service here, so by default no
// interstitial is ever cached and showInterstitial answers with didFailToCacheInterstitialEvent.
// Only a test can make an ad show, by setting testAdFinishReason. Events are raised synchronously.
using System;

public static class Chartboost
{
	/// <summary>
	/// Host side: only tests set this. Null (the default): no ad is available. Otherwise
	/// showInterstitial caches and shows an ad, which finishes with this reason ("click" or "close"):
	/// didCacheInterstitialEvent(location), then didFinishInterstitialEvent(reason).
	/// </summary>
	public static string testAdFinishReason;

	public static event Action<string> didCacheInterstitialEvent;
	public static event Action<string> didFailToCacheInterstitialEvent;
	public static event Action<string> didFinishInterstitialEvent;
	public static event Action didCacheMoreAppsEvent;
	public static event Action didFailToCacheMoreAppsEvent;
	public static event Action<string> didFinishMoreAppsEvent;

	public static void init(string appId, string appSignature, string iosAppId, string iosAppSignature, bool flag)
	{
	}

	public static void showInterstitial(string location)
	{
		string aReason = testAdFinishReason;
		if (aReason == null)
		{
			if (didFailToCacheInterstitialEvent != null)
				didFailToCacheInterstitialEvent(location);
			return;
		}

		if (didCacheInterstitialEvent != null)
			didCacheInterstitialEvent(location);
		if (didFinishInterstitialEvent != null)
			didFinishInterstitialEvent(aReason);
	}
}
