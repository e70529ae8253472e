/*
 * Runs the game's ad and reward flows from one MonoBehaviour. Awake publishes the instance and
 * hooks boss-death and main-menu events. Start subscribes to Kiip, Chartboost and Flurry
 * callbacks, starts Tapjoy, Chartboost and Flurry, and launches the coroutines that show resume
 * ads and poll daily freebie counts. Boss kills drive session kill counting, interstitial choices
 * and the in-game free reward button, which falls back to a Kiip moment when no video is ready.
 * Per-type acceptance counts and daily freebie counts are restored by Initialize and written back
 * by GetJSONString, while WebModel requests refresh them and reward grants add coins or diamonds
 * through the player model.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AdsModel : MonoBehaviour
{
	/// <summary>
	/// Raised by the daily freebie success handler only when the stored sync day differs from
	/// today's day, so listeners hear once per new day rather than on every 3 second poll.
	/// </summary>
	public delegate void NewDailyFreebiesUpdatedDelegate();
	public static NewDailyFreebiesUpdatedDelegate newDailyFreebiesUpdatedDelegate;
	
	/// <summary>
	/// Set in Awake to whichever AdsModel woke last; the instance property returns it and is null
	/// before any Awake has run.
	/// </summary>
	private static AdsModel sharedInstance;
	public GameObject TapjoyComPrefab;
	/// <summary>
	/// Time of the last successful daily freebie fetch, restored by Initialize and saved by
	/// GetJSONString; while it still holds the default DateTime its Day is 1, so the poll treats
	/// any other day of the month as a new day.
	/// </summary>
	DateTime lastDailyFreebiesSyncTime;
	/// <summary>
	/// Remaining daily allowances per reward type, set from saved JSON, from the server poll and
	/// from the remaining value of each reward request; a 403 reward failure sets the matching one
	/// to 0.
	/// </summary>
	public int dailyCheckOutGamesCount = 0;
	public int dailyScratchCardCount = 0; //This value defines free scratch card counts.
	public int dailyInstantBattleCount = 0;
	
	/// <summary>
	/// How often each reward type's prompt was accepted, keyed by the reward type string; a missing
	/// key reads as 0 through EvtaZoAdsDoneCount, and the map is saved as a nested JSON object.
	/// </summary>
	private Dictionary<string,int> evtaZoAdsDoneCount = new Dictionary<string,int>(); 
	public static AdsModel instance
	{
		get
		{
			return sharedInstance;
		}
	}
	
	// Use this for initialization
	void Awake()
	{
		// Assigned before the subscriptions so handlers and other objects can reach this component
		// through instance; a second AdsModel waking later replaces it.
		sharedInstance = this;
		
					
		// These two subscriptions are removed in OnDestroy rather than OnDisable, so boss deaths
		// and menu changes still reach this object while it is disabled. Random.Range with int
		// arguments excludes the upper bound, so the session kill threshold set just below is 2, 3
		// or 4.
		BossScript.bossDeathDelegate += BossDeathHandler;
		HUD.mainMenuStateChangedDelegate += MainMenuStateChangedHandler;
		
		//What's the probability of showing ads after kills?
		sessionKillToShowAds = UnityEngine.Random.Range(2,5);
	}
	
	// Use this for initialization
	void Start ()
	{
        // Kiip callbacks are wired only when the server flag enables Kiip on Android or the app
        // runs on iOS; OnDisable repeats the same test to remove them, so both reads need to agree
        // for the removal to match.
        if (GameModel.instance.serverVars.enableKiipForAndroid || GameModel.IsIOS())
        {
            //Kiip
            Kiip.sessionFailedToStartEvent += sessionFailedToStartEvent;
            Kiip.sessionStartedEvent += sessionStartedEvent;
            Kiip.onSaveMomentFailedEvent += onSaveMomentFailedEvent;
            Kiip.onSaveMomentFinishedEvent += onSaveMomentFinishedEvent;
            Kiip.onContentEvent += onContentEvent;
            Kiip.onShowNotificationEvent += onShowNotificationEvent;
            Kiip.onClickNotificationEvent += onClickNotificationEvent;
            Kiip.onDismissNotificationEvent += onDismissNotificationEvent;
            Kiip.onShowModalEvent += onShowModalEvent;
            Kiip.onDismissModalEvent += onDismissModalEvent;
            Kiip.onShowPoptartEvent += onShowPoptartEvent;
            Kiip.onDismissPoptartEvent += onDismissPoptartEvent;
        }
		
		//Chartboost
		Chartboost.didCacheInterstitialEvent += didCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent += didFailToCacheInterstitialEvent;
		Chartboost.didFinishInterstitialEvent += didFinishInterstitialEvent;
		Chartboost.didCacheMoreAppsEvent += didCacheMoreAppsEvent;
		Chartboost.didFailToCacheMoreAppsEvent += didFailToCacheMoreAppsEvent;
		Chartboost.didFinishMoreAppsEvent += didFinishMoreAppsEvent;

		//Flurry
		FlurryAndroidManager.adAvailableForSpaceEvent += adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent += adNotAvailableForSpaceEvent;
		
		
		//Init plugins
		InitTapjoy();
		InitChartboost();
		InitFlurry();
		
		//Show startup ads if needed to promote more games
		if(!GameModel.instance.isNewGame)
			StartCoroutine(ShowResumeGameAdsSoon());
		
		
		//Check new daily freebies
		StartCoroutine(AdsModelLoop());
		
		//Add delegates
		PlayerModel.playerSyncedDelegate += PlayerSyncedHandler;
		
		//Fetch ad videos
		if (GameModel.instance.playerModel.playerInfo.IsACheapPlayer())
		{
			// Video prefetching happens only for players IsACheapPlayer accepts; the Flurry and
			// Tapjoy fetches are independent, so both may be loading at once, and the Amazon store
			// prefetches Tapjoy whatever the direct play flag says.
			if (GameModel.instance.serverVars.canDoFlurryVideo)
				FetchFlurryVideo();
			
			if (GameModel.instance.serverVars.canDoTapjoyDirectPlay||GameModel.isAmazonAppStore)
				FetchTapjoyVideoAd();
		}
		
		
		//Update flurry user cookie
		string tapjoyDeviceUserID = GameModel.instance.playerModel.playerInfo.deviceID;
		// A device ID of two characters or fewer skips this call; UpdateFlurryUserCookie repeats
		// the same check itself.
		if (tapjoyDeviceUserID!=null && tapjoyDeviceUserID.Length>2)
			UpdateFlurryUserCookie();
	}
	
	/// <summary>
	/// Mirrors the ad service subscriptions made in Start; the boss, menu and player-sync handlers
	/// stay attached until OnDestroy.
	/// </summary>
	void OnDisable()
	{
		
        if (GameModel.instance.serverVars.enableKiipForAndroid || GameModel.IsIOS())
        {
            //Kiip
            Kiip.sessionFailedToStartEvent -= sessionFailedToStartEvent;
            Kiip.sessionStartedEvent -= sessionStartedEvent;
            Kiip.onSaveMomentFailedEvent -= onSaveMomentFailedEvent;
            Kiip.onSaveMomentFinishedEvent -= onSaveMomentFinishedEvent;
            Kiip.onContentEvent -= onContentEvent;
            Kiip.onShowNotificationEvent -= onShowNotificationEvent;
            Kiip.onClickNotificationEvent -= onClickNotificationEvent;
            Kiip.onDismissNotificationEvent -= onDismissNotificationEvent;
            Kiip.onShowModalEvent -= onShowModalEvent;
            Kiip.onDismissModalEvent -= onDismissModalEvent;
            Kiip.onShowPoptartEvent -= onShowPoptartEvent;
            Kiip.onDismissPoptartEvent -= onDismissPoptartEvent;
        }
		
		//Chartboost
		Chartboost.didCacheInterstitialEvent -= didCacheInterstitialEvent;
		Chartboost.didFailToCacheInterstitialEvent -= didFailToCacheInterstitialEvent;
		Chartboost.didFinishInterstitialEvent -= didFinishInterstitialEvent;
		Chartboost.didCacheMoreAppsEvent -= didCacheMoreAppsEvent;
		Chartboost.didFailToCacheMoreAppsEvent -= didFailToCacheMoreAppsEvent;
		Chartboost.didFinishMoreAppsEvent -= didFinishMoreAppsEvent;
		
		//Flurry
		FlurryAndroidManager.adAvailableForSpaceEvent -= adAvailableForSpaceEvent;
		FlurryAndroidManager.adNotAvailableForSpaceEvent -= adNotAvailableForSpaceEvent;
	}
	
	/// <summary>
	/// Removes the three game-event subscriptions, including the player sync handler that Start
	/// added.
	/// </summary>
	void OnDestroy()
	{
		BossScript.bossDeathDelegate -= BossDeathHandler;
		HUD.mainMenuStateChangedDelegate -= MainMenuStateChangedHandler;
		PlayerModel.playerSyncedDelegate -= PlayerSyncedHandler;
	}
	
	/// <summary>
	/// Waits 3 seconds after Start, then, when the server allows startup ads, shows one Chartboost
	/// interstitial: the update announcement when the version comparison returns -1, otherwise
	/// startup ads for players judged cheap or hackers and a startup announcement for everyone
	/// else.
	/// </summary>
	IEnumerator ShowResumeGameAdsSoon()
	{
		yield return new WaitForSeconds(3f);
		//Show startup ads if needed to promote more games
		if (GameModel.instance.serverVars.canShowStartUpAds)
		{
			bool updateAnnouncementShown = false;
			//Update announcement
			if (!updateAnnouncementShown)
			{
				//Announce update if any
				int versionComparison = GHTool.CompareVersion(
					GameModel.instance.serverVars.latestVersion,
					GameModel.appVersion
					);
				// Only a result of exactly -1 selects the announcement; 0 or 1 fall through to the
				// startup branch below.
				if (versionComparison == -1)
				{
					//Show the update announcement
					updateAnnouncementShown = true;
					ShowChartboostAds(AdsType.StartUpUpdateAnnouncement);
				}
				
			}
			
			
			//Startup ads
			if (!updateAnnouncementShown)
			{
				// StartUpAds is one of the types ShowChartboostAds marks as rewardable on click;
				// StartUpAnnouncement for the other players is not.
				if (GameModel.instance.playerModel.playerInfo.IsACheapPlayer() || GameModel.instance.playerModel.playerInfo.IsHacker())
				{
					ShowChartboostAds(AdsType.StartUpAds);
				}
				else
				{
					ShowChartboostAds(AdsType.StartUpAnnouncement);
				}
				
			}
		}
	}
	
	
	/// <summary>
	/// Runs for the object's lifetime, every 3 seconds asking UpdateDailyFreebieCounts for an
	/// unforced check while connected; that method decides whether a request is actually sent.
	/// </summary>
	IEnumerator AdsModelLoop()
	{
		while (true)
		{
			yield return new WaitForSeconds(3f);
			if (GameModel.instance.isConnectedToGHServer)
			{
		       	UpdateDailyFreebieCounts(false);
			}
		}
	}
	
	/// <summary>
	/// True only when a scratch card allowance remains and the player is both connected and synced;
	/// the count is read through the static instance rather than this object.
	/// </summary>
	public bool HasFreeScratchCard()
	{
		bool returnValue = false;
		if (instance.dailyScratchCardCount>0 && GameModel.instance.isConnectedToGHServer && GameModel.instance.playerModel.playerInfoSynced)
		{
			returnValue = true;
		}
		return returnValue;
	}
	
	/// <summary>
	/// Restores state from JSON in the shape GetJSONString writes: the done-count map is cleared
	/// and refilled, then the three daily counts and the sync time are read. Null or empty input
	/// leaves every field untouched.
	/// </summary>
	public void Initialize(string iJSONString)
	{
		if (iJSONString!=null && iJSONString.Length>0)
		{
			Dictionary<string,object> data = MiniJSON2.Json.Deserialize(iJSONString) as Dictionary<string,object>;
			
			// Cleared before refilling so types absent from the saved data read as 0 instead of
			// keeping counts from an earlier load.
			evtaZoAdsDoneCount.Clear();
			if (data.ContainsKey("evtaZoAdsDoneCount"))
			{
				Dictionary<string,object> campaigns = data["evtaZoAdsDoneCount"] as Dictionary<string,object>;
				foreach (string key in campaigns.Keys)
				{
					// ToString then int.Parse accepts whatever numeric type the JSON parser
					// produced, e.g. a long 3 becomes "3" and then 3; a fractional value such as
					// 2.5 makes int.Parse throw.
					evtaZoAdsDoneCount[key] = int.Parse(campaigns[key].ToString());
				}
			}
			
			// Routed through SetDailyFreebieCountByServer, which maps each reward type string to
			// its field.
			SetDailyFreebieCountByServer(EvtaZoRewardType.CheckOutGames,GHTool.GetIntFromDict("dailyCheckOutGamesCount",data));
			SetDailyFreebieCountByServer(EvtaZoRewardType.FreeScratchCard,GHTool.GetIntFromDict("dailyScratchCardCount",data));
			SetDailyFreebieCountByServer(EvtaZoRewardType.InstantBattle,GHTool.GetIntFromDict("dailyInstantBattleCount",data));
			lastDailyFreebiesSyncTime = GHTool.GetDateTimeFromDict("lastDailyFreebiesSyncTime",data);
		}
	}
	
	void UpdateFlurryUserCookie()
	{
		Dictionary<string,string> userCookies = new Dictionary<string, string>();
		string tapjoyDeviceUserID = GameModel.instance.playerModel.playerInfo.deviceID;
		if (tapjoyDeviceUserID!=null && tapjoyDeviceUserID.Length>2)
			userCookies["advertising_id"] = tapjoyDeviceUserID;
	}
	
	public void NewGameInstalled()
	{
		
	}
	
	/// <summary>
	/// Writes the same keys Initialize reads, so the two must change together; the done-count map
	/// goes in as a nested object, and Initialize reads the sync time back with
	/// GHTool.GetDateTimeFromDict.
	/// </summary>
	public string GetJSONString()
	{
		Dictionary<string,object> data = new Dictionary<string, object>();
		
		//EvtaZo Ads
		data["evtaZoAdsDoneCount"] = evtaZoAdsDoneCount;
		
		//Daily Freebies
		data["dailyCheckOutGamesCount"] = dailyCheckOutGamesCount;
		
		//Free Scratch Card
		data["dailyScratchCardCount"] = dailyScratchCardCount;
		data["dailyInstantBattleCount"] = dailyInstantBattleCount;
		data["lastDailyFreebiesSyncTime"] = lastDailyFreebiesSyncTime;
		
		return MiniJSON2.Json.Serialize(data);
	}
	
	
	
	#region Tapjoy
	
	void OnEnable()
	{
	}
	
	/// <summary>
	/// Attaches the current thread to the Java VM before the Tapjoy calls, connects with the store
	/// and rating specific ID and key, and registers "AdsModel" as the callback handler, which the
	/// public single-string methods below such as FullScreenAdLoaded and ViewClosed serve.
	/// </summary>
	void InitTapjoy()
	{
		//For Unity 4.3 Bug
		AndroidJNI.AttachCurrentThread(); 
		//Tapjoy connect
		TapjoyPlugin.RequestTapjoyConnect(GetTapjoyAppID(), GetTapjoyAppSecretKey());
		//Enable logging
		TapjoyPlugin.EnableLogging(true);
		//Init callbacks
		TapjoyPlugin.SetCallbackHandler("AdsModel");
		//Update user id
		string tapjoyDeviceUserID = GameModel.instance.playerModel.playerInfo.deviceID;
		TapjoyPlugin.SetUserID(tapjoyDeviceUserID);
	}
	
	/// <summary>
	/// Picks one of four IDs by store first and rating second; GetTapjoyAppSecretKey and
	/// GetTapjoyCoinsCurrencyID make the same two-level choice, so all three stay paired for one
	/// build.
	/// </summary>
	public string GetTapjoyAppID()
	{
		string returnValue = string.Empty;
		
		if (GameModel.isAmazonAppStore)
		{
			if (GameModel.IsRatedR())
				returnValue = "TAPJOY_APP_ID_AMAZON_MATURE";
			else
				returnValue = "TAPJOY_APP_ID_AMAZON";
		}
		else
		{
			if (GameModel.IsRatedR())
				returnValue = "TAPJOY_APP_ID_MATURE";
			else
				returnValue = "TAPJOY_APP_ID";
		}
		
		return returnValue;
	}
	public string GetTapjoyAppSecretKey()
	{
		string returnValue = string.Empty;
		
		if (GameModel.isAmazonAppStore)
		{
			if (GameModel.IsRatedR())
				returnValue = "TAPJOY_SECRET_KEY_AMAZON_MATURE";
			else
				returnValue = "TAPJOY_SECRET_KEY_AMAZON";
		}
		else
		{
			if (GameModel.IsRatedR())
				returnValue = "TAPJOY_SECRET_KEY_MATURE";
			else
				returnValue = "TAPJOY_SECRET_KEY";
		}
		
		return returnValue;
	}
	/// <summary>
	/// Chooses by rating alone, unlike the ID getters, and reads the isRatedR field instead of
	/// calling IsRatedR.
	/// </summary>
	public string GetTapjoyEarnLink()
	{
		string returnValue = string.Empty;
		
		if(GameModel.isRatedR)
			returnValue = "https://www.tapjoy.com/discover?referrer=_evtazo_beattheboss3_mature";
		else
			returnValue = "https://www.tapjoy.com/discover?referrer=_evtazo_beattheboss3";

		return returnValue;
	}
	
	string GetTapjoyCoinsCurrencyID()
	{
		string returnValue = string.Empty;

		if (GameModel.isAmazonAppStore)
		{
			if (GameModel.IsRatedR())
				returnValue = "TAPJOY_CURRENCY_ID_AMAZON_MATURE";
			else
				returnValue = "TAPJOY_CURRENCY_ID_AMAZON";
		}
		else
		{
			if (GameModel.IsRatedR())
				returnValue = "TAPJOY_CURRENCY_ID_MATURE";
			else
				returnValue = "TAPJOY_CURRENCY_ID";
		}

		return returnValue;
	}
	
	/// <summary>
	/// Builds a yes/no panel from TapjoyComPrefab whose yes button opens the earn link and whose no
	/// button opens the offer wall. Fonts are assigned before any text is set; English gets fixed
	/// strings, while other languages reuse one localized string for both title and description.
	/// </summary>
	void ShowTapjoyCom()
	{
		GameObject aPanelGO = HUD.instance.panelModel.CreatePanel(TapjoyComPrefab);
		PanelScript aPanelScript = aPanelGO.GetComponent<PanelScript>();
		aPanelScript.yesButtonDelegate 	+= TapjoyComYesHandler;
		aPanelScript.noButtonDelegate 	+= TapjoyComNoHandler;
		
		FontModel aFontModel = GameModel.instance.fontModel;
		aFontModel.SetAlertPanelTitleFont(aPanelScript.title);
		aFontModel.SetAlertPanelDescriptionFont(aPanelScript.description);
		aFontModel.SetAlertPanelOkayFont(aPanelScript.yesButtonText);
		aFontModel.SetAlertPanelCancelFont(aPanelScript.noButtonText);
		
		if (GameModel.language == Language.English)
		{
			aPanelScript.SetTitle("Earn Free Diamonds");
			aPanelScript.SetDescription("Earn FREE Diamonds from Tapjoy.com?");
		}
		else
		{
			aPanelScript.SetTitle(Localization.GetLocalizedString(13));
			aPanelScript.SetDescription(Localization.GetLocalizedString(13)+" : Tapjoy.com");
		}
		
		aPanelScript.SetYesButtonText(Localization.GetLocalizedString(55));
		aPanelScript.SetNoButtonText(Localization.GetLocalizedString(92));
	}
	
	void TapjoyComYesHandler(PanelScript iPanelScript)
	{
		Application.OpenURL(GetTapjoyEarnLink());
	}
	
	/// <summary>
	/// Declining the earn link still opens the offer wall after a one second busy spinner, and
	/// flags a notification check for the next main menu state change.
	/// </summary>
	void TapjoyComNoHandler(PanelScript iPanelScript)
	{
		LoadingModel.instance.ShowBusySpinForDuration(1f);
		ShowTapjoyOfferWall();
		
		needToCheckNotificationOnMenuClosed = true;
	}
	/// <summary>
	/// Set by FullScreenAdLoaded, cleared by each fetch and by FullScreenAdError; after an ad is
	/// shown it stays true until the refetch 2 seconds later clears it.
	/// </summary>
	bool isTapjoyVideoFetched = false;
	/// <summary>
	/// Shows the prefetched ad and queues a new fetch 2 seconds later; with nothing fetched it only
	/// starts a fetch, so a first call on an empty cache shows nothing.
	/// </summary>
	public void ShowTapjoyDirectPlay()
	{
		if (isTapjoyVideoFetched)
		{
			TapjoyPlugin.ShowFullScreenAd();
			StartCoroutine(FetchTapjoyVideoAdSoon());
		}
		else
		{
			FetchTapjoyVideoAd();
		}
	}
	
	IEnumerator FetchTapjoyVideoAdSoon()
	{
		yield return new WaitForSeconds(2f);
		FetchTapjoyVideoAd();
	}

	/// <summary>
	/// Clears the ready flag before requesting, so CheckAndShowInGameFreeReward and
	/// ShowTapjoyDirectPlay wait for FullScreenAdLoaded; the request uses the coins currency ID.
	/// </summary>
	public void FetchTapjoyVideoAd()
	{
		isTapjoyVideoFetched = false;
		TapjoyPlugin.GetFullScreenAdWithCurrencyID(GetTapjoyCoinsCurrencyID());
	}
	
	public void FullScreenAdLoaded(string message)
	{
		isTapjoyVideoFetched = true;
		Debug.Log("GH: Tapjoy FullScreenAdLoaded:"+message);
	}
	
	public void FullScreenAdError(string message)
	{
		isTapjoyVideoFetched = false;
		Debug.Log("GH: Tapjoy FullScreenAdError:"+message);
	}
	
	public void ViewOpened(string message)
	{
		Debug.Log("GH: Tapjoy ViewOpened: "+message);
	}
	
	/// <summary>
	/// Any closed Tapjoy view triggers a fresh unread notification fetch.
	/// </summary>
	public void ViewClosed(string message)
	{
		Debug.Log("GH: Tapjoy ViewClosed: "+message);
		//Check notifications again
		NotificationModel.instance.GetUnreadNotifications();
	}

	public void ShowTapjoyOfferWall()
	{
		TapjoyPlugin.ShowOffers();		
	}
	
	#endregion

	#region Chartboost
	
	/// <summary>
	/// Passes Android and iOS credentials in one call; the Android pair depends on rating and
	/// store, the iOS pair on rating only.
	/// </summary>
	void InitChartboost()
	{
		Chartboost.init	(
			GetChartboostAndroidAppID(), 	GetChartboostAndroidSignature(),
			GetChartboostIOSAppID(), 	GetChartboostIOSSignature(),
			true 
			);
	}
	
	/// <summary>
	/// The enum name becomes the Chartboost location string, so renaming an AdsType member changes
	/// the location requested. BossDeath, FreeCoinAds, MoreGamesAds and StartUpAds arm the reward
	/// flag; other types leave it as it is, so a flag armed earlier and not yet consumed still pays
	/// on the next click.
	/// </summary>
	public void ShowChartboostAds(AdsType iAdsType)
	{
		if (GameModel.isTestMode)
			Debug.Log("Showing Chartboost Ads:"+iAdsType.ToString());
		
		
		if (iAdsType==AdsType.BossDeath ||
			iAdsType==AdsType.FreeCoinAds ||
			iAdsType==AdsType.MoreGamesAds || 
			iAdsType==AdsType.StartUpAds )
			needToRewardChartboost = true;
		Chartboost.showInterstitial(iAdsType.ToString());
	}
	
	public string GetChartboostIOSAppID()
	{
		string returnValue = "CHARTBOOST_IOS_APP_ID";

		if (GameModel.IsRatedR())
			returnValue = "CHARTBOOST_IOS_APP_ID_MATURE";
		
		return returnValue;
	}
	
	public string GetChartboostIOSSignature()
	{
		string returnValue = "CHARTBOOST_IOS_SIGNATURE";
		
		if (GameModel.IsRatedR())
			returnValue = "CHARTBOOST_IOS_SIGNATURE_MATURE";
		
		return returnValue;
	}
	
	/// <summary>
	/// Rating is tested first and store second, giving four IDs; GetChartboostAndroidSignature uses
	/// the same order and must return the matching signature.
	/// </summary>
	public string GetChartboostAndroidAppID()
	{
		string returnValue = string.Empty;
		
		if (GameModel.IsRatedR())
		{
			if (GameModel.isAmazonAppStore)
				returnValue = "CHARTBOOST_AMAZON_APP_ID_MATURE";
			else
				returnValue = "CHARTBOOST_ANDROID_APP_ID_MATURE";
		}
		else
		{
			if (GameModel.isAmazonAppStore)
				returnValue = "CHARTBOOST_AMAZON_APP_ID";
			else
				returnValue = "CHARTBOOST_ANDROID_APP_ID";
		}
		
		return returnValue;
	}
	
	public string GetChartboostAndroidSignature()
	{
		string returnValue = string.Empty;
		
		if (GameModel.IsRatedR())
		{
			if (GameModel.isAmazonAppStore)
				returnValue = "CHARTBOOST_AMAZON_SIGNATURE_MATURE";
			else
				returnValue = "CHARTBOOST_ANDROID_SIGNATURE_MATURE";
		}
		else
		{
			if (GameModel.isAmazonAppStore)
				returnValue = "CHARTBOOST_AMAZON_SIGNATURE";
			else
				returnValue = "CHARTBOOST_ANDROID_SIGNATURE";
		}
		
		return returnValue;
	}
	
	private void didCacheInterstitialEvent(string location)
	{
		Debug.Log("GH: Chartboost - didCacheInterstitialEvent: "+location);
	}
	
	private void didFailToCacheInterstitialEvent(string location)
	{
		Debug.Log("GH: Chartboost - didFailToCacheInterstitialEvent: "+location);
		
	}
	/// <summary>
	/// A reward is requested only when the reason is exactly "click" and the flag is armed; the
	/// flag is cleared at once, so one armed show pays at most once, and the server request waits 3
	/// seconds in RewardChartboostSoon. A close without a click leaves the flag armed.
	/// </summary>
	private void didFinishInterstitialEvent(string reason)
	{
		Debug.Log("GH: Chartboost - didFinishInterstitialEvent: "+reason);
		if (reason.Equals("click") && needToRewardChartboost)
		{
			StartCoroutine(RewardChartboostSoon());
			needToRewardChartboost = false;
		}
		
	}
	
	/// <summary>
	/// The server decides through RequestReward whether the check-out-games reward is granted; the
	/// coins themselves come from RequestRewardSuccessfulHandler.
	/// </summary>
	IEnumerator RewardChartboostSoon()
	{
		yield return new WaitForSeconds(3f);
		RequestReward(EvtaZoRewardType.CheckOutGames);
	}
	
	
	private void didCacheMoreAppsEvent()
	{
		Debug.Log("GH: Chartboost - didCacheMoreAppsEvent");
	}
	
	private void didFailToCacheMoreAppsEvent()
	{
		Debug.Log("GH: Chartboost - didFailToCacheMoreAppsEvent");
	}
	
	private void didFinishMoreAppsEvent(string reason)
	{
		Debug.Log("GH: Chartboost - didFinishMoreAppsEvent: "+reason);
	}

	#endregion
	
	#region Flurry
	
	/// <summary>
	/// Starts the Flurry session with a key chosen by rating first, then store.
	/// </summary>
	void InitFlurry()
	{
		FlurryAndroid.onStartSession(GetFlurryKey(), true, false); 
	}
	
	string GetFlurryKey()
	{
		if(GameModel.IsRatedR())
		{
			if (GameModel.isAmazonAppStore)
				return "FLURRY_API_KEY_AMAZON_MATURE";
			else
				return "FLURRY_API_KEY_MATURE";
		}
		else
		{
			if (GameModel.isAmazonAppStore)
				return "FLURRY_API_KEY_AMAZON";
			else
				return "FLURRY_API_KEY";
		}
	}
	
	/// <summary>
	/// The Amazon store gets the Amazon space name and other builds the Android one; the fetch and
	/// both display calls use this same result, so they always address one space.
	/// </summary>
	public static string GetFlurryAdsLocationString()
	{
		string returnValue = "BTB3Ads";
		if (GameModel.isAmazonAppStore)
			returnValue = "BTB3AmazonAds";
		else
			returnValue = "BTB3AndroidAds";
		
		return returnValue;
	}
	
	/// <summary>
	/// Displays only when an ad was fetched, but schedules a refetch 2 seconds later either way, so
	/// a call with nothing cached still starts loading one.
	/// </summary>
	public void ShowFlurryVideoAds()
	{
		if (isFlurryVideoFetched)
		{
			FlurryAndroid.displayAd(GetFlurryAdsLocationString(), FlurryAdPlacement.FULLSCREEN, 10);
		}
		
		StartCoroutine(FetchFlurryVideoSoon());
	}
	IEnumerator FetchFlurryVideoSoon()
	{
		yield return new WaitForSeconds(2);
		FetchFlurryVideo();
	}
	/// <summary>
	/// Set by adAvailableForSpaceEvent and FlurrySpaceDidReceiveAdEvent; cleared by each fetch and
	/// by both not-available callbacks.
	/// </summary>
	bool isFlurryVideoFetched = false;
	public void FetchFlurryVideo()
	{
		isFlurryVideoFetched = false;
		FlurryAndroid.fetchAdsForSpace(GetFlurryAdsLocationString(), FlurryAdPlacement.FULLSCREEN);
	}
	
	
	/// <summary>
	/// Displays after the given delay without checking isFlurryVideoFetched.
	/// </summary>
	IEnumerator ShowFlurryAdsSoon(float iDur)
	{
		yield return new WaitForSeconds(iDur);
		FlurryAndroid.displayAd(GetFlurryAdsLocationString(), FlurryAdPlacement.FULLSCREEN, 10);
	}
	
	void adAvailableForSpaceEvent(string adSpace)
	{
		Debug.Log("GH: Flurry adAvailableForSpaceEvent: "+adSpace);
		isFlurryVideoFetched = true;
	}
	/// <summary>
	/// When Flurry has no ad a Tapjoy video fetch starts as a fallback whatever the direct play
	/// flag says; DoInGameFreeReward only shows it when that flag is on.
	/// </summary>
	void adNotAvailableForSpaceEvent(string adSpace)
	{
		Debug.Log("GH: Flurry adNotAvailableForSpaceEvent: "+adSpace);
		isFlurryVideoFetched = false;
		FetchTapjoyVideoAd();
	}
	void FlurrySpaceDidReceiveAdEvent(string iString)
	{
		Debug.Log("GH: FlurrySpaceDidReceiveAdEvent: "+iString);
		isFlurryVideoFetched = true;
	}
	/// <summary>
	/// Same fallback to a Tapjoy fetch as adNotAvailableForSpaceEvent.
	/// </summary>
	void FlurrySpaceDidFailToReceiveAdEvent(string iString)
	{
		Debug.Log("GH: FlurrySpaceDidFailToReceiveAdEvent: "+iString);
		isFlurryVideoFetched = false;
		FetchTapjoyVideoAd();
	}
	/// <summary>
	/// Dismissing the Flurry ad triggers an unread notification fetch.
	/// </summary>
	void FlurrySpaceDidDismissEvent(string iString)
	{
		Debug.Log("GH: FlurrySpaceDidDismissEvent: "+ iString);
		//Show notifications as well
		NotificationModel.instance.GetUnreadNotifications();
	} 
	
	#endregion
	
	//Free Coin Ads
	
	public void DoNextFreeCoinAds()
	{
		//Do the next coin ADs, pay attention to the order
		bool isGettingReward = false;
		
		//Facebook
		if (!isGettingReward && EvtaZoAdsDoneCount(EvtaZoRewardType.LikeFacebook)<1)
		{
			// Prompts follow a fixed order, each blocking the later ones in the same call: e.g.
			// counts of LikeFacebook 1 and FollowTwitter 0 skip Facebook and show the Twitter
			// prompt.
			ShowEvtaZoAds(EvtaZoRewardType.LikeFacebook);
			isGettingReward = true;
		}
		
		//Twitter
		if (!isGettingReward && EvtaZoAdsDoneCount(EvtaZoRewardType.FollowTwitter)<1)
		{
			ShowEvtaZoAds(EvtaZoRewardType.FollowTwitter);
			isGettingReward = true;
		}
		
		//Check out more games
		if (!isGettingReward)
		{
			// Once Facebook and Twitter have each been accepted at least once, every call lands
			// here, flags a notification check for the next menu change and shows the
			// check-out-games ad.
			needToCheckNotificationOnMenuClosed = true;
			LoadingModel.instance.ShowBusySpinForDuration(1f);
			ShowEvtaZoAds(EvtaZoRewardType.CheckOutGames);
			isGettingReward = true;
		}
	}
	
	//Free Diamond Ads
	public void DoNextFreeDiamondAds()
	{
		// Same spinner and notification flag as the check-out path, then the Tapjoy offer wall
		// opens.
		needToCheckNotificationOnMenuClosed = true;
		LoadingModel.instance.ShowBusySpinForDuration(1f);
		ShowTapjoyOfferWall();
	}
	
	//Boss death ads
	IEnumerator ShowBossDeathAdsSoon()
	{
		// After a 1 second delay the rate prompt takes priority: it appears when no rating was
		// accepted yet, prompts remain, and the lifetime kill total is at least 20 and a multiple
		// of 10, e.g. at 20, 30 or 40 kills but not at 25.
		yield return new WaitForSeconds(1);
		bool showingGHAds = false;
		//Show rate game ads after 20 kills
		if (EvtaZoAdsDoneCount(EvtaZoRewardType.RateGame)<=0 &&
			GameModel.instance.playerModel.playerInfo.ratePromtCountLeft>0 &&
			GameModel.instance.playerModel.playerInfo.totalKillCount>=20 &&
			GameModel.instance.playerModel.playerInfo.totalKillCount%10==0
			)
		{
			ShowEvtaZoAds(EvtaZoRewardType.RateGame);
			showingGHAds = true;
		}
		// Otherwise only cheap players may get a BossDeath interstitial: none while this class's
		// sessionKillCount is below the threshold, always when GameModel's sessionKillCount equals
		// it, and else with the server's bossDeathAdsChance.
		if (!showingGHAds && GameModel.instance.playerModel.playerInfo.IsACheapPlayer())
		{
			bool needToShowAds = false;
			
			if (sessionKillCount<sessionKillToShowAds)
			{
				//Do not show ads if user player so little
			}
			else
				if (GameModel.instance.sessionKillCount==sessionKillToShowAds)
			{
				//First encounter, always show ads
				needToShowAds = true;
			}
			else
			{//Otherwise show ads according to probability
				// Random.value lies between 0 and 1, so a chance of 0.25 shows ads on about a
				// quarter of later kills and 0 shows none.
				if (UnityEngine.Random.value<GameModel.instance.serverVars.bossDeathAdsChance)
				{
					needToShowAds = true;
				}
			}
			
			//Show the ads if decieded.
			if (needToShowAds)
			{
				ShowChartboostAds(AdsType.BossDeath);
			}
		}
	}
	
	//Generic stuff
	public int EvtaZoAdsDoneCount(string iEvtaZoRewardType)
	{
		// Types never accepted count as 0, so they pass the <1 and <=0 tests in the prompt logic.
		if (evtaZoAdsDoneCount.ContainsKey(iEvtaZoRewardType))
			return evtaZoAdsDoneCount[iEvtaZoRewardType];
		return 0;
	}
	
	/// <summary>
	/// Only three reward types map to fields; any other type string leaves every count unchanged.
	/// </summary>
	public void SetDailyFreebieCountByServer(string iEvtaZoRewardType, int iNewCount)
	{
		if (iEvtaZoRewardType == EvtaZoRewardType.CheckOutGames)
			dailyCheckOutGamesCount = iNewCount;
		else if (iEvtaZoRewardType == EvtaZoRewardType.InstantBattle)
			dailyInstantBattleCount = iNewCount;
		else if (iEvtaZoRewardType == EvtaZoRewardType.FreeScratchCard)
			dailyScratchCardCount = iNewCount;
	}
	
	/// <summary>
	/// Social and rate prompts open an alert whose parameter1 holds the reward type and parameter2
	/// the URL, which EvtaZoAdsAcceptedHandler reads back. CheckOutGames shows a Tapjoy video on
	/// the Amazon store and a Chartboost FreeCoinAds interstitial elsewhere; None and unknown types
	/// do nothing.
	/// </summary>
	public void ShowEvtaZoAds(string iEvtaZoRewardType)
	{
		if (iEvtaZoRewardType == EvtaZoRewardType.None)
		{
		        //Do nothing
		}
        else if (iEvtaZoRewardType == EvtaZoRewardType.LikeFacebook)
		{
			string tTitle = "FACEBOOK";
			string tDescription = Localization.GetLocalizedString(4) + GameModel.instance.serverVars.freeCoinTaskRewardAmount + " " + Localization.GetLocalizedString(7) + "?";
			if (GameModel.isAmazonAppStore)
			{
				if (GameModel.language == Language.English)
					tDescription = "Visit us on Facebook for " + GameModel.instance.serverVars.freeCoinTaskRewardAmount+ " coins?";
				else
					tDescription = Localization.GetLocalizedString(4) + GameModel.instance.serverVars.freeCoinTaskRewardAmount + " " + Localization.GetLocalizedString(7) + "?";
			}
			
			PanelScript aPanelScript = HUD.instance.panelModel.CreateAlertPanel(
					EvtaZoAdsAcceptedHandler, EvtaZoAdsRejectedHandler,
					tTitle,
					tDescription
					);
			aPanelScript.parameter1 = iEvtaZoRewardType;
			aPanelScript.parameter2 = GetAdsURL(iEvtaZoRewardType);
			
			// Text is blanked, fonts assigned, then text written again; the rate and reward panels
			// below repeat this order so fonts are in place before the final strings.
			aPanelScript.SetDescription(string.Empty);
			aPanelScript.SetYesButtonText(string.Empty);
			
			FontModel aFontModel = GameModel.instance.fontModel;
			aFontModel.SetAlertPanelDescriptionFont(aPanelScript.description);
			aFontModel.SetAlertPanelOkayFont(aPanelScript.yesButtonText);
			
			aPanelScript.SetDescription(tDescription);
			aPanelScript.SetYesButtonText(Localization.GetLocalizedString(91));
		}
        else if (iEvtaZoRewardType == EvtaZoRewardType.RateGame)
		{
			string tTitle = Localization.GetLocalizedString(26);
			string tDescription = Localization.GetLocalizedString(27);
			PanelScript aPanelScript = HUD.instance.panelModel.CreateAlertPanel(
					EvtaZoAdsAcceptedHandler, EvtaZoAdsRejectedHandler,
					tTitle,
					tDescription
					);
			aPanelScript.parameter1 = iEvtaZoRewardType;
			aPanelScript.parameter2 = GetAdsURL(iEvtaZoRewardType);
			// Each shown rate prompt spends one remaining prompt whether or not the player
			// accepts, so ShowBossDeathAdsSoon stops asking once this reaches 0;
			// ResetRateGameCount sets it back to 3.
			GameModel.instance.playerModel.playerInfo.ratePromtCountLeft--;
			
			aPanelScript.SetTitle(string.Empty);
			aPanelScript.SetDescription(string.Empty);
			aPanelScript.SetYesButtonText(string.Empty);
			
			FontModel aFontModel = GameModel.instance.fontModel;
			aFontModel.SetAlertPanelTitleFont(aPanelScript.title);
			aFontModel.SetAlertPanelDescriptionFont(aPanelScript.description);
			aFontModel.SetAlertPanelOkayFont(aPanelScript.yesButtonText);
			
			aPanelScript.SetTitle(Localization.GetLocalizedString(26));
			aPanelScript.SetDescription(Localization.GetLocalizedString(27));
			aPanelScript.SetYesButtonText(Localization.GetLocalizedString(91));
		}
        else if (iEvtaZoRewardType == EvtaZoRewardType.FollowTwitter)
		{
			string tTitle = "Twitter";
			string tDescription = Localization.GetLocalizedString(Localization.GetLocalizedString(5)  + GameModel.instance.serverVars.freeCoinTaskRewardAmount + " " + Localization.GetLocalizedString(7) + "?");
			if (GameModel.isAmazonAppStore)
			{
				if (GameModel.language == Language.English)
					tDescription = "Check out our Twitter page for " + GameModel.instance.serverVars.freeCoinTaskRewardAmount + " coins?";
				else
					tDescription = Localization.GetLocalizedString(Localization.GetLocalizedString(5)  + GameModel.instance.serverVars.freeCoinTaskRewardAmount + " " + Localization.GetLocalizedString(7) + "?");
			}
			
			PanelScript aPanelScript = HUD.instance.panelModel.CreateAlertPanel(
					EvtaZoAdsAcceptedHandler, EvtaZoAdsRejectedHandler,
					tTitle,
					tDescription
					);
			aPanelScript.parameter1 = iEvtaZoRewardType;
			aPanelScript.parameter2 = GetAdsURL(iEvtaZoRewardType);
			
			aPanelScript.SetDescription(string.Empty);
			aPanelScript.SetYesButtonText(string.Empty);
			
			FontModel aFontModel = GameModel.instance.fontModel;
			aFontModel.SetAlertPanelDescriptionFont(aPanelScript.description);
			aFontModel.SetAlertPanelOkayFont(aPanelScript.yesButtonText);
			
			aPanelScript.SetDescription(tDescription);
			aPanelScript.SetYesButtonText(Localization.GetLocalizedString(91));
		}
        else if (iEvtaZoRewardType == EvtaZoRewardType.CheckOutGames)
		{
			if (GameModel.isAmazonAppStore)
				ShowTapjoyDirectPlay();
			else
				ShowChartboostAds(AdsType.FreeCoinAds);
		}
	}
	
	/// <summary>
	/// Creates the entry at 1 on first use, e.g. an empty map gives LikeFacebook 1, and a second
	/// call makes it 2.
	/// </summary>
	public void IncrementEvtaZoAdsDoneCount(string iEvtaZoRewardType)
	{
		if (evtaZoAdsDoneCount.ContainsKey(iEvtaZoRewardType))
			evtaZoAdsDoneCount[iEvtaZoRewardType] += 1;
		
		else
			evtaZoAdsDoneCount[iEvtaZoRewardType] = 1;
	}
	
	/// <summary>
	/// Zeroes an existing rate count without adding a missing key, which reads as 0 anyway, and
	/// allows three more prompts.
	/// </summary>
	public void ResetRateGameCount()
	{
		if (evtaZoAdsDoneCount.ContainsKey(EvtaZoRewardType.RateGame))
			evtaZoAdsDoneCount[EvtaZoRewardType.RateGame] = 0;
		GameModel.instance.playerModel.playerInfo.ratePromtCountLeft = 3;
	}
	
	public void ShowFacebookPage()
	{
		Application.OpenURL(GetAdsURL(EvtaZoRewardType.LikeFacebook));
	}
	
	public void ShowEvtaZoWebsite()
	{
		Application.OpenURL("https://social.example/studio-page");
	}
	
	/// <summary>
	/// RateGame's URL depends on device and store; types with no branch here, such as
	/// CheckOutGames, get an empty string.
	/// </summary>
	string GetAdsURL(string iEvtaZoRewardType)
	{
		string returnValue = string.Empty;

		if (iEvtaZoRewardType == EvtaZoRewardType.LikeFacebook)
			returnValue = "https://social.example/studio-page";
		else if (iEvtaZoRewardType == EvtaZoRewardType.RateGame)
		{
			returnValue = GetRateGameURL();
		}
		else if (iEvtaZoRewardType == EvtaZoRewardType.FollowTwitter)
			returnValue = "https://microblog.example/studio";
		
		return returnValue;
	}
	
	/// <summary>
	/// Counts the acceptance before opening the URL, so the prompt logic skips this type from now
	/// on even if nothing opens. Every accepted type except RateGame then receives the server's
	/// free coin amount after 2 seconds, directly through RewardPlayer rather than through
	/// RequestReward.
	/// </summary>
	void EvtaZoAdsAcceptedHandler(PanelScript iPanelScript)
	{
		string tEvtaZoRewardType = iPanelScript.parameter1.ToString();
		string tExternalURL = iPanelScript.parameter2.ToString();
		IncrementEvtaZoAdsDoneCount(tEvtaZoRewardType);
	 	Application.OpenURL(tExternalURL);

		if (tEvtaZoRewardType!= EvtaZoRewardType.RateGame)
			StartCoroutine(RewardPlayerEvtaZoAdsSoon(tEvtaZoRewardType));
	}	
	
	IEnumerator RewardPlayerEvtaZoAdsSoon(string iAdsType)
	{
		yield return new WaitForSeconds(2);
		RewardPlayer(iAdsType,GameModel.instance.serverVars.freeCoinTaskRewardAmount,0);
	}
	
	/// <summary>
	/// Returns with no sound or panel when both amounts are 0 or less. The description starts with
	/// one of two localized prefixes, chosen by type and, for Tapjoy, by whether diamonds are
	/// involved, then appends amounts, e.g. 50 coins and 2 diamonds give the prefix plus "50
	/// &lt;coin word&gt; &amp; 2 &lt;diamond word&gt;!". The panel is created before the currency
	/// is added.
	/// </summary>
	public void RewardPlayer(string iEvtaZoRewardType, float iCoinAmount, float iDiamondsAmount)
	{
		//Show progress
		if (iCoinAmount<=0 && iDiamondsAmount<=0)
			return;
		
		SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
		string aTitle = Localization.GetLocalizedString(168);
		string aDescription = string.Empty;
		if (iEvtaZoRewardType == EvtaZoRewardType.Tapjoy)
		{
			if (iCoinAmount>0 && iDiamondsAmount<=0)
				aDescription = Localization.GetLocalizedString(18);
			else
				aDescription = Localization.GetLocalizedString(24);
		}
		else if (iEvtaZoRewardType == EvtaZoRewardType.CheckOutGames)
		{
			aDescription = Localization.GetLocalizedString(18);
		}
		else
		{
			aDescription = Localization.GetLocalizedString(24);
		}
		
		if (iCoinAmount>0)
		{
			aDescription += iCoinAmount + " " + Localization.GetCoinString(iCoinAmount);
			if (iDiamondsAmount>0)
				aDescription += " & ";
			else
				aDescription += "!";
		}
		
		if (iDiamondsAmount>0)
		{
			aDescription += iDiamondsAmount + " " + Localization.GetDiamondString(iDiamondsAmount) + "!";
		}
		
		PanelScript aPanelScript = HUD.instance.panelModel.CreateAlertPanel(aTitle,aDescription);
		
		//Give diamonds rewards
		if (iDiamondsAmount>0)
			GameModel.instance.playerModel.AddDiamonds(iDiamondsAmount,5,IncomeType.Ads);
		
		//Give coin rewards
		if (iCoinAmount>0){
			GameModel.instance.playerModel.AddCoins(iCoinAmount,10,IncomeType.Ads);
		}
			
		aPanelScript.SetTitle(string.Empty);
		aPanelScript.SetDescription(string.Empty);
		aPanelScript.SetYesButtonText(string.Empty);
		
		FontModel aFontModel = GameModel.instance.fontModel;
		aFontModel.SetAlertPanelTitleFont(aPanelScript.title);
		aFontModel.SetAlertPanelDescriptionFont(aPanelScript.description);
		aFontModel.SetAlertPanelOkayFont(aPanelScript.yesButtonText);
		
		aPanelScript.SetTitle(aTitle);
		aPanelScript.SetDescription(aDescription);
		aPanelScript.SetYesButtonText(Localization.GetLocalizedString(91));
	}	
	
	/// <summary>
	/// The reward type doubles as the sender ID, so both handlers learn from iSenderID which type
	/// the response belongs to.
	/// </summary>
	public void RequestReward(string iEvtaZoRewardType)
	{
		WebModel.instance.RequestReward(
			iEvtaZoRewardType,
			RequestRewardSuccessfulHandler,
			RequestRewardFailedHandler,
			iEvtaZoRewardType
				);
	}
	
	
	
	
	/// <summary>
	/// Stores the server's remaining count for the type, e.g. remaining 2 for CheckOutGames sets
	/// dailyCheckOutGamesCount to 2, and pays coins only for CheckOutGames, using
	/// checkOutGameClickRewardAmount.
	/// </summary>
	void RequestRewardSuccessfulHandler(Dictionary<string,object> iResult, object iSenderID)
	{
		Debug.Log("GH: RequestRewardSuccessfulHander:"+
				  MiniJSON2.Json.Serialize(iResult));
		
		string tRewardType = iSenderID.ToString();
		int tRemaining = GHTool.GetIntFromDict("remaining",iResult);
		
		SetDailyFreebieCountByServer(tRewardType,tRemaining);
		if (tRewardType == EvtaZoRewardType.CheckOutGames)
		{
			RewardPlayer(tRewardType,GameModel.instance.serverVars.checkOutGameClickRewardAmount,0);
		}
	}
	
	/// <summary>
	/// Only error code "403" zeroes the type's daily count; other codes keep the local count. Any
	/// failure for CheckOutGames shows an alert panel whatever the code.
	/// </summary>
	void RequestRewardFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string,object> iResult, object iSenderID)
	{
		Debug.Log("GH: RequestRewardFailedfulHander("+iErrorCode+")"+iErrorMessage);
		
		if (iErrorCode == "403")
		{
			string tRewardType = iSenderID.ToString();
			
			//Reset the count to 0 if error is "no more remaining for today"!
			SetDailyFreebieCountByServer(tRewardType,0);
		}
		
		if (iSenderID.ToString() == EvtaZoRewardType.CheckOutGames)
		{
			PanelScript aPanelScript = HUD.instance.panelModel.CreateAlertPanel(string.Empty,string.Empty);
			
			FontModel aFontModel = GameModel.instance.fontModel;
			aFontModel.SetAlertPanelTitleFont(aPanelScript.title);
			aFontModel.SetAlertPanelDescriptionFont(aPanelScript.description);
			aFontModel.SetAlertPanelOkayFont(aPanelScript.yesButtonText);
				
			aPanelScript.SetTitle(Localization.GetLocalizedString(15));
			aPanelScript.SetDescription(Localization.GetLocalizedString(200));
			aPanelScript.SetYesButtonText(Localization.GetLocalizedString(91));
		}
	}
	
	/// <summary>
	/// Waits iDuration seconds before opening a plain alert with the given title and description.
	/// </summary>
	IEnumerator ShowEvtaZoAdsAcceptedPanelSoon(bool iIsDiamonds, float iCount, string iTitle, string iDescription, float iDuration)
	{
		yield return new WaitForSeconds(iDuration);
		PanelScript aPanelScript = HUD.instance.panelModel.CreateAlertPanel(iTitle,iDescription);
	}
	
	void EvtaZoAdsAcceptedClosePanelHandler(bool iIsDiamonds, float iCount)
	{
	}
	
	void EvtaZoAdsAcceptedFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string,object> iResult, object iSenderID)
	{
		Debug.Log("GH:EvtaZoAdsAcceptedFailedHandler("+iErrorCode+")"+iErrorMessage);
	}
	
	/// <summary>
	/// Declining only logs; the done count is unchanged, so the same prompt can come back next
	/// time.
	/// </summary>
	void EvtaZoAdsRejectedHandler(PanelScript iPanelScript)
	{
		Debug.Log(iPanelScript.parameter1 + " rejected!");
	}
	
	
	
	#region In Game Free Reward


	
	

	/// <summary>
	/// Drawn once in Awake as 2, 3 or 4; ShowBossDeathAdsSoon holds back interstitials until the
	/// session reaches it.
	/// </summary>
	int sessionKillToShowAds;
	private int sessionKillCount = 0;				//The kills in current app session
	/// <summary>
	/// Session kill count when the free coin button was last shown; CheckAndShowInGameFreeReward
	/// measures the gap from here.
	/// </summary>
	public int lastIGFRShownKillCount =0;
	
	/// <summary>
	/// For cheap players, shows the free coin button when the server allows boss death videos, at
	/// least inGameFreeRewardIgnoreCount kills passed since the last showing, and a Flurry video,
	/// or a Tapjoy video with direct play allowed, is cached; e.g. last shown at 4 kills with an
	/// ignore count of 3, kill 7 qualifies. Any failed test saves a Kiip moment instead.
	/// </summary>
	public void CheckAndShowInGameFreeReward()
	{
		PlayerInfo tPlayerInfo = GameModel.instance.playerModel.playerInfo;
		if (tPlayerInfo.IsACheapPlayer())
		{
			bool isIGFRReady = false;
			//Kill count and last shown count check
			if (GameModel.instance.serverVars.canShowBossDeathVideo &&
				sessionKillCount-lastIGFRShownKillCount>=tPlayerInfo.inGameFreeRewardIgnoreCount
				)
			{
				//Check if video fetched
				if (isFlurryVideoFetched || (GameModel.instance.serverVars.canDoTapjoyDirectPlay&&isTapjoyVideoFetched))
				{
					isIGFRReady = true;
				}
			}
			
			if (isIGFRReady)
			{
				// Recorded before the button appears, so the gap restarts whether the player takes
				// the reward or not.
				lastIGFRShownKillCount = sessionKillCount;
				HUD.instance.ShowFreeCoinButton();
			}
			else
			{		
				// Kiip ad fall back
				SaveKiipMoment ();
			}
		}
	}
	 

	/// <summary>
	/// Flurry wins when both videos are ready; with no Flurry ad and direct play off, nothing is
	/// shown.
	/// </summary>
	public void DoInGameFreeReward()
	{
		//Try flurry first
		if (isFlurryVideoFetched)
			ShowFlurryVideoAds();
		else if (GameModel.instance.serverVars.canDoTapjoyDirectPlay)
			ShowTapjoyDirectPlay();
	}
	
	/// <summary>
	/// Each ignored button raises by one the kills needed before the next offer; the count lives on
	/// PlayerInfo.
	/// </summary>
	public void IgnoreInGameFreeReward()
	{
		GameModel.instance.playerModel.playerInfo.inGameFreeRewardIgnoreCount++;
	}
	#endregion
	
	#region Daily Freebies
	
	/// <summary>
	/// A forced call always qualifies; an unforced one qualifies only when the stored sync day
	/// differs from today's day and local time is past 00:01, e.g. a poll at 00:00:30 on a new day
	/// waits and one at 00:01:30 sends. Nothing is sent until player info is synced.
	/// </summary>
	public void UpdateDailyFreebieCounts(bool iForced)
	{
		bool doUpdate = iForced;
		if (!doUpdate && lastDailyFreebiesSyncTime.Day != GameModel.instance.GetCurrentLocalDateTime().Day)
		{
			//Check if the server time is after 1 minute
			if (GameModel.instance.GetCurrentLocalDateTime().TimeOfDay>new TimeSpan(0,1,0))
			{
		       doUpdate = true;
			}
		}
		
		if (doUpdate && GameModel.instance.playerModel.playerInfoSynced)
		{
			// lastDailyFreebiesSyncTime moves only in the success handler, so on a new day each 3
			// second poll past 00:01 sends again until a request succeeds.
			WebModel.instance.UpdateDailyFreebieCounts(UpdateDailyFreebieCountsSuccessfulHandler, UpdateDailyFreebieCountsFailedHandler, null);
		}
	}
	
	
	/// <summary>
	/// Server keys differ from the saved JSON keys: check_out_games, free_scratch_card and
	/// instant_battle fill the three counts. The day test runs before the sync time is updated, so
	/// listeners are told only on the first success of a new day.
	/// </summary>
	void UpdateDailyFreebieCountsSuccessfulHandler(Dictionary<string,object> iResult, object iSenderID)
	{
		if (GameModel.isTestMode)
			Debug.Log("GH: UpdateDailyFreebieCountsSuccessfulHander:"+MiniJSON2.Json.Serialize(iResult));
		dailyCheckOutGamesCount = GHTool.GetIntFromDict("check_out_games",iResult);
		dailyScratchCardCount = GHTool.GetIntFromDict("free_scratch_card",iResult);
		dailyInstantBattleCount = GHTool.GetIntFromDict("instant_battle",iResult);
		
		//Notify HUD
		if (lastDailyFreebiesSyncTime.Day != GameModel.instance.GetCurrentLocalDateTime().Day)
		{
			//Freebie amount updated;
			if (newDailyFreebiesUpdatedDelegate!=null)
				newDailyFreebiesUpdatedDelegate();
		}
		
		lastDailyFreebiesSyncTime = GameModel.instance.GetCurrentLocalDateTime();

	}
	
	/// <summary>
	/// Failure only logs; the sync time stays old, so the next unforced poll that passes the day
	/// test retries.
	/// </summary>
	void UpdateDailyFreebieCountsFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string,object> iResult, object iSenderID)
	{
		Debug.LogError("GH: UpdateDailyFreebieCountsFailedfulHander("+iErrorCode+")"+iErrorMessage);
	}
	#endregion
	
	#region helper methods
	
	

	
	public string GetAndroidPubKey()
	{
		string tReturnValue = string.Empty;
		
		return tReturnValue;
		
	}
	
	/// <summary>
	/// Package ID chosen by the isRatedR field; GetRateGameURL and OpenAppInAppStore build store
	/// links from it.
	/// </summary>
	public string GetAndroidAppID()
	{
		if (GameModel.isRatedR)
			return "com.gartatro.beattheboss3r";
		return "com.gartatro.beattheboss3";
		
	}
	
	public string GetAppleID()
	{
		if (GameModel.isRatedR)
			return "APPLE_APP_ID_MATURE";
		else
			return "APPLE_APP_ID";
	}
	
	/// <summary>
	/// Picks a store search link by device type and, on Android, by store.
	/// </summary>
	public void OpenMoreGamesLink()
	{
		string tLink = string.Empty;
		if (GameModel.deviceType == DeviceType.iOS)
		{
			tLink = "itms://itunes.com/apps/gartatro";
		}
		else if (GameModel.deviceType == DeviceType.android)
		{
			if (!GameModel.isAmazonAppStore)
				tLink = "market://search?q=gartatro";
			else
				tLink = "amzn://apps/android?s=gartatro";
		}
		
		Application.OpenURL(tLink);
	}
	
	/// <summary>
	/// iOS builds a review link from GetAppleID; Android builds a market or amzn link from
	/// GetAndroidAppID depending on the store.
	/// </summary>
	public string GetRateGameURL()
	{
		string returnValue = string.Empty;
		if (GameModel.deviceType == DeviceType.iOS)
		{
			string tAppID = GetAppleID();
			returnValue = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id="+tAppID+"&pageNumber=0&sortOrdering=1&type=Purple+Software&mt=8";
		}
		else if (GameModel.deviceType == DeviceType.android)
		{
			string tAppID = GetAndroidAppID();
			if (!GameModel.isAmazonAppStore)
				returnValue = "market://details?id="+tAppID;
			else
				returnValue = "amzn://apps/android?p="+tAppID;
		}
		
		return returnValue;
	}

	/// <summary>
	/// Builds a market link regardless of device or store, without the branches GetRateGameURL
	/// uses.
	/// </summary>
	public void OpenAppInAppStore()
	{
		string tLink = string.Empty;
		string tAppID = GetAndroidAppID();
		tLink = "market://details?id="+tAppID;

		Application.OpenURL(tLink);
	}
	
	
	#endregion
				
	#region Event Handlers
	
	/// <summary>
	/// The session count rises first, so both the ad coroutine and the free reward check see the
	/// new value; the interstitial choice runs 1 second later, the free reward check at once.
	/// </summary>
	private void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		sessionKillCount++;//Log count for current session
		StartCoroutine(ShowBossDeathAdsSoon());
		CheckAndShowInGameFreeReward();
	}
	/// <summary>
	/// Forces a daily freebie request whenever player info syncs, bypassing the day test.
	/// </summary>
	void PlayerSyncedHandler(bool iFirstTimeSynced)
	{
		UpdateDailyFreebieCounts(true);//Update status when player info synced.
	}
	/// <summary>
	/// Any main menu change, open or closed, consumes the flag; the notification fetch then runs 3
	/// seconds later.
	/// </summary>
	void MainMenuStateChangedHandler(bool iIsMainMenuOpen)
	{
		if (needToCheckNotificationOnMenuClosed)
		{
			Debug.Log("GH: Checking Ads Rewards...");
			needToCheckNotificationOnMenuClosed = false;
			StartCoroutine(CheckNotificationSoon());
		}
	}
	/// <summary>
	/// Armed by the offer wall and check-out-games paths, consumed by MainMenuStateChangedHandler.
	/// </summary>
	bool needToCheckNotificationOnMenuClosed = false;
	/// <summary>
	/// Armed by ShowChartboostAds for rewardable types, consumed only by a click finish in
	/// didFinishInterstitialEvent.
	/// </summary>
	bool needToRewardChartboost = false;
	
	IEnumerator CheckNotificationSoon()
	{
		yield return new WaitForSeconds(3);
		NotificationModel.instance.GetUnreadNotifications();
	}
	
	
	/// <summary>
	/// Names the moment after the current weapon's English name plus " Kill" and passes a random
	/// value from 40 to 99, since the int Range excludes 100; with no weapon info nothing is saved.
	/// </summary>
	public void SaveKiipMoment()
	{
        //Determine kiip money
        WeaponID tWeaponId = PlayScene.instance.GetCurrentWeaponID();
        WeaponInfo tWeaponInfo = GameModel.instance.weaponModel.GetWeaponInfo(tWeaponId);
        if (tWeaponInfo == null)
            return;

        string tMomentName = tWeaponInfo.GetWeaponEnglishName();
        int tReward = UnityEngine.Random.Range(40, 100);
        Kiip.saveMoment(tMomentName + " Kill", tReward);
        Debug.Log("saving kiip moment!");
	}
	#endregion
	
	
	
	#region Kiip
	void sessionFailedToStartEvent(string param)
	{
		Debug.Log ("GH: Kiip sessionFailedToStartEvent: "+param);
	}
	void sessionStartedEvent()
	{
		Debug.Log ("GH: Kiip sessionStartedEvent");
	}
	
	void onSaveMomentFailedEvent(string param)
	{
		Debug.Log ("GH: Kiip onSaveMomentFailedEvent: "+param);
	}
	
	void onSaveMomentFinishedEvent()
	{
		Debug.Log ("GH: Kiip onSaveMomentFinishedEvent");
	}
	
	/// <summary>
	/// Kiip content pays diamonds only, its quantity passed as the diamond amount; a quantity of 0
	/// or less makes RewardPlayer return without a panel.
	/// </summary>
	void onContentEvent(Kiip.Content content)
	{
		Debug.Log ("GH: Kiip onContentEvent: "+content);
		
		RewardPlayer(EvtaZoRewardType.Kiip,0,content.quantity);
	}
	
	void onSwarmEvent(string id)
	{
		Debug.Log ("GH: Kiip onSwarmEvent: "+id);
	}
	
	void onShowNotificationEvent()
	{
		Debug.Log ("GH: Kiip onShowNotificationEvent");
	}

	void onClickNotificationEvent()
	{
		Debug.Log ("GH: Kiip onClickNotificationEvent");
	}
	
	void onDismissNotificationEvent()
	{
		Debug.Log ("GH: Kiip onDismissNotificationEvent");
	}
	
	void onShowModalEvent()
	{
		Debug.Log ("GH: Kiip onShowModalEvent");
	}
	
	void onDismissModalEvent()
	{
		Debug.Log ("GH: Kiip onDismissModalEvent");
	}
	
	void onShowPoptartEvent()
	{
		Debug.Log ("GH: Kiip onShowPoptartEvent");
	}
	
	void onDismissPoptartEvent()
	{
		Debug.Log ("GH: Kiip onDismissPoptartEvent");
	}
	#endregion
}
