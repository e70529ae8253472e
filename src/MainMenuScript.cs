using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The slide-out main menu. Its Weapon, Boss, Stage and Store tabs each have a canvas with a
/// frame and scroll lists of tiles: weapons by category (buy, select, or upgrade in upgrade
/// mode), the saved bosses with a "+" tile and the edit button on the selected one, the stages
/// with their construction timers, and the store packs. The boss edit canvas holds the item lists
/// of the boss customization menu while a boss is edited. The XP bar shows the level, and its
/// level-up button sparkles after a level-up until the menu closes.
/// Tiles are laid out in rows across each list's viewable area; a vertical drag on a list scrolls
/// its rows, and only the rows inside the area are shown. Weapon and stage tiles act when a touch
/// is lifted on them without dragging.
/// </summary>
public class MainMenuScript : MonoBehaviour
{
	#region Inspector
	/// <summary>
	/// Each tab button carries an EnumHUDTab and a tk2dSprite named menuTab&lt;tab&gt;On/Off.
	/// </summary>
	public tk2dButton[] tabButtons;

	public GameObject canvasWeaponPanel;
	public GameObject canvasBossPanel;
	public GameObject canvasStagePanel;
	public GameObject canvasStorePanel;
	public GameObject canvasBossEditPanel;

	public GameObject frameWeaponPanelLeft;
	public GameObject frameWeaponPanelRight;
	public GameObject frameWeaponPanelBottom;
	public GameObject frameBossPanelLeft;
	public GameObject frameBossPanelRight;
	public GameObject frameBossPanelBottom;
	public GameObject frameStagePanelLeft;
	public GameObject frameStagePanelRight;
	public GameObject frameStagePanelBottom;
	public GameObject frameStorePanelLeft;
	public GameObject frameStorePanelRight;
	public GameObject frameStorePanelBottom;
	public GameObject frameBossEditPanelLeft;
	public GameObject frameBossEditPanelRight;
	public GameObject frameBossEditPanelBottom;

	/// <summary>
	/// The category buttons of the Weapon tab (each with a tk2dButton); weaponScrollList[i] holds
	/// the weapons of weaponCategoryButtons[i]'s category.
	/// </summary>
	public EnumWeaponCategory[] weaponCategoryButtons;
	public UIScrollList[] weaponScrollList;
	public UIScrollList bossScrollList;
	public UIScrollList stageScrollList;
	public UIScrollList bankScrollList;
	/// <summary>
	/// One list per BossCustomizationCategory, in the enum's order; the boss customization menu
	/// fills them.
	/// </summary>
	public UIScrollList[] customizeBossScrollList;

	public tk2dButton upgradeWeaponButton;
	public SpriteText upgradeWeaponButtonText;
	/// <summary>
	/// Only in weapon balance mode: puts every weapon back to its first level.
	/// </summary>
	public tk2dButton resetButton;
	public tk2dButton editBossButton;
	public tk2dButton levelUpButton;
	public GameObject XPBarGO;
	public SpriteText levelText;

	public GameObject prefabBankMenuItem;
	public SpriteText prefabStoreRewardBonusText;
	public tk2dSprite prefabStoreRewardBonusLine;

	/// <summary>
	/// Where the selected category's weapon list sits; the others go off screen. The iPad layout
	/// moves it.
	/// </summary>
	public Vector3 SCROLL_WEAPON_LIST_IN_POS = new Vector3(0f, -0.2f, -0.1f);
	#endregion

	private readonly Vector2 WEAPON_TILE_SIZE = new Vector2(0.44f, 0.33f);
	private readonly Vector2 BOSS_TILE_SIZE = new Vector2(0.44f, 0.6f);
	private readonly Vector2 STAGE_TILE_SIZE = new Vector2(0.73f, 0.6f);
	private readonly Vector2 BANK_TILE_SIZE = new Vector2(0.44f, 0.4f);
	private readonly Vector3 EDIT_BOSS_BUTTON_OFFSET = new Vector3(0.13f, 0.22f, -0.2f);

	private static readonly BankItemID[] BANK_ITEM_ORDER = new BankItemID[]
	{
		BankItemID.FreeCoin,
		BankItemID.Coins1, BankItemID.Coins2, BankItemID.Coins3, BankItemID.Coins4, BankItemID.Coins5, BankItemID.Coins6,
		BankItemID.Info,
		BankItemID.Diamonds1, BankItemID.Diamonds2, BankItemID.Diamonds3, BankItemID.Diamonds4, BankItemID.Diamonds5, BankItemID.Diamonds6
	};

	public bool isInUpgradeMode
	{
		get;
		private set;
	}

	private HUDTab selectedHUDTab = HUDTab.None;
	private int selectedWeaponCategoryIndex = 0;
	private bool areListsBuilt = false;

	private Dictionary<GameObject, Vector3> canvasInPositions = new Dictionary<GameObject, Vector3>();

	private Dictionary<Collider, WeaponID> weaponTileIDs = new Dictionary<Collider, WeaponID>();
	private Dictionary<WeaponID, GameObject> weaponTiles = new Dictionary<WeaponID, GameObject>();
	private Dictionary<Collider, StageID> stageTileIDs = new Dictionary<Collider, StageID>();
	private Dictionary<StageID, GameObject> stageTiles = new Dictionary<StageID, GameObject>();
	private List<StageInfo> subscribedStages = new List<StageInfo>();
	private Dictionary<int, BossMenuItemScript> bossTiles = new Dictionary<int, BossMenuItemScript>();
	private BossMenuItemNewScript newBossTile;

