using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// In-app purchases: the coin and diamond packs with their amounts and prices, the store purchase,
/// the timed IAP sale and the first-purchase bonus, and the funds check that offers the funding
/// pop-up when the player is short.
/// The sale starts the first time the player is shown the bank (SetBankHasBeenShown) and runs for
/// IAP_SALES_DURATION; an app update clears its start so the next bank visit starts a new one. A
/// sale still on when the game starts again is announced with the IAP sales panel. The
/// first-purchase bonus is on while the player has bought nothing. During either, packs give
/// IAP_PROMOTION_MULTIPLIER times their amount.
/// </summary>
public class IAPModel : MonoBehaviour
{
	#region Properties
	public delegate void IAPLoadedDelegate();
	public delegate void IAPSalesStateChangedDelegate(bool iIsIAPSalesOn, bool iIsFirstTimeBonus);
	public delegate void IAPSalesTickDelegate(TimeSpan iTimeLeft);

	public static IAPLoadedDelegate iAPLoadedDelegate;
	public static IAPSalesStateChangedDelegate iAPSalesStateChangedDelegate;
	public static IAPSalesTickDelegate iAPSalesTickDelegate;

	public static IAPModel instance
	{
		get
		{
			// GameModel.Awake already calls in, so the model is found even before its own Awake ran.
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(IAPModel)) as IAPModel;
			}
			return sharedInstance;
		}
	}

	private static IAPModel sharedInstance;

	public bool isIAPSalesOn { get; private set; }

	private const float IAP_PROMOTION_MULTIPLIER = 1.5f;
	private const float MINUTES_PER_SPEED_UP_DIAMOND = 10f;
	private static readonly TimeSpan IAP_SALES_DURATION = TimeSpan.FromHours(24);

	private bool isFirstTimeBonusOn;
	private bool hasCheckedIAPSalesAnnouncement = false;
	private bool isIAPLoaded;
	private Dictionary<IAPItem, string> storeFormattedPrices = new Dictionary<IAPItem, string>();

	private bool isPurchasing;
	private IAPItem pendingIAPItem;
	private IAPConvertType pendingIAPConvertType = IAPConvertType.None;
	private string pendingIAPConvertNote = string.Empty;
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		sharedInstance = this;

		StoreBillingManager.billingSupportedEvent += BillingSupportedHandler;
		StoreBillingManager.queryProductsSucceededEvent += QueryProductsSucceededHandler;
		StoreBillingManager.queryProductsFailedEvent += QueryProductsFailedHandler;
		StoreBillingManager.purchaseSucceededEvent += PurchaseSucceededHandler;
		StoreBillingManager.purchaseFailedEvent += PurchaseFailedHandler;
	}

	private void Start()
	{
		StoreBilling.init(AdsModel.instance.GetAndroidPubKey());
		this.StartCoroutine(IAPSalesLoop());
	}

	private void OnDestroy()
	{
		StoreBillingManager.billingSupportedEvent -= BillingSupportedHandler;
		StoreBillingManager.queryProductsSucceededEvent -= QueryProductsSucceededHandler;
		StoreBillingManager.queryProductsFailedEvent -= QueryProductsFailedHandler;
		StoreBillingManager.purchaseSucceededEvent -= PurchaseSucceededHandler;
		StoreBillingManager.purchaseFailedEvent -= PurchaseFailedHandler;

		if (sharedInstance == this)
		{
			sharedInstance = null;
		}
	}
	#endregion

	#region IAP Items
	/// <summary>
	/// Coins or diamonds in a pack. Each currency's packs rise in amount in enum order, which
	/// FundingPanelScript relies on when it looks for the first pack that covers a need. The amounts
	/// are even, so the promotion's 1.5 times stays a whole number.
	/// </summary>
	public static int GetIAPAmount(IAPItem iIAPItem)
	{
		switch (iIAPItem)
		{
			case IAPItem.coins1: return 1000;
			case IAPItem.coins2: return 3500;
			case IAPItem.coins3: return 6500;
			case IAPItem.coins4: return 14000;
			case IAPItem.coins5: return 37500;
			case IAPItem.coins6: return 100000;
			case IAPItem.diamonds1: return 10;
			case IAPItem.diamonds2: return 32;
			case IAPItem.diamonds3: return 56;
			case IAPItem.diamonds4: return 120;
			case IAPItem.diamonds5: return 260;
			case IAPItem.diamonds6: return 700;
		}
		return 0;
	}

	/// <summary>
	/// The built-in price, shown until the store has answered with its own prices.
	/// </summary>
	public static string GetDefaultFormattedPrice(IAPItem iIAPItem)
	{
		switch (iIAPItem)
		{
			case IAPItem.coins1:
			case IAPItem.diamonds1:
				return "$0.99";
			case IAPItem.coins2:
			case IAPItem.diamonds2:
				return "$2.99";
			case IAPItem.coins3:
			case IAPItem.diamonds3:
				return "$4.99";
			case IAPItem.coins4:
			case IAPItem.diamonds4:
				return "$9.99";
			case IAPItem.coins5:
			case IAPItem.diamonds5:
				return "$19.99";
			case IAPItem.coins6:
			case IAPItem.diamonds6:
				return "$49.99";
		}
		return string.Empty;
	}

	/// <summary>
	/// The store's price in the player's currency once the store has listed the pack, the built-in
	/// price before that.
	/// </summary>
	public string GetIAPFormattedPrice(IAPItem iIAPItem)
	{
		string price;
		if (isIAPLoaded && storeFormattedPrices.TryGetValue(iIAPItem, out price))
		{
			return price;
		}
		return GetDefaultFormattedPrice(iIAPItem);
	}

	private static bool IsDiamondItem(IAPItem iIAPItem)
	{
		return iIAPItem >= IAPItem.diamonds1 && iIAPItem <= IAPItem.diamonds6;
	}

	/// <summary>
	/// The store product id of a pack: the app's package id followed by the pack's name.
	/// </summary>
	private static string GetProductID(IAPItem iIAPItem)
	{
		return AdsModel.instance.GetAndroidAppID() + "." + iIAPItem;
	}

	private static bool TryGetIAPItem(string iProductID, out IAPItem oIAPItem)
	{
		foreach (IAPItem item in Enum.GetValues(typeof(IAPItem)))
		{
			if (GetProductID(item) == iProductID)
			{
				oIAPItem = item;
				return true;
			}
		}
		oIAPItem = IAPItem.coins1;
		return false;
	}
	#endregion

	#region Sales
	/// <summary>
	/// The factor the packs' amounts get while a sale or the first-purchase bonus is on, 1 otherwise.
	/// </summary>
	public float GetIAPPromotionMultiplier()
	{
		if (isIAPSalesOn || isFirstTimeBonusOn)
		{
			return IAP_PROMOTION_MULTIPLIER;
		}
		return 1f;
	}

	/// <summary>
	/// The first time the bank or the funding pop-up is shown (since install or since the last
	/// update), the IAP sale starts.
	/// </summary>
	public void SetBankHasBeenShown()
	{
		// A player already at the bank needs no announcement of the sale.
		hasCheckedIAPSalesAnnouncement = true;
		PlayerInfo playerInfo = GameModel.instance.playerModel.playerInfo;
		if (playerInfo.iAPSalesStartTime == DateTime.MinValue)
		{
			playerInfo.iAPSalesStartTime = GameModel.instance.GetCurrentUTCDateTime();
			UpdateIAPSalesState();
		}
	}

	/// <summary>
	/// Called when the app was updated: the next bank visit starts a new sale.
	/// </summary>
	public void ResetIAPSalesTimeByUpdate()
	{
		GameModel.instance.playerModel.playerInfo.iAPSalesStartTime = DateTime.MinValue;
		UpdateIAPSalesState();
	}

	private IEnumerator IAPSalesLoop()
	{
		while (true)
		{
			UpdateIAPSalesState();
			AnnounceRunningIAPSales();
			if (isIAPSalesOn && iAPSalesTickDelegate != null)
			{
				iAPSalesTickDelegate(GetIAPSalesTimeLeft());
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// A sale still running when the game starts (begun in an earlier session) is announced once
	/// with the IAP sales panel, which leads to the Store tab.
	/// </summary>
	private void AnnounceRunningIAPSales()
	{
		if (hasCheckedIAPSalesAnnouncement || GameModel.instance == null || !GameModel.instance.isGameLoaded || HUD.instance == null)
		{
			return;
		}
		hasCheckedIAPSalesAnnouncement = true;
		if (isIAPSalesOn)
		{
			HUD.instance.panelModel.CreateIAPSalesPanel();
		}
	}

	private TimeSpan GetIAPSalesTimeLeft()
	{
		DateTime startTime = GameModel.instance.playerModel.playerInfo.iAPSalesStartTime;
		if (startTime == DateTime.MinValue)
		{
			return TimeSpan.Zero;
		}

		// A clock set back before the start shows the full duration, not more.
		TimeSpan timeLeft = IAP_SALES_DURATION - (GameModel.instance.GetCurrentUTCDateTime() - startTime);
		if (timeLeft < TimeSpan.Zero)
		{
			timeLeft = TimeSpan.Zero;
		}
		else if (timeLeft > IAP_SALES_DURATION)
		{
			timeLeft = IAP_SALES_DURATION;
		}
		return timeLeft;
	}

	/// <summary>
	/// Tells the listeners the sale state as it is now, also when it has not changed: the store
	/// tiles are made after the first check and would otherwise miss a sale already on.
	/// </summary>
	public void ReportIAPSalesState()
	{
		UpdateIAPSalesState(true);
	}

	private void UpdateIAPSalesState()
	{
		UpdateIAPSalesState(false);
	}

	/// <summary>
	/// Works out whether the sale and the first-purchase bonus are on and tells the listeners when
	/// either has changed (or always, with iReportUnchanged).
	/// </summary>
	private void UpdateIAPSalesState(bool iReportUnchanged)
	{
		if (GameModel.instance == null || GameModel.instance.playerModel == null || GameModel.instance.playerModel.playerInfo == null)
		{
			return;
		}

		bool salesOn = GetIAPSalesTimeLeft() > TimeSpan.Zero;
		bool firstTimeBonusOn = GameModel.instance.playerModel.playerInfo.IsACheapPlayer();

		if (iReportUnchanged || salesOn != isIAPSalesOn || firstTimeBonusOn != isFirstTimeBonusOn)
		{
			isIAPSalesOn = salesOn;
			isFirstTimeBonusOn = firstTimeBonusOn;
			if (iAPSalesStateChangedDelegate != null)
			{
				iAPSalesStateChangedDelegate(isIAPSalesOn, isFirstTimeBonusOn);
			}
		}
	}
	#endregion

	#region Spending
	/// <summary>
	/// True when the player has the coins (or diamonds) to spend. Otherwise the funding pop-up
	/// offers the packs that cover the shortfall; buying one there credits it and then carries out
	/// the purchase named by iIAPConvertType and iIAPConvertNote.
	/// </summary>
	public bool CheckIfHaveEnoughToSpend(bool iIsDiamond, float iAmount, IAPConvertType iIAPConvertType, string iIAPConvertNote)
	{
		PlayerInfo playerInfo = GameModel.instance.playerModel.playerInfo;
		float balance = iIsDiamond ? playerInfo.GetDiamonds() : playerInfo.GetCoins();
		if (balance >= iAmount)
		{
			return true;
		}

		HUD.instance.panelModel.CreateFundingPanel(iIsDiamond, iAmount - balance, iIAPConvertType, iIAPConvertNote);
		return false;
	}

	/// <summary>
	/// Diamonds that finish a construction now: one for each started MINUTES_PER_SPEED_UP_DIAMOND
	/// minutes left, at least one.
	/// </summary>
	public float GetSpeedUpDiamondCost(int iMinutesLeft)
	{
		return Mathf.Max(1, Mathf.CeilToInt(iMinutesLeft / MINUTES_PER_SPEED_UP_DIAMOND));
	}
	#endregion

	#region Purchase
	/// <summary>
	/// Asks the store to buy a pack. When the store charges it, the pack is credited and the purchase
	/// named by iIAPConvertType (with iIAPConvertNote) goes through; a cancelled or unpaid purchase
	/// leaves everything as it was.
	/// </summary>
	public void PurchaseIAP(IAPItem iIAPItem, IAPConvertType iIAPConvertType, string iIAPConvertNote)
	{
		if (isPurchasing)
		{
			Debug.Log("GH: IAP purchase of " + pendingIAPItem + " still pending, " + iIAPItem + " ignored");
			return;
		}

		isPurchasing = true;
		pendingIAPItem = iIAPItem;
		pendingIAPConvertType = iIAPConvertType;
		pendingIAPConvertNote = iIAPConvertNote;

		StoreBilling.purchaseProduct(GetProductID(iIAPItem), GameModel.instance.playerModel.playerInfo.deviceID);
	}

	private void CreditIAP(IAPItem iIAPItem)
	{
		// The promotion in force when the store charged the pack is the one it pays out, in whole
		// coins or diamonds as the funding pop-up shows it.
		float amount = Mathf.Floor(GetIAPAmount(iIAPItem) * GetIAPPromotionMultiplier());

		if (IsDiamondItem(iIAPItem))
		{
			GameModel.instance.AddDiamonds(amount, IncomeType.IAP);
		}
		else
		{
			GameModel.instance.AddCoins(amount, IncomeType.IAP);
		}

		GameModel.instance.playerModel.playerInfo.IncrementIAPPurchaseCount();
		SoundManager.instance.PlaySound(SoundEnum.soundPurchase);

		// The first purchase ends the first-purchase bonus.
		UpdateIAPSalesState();
	}

	/// <summary>
	/// Carries out the purchase that sent the player to the funding pop-up, now that the pack has
	/// been credited. The purchase checks the funds again, so a pack that still falls short opens
	/// the pop-up once more.
	/// </summary>
	private void ConvertIAP(IAPConvertType iIAPConvertType, string iIAPConvertNote)
	{
		switch (iIAPConvertType)
		{
			case IAPConvertType.StageCoinBuy:
			case IAPConvertType.StageSpeedUp:
			{
				object stageID = GHTool.GetEnum(typeof(StageID), iIAPConvertNote);
				if (stageID == null)
				{
					break;
				}
				if (iIAPConvertType == IAPConvertType.StageCoinBuy)
				{
					GameModel.instance.BuyStage((StageID)stageID);
				}
				else
				{
					GameModel.instance.SpeedUpStage((StageID)stageID);
				}
				break;
			}
			case IAPConvertType.WeaponCoinBuy:
			case IAPConvertType.WeaponUpgrade:
			case IAPConvertType.WeaponSpeedUp:
			{
				object weaponID = GHTool.GetEnum(typeof(WeaponID), iIAPConvertNote);
				if (weaponID == null)
				{
					break;
				}
				if (iIAPConvertType == IAPConvertType.WeaponCoinBuy)
				{
					GameModel.instance.BuyCoinWeapon((WeaponID)weaponID);
				}
				else if (iIAPConvertType == IAPConvertType.WeaponUpgrade)
				{
					GameModel.instance.UpgradeWeapon((WeaponID)weaponID);
				}
				else
				{
					GameModel.instance.SpeedUpAssemblingWeapon((WeaponID)weaponID);
				}
				// The menu redraws its tiles after a purchase made there; this one was made by the pop-up.
				HUD.instance.mainMenu.RefreshWeaponTiles();
				break;
			}
			case IAPConvertType.WeaponPartBuy:
			{
				object weaponPartID = GHTool.GetEnum(typeof(WeaponPartID), iIAPConvertNote);
				if (weaponPartID != null)
				{
					GameModel.instance.BuyWeaponPart((WeaponPartID)weaponPartID);
				}
				break;
			}
		}
	}

	private void CloseFundingPanels()
	{
		foreach (UnityEngine.Object panel in FindObjectsOfType(typeof(FundingPanelScript)))
		{
			Destroy(((FundingPanelScript)panel).gameObject);
		}
	}
	#endregion

	#region Store Events
	/// <summary>
	/// The store's events are static: a model left over from an earlier world (one that was not
	/// destroyed) must not credit a purchase a second time.
	/// </summary>
	private bool IsLiveModel()
	{
		return sharedInstance == this;
	}

	private void BillingSupportedHandler()
	{
		if (!IsLiveModel())
		{
			return;
		}
		string[] productIDs = new string[Enum.GetValues(typeof(IAPItem)).Length];
		int i = 0;
		foreach (IAPItem item in Enum.GetValues(typeof(IAPItem)))
		{
			productIDs[i++] = GetProductID(item);
		}
		StoreBilling.queryProducts(productIDs);
	}

	private void QueryProductsSucceededHandler(List<StoreProduct> iProducts)
	{
		if (!IsLiveModel())
		{
			return;
		}
		foreach (StoreProduct product in iProducts)
		{
			IAPItem item;
			if (TryGetIAPItem(product.productId, out item) && !string.IsNullOrEmpty(product.price))
			{
				storeFormattedPrices[item] = product.price;
			}
		}

		isIAPLoaded = true;
		if (iAPLoadedDelegate != null)
		{
			iAPLoadedDelegate();
		}
	}

	private void QueryProductsFailedHandler(string iError)
	{
		if (!IsLiveModel())
		{
			return;
		}
		Debug.Log("GH: IAP product list not loaded, default prices kept: " + iError);
	}

	private void PurchaseSucceededHandler(StorePurchase iPurchase)
	{
		if (!IsLiveModel())
		{
			return;
		}
		IAPItem item;
		if (!TryGetIAPItem(iPurchase.productId, out item))
		{
			Debug.LogError("GH: IAP purchase of unknown product " + iPurchase.productId);
			return;
		}

		// A purchase the store reports without one pending here (e.g. restored) is still credited,
		// but only the pending one carries a conversion.
		IAPConvertType convertType = IAPConvertType.None;
		string convertNote = string.Empty;
		if (isPurchasing && item == pendingIAPItem)
		{
			convertType = pendingIAPConvertType;
			convertNote = pendingIAPConvertNote;
		}
		ClearPendingPurchase();

		Debug.Log("GH: IAP purchase of " + item + " paid, order " + iPurchase.orderId);
		CreditIAP(item);
		GameModel.instance.SaveGame();

		if (convertType != IAPConvertType.None)
		{
			CloseFundingPanels();
			ConvertIAP(convertType, convertNote);
		}
	}

	private void PurchaseFailedHandler(string iProductID, string iError)
	{
		if (!IsLiveModel())
		{
			return;
		}
		Debug.Log("GH: IAP purchase of " + iProductID + " failed: " + iError);
		ClearPendingPurchase();
	}

	private void ClearPendingPurchase()
	{
		isPurchasing = false;
		pendingIAPConvertType = IAPConvertType.None;
		pendingIAPConvertNote = string.Empty;
	}
	#endregion
}
