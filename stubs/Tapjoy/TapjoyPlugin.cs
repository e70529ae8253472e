// Stand-in for the Tapjoy plug-in's TapjoyPlugin: there is no Tapjoy service here, so nothing is
// recorded and by default no full-screen ad is ever loaded: GetFullScreenAdWithCurrencyID and
// ShowFullScreenAd answer with the FullScreenAdError message, sent (synchronously, like the
// plug-in's UnitySendMessage) to the GameObject named in SetCallbackHandler. The offer wall has no
// failure message, so ShowOffers then does nothing. Only a test can make an ad available, by
// setting testAdAvailable. Tapjoy's server side pays a completed view: it queues the reward on the
// game's server (the stand-in in stubs/GameServer, when it runs) for the user id the game set.
using UnityEngine;

public static class TapjoyPlugin
{
	/// <summary>
	/// Host side: only tests set this. When true, GetFullScreenAdWithCurrencyID loads an ad
	/// (FullScreenAdLoaded), ShowFullScreenAd shows the loaded ad to its end (ViewOpened, the
	/// reward queued on the server, then ViewClosed) and ShowOffers shows the offer wall and closes
	/// it (ViewOpened, then ViewClosed).
	/// </summary>
	public static bool testAdAvailable;

	/// <summary>The coins a completed view pays (the game's own offer shows 20 by default).</summary>
	public const int viewRewardCoins = 20;

	static string callbackHandlerName;
	static string userID;
	static bool isFullScreenAdLoaded;

	public static void RequestTapjoyConnect(string appID, string secretKey)
	{
	}

	public static void EnableLogging(bool enable)
	{
	}

	public static void SetCallbackHandler(string handlerName)
	{
		callbackHandlerName = handlerName;
	}

	public static void SetUserID(string userID)
	{
		TapjoyPlugin.userID = userID;
	}

	public static void GetFullScreenAdWithCurrencyID(string currencyID)
	{
		isFullScreenAdLoaded = testAdAvailable;
		if (isFullScreenAdLoaded)
			Send("FullScreenAdLoaded", "full screen ad loaded");
		else
			Send("FullScreenAdError", "no full screen ad available");
	}

	public static void ShowFullScreenAd()
	{
		if (!isFullScreenAdLoaded)
		{
			Send("FullScreenAdError", "no full screen ad loaded");
			return;
		}

		isFullScreenAdLoaded = false;
		Send("ViewOpened", "full screen ad");
		if (GameServer.address != null)
			GameServer.QueueNotification(userID, "tapjoy", viewRewardCoins, 0, string.Empty, string.Empty);
		Send("ViewClosed", "full screen ad");
	}

	public static void ShowOffers()
	{
		if (!testAdAvailable)
			return;
		Send("ViewOpened", "offer wall");
		Send("ViewClosed", "offer wall");
	}

	static void Send(string methodName, string message)
	{
		if (string.IsNullOrEmpty(callbackHandlerName))
			return;
		GameObject aHandler = GameObject.Find(callbackHandlerName);
		if (aHandler != null)
			aHandler.SendMessage(methodName, message, SendMessageOptions.DontRequireReceiver);
	}
}