	/// <summary>
	/// A drag must move this far (in HUD units) before it scrolls; a shorter touch is a tap.
	/// </summary>
	private const float DRAG_THRESHOLD = 0.05f;
	private Dictionary<UIScrollList, List<GameObject>> listTiles = new Dictionary<UIScrollList, List<GameObject>>();
	private Dictionary<UIScrollList, Vector2> listTileSizes = new Dictionary<UIScrollList, Vector2>();
	private Dictionary<UIScrollList, float> scrollOffsets = new Dictionary<UIScrollList, float>();
	private UIScrollList touchedScrollList;
	private float touchStartY;
	private float touchStartOffset;
	private bool isDragging = false;

	#region Unity messages
	void Awake()
	{
		isInUpgradeMode = false;
		foreach (GameObject aCanvas in new GameObject[] { canvasWeaponPanel, canvasBossPanel, canvasStagePanel, canvasStorePanel, canvasBossEditPanel })
		{
			canvasInPositions[aCanvas] = aCanvas.transform.localPosition;
		}
		canvasBossEditPanel.transform.localPosition = GHConst.POS_OFF_SCREEN;
		resetButton.gameObject.SetActive(GameModel.isWeaponBalanceMode);
	}

	void Start()
	{
		Camera lHUDCamera = HUD.instance.hudCamera;

		foreach (tk2dButton aTabButton in tabButtons)
		{
			aTabButton.viewCamera = lHUDCamera;
			aTabButton.ButtonPressedEvent += TabButtonHandler;
		}
		foreach (EnumWeaponCategory aCategoryButton in weaponCategoryButtons)
		{
			tk2dButton aButton = aCategoryButton.GetComponent<tk2dButton>();
			aButton.viewCamera = lHUDCamera;
			aButton.ButtonPressedEvent += WeaponCategoryButtonHandler;
		}
		upgradeWeaponButton.viewCamera = lHUDCamera;
		upgradeWeaponButton.ButtonPressedEvent += UpgradeWeaponButtonHandler;
		resetButton.viewCamera = lHUDCamera;
		resetButton.ButtonPressedEvent += ResetButtonHandler;
		editBossButton.viewCamera = lHUDCamera;
		editBossButton.ButtonPressedEvent += EditBossButtonHandler;
		levelUpButton.viewCamera = lHUDCamera;
		levelUpButton.ButtonPressedEvent += LevelUpButtonHandler;

		BuildWeaponLists();
		BuildBossList();
		BuildStageList();
		BuildBankList();
		areListsBuilt = true;

		SelectWeaponCategory(selectedWeaponCategoryIndex);
		RefreshBossEditButton(GameModel.instance.bossModel.currentSelectedBoss.bossIndex);
		UpdateLanguage(GameModel.language);

		PlayerInfo.updateXPDelegate += UpdateXPHandler;
		GameModel.changedLanguageDelegate += UpdateLanguage;
	}

	/// <summary>
	/// Follows the first finger (or the mouse) over the open menu's lists: a vertical drag scrolls
	/// the list it started on, and a touch lifted without dragging taps the weapon or stage tile
	/// under it.
	/// </summary>
	void Update()
	{
		if (!HUD.isMainMenuOpen)
		{
			touchedScrollList = null;
			return;
		}

		Vector2 lScreenPosition;
		TouchPhase lPhase;
		if (!GetPointer(out lScreenPosition, out lPhase))
		{
			return;
		}
		Ray lRay = HUD.instance.hudCamera.ScreenPointToRay(lScreenPosition);

		if (lPhase == TouchPhase.Began)
		{
			touchedScrollList = FindScrollListAt(lRay.origin);
			if (touchedScrollList != null && IsCoveredAt(lRay))
			{
				// A pop-up panel in front of the menu takes the touch.
				touchedScrollList = null;
			}
			if (touchedScrollList != null)
			{
				touchStartY = lRay.origin.y;
				touchStartOffset = scrollOffsets[touchedScrollList];
				isDragging = false;
			}
		}
		else if (touchedScrollList != null && (lPhase == TouchPhase.Moved || lPhase == TouchPhase.Stationary))
		{
			float lDrag = lRay.origin.y - touchStartY;
			if (!isDragging && Mathf.Abs(lDrag) > DRAG_THRESHOLD)
			{
				isDragging = true;
			}
			if (isDragging)
			{
				SetScrollOffset(touchedScrollList, touchStartOffset + lDrag);
			}
		}
		else if (touchedScrollList != null && (lPhase == TouchPhase.Ended || lPhase == TouchPhase.Canceled))
		{
			if (!isDragging && lPhase == TouchPhase.Ended)
			{
				TapTileAt(touchedScrollList, lRay);
			}
			touchedScrollList = null;
		}
	}

	void OnDestroy()
	{
		PlayerInfo.updateXPDelegate -= UpdateXPHandler;
		GameModel.changedLanguageDelegate -= UpdateLanguage;
		foreach (StageInfo aStageInfo in subscribedStages)
		{
			aStageInfo.stageStateChangedDelegate -= StageStateChangedHandler;
		}
	}
	#endregion

	#region Open and close
	public void OpenMainMenu()
	{
		GHTool.MoveIn(gameObject);
		RefreshSelectedTab();
		UpdateXPBar();
		StopCoroutine("RefreshAssemblingWeaponTilesAction");
		StartCoroutine("RefreshAssemblingWeaponTilesAction");
	}

	public void CloseMainMenu()
	{
		GHTool.MoveOut(gameObject);
	}
	#endregion

	#region Tabs
	/// <summary>
	/// Brings the tab's canvas in and sends the other canvases, the boss edit canvas among them,
	/// off screen. Leaving the Weapon tab ends upgrade mode.
	/// </summary>
	public void SelectHUDTab(HUDTab iHUDTab)
	{
		selectedHUDTab = iHUDTab;
		if (iHUDTab != HUDTab.Weapon && isInUpgradeMode)
		{
			ExitUpgradeMode();
		}

		ShowCanvas(GetCanvas(iHUDTab));

		foreach (tk2dButton aTabButton in tabButtons)
		{
			HUDTab aHUDTab = aTabButton.GetComponent<EnumHUDTab>().hudTab;
			tk2dSprite aSprite = aTabButton.GetComponent<tk2dSprite>();
			if (aSprite != null)
			{
				GHTool.ChangeSprite(aSprite, "menuTab" + aHUDTab + (aHUDTab == iHUDTab ? "On" : "Off"));
			}
		}

		if (iHUDTab == HUDTab.Store && IAPModel.instance != null)
		{
			IAPModel.instance.SetBankHasBeenShown();
		}
		RefreshSelectedTab();
	}

	/// <summary>
	/// Shows the boss edit canvas in place of the tab canvases while the boss customization menu
	/// is open; selecting a tab puts the tab canvas back.
	/// </summary>
	public void ShowBossEditPanel()
	{
		ShowCanvas(canvasBossEditPanel);
	}

	private void ShowCanvas(GameObject iCanvas)
	{
		foreach (KeyValuePair<GameObject, Vector3> aPair in canvasInPositions)
		{
			aPair.Key.transform.localPosition = (aPair.Key == iCanvas) ? aPair.Value : GHConst.POS_OFF_SCREEN;
		}
	}

	private GameObject GetCanvas(HUDTab iHUDTab)
	{
		switch (iHUDTab)
		{
		case HUDTab.Boss:
			return canvasBossPanel;
		case HUDTab.Stage:
			return canvasStagePanel;
		case HUDTab.Store:
			return canvasStorePanel;
		case HUDTab.Weapon:
			return canvasWeaponPanel;
		default:
			return null;
		}
	}

	private void RefreshSelectedTab()
	{
		if (!areListsBuilt)
		{
			return;
		}
		switch (selectedHUDTab)
		{
		case HUDTab.Weapon:
			RefreshWeaponTiles();
			break;
		case HUDTab.Stage:
			RefreshStageTiles();
			break;
		case HUDTab.Boss:
			RefreshBossEditButton(GameModel.instance.bossModel.currentSelectedBoss.bossIndex);
			break;
		}
	}

	private void TabButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		SelectHUDTab(iButton.GetComponent<EnumHUDTab>().hudTab);
	}
	#endregion

	#region Weapon tab
	private void BuildWeaponLists()
	{
		GameObject lPrefab = HUD.instance.prefabWeaponMenuItem;

		for (int i = 0; i < weaponCategoryButtons.Length && i < weaponScrollList.Length; i++)
		{
			List<GameObject> lTiles = new List<GameObject>();
			foreach (WeaponInfo aWeaponInfo in GameModel.instance.GetWeaponList(weaponCategoryButtons[i].weaponCategory))
			{
				GameObject aTile = Instantiate(lPrefab) as GameObject;
				aTile.name = "WeaponMenuItem" + aWeaponInfo.weaponID;
				weaponTileIDs[aTile.collider] = aWeaponInfo.weaponID;
				weaponTiles[aWeaponInfo.weaponID] = aTile;
				lTiles.Add(aTile);
			}
			PlaceTiles(weaponScrollList[i], lTiles, WEAPON_TILE_SIZE);
		}
		RefreshWeaponTiles();
	}

	private void SelectWeaponCategory(int iCategoryIndex)
	{
		selectedWeaponCategoryIndex = iCategoryIndex;
		for (int i = 0; i < weaponScrollList.Length; i++)
		{
			weaponScrollList[i].transform.localPosition = (i == iCategoryIndex) ? SCROLL_WEAPON_LIST_IN_POS : GHConst.POS_OFF_SCREEN;
		}
		for (int i = 0; i < weaponCategoryButtons.Length; i++)
		{
			EnumWeaponCategory aCategoryButton = weaponCategoryButtons[i];
			if (aCategoryButton.onSprite != null)
			{
				aCategoryButton.onSprite.gameObject.SetActive(i == iCategoryIndex);
			}
			if (aCategoryButton.offSprite != null)
			{
				aCategoryButton.offSprite.gameObject.SetActive(i != iCategoryIndex);
			}
		}
	}

	private void WeaponCategoryButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		EnumWeaponCategory lCategoryButton = iButton.GetComponent<EnumWeaponCategory>();
		SelectWeaponCategory(System.Array.IndexOf(weaponCategoryButtons, lCategoryButton));
	}

	public void RefreshWeaponTiles()
	{
		foreach (WeaponID aWeaponID in weaponTiles.Keys)
		{
			RefreshWeaponTile(aWeaponID);
		}
	}

	/// <summary>
	/// The price line shows the coin cost of a weapon not yet bought (or, for a weapon built from
	/// parts, the time its assembly has left), the next upgrade's cost in upgrade mode (MAX at the
	/// top level), and marks the weapon in hand.
	/// </summary>
	private void RefreshWeaponTile(WeaponID iWeaponID)
	{
		GameObject lTile = weaponTiles[iWeaponID];
		WeaponInfo lWeaponInfo = GameModel.instance.GetWeaponInfo(iWeaponID);

		lTile.transform.Find("Name").GetComponent<SpriteText>().Text = Localization.GetLocalizedString(lWeaponInfo.GetWeaponEnglishName());
		GHTool.ChangeSprite(lTile.transform.Find("Icon").GetComponent<tk2dSprite>(), "weaponIcon" + iWeaponID);

		string lPrice = string.Empty;
		if (!lWeaponInfo.isBought)
		{
			if (lWeaponInfo.isAssembling)
			{
				lPrice = lWeaponInfo.IsDoneAssembling() ? Localization.GetLocalizedString("Collect!") : GHTool.ShowTimeSpan(lWeaponInfo.GetAssembleTimeLeft());
			}
			else if (lWeaponInfo.NeedsAssembling())
			{
				lPrice = Localization.GetLocalizedString("Build");
			}
			else
			{
				lPrice = GetCoinPriceString(lWeaponInfo.costCoins);
			}
		}
		else if (isInUpgradeMode)
		{
			float lUpgradeCost = lWeaponInfo.GetUpgradeCost();
			lPrice = lUpgradeCost > 0 ? GetCoinPriceString(lUpgradeCost) : Localization.GetLocalizedString("MAX");
		}
		else if (PlayScene.instance != null && PlayScene.instance.GetCurrentWeaponID() == iWeaponID)
		{
			lPrice = Localization.GetLocalizedString("Selected");
		}
		lTile.transform.Find("Price").GetComponent<SpriteText>().Text = lPrice;
	}

	/// <summary>
	/// Keeps the assembly timers on the weapon tiles running while the Weapon tab is open.
	/// </summary>
	private IEnumerator RefreshAssemblingWeaponTilesAction()
	{
		while (HUD.isMainMenuOpen)
		{
			if (selectedHUDTab == HUDTab.Weapon)
			{
				foreach (WeaponID aWeaponID in weaponTiles.Keys)
				{
					if (GameModel.instance.GetWeaponInfo(aWeaponID).isAssembling)
					{
						RefreshWeaponTile(aWeaponID);
					}
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	/// <summary>
	/// A weapon not yet bought is bought with coins (the model asks for more coins when short); a
	/// weapon built from parts is assembled, sped up with diamonds while it assembles, and
	/// collected when done. A bought weapon is taken into the game, or upgraded in upgrade mode.
	/// </summary>
	private void WeaponTileTapped(WeaponID iWeaponID)
	{
		WeaponInfo lWeaponInfo = GameModel.instance.GetWeaponInfo(iWeaponID);

		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		if (!lWeaponInfo.isBought)
		{
			if (lWeaponInfo.NeedsAssembling())
			{
				AssembleWeapon(lWeaponInfo);
			}
			else if (GameModel.instance.BuyCoinWeapon(iWeaponID))
			{
				SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
			}
			RefreshWeaponTile(iWeaponID);
		}
		else if (isInUpgradeMode)
		{
			if (GameModel.instance.UpgradeWeapon(iWeaponID))
			{
				SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
				RefreshWeaponTile(iWeaponID);
			}
		}
		else
		{
			PlayScene.instance.SelectWeapon(iWeaponID);
			RefreshWeaponTiles();
			HUD.instance.CloseMainMenu();
		}
	}

	private void AssembleWeapon(WeaponInfo iWeaponInfo)
	{
		WeaponID lWeaponID = iWeaponInfo.weaponID;
		if (iWeaponInfo.isAssembling)
		{
			if (iWeaponInfo.IsDoneAssembling())
			{
				GameModel.instance.CollectWeapon(lWeaponID);
			}
			else
			{
				GameModel.instance.SpeedUpAssemblingWeapon(lWeaponID);
			}
			if (GameModel.instance.GetWeaponInfo(lWeaponID).isBought)
			{
				SoundManager.instance.PlaySound(SoundEnum.soundGetItem);
			}
		}
		else if (GameModel.instance.CanAssembleWeapon(lWeaponID))
		{
			GameModel.instance.AssembleWeapon(lWeaponID);
		}
		else
		{
			// Another weapon is being assembled, or parts are missing.
			SoundManager.instance.PlaySound(SoundEnum.soundFail);
			HUD.instance.narrator.PlayMessage(Localization.GetLocalizedString("You need all of its parts, and the workbench must be free, to build this weapon."));
		}
	}
	#endregion

	#region Upgrade mode
	private void EnterUpgradeMode()
	{
		isInUpgradeMode = true;
		upgradeWeaponButtonText.Text = Localization.GetLocalizedString("Done");
		RefreshWeaponTiles();
	}

	public void ExitUpgradeMode()
	{
		isInUpgradeMode = false;
		upgradeWeaponButtonText.Text = Localization.GetLocalizedString("Upgrade");
		RefreshWeaponTiles();
	}

	private void UpgradeWeaponButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		if (isInUpgradeMode)
		{
			ExitUpgradeMode();
		}
		else
		{
			EnterUpgradeMode();
		}
	}

	private void ResetButtonHandler(tk2dButton iButton)
	{
		if (!GameModel.isWeaponBalanceMode)
		{
			return;
		}
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		foreach (WeaponID aWeaponID in weaponTiles.Keys)
		{
			GameModel.instance.REMOVE_LATER_SetWeaponLevel(aWeaponID, WeaponLevel.Basic);
		}
		RefreshWeaponTiles();
	}
	#endregion

	#region Boss tab
	private void BuildBossList()
	{
		foreach (BossCustomizationProfile aProfile in GameModel.instance.bossModel.GetAllBossProfiles())
		{
			AddBossTile(aProfile);
		}

		GameObject lNewTileGO = Instantiate(HUD.instance.prefabBossMenuItemNew) as GameObject;
		lNewTileGO.transform.parent = bossScrollList.transform;
		newBossTile = lNewTileGO.GetComponent<BossMenuItemNewScript>();
		newBossTile.SetNewBossButton();
		newBossTile.InitScript(BossMenuItemNewClickedHandler);

		PlaceBossTiles();
	}

	private BossMenuItemScript AddBossTile(BossCustomizationProfile iProfile)
	{
		GameObject lTileGO = Instantiate(HUD.instance.prefabBossMenuItem) as GameObject;
		lTileGO.name = "BossMenuItem" + iProfile.bossIndex;
		lTileGO.transform.parent = bossScrollList.transform;
		BossMenuItemScript lTile = lTileGO.GetComponent<BossMenuItemScript>();
		lTile.InitScript(iProfile, BossMenuItemClickedHandler);
		bossTiles[iProfile.bossIndex] = lTile;
		return lTile;
	}

	/// <summary>
	/// The bosses in index order, then the "+" tile.
	/// </summary>
	private void PlaceBossTiles()
	{
		List<int> lIndexes = new List<int>(bossTiles.Keys);
		lIndexes.Sort();
		List<GameObject> lTiles = new List<GameObject>();
		foreach (int aBossIndex in lIndexes)
		{
			lTiles.Add(bossTiles[aBossIndex].gameObject);
		}
		lTiles.Add(newBossTile.gameObject);
		PlaceTiles(bossScrollList, lTiles, BOSS_TILE_SIZE);
	}

	/// <summary>
	/// Redraws the tile of that boss (the boss customization menu changed it), or adds a tile for
	/// a boss the list does not have yet.
	/// </summary>
	public void UpdateScrollListBoss(BossCustomizationProfile iProfile)
	{
		if (iProfile == null)
		{
			return;
		}
		BossMenuItemScript lTile;
		if (bossTiles.TryGetValue(iProfile.bossIndex, out lTile))
		{
			lTile.UpdateMenuBoss(iProfile);
		}
		else
		{
			AddBossTile(iProfile);
			PlaceBossTiles();
		}
	}

	/// <summary>
	/// Puts the edit button on the tile of the given boss, or hides it when that boss has no tile
	/// or is not editable (Joe).
	/// </summary>
	public void RefreshBossEditButton(int iBossIndex)
	{
		BossMenuItemScript lTile;
		if (bossTiles.TryGetValue(iBossIndex, out lTile) && lTile.gameObject.activeSelf && GameModel.instance.bossModel.IsBossEditable(iBossIndex))
		{
			editBossButton.transform.parent = lTile.transform.parent;
			editBossButton.transform.localPosition = lTile.transform.localPosition + EDIT_BOSS_BUTTON_OFFSET;
		}
		else
		{
			editBossButton.transform.localPosition = GHConst.POS_OFF_SCREEN;
		}
	}

	private void BossMenuItemClickedHandler(int iBossIndex)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		if (GameModel.instance.bossModel.currentSelectedBoss.bossIndex != iBossIndex)
		{
			GameModel.instance.bossModel.SelectBoss(iBossIndex);
			GameModel.instance.saveModel.SetNeedToSaveBossModel();
			PlayScene.instance.SwitchBoss();
		}
		RefreshBossEditButton(iBossIndex);
	}

	/// <summary>
	/// Asks first; a yes makes a new boss, selects it and opens the boss customization menu on it.
	/// </summary>
	private void BossMenuItemNewClickedHandler()
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		HUD.instance.narrator.UnHighlightNewBossIcon();
		HUD.instance.panelModel.CreateConfirmationPanel(NewBossYesHandler, null, null,
			Localization.GetLocalizedString("New Boss"),
			Localization.GetLocalizedString("Make a new boss of your own?"));
	}

	private void NewBossYesHandler(PanelScript iPanelScript)
	{
		BossCustomizationProfile lProfile = GameModel.instance.bossModel.CreateNewBossProfile();
		GameModel.instance.saveModel.SetNeedToSaveBossModel();
		UpdateScrollListBoss(lProfile);
		BossMenuItemClickedHandler(lProfile.bossIndex);
		HUD.instance.OpenBossCustomizationMenu();
	}

	private void EditBossButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		HUD.instance.OpenBossCustomizationMenu();
	}
	#endregion

	#region Stage tab
	private void BuildStageList()
	{
		GameObject lPrefab = HUD.instance.prefabStageMenuItem;
		List<GameObject> lTiles = new List<GameObject>();

		foreach (StageInfo aStageInfo in GameModel.instance.stageModel.GetStageList())
		{
			GameObject aTile = Instantiate(lPrefab) as GameObject;
			aTile.name = "StageMenuItem" + aStageInfo.stageID;
			stageTileIDs[aTile.collider] = aStageInfo.stageID;
			stageTiles[aStageInfo.stageID] = aTile;
			lTiles.Add(aTile);

			aStageInfo.stageStateChangedDelegate += StageStateChangedHandler;
			subscribedStages.Add(aStageInfo);
		}
		PlaceTiles(stageScrollList, lTiles, STAGE_TILE_SIZE);
		RefreshStageTiles();
	}

	private void RefreshStageTiles()
	{
		foreach (StageID aStageID in stageTiles.Keys)
		{
			RefreshStageTile(aStageID);
		}
	}

	/// <summary>
	/// The line under the name shows the coin price of a locked stage, the time left while it is
	/// under construction, and marks the stage being played.
	/// </summary>
	private void RefreshStageTile(StageID iStageID)
	{
		GameObject lTile = stageTiles[iStageID];
		StageInfo lStageInfo = GameModel.instance.GetStageInfo(iStageID);

		lTile.transform.Find("Name").GetComponent<SpriteText>().Text = lStageInfo.GetStageName();
		GHTool.ChangeSprite(lTile.transform.Find("Icon").GetComponent<tk2dSprite>(), "stageIcon" + iStageID);

		string lStatus = string.Empty;
		switch (lStageInfo.stageState)
		{
		case StageState.Unavailable:
			lStatus = Localization.GetLocalizedString("Coming Soon");
			break;
		case StageState.Locked:
			lStatus = GetCoinPriceString(lStageInfo.costCoins);
			break;
		case StageState.Constructing:
			lStatus = GHTool.ShowTimeSpan(lStageInfo.GetArrivingTimeLeft());
			break;
		case StageState.Unlocked:
			if (PlayScene.instance != null && PlayScene.instance.GetCurrentStageID() == iStageID)
			{
				lStatus = Localization.GetLocalizedString("Selected");
			}
			break;
		}
		lTile.transform.Find("Status").GetComponent<SpriteText>().Text = lStatus;
		// The timer icon shows beside the countdown while the stage is under construction.
		lTile.transform.Find("TimerIcon").gameObject.SetActive(lStageInfo.stageState == StageState.Constructing);
	}

	/// <summary>
	/// StageModel calls this every second for each stage under construction.
	/// </summary>
	public void UpdateStageMenuIconTimer(StageID iStageID, string iTimer)
	{
		GameObject lTile;
		if (stageTiles.TryGetValue(iStageID, out lTile))
		{
			lTile.transform.Find("Status").GetComponent<SpriteText>().Text = iTimer;
		}
	}

	private void StageStateChangedHandler(StageID iStageID, StageState iStageState)
	{
		if (stageTiles.ContainsKey(iStageID))
		{
			RefreshStageTile(iStageID);
		}
	}

	/// <summary>
	/// An unlocked stage is played, a locked one is bought with coins, and one under construction
	/// is finished at once with diamonds (the models ask for more when short).
	/// </summary>
	private void StageTileTapped(StageID iStageID)
	{
		StageInfo lStageInfo = GameModel.instance.GetStageInfo(iStageID);

		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		switch (lStageInfo.stageState)
		{
		case StageState.Unlocked:
			PlayScene.instance.SelectStage(iStageID);
			RefreshStageTiles();
			HUD.instance.CloseMainMenu();
			break;
		case StageState.Locked:
			if (GameModel.instance.BuyStage(iStageID))
			{
				SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
			}
			RefreshStageTile(iStageID);
			break;
		case StageState.Constructing:
			if (GameModel.instance.SpeedUpStage(iStageID))
			{
				SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
			}
			RefreshStageTile(iStageID);
			break;
		}
	}
	#endregion

	#region Store tab
	private void BuildBankList()
	{
		List<GameObject> lTiles = new List<GameObject>();
		foreach (BankItemID aBankItemID in BANK_ITEM_ORDER)
		{
			GameObject aTileGO = Instantiate(prefabBankMenuItem) as GameObject;
			aTileGO.name = "BankMenuItem" + aBankItemID;
			BankMenuItemScript aTile = aTileGO.GetComponent<BankMenuItemScript>();
			aTile.InitScript(aBankItemID, BankMenuItemClickedHandler);
			// The store may have listed its prices before the tiles were made.
			aTile.UpdatePrice(true);
			lTiles.Add(aTileGO);
		}
		PlaceTiles(bankScrollList, lTiles, BANK_TILE_SIZE);
		// The tiles show the bonus amounts of a sale or first-purchase bonus already on.
		IAPModel.instance.ReportIAPSalesState();
	}

	/// <summary>
	/// The two free tiles go to the free coin and free diamond offers; the packs are bought in the
	/// store.
	/// </summary>
	private void BankMenuItemClickedHandler(BankItemID iBankItemID)
	{
		if (iBankItemID == BankItemID.FreeCoin)
		{
			AdsModel.instance.DoNextFreeCoinAds();
		}
		else if (iBankItemID == BankItemID.Info)
		{
			AdsModel.instance.DoNextFreeDiamondAds();
		}
		else
		{
			IAPModel.instance.PurchaseIAP(BankMenuItemScript.ConvertToIAPItem(iBankItemID), IAPConvertType.None, string.Empty);
		}
	}
	#endregion

	#region XP bar
	private void UpdateXPHandler(float iXP, string iOldRank, bool iHasLeveledUp, bool iHasNewRank)
	{
		UpdateXPBar();
		if (iHasLeveledUp)
		{
			levelUpButton.GetComponent<StarTrailScript>().StartTrail();
		}
	}

	private void UpdateXPBar()
	{
		PlayerInfo lPlayerInfo = GameModel.instance.playerModel.playerInfo;
		levelText.Text = Localization.GetLocalizedString("Level") + " " + lPlayerInfo.GetLevel() + "  " + lPlayerInfo.GetRankTitle();
	}

	/// <summary>
	/// Offers the next level for its diamond price; at the top level the narrator tells the level
	/// and rank.
	/// </summary>
	private void LevelUpButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		levelUpButton.GetComponent<StarTrailScript>().StopTrail();
		PlayerInfo lPlayerInfo = GameModel.instance.playerModel.playerInfo;
		float lCost = lPlayerInfo.GetLevelUpCost();
		if (lCost <= 0)
		{
			HUD.instance.narrator.PlayMessage(Localization.GetLocalizedString("Level") + " " + lPlayerInfo.GetLevel() + ": " + lPlayerInfo.GetRankTitle() + "!");
			return;
		}
		HUD.instance.panelModel.CreateConfirmationPanel(LevelUpYesHandler, null, null,
			Localization.GetLocalizedString("Level Up"),
			Localization.GetLocalizedString("Level") + " " + (lPlayerInfo.GetLevel() + 1) + " " + Localization.GetLocalizedString("now for") + " " + lCost + " " + Localization.GetDiamondString(lCost) + "?");
	}

	/// <summary>
	/// Pays the diamonds and adds the XP still missing to the next level; the funding pop-up
	/// opens when the diamonds fall short.
	/// </summary>
	private void LevelUpYesHandler(PanelScript iPanelScript)
	{
		PlayerInfo lPlayerInfo = GameModel.instance.playerModel.playerInfo;
		float lCost = lPlayerInfo.GetLevelUpCost();
		if (lCost <= 0 || !IAPModel.instance.CheckIfHaveEnoughToSpend(true, lCost, IAPConvertType.None, string.Empty))
		{
			return;
		}
		SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
		GameModel.instance.SpendDiamonds(lCost);
		GameModel.instance.AddXP(lPlayerInfo.GetXPToLevelUp() - lPlayerInfo.xp);
	}
	#endregion

	#region Helpers
	private string GetCoinPriceString(float iCoins)
	{
		return iCoins + " " + Localization.GetCoinString(iCoins);
	}

	/// <summary>
	/// Lays the tiles out in rows from the top left of the list's viewable area, as many to a row
	/// as fit, starting at the top.
	/// </summary>
	private void PlaceTiles(UIScrollList iScrollList, List<GameObject> iTiles, Vector2 iTileSize)
	{
		foreach (GameObject aTile in iTiles)
		{
			aTile.transform.parent = iScrollList.transform;
		}
		listTiles[iScrollList] = iTiles;
		listTileSizes[iScrollList] = iTileSize;
		scrollOffsets[iScrollList] = 0f;
		LayOutScrollList(iScrollList);
	}

	/// <summary>
	/// Moves the rows up by the scroll offset; only the tiles that lie wholly inside the viewable
	/// area are active.
	/// </summary>
	private void LayOutScrollList(UIScrollList iScrollList)
	{
		Vector2 lArea = iScrollList.viewableArea;
		Vector2 lTileSize = listTileSizes[iScrollList];
		float lOffset = scrollOffsets[iScrollList];
		int lColumns = Mathf.Max(1, Mathf.FloorToInt(lArea.x / lTileSize.x + 0.001f));
		List<GameObject> lTiles = listTiles[iScrollList];

		for (int i = 0; i < lTiles.Count; i++)
		{
			int aColumn = i % lColumns;
			int aRow = i / lColumns;
			float aY = lArea.y * 0.5f - lTileSize.y * (aRow + 0.5f) + lOffset;
			lTiles[i].transform.localPosition = new Vector3(-lArea.x * 0.5f + lTileSize.x * (aColumn + 0.5f), aY, -0.05f);

			bool aIsInside = aY + lTileSize.y * 0.5f <= lArea.y * 0.5f + 0.001f && aY - lTileSize.y * 0.5f >= -lArea.y * 0.5f - 0.001f;
			if (aIsInside != lTiles[i].activeSelf)
			{
				lTiles[i].SetActive(aIsInside);
				if (aIsInside)
				{
					TileShown(lTiles[i]);
				}
			}
		}
	}

	/// <summary>
	/// The offset is how far the rows are scrolled up, from 0 (first row at the top) to where the
	/// last row reaches the bottom of the area.
	/// </summary>
	private void SetScrollOffset(UIScrollList iScrollList, float iOffset)
	{
		Vector2 lArea = iScrollList.viewableArea;
		Vector2 lTileSize = listTileSizes[iScrollList];
		int lColumns = Mathf.Max(1, Mathf.FloorToInt(lArea.x / lTileSize.x + 0.001f));
		int lRows = (listTiles[iScrollList].Count + lColumns - 1) / lColumns;
		float lMaxOffset = Mathf.Max(0f, lRows * lTileSize.y - lArea.y);

		scrollOffsets[iScrollList] = Mathf.Clamp(iOffset, 0f, lMaxOffset);
		LayOutScrollList(iScrollList);
		if (iScrollList == bossScrollList)
		{
			RefreshBossEditButton(GameModel.instance.bossModel.currentSelectedBoss.bossIndex);
		}
	}

	/// <summary>
	/// A boss tile that was hidden stopped drawing its boss, so it is drawn again when it shows.
	/// </summary>
	private void TileShown(GameObject iTile)
	{
		BossMenuItemScript lBossTile = iTile.GetComponent<BossMenuItemScript>();
		if (lBossTile == null)
		{
			return;
		}
		foreach (BossCustomizationProfile aProfile in GameModel.instance.bossModel.GetAllBossProfiles())
		{
			BossMenuItemScript aTile;
			if (bossTiles.TryGetValue(aProfile.bossIndex, out aTile) && aTile == lBossTile)
			{
				lBossTile.UpdateMenuBoss(aProfile);
			}
		}
	}

	/// <summary>
	/// The list on screen whose viewable area holds the point (in world space).
	/// </summary>
	private UIScrollList FindScrollListAt(Vector3 iWorldPoint)
	{
		Camera lHUDCamera = HUD.instance.hudCamera;
		foreach (UIScrollList aScrollList in listTiles.Keys)
		{
			if (!aScrollList.gameObject.activeInHierarchy)
			{
				continue;
			}
			Vector3 aViewportPoint = lHUDCamera.WorldToViewportPoint(aScrollList.transform.position);
			if (aViewportPoint.x < 0f || aViewportPoint.x > 1f || aViewportPoint.y < 0f || aViewportPoint.y > 1f)
			{
				continue;
			}
			Vector3 aLocalPoint = aScrollList.transform.InverseTransformPoint(iWorldPoint);
			Vector2 aArea = aScrollList.viewableArea;
			if (Mathf.Abs(aLocalPoint.x) <= aArea.x * 0.5f && Mathf.Abs(aLocalPoint.y) <= aArea.y * 0.5f)
			{
				return aScrollList;
			}
		}
		return null;
	}

	/// <summary>
	/// True when the nearest collider under the touch belongs to something other than this menu.
	/// </summary>
	private bool IsCoveredAt(Ray iRay)
	{
		RaycastHit lHit;
		if (!Physics.Raycast(iRay, out lHit))
		{
			return false;
		}
		Transform lTransform = lHit.collider.transform;
		while (lTransform != null && lTransform != transform)
		{
			lTransform = lTransform.parent;
		}
		return lTransform == null;
	}

	private void TapTileAt(UIScrollList iScrollList, Ray iRay)
	{
		RaycastHit lHit;
		foreach (GameObject aTile in listTiles[iScrollList])
		{
			Collider aCollider = aTile.collider;
			if (!aTile.activeInHierarchy || aCollider == null || !aCollider.Raycast(iRay, out lHit, float.MaxValue))
			{
				continue;
			}
			if (weaponTileIDs.ContainsKey(aCollider))
			{
				WeaponTileTapped(weaponTileIDs[aCollider]);
			}
			else if (stageTileIDs.ContainsKey(aCollider))
			{
				StageTileTapped(stageTileIDs[aCollider]);
			}
			return;
		}
	}

	/// <summary>
	/// The first touch, or the left mouse button when no finger is down.
	/// </summary>
	private bool GetPointer(out Vector2 oScreenPosition, out TouchPhase oPhase)
	{
		if (Input.touchCount > 0)
		{
			Touch lTouch = Input.GetTouch(0);
			oScreenPosition = lTouch.position;
			oPhase = lTouch.phase;
			return true;
		}
		oScreenPosition = Input.mousePosition;
		oPhase = TouchPhase.Stationary;
		if (Input.GetMouseButtonDown(0))
		{
			oPhase = TouchPhase.Began;
		}
		else if (Input.GetMouseButtonUp(0))
		{
			oPhase = TouchPhase.Ended;
		}
		else if (!Input.GetMouseButton(0))
		{
			return false;
		}
		return true;
	}

	private void UpdateLanguage(Language iLanguage)
	{
		upgradeWeaponButtonText.Text = Localization.GetLocalizedString(isInUpgradeMode ? "Done" : "Upgrade");
		UpdateXPBar();
		if (areListsBuilt)
		{
			RefreshWeaponTiles();
			RefreshStageTiles();
		}
	}
	#endregion
}
