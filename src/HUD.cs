/*
 * Runs the game's on-screen overlay. Awake publishes this object through the static instance and
 * finds the HUD camera if none is set. It then fits the camera size and the menu layout to iPad or
 * to a narrow aspect ratio, and hooks the button events to their handlers. Start points each
 * button at the HUD camera, closes every menu and subscribes to the change delegates of GameModel,
 * PlayerInfo and ObjectiveInfo. Opening or closing the main, weapon-customization and
 * boss-customization menus sets static open flags and brings a shared set of controls in or out.
 * Several of those controls are gated on player level.
 */
using UnityEngine;
using System.Collections;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and returned by instance; it stays null until some HUD has run Awake, and the
    /// last HUD to run Awake is the one kept.
    /// </summary>
    private static HUD sharedInstance;
    /// <summary>
    /// Creates the option, objective, locked-customization and level-up panels.
    /// </summary>
    public PanelModel panelModel;
	/// <summary>
	/// If this is not assigned in the inspector, Awake looks it up by name; Awake also rewrites its
	/// orthographicSize, so any inspector size is used only as the base for the narrow-aspect case.
	/// </summary>
	public Camera hudCamera;

	public GameObject mainMenuGO;
	public GameObject weaponCustomizationMenuGO;
	public GameObject bossCustomizationMenuGO;
	public GameObject statsBarGO;
	public GameObject playerRankGO;
	public GameObject multiplierBar;
	public Narrator narrator;

	public tk2dButton openMenuButton;
	public tk2dButton closeMenuButton;
	public tk2dButton openBossCustomizationMenuButton;
	public tk2dButton openWeaponCustomizationMenuButton;
	public tk2dButton heartMenuButton;
	public tk2dButton optionButton;
	public tk2dButton objectiveButton;
	/// <summary>
	/// Shown by moving it to OBJECTIVE_NEW_ICON_POS and hidden by moving it to
	/// GHConst.POS_OFF_SCREEN; it is never activated or deactivated.
	/// </summary>
	public tk2dBaseSprite objectiveCompleteIcon;
    public tk2dButton everyplayButton;
    public tk2dButton replayButton;
	public SpriteText replayText;
	public tk2dButton instantCrownBossButton;
	public tk2dButton freeCoinButton;
	public SpriteText freeCoinText;
	public SpriteText freeCoinAmountText;

	public SpriteText coinText;
	public SpriteText diamondText;
	public SpriteText heartText;

	/// <summary>
	/// Moved in only on non-iPad screens whose aspect ratio is below 1.5.
	/// </summary>
	public GameObject blackBoxTopGO;
	public GameObject blackBoxBottomGO;

	public GameObject prefabWeaponMenuItem;
	public GameObject prefabBossMenuItem;
	public GameObject prefabStageMenuItem;
	public GameObject prefabBossMenuItemNew;
	public GameObject prefabBossCustomizationMenuItem;
	public GameObject prefabNewBossPanel;
	public GameObject prefabWhatsNewPanel;

	/// <summary>
	/// These positions are fields rather than constants because MakeIPadLayout replaces all four
	/// menu positions with lower y values. Awake calls it before it first places the menus at their
	/// OUT positions.
	/// </summary>
	private Vector3 WEAPON_CUSTOMIZATION_MENU_IN_POS = new Vector3(-2.46f, -0.185f, 4f);
	private Vector3 WEAPON_CUSTOMIZATION_MENU_OUT_POS = new Vector3(1.23f, -0.185f, 4f);
	private Vector3 BOSS_CUSTOMIZATION_MENU_IN_POS = new Vector3(-2.1f, -0.21f, 5f);
	private Vector3 BOSS_CUSTOMIZATION_MENU_OUT_POS = new Vector3(1.23f, -0.21f, 5f);
	private Vector3 OBJECTIVE_NEW_ICON_POS = new Vector3(-0.0031f, 0, -0.001f);
	/// <summary>
	/// Used as the local position of the panel that OpenBuyBossPanel instantiates under this
	/// object.
	/// </summary>
	private Vector3 OPTION_PANEL_IN_POS = new Vector3(0, 0, -29.0f);

    /// <summary>
    /// Receives the main-menu open state as it is after the change.
    /// </summary>
    public delegate void MainMenuStateChangedDelegate(bool iIsMenuOpen);
    /// <summary>
    /// Static and may be null; OpenMainMenu and CloseMainMenu invoke it last, after all other work.
    /// </summary>
    public static MainMenuStateChangedDelegate mainMenuStateChangedDelegate;
	/// <summary>
	/// True from ShowFreeCoinButton until HideFreeCoinButton runs. It decides whether
	/// HideAndIgnoreFreeCoinButton reports an ignored reward.
	/// </summary>
	private bool isShowingFreeCoinVideo;

    public static HUD instance
    {
        get { return sharedInstance; }
    }

	public MainMenuScript mainMenu
	{
		get;
		private set;
	}
    
    public WeaponCustomizationMenuScript weaponCustomizationMenu
    {
        get;
        private set;
    }
	
	public BossCustomizationMenuScript bossCustomizationMenu
	{
		get;
		private set;
	}

    /// <summary>
    /// The open flags are static, so they outlive this object; Awake resets all of them to false.
    /// </summary>
    public static bool isMainMenuOpen
    {
        get;
        private set;
    }

	public static bool isWeaponCustomizationMenuOpen
    {
        get;
        private set;
    }
	
	public static bool isBossCustomizationMenuOpen
	{
		get;
		private set;
	}

	public static bool isShowingWorkshop
	{
		get;
		private set;
	}

	void Awake()
	{
        // Assigned first so that anything resolving HUD.instance during the rest of setup finds
        // this object.
        sharedInstance = this;
		
		// The menu scripts must be fetched before MakeIPadLayout, which reaches into mainMenu.
		mainMenu = mainMenuGO.GetComponent<MainMenuScript>();
        weaponCustomizationMenu = weaponCustomizationMenuGO.GetComponent<WeaponCustomizationMenuScript>();
		bossCustomizationMenu = bossCustomizationMenuGO.GetComponent<BossCustomizationMenuScript>();
		
		//init hudCamera
        if (hudCamera == null)
        {
            // The name must match exactly; GameObject.Find only returns active objects.
            GameObject hudCameraGO = GameObject.Find("0HUDCamera");
            if (hudCameraGO == null)
            {
                Debug.LogError("No HUD Camera!");
            }
            else
            {
                hudCamera = hudCameraGO.GetComponent<Camera>();
            }
        }

		// On a non-iPad screen with an aspect below 1.5, half-height is scaled by 1.5 / aspect.
		// With an inspector size of 1 on a 4:3 screen (aspect 1.333), the size becomes 1.125, and
		// the visible width stays at 2 × 1.125 × 1.333 = 3 units, the same as at aspect 1.5.
		if (GameModel.IsIPad())
		{
			hudCamera.orthographicSize = 1.3333334f;
			MakeIPadLayout();
		}
		else if (hudCamera.aspect < 1.5f) 
		{
			hudCamera.orthographicSize *= 1.5f / hudCamera.aspect;
			GHTool.MoveIn(blackBoxTopGO);
			GHTool.MoveIn(blackBoxBottomGO);
		}
		else
		{
			hudCamera.orthographicSize = 1;
		}
		// Reset here because static properties keep their values when the scene reloads.
		isMainMenuOpen = false;
		isWeaponCustomizationMenuOpen = false;
		isBossCustomizationMenuOpen = false;
		isShowingWorkshop = false;
		
		// Handlers are attached in Awake, while each button's viewCamera is set in Start.
		openMenuButton.ButtonPressedEvent += OpenMainMenuButtonHandler;
		closeMenuButton.ButtonPressedEvent += CloseMainMenuButtonHandler;
        everyplayButton.ButtonPressedEvent += EveryplayButtonHandler;
        replayButton.ButtonPressedEvent += OpenReplay;
		openWeaponCustomizationMenuButton.ButtonPressedEvent += OpenWeaponCustomizationMenuButtonHandler;
		optionButton.ButtonPressedEvent += OptionButtonHandler;
		objectiveButton.ButtonPressedEvent += ObjectiveButtonHandler;
		heartMenuButton.ButtonPressedEvent += HeartMenuButtonHandler;
		instantCrownBossButton.ButtonPressedEvent += InstantCrownBossButtonHandler;
		freeCoinButton.ButtonPressedEvent += FreeCoinButtonHandler;
		
		HideInstantCrownBossButton();

		// Snaps the menus to their hidden positions with no animation, using the iPad values if
		// MakeIPadLayout has just run.
		weaponCustomizationMenuGO.transform.localPosition = WEAPON_CUSTOMIZATION_MENU_OUT_POS;
		bossCustomizationMenuGO.transform.localPosition = BOSS_CUSTOMIZATION_MENU_OUT_POS;
		//for some reason this text widget has 0 width before the first Update so set its position directly
		coinText.transform.position = GHTool.GetBakedPosition(coinText.gameObject, true);
		// diamondText uses the same call as the coin text above, with the flag set to false.
		diamondText.transform.position = GHTool.GetBakedPosition(diamondText.gameObject, false);
	}

	/// <summary>
	/// Runs after every Awake, so mainMenu and the other components are already resolved when the
	/// close methods below use them.
	/// </summary>
	void Start()
	{
		openMenuButton.viewCamera = hudCamera;
		closeMenuButton.viewCamera = hudCamera;
        everyplayButton.viewCamera = hudCamera;
        replayButton.viewCamera = hudCamera;
		openBossCustomizationMenuButton.viewCamera = hudCamera;
		openWeaponCustomizationMenuButton.viewCamera = hudCamera;
		optionButton.viewCamera = hudCamera;
		objectiveButton.viewCamera = hudCamera;
		heartMenuButton.viewCamera = hudCamera;
		instantCrownBossButton.viewCamera = hudCamera;
		freeCoinButton.viewCamera = hudCamera;

		// Here CloseBossCustomizationMenu does nothing, because Awake cleared its flag.
		// CloseWeaponCustomizationMenu still animates out and re-enables the edit button after
		// 0.2.
		CloseWeaponCustomizationMenu();
		CloseBossCustomizationMenu();
        CloseMainMenu();
		// The weapon tab is selected by default after the menu is closed.
		mainMenu.SelectHUDTab(HUDTab.Weapon);

		GameModel.updateCoinsDelegate += UpdateCoinsHandler;
		GameModel.updateDiamondsDelegate += UpdateDiamondsHandler;
		GameModel.updateHeartsDelegate += UpdateHeartsHandler;
        PlayerInfo.updateXPDelegate += UpdateXPHandler;
		ObjectiveInfo.completeObjectiveDelegate += ShowCompleteIcon;

        HideEveryplayButton();
        HideReplayButton();

		// The objective button's starting state depends on the saved player level.
		if (GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_UNLOCK_OBJECTIVES)
		{
			ShowObjectiveButton();
		}
		else
		{
			HideObjectiveButton();
		}
        
		HideCompleteIcon();
	}

	public void ShowMainMenuButton()
	{
		GHTool.MoveIn(openMenuButton.gameObject);
	}

	public void HideMainMenuButton()
	{
		GHTool.MoveOut(openMenuButton.gameObject);
	}

	private void OpenMainMenuButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		OpenMainMenu();
	}

	private void OpenMainMenu()
	{
		// The flag must be set before ShowDiamondText, which checks isMainMenuOpen to choose the
		// MoveIn path over the placement used while the menu is closed.
		isMainMenuOpen = true;

		mainMenu.OpenMainMenu();
        GHTool.MoveIn(closeMenuButton.gameObject);
        GHTool.MoveOut(openMenuButton.gameObject);
        ShowEveryplayButton();
		ShowCoinText();
		ShowDiamondText();
		ShowOptionButton();
		ShowHeartButton();
		ShowMultiplierBar();

		if (mainMenuStateChangedDelegate != null)
		{
			mainMenuStateChangedDelegate(isMainMenuOpen);
		}
	}
	
	public void OpenMainMenuToTab(HUDTab iHudTab)
	{
		// The guard stops OpenMainMenu from running again and firing the delegate a second time
		// when the menu is already open.
		if (!isMainMenuOpen)
		{
			OpenMainMenu();
		}
		mainMenu.SelectHUDTab(iHudTab);
	}

	private void CloseMainMenuButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		CloseMainMenu();
	}

	public void CloseMainMenu()
	{
		// Cleared first; the sub-menu close calls and the delegate below see the closed state.
		isMainMenuOpen = false;

		mainMenu.CloseMainMenu();
        GHTool.MoveIn(openMenuButton.gameObject);
        GHTool.MoveOut(closeMenuButton.gameObject);
		CloseBossCustomizationMenu();
		CloseWeaponCustomizationMenu();

		ShowMainMenuButton();
		HideCoinText();
		HideDiamondText();
		HideOptionButton();
		HideMultiplierBar();
        HideEveryplayButton();
		narrator.UnHighlightNewBossIcon();
		narrator.UnHighlightWeaponCustomizationIcon();
		narrator.UnHighlightScratchCardIcon();
		mainMenu.levelUpButton.GetComponent<StarTrailScript>().StopTrail();
		
		// The heart button's handler revives the boss, so it stays visible after closing only when
		// a current boss exists and is dead.
		if (PlayScene.instance.GetCurrentBoss() != null && PlayScene.instance.GetCurrentBoss().IsBossDead()) {
			ShowHeartButton();
		}
		else {
			HideHeartButton();
		}
		if (mainMenu.isInUpgradeMode)
		{
			mainMenu.ExitUpgradeMode();
		}
		if (mainMenuStateChangedDelegate != null)
		{
			mainMenuStateChangedDelegate(isMainMenuOpen);
		}
	}

	private void OpenWeaponCustomizationMenuButtonHandler(tk2dButton iButton)
	{
		// A weapon that is not customizable plays the fail sound instead. The boss then laughs and
		// shows localized string 150 for 0.4.
		WeaponInfo lCurrentWeaponInfo = GameModel.instance.GetWeaponInfo(PlayScene.instance.GetCurrentWeaponID());
		
		if (lCurrentWeaponInfo.isCustomizable) {

			SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
			
			// The button toggles the menu open and closed.
			if (isWeaponCustomizationMenuOpen)
			{
				CloseWeaponCustomizationMenu();
			}
			else
			{
				OpenWeaponCustomizationMenu();
			}
		} else {
			SoundManager.instance.PlaySound(SoundEnum.soundFail);
			PlayScene.instance.GetBoss().SetBossExpressionWithText(BossExpression.Laugh, Localization.GetLocalizedString(150), 0.4f);
		}
	}

	public void OpenWeaponCustomizationMenu()
	{
        isWeaponCustomizationMenuOpen = true;
		// The weapon model is flagged for saving as the menu opens, before any edit is made.
		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
        GHTool.MoveTo(weaponCustomizationMenuGO, WEAPON_CUSTOMIZATION_MENU_IN_POS, 0.2f);
		weaponCustomizationMenu.SwitchWeaponIconTo(PlayScene.instance.GetCurrentWeaponID());
		GameModel.instance.playerModel.playerInfo.hasEditedWeapon = true;
		narrator.UnHighlightWeaponCustomizationIcon();
		// The edit button is deactivated at once; CloseWeaponCustomizationMenu reactivates it
		// through a delayed Invoke.
		openWeaponCustomizationMenuButton.gameObject.SetActive(false);
		HideOptionButton();
		HideObjectiveButton();
		HideHeartButton();
		HideMultiplierBar();
        HideEveryplayButton();
	}
	
	private void CloseWeaponCustomizationMenuButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		CloseWeaponCustomizationMenu();
	}
	
	/// <summary>
	/// Unlike the boss menu, this has no open check. Each call, including the ones from Start and
	/// CloseMainMenu, moves the menu out and brings the option, objective, everyplay, heart and
	/// multiplier controls back.
	/// </summary>
	public void CloseWeaponCustomizationMenu()
	{
		isWeaponCustomizationMenuOpen = false;
		float aDelayTime = 0.2f;
		// Invoke finds the method by its string name, so renaming SetEditWeaponButtonActive stops
		// it being called. The delay equals the slide-out time, so the button returns as the menu
		// finishes moving.
		Invoke("SetEditWeaponButtonActive", aDelayTime);
        GHTool.MoveTo(weaponCustomizationMenuGO, WEAPON_CUSTOMIZATION_MENU_OUT_POS, aDelayTime);
		ShowOptionButton();
		ShowObjectiveButton();
        ShowEveryplayButton();
		ShowHeartButton();
		ShowMultiplierBar();
	}
	
	private void SetEditWeaponButtonActive()
	{
		openWeaponCustomizationMenuButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// There is no open check here. Calling it again repeats the save flag and the boss move.
	/// </summary>
	public void OpenBossCustomizationMenu()
	{
		GameModel.instance.saveModel.SetNeedToSaveBossModel();
		isBossCustomizationMenuOpen = true;
		GHTool.MoveTo(bossCustomizationMenuGO, BOSS_CUSTOMIZATION_MENU_IN_POS, 0.2f);
		HideOptionButton();
		HideObjectiveButton();
		HideEveryplayButton();
		HideHeartButton();
		HideMultiplierBar();

        // The boss is moved to a fixed point and made kinematic while it is being edited;
        // CloseBossCustomizationMenu makes it non-kinematic again.
        Vector3 aBossPosition = new Vector3(-3f, -3f, 0f);
        PlayScene.instance.GetCurrentBoss().MoveBossTo(aBossPosition);
        PlayScene.instance.GetCurrentBoss().MakeBossKinematic(true);

		BossCustomizationProfile lBossCustomizationProfile = GameModel.instance.bossModel.GetCurrentBossCustomizationProfile();
		// If there is no profile, an error is logged, but the menu has already been moved in.
		if (lBossCustomizationProfile != null)
		{
			bossCustomizationMenu.InitWhenOpen(lBossCustomizationProfile);
		}
		else
		{
			Debug.LogError("CANT GetCurrentBossCustomizationProfile() FROM BossModel");
		}
	}
	
	private void CloseBossCustomizationMenuButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		CloseBossCustomizationMenu();
	}
	
	public void CloseBossCustomizationMenu()
	{
		// The flag check makes the calls from Start and CloseMainMenu do nothing unless the boss
		// menu is actually open, so the click sound plays only on a real close.
		if (isBossCustomizationMenuOpen)
		{
			SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
			isBossCustomizationMenuOpen = false;
			
			if (PlayScene.instance.GetCurrentBoss() != null)
			{
				PlayScene.instance.GetCurrentBoss().MakeBossKinematic(false);
			}

			// A boss that was dead is restored to max HP before SwitchBoss and then put back into
			// the dead state. setInitExpression is cleared first; the other path simply switches.
			if (PlayScene.instance.GetCurrentBoss() != null && PlayScene.instance.GetCurrentBoss().IsBossDead())
			{
				PlayScene.instance.setInitExpression = false;
                PlayScene.instance.GetCurrentBoss().SetBossHeathTo(PlayScene.instance.GetBossMaxHP());
				PlayScene.instance.SwitchBoss();
				PlayScene.instance.SetBossStateToDead();
			}else {
				PlayScene.instance.SwitchBoss();
			}
			
			// The boss list is refreshed and its tab selected so the main menu reflects the newly
			// edited boss.
			mainMenu.UpdateScrollListBoss(GameModel.instance.bossModel.currentSelectedBoss);
			mainMenu.SelectHUDTab(HUDTab.Boss);
			GHTool.MoveTo(bossCustomizationMenuGO, BOSS_CUSTOMIZATION_MENU_OUT_POS, 0.2f);
			ShowOptionButton();
			ShowObjectiveButton();
			ShowEveryplayButton();
			ShowHeartButton();
			ShowMultiplierBar();
			mainMenu.RefreshBossEditButton(GameModel.instance.bossModel.currentSelectedBoss.bossIndex);
		}
	}

    /// <summary>
    /// Offsets the coin's position relative to the HUD root by the play camera's x and y. For
    /// example, a coin at (1.2, 0.9) from the HUD with the camera at (10, 0) gives (11.2, 0.9).
    /// </summary>
    public Vector2 GetMenuCoinPositionInPlayScene()
    {
        Camera playSceneCamera = PlayScene.instance.mainCamera;
        Vector2 coinPosition = new Vector2(instance.GetCoinPosition().x + playSceneCamera.transform.position.x, instance.GetCoinPosition().y + playSceneCamera.transform.position.y);

        return coinPosition;
    }

	private Vector2 GetCoinPosition()
	{
		// The Vector3 difference is converted to Vector2, which drops z.
		return coinText.transform.position - transform.position;
	}

	private void ShowCoinText()
	{
		GHTool.MoveIn(coinText.gameObject);
	}

	private void HideCoinText()
	{
		// On iPad the coin text is never moved away. Elsewhere it snaps to its baked position and
		// then moves 0.95 right and 0.02 down over 0.1. A baked local position of (-1.0, 0.9) ends
		// at (-0.05, 0.88).
		if (!GameModel.IsIPad())
		{
			coinText.transform.position = GHTool.GetBakedPosition(coinText.gameObject, true);
			Vector3 aPosition = coinText.transform.localPosition;
			aPosition.x += 0.95f;
			aPosition.y -= 0.02f;
			GHTool.MoveTo(coinText.gameObject, aPosition, 0.1f);
		}
	}
	
	private void ShowDiamondText()
	{
		// With the menu open, the diamond text moves in normally. With the menu closed, and only
		// off iPad, it springs to 0.95 right of the coin text's baked position, keeping its own y
		// and taking z = 0. On iPad with the menu closed, nothing happens.
		if (isMainMenuOpen)
		{
			GHTool.MoveIn(diamondText.gameObject);
		}
		else if (!GameModel.IsIPad())
		{
			Vector3 aPosition = GHTool.GetBakedPosition(coinText.gameObject, true);
			aPosition.x += 0.95f;
			aPosition.y = diamondText.transform.localPosition.y;
			aPosition.z = 0;
			GHTool.MoveTo(diamondText.gameObject, aPosition, EZAnimation.EASING_TYPE.Spring, 0.3f, 0);
		}
	}
	
	private void HideDiamondText()
	{
		GHTool.MoveOut(diamondText.gameObject);
	}
	
	private void ShowDiamondTextBriefly()
	{
		// StopCoroutine by string only stops coroutines started by string, which is why
		// StartCoroutine below uses the name too. Repeated diamond updates restart the 2-second
		// timer instead of stacking several hides.
		StopCoroutine("ShowDiamondTextBrieflyAction");
		StartCoroutine("ShowDiamondTextBrieflyAction");
	}
	
	private IEnumerator ShowDiamondTextBrieflyAction()
	{
		ShowDiamondText();
		yield return new WaitForSeconds(2);
		// After the wait, the text is hidden only if the main menu is still closed, so an open
		// menu keeps its diamond display.
		if (!isMainMenuOpen)
		{
			HideDiamondText();
		}
	}
	
	public void ShowMultiplierBar()
	{
		// Below GHConst.LEVEL_TO_BE_SHOWN_MULTIPLIER the bar is never brought in, though
		// HideMultiplierBar always moves it out.
		if (GameModel.instance.playerModel.playerInfo.GetLevel() < GHConst.LEVEL_TO_BE_SHOWN_MULTIPLIER)
		{
			return;
		}

		GHTool.MoveIn(multiplierBar);
        
	}
	
	public void HideMultiplierBar()
	{
		GHTool.MoveOut(multiplierBar);
        
	}
	
	public void ShowHeartButton()
	{
		GHTool.MoveIn(heartMenuButton.gameObject);
	}
	
	public void HideHeartButton()
	{
		GHTool.MoveOut(heartMenuButton.gameObject);
	}
	
	private void HeartMenuButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		PlayScene.instance.ReviveBoss();
	}

	private void OptionButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		// The prefab is loaded by path each time, so HUD/OptionPanel must exist under a Resources
		// folder.
		panelModel.CreatePanel(Resources.Load("HUD/OptionPanel") as GameObject);
	}

	public void ShowOptionButton()
	{
		GHTool.MoveIn(optionButton.gameObject);
	}
	
	public void HideOptionButton()
	{
		GHTool.MoveOut(optionButton.gameObject);
	}

	/// <summary>
	/// Subscribed to ObjectiveInfo.completeObjectiveDelegate in Start; the objective id is not
	/// used.
	/// </summary>
	public void ShowCompleteIcon(ObjectiveID iObjectiveID)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundGetItem);
		// Unity's bool conversion on the component treats both an unassigned and a destroyed icon
		// as false.
		if (objectiveCompleteIcon)
		{
			objectiveCompleteIcon.gameObject.transform.localPosition = OBJECTIVE_NEW_ICON_POS;
		}
	}
	
	public void HideCompleteIcon()
	{
		if (objectiveCompleteIcon)
		{
			objectiveCompleteIcon.gameObject.transform.localPosition = GHConst.POS_OFF_SCREEN;
		}
	}

	private void ObjectiveButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		panelModel.CreatePanel(Resources.Load("HUD/ObjectivePanel") as GameObject);
	}
	
	public void ShowObjectiveButton()
	{
		// Below the unlock level, this does nothing on any device.
		if (GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_UNLOCK_OBJECTIVES)
		{
			if (GameModel.IsIPad())
			{
				UpdateButtonPositionForIpad();
			}
			else
			{
				GHTool.MoveIn(objectiveButton.gameObject);
			}
		}
	}
	
	public void HideObjectiveButton()
	{
		// On iPad, hiding defers to UpdateButtonPositionForIpad, which places the button by level
		// rather than simply moving it out.
		if (GameModel.IsIPad())
		{
			UpdateButtonPositionForIpad();
		}
		else
		{
			GHTool.MoveOut(objectiveButton.gameObject);
		}
	}

    private void EveryplayButtonHandler(tk2dButton iButton)
    {
        if(EveryplayManager.CanDoEveryPlay2())
        {
            EveryplayManager.OpenEveryplay();
        }
    }

    private void OpenReplay(tk2dButton iButton)
    {
        // Both conditions must hold for the last recording to be shown.
        if(EveryplayManager.CanDoEveryPlay() && EveryplayManager.CanViewEveryplayUI)
        {
            EveryplayManager.ShowLastRecording();
        }
    }

    public void ShowReplayButton()
    {
        // The button appears only after at least one recording exists.
        if(EveryplayManager.CanDoEveryPlay() && EveryplayManager.recordedAtLeastOnce)
        {
		    GHTool.MoveIn(replayButton.gameObject);
        }
    }
    
    public void HideReplayButton()
    {
        // Below the multiplier level, the button moves to 0.24 above its baked position over 0.5
        // rather than using MoveOut.
        if (GameModel.instance.playerModel.playerInfo.GetLevel() < GHConst.LEVEL_TO_BE_SHOWN_MULTIPLIER)
        {
			Vector3 aPos = GHTool.GetBakedPosition(replayButton.gameObject, false);
			aPos.y += 0.24f;
            GHTool.MoveTo(replayButton.gameObject, aPos, 0.5f);
        }
        else
		{
			GHTool.MoveOut(replayButton.gameObject);
		}
    }

    public void ShowEveryplayButton()
    {
        if (EveryplayManager.CanDoEveryPlay2())
        {
			// On iPad, level alone decides placement once CanDoEveryPlay2 passes.
			if (GameModel.IsIPad())
			{
                UpdateButtonPositionForIpad();
			}
			else
			{
				GHTool.MoveIn(everyplayButton.gameObject);
			}
        }
    }

    public void HideEveryplayButton()
    {
		if (GameModel.IsIPad())
		{
            UpdateButtonPositionForIpad();
		}
		else
		{
			GHTool.MoveOut(everyplayButton.gameObject);
		}
    }

	public void OpenBuyBossPanel()
	{
		// This panel is instantiated directly rather than through panelModel and is parented to
		// this object at OPTION_PANEL_IN_POS.
		GameObject lGameObject = Instantiate(prefabNewBossPanel) as GameObject;
		lGameObject.transform.parent = gameObject.transform;
		lGameObject.transform.localPosition = OPTION_PANEL_IN_POS;
	}

	public void OpenLockedCustomizationPanel(int iLevel, float iDiamondCost)
	{
		panelModel.CreateLockedCustomizationPanel(iLevel, iDiamondCost);
	}

	public void ShowInstantCrownBossButton()
	{
		GHTool.MoveIn(instantCrownBossButton.gameObject);
	}

	public void HideInstantCrownBossButton()
	{
		GHTool.MoveOut(instantCrownBossButton.gameObject);
	}

	private void InstantCrownBossButtonHandler(tk2dButton iButton)
	{
		GameModel.instance.instantBattleModel.InstantBattleAccepted();
		HideInstantCrownBossButton();
	}
	
	public void ShowFreeCoinButton()
	{
		// Appending string.Empty turns the numeric reward into the text shown.
		freeCoinAmountText.Text = GameModel.instance.serverVars.checkOutVideoReward + string.Empty;
		isShowingFreeCoinVideo = true;
		GHTool.MoveIn(freeCoinButton.gameObject);
	}

	public void HideAndIgnoreFreeCoinButton()
	{
		// An ignore is reported only if the button was actually on screen, so repeated hides
		// report it at most once.
		if (isShowingFreeCoinVideo)
		{
			AdsModel.instance.IgnoreInGameFreeReward();
		}
		HideFreeCoinButton();
	}

	private void HideFreeCoinButton()
	{
		isShowingFreeCoinVideo = false;
		GHTool.MoveOut(freeCoinButton.gameObject);
	}

	private void FreeCoinButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		AdsModel.instance.DoInGameFreeReward();
		HideFreeCoinButton();
        // Claiming the reward resets the player's ignore count to zero.
        GameModel.instance.playerModel.playerInfo.inGameFreeRewardIgnoreCount = 0;
	}

	// LAYOUT
	private void MakeIPadLayout()
	{
		//make weapon page iPad friendly
		mainMenu.canvasWeaponPanel.gameObject.transform.localScale = new Vector3(1, 1.3f, 1);
		// Called only from Awake, before the menus are placed. Weapon, store and boss-edit
		// canvases and frames are stretched vertically by 1.3, while the boss and stage frames use
		// 1.26. Bottom frames move to y -1.287 and scroll-list viewable heights grow. Each
		// adjustment is applied relative to the current values, so a second call would compound
		// them.
		mainMenu.frameWeaponPanelLeft.transform.localScale = new Vector3(1, 1.3f, 1);
		mainMenu.frameWeaponPanelRight.transform.localScale = new Vector3(1, 1.3f, 1);
		Vector3 aPos = mainMenu.frameWeaponPanelBottom.transform.localPosition;
		mainMenu.frameWeaponPanelBottom.transform.localPosition = new Vector3 (aPos.x, -1.287f, aPos.z);
		foreach (UIScrollList aUIScrollList in mainMenu.weaponScrollList)
		{
			aUIScrollList.viewableArea = new Vector2(aUIScrollList.viewableArea.x, 1.87f);
		}
		// The += adds to whatever the main menu already holds; it is shifted down by 0.1 once per
		// call.
		mainMenu.SCROLL_WEAPON_LIST_IN_POS += new Vector3(0, -0.1f, 0);
		mainMenu.resetButton.transform.localPosition = new Vector3(mainMenu.resetButton.transform.localPosition.x, -1.32f, mainMenu.resetButton.transform.localPosition.z);
		mainMenu.upgradeWeaponButton.transform.localPosition = new Vector3(mainMenu.upgradeWeaponButton.transform.localPosition.x, -1.32f, mainMenu.upgradeWeaponButton.transform.localPosition.z);
		mainMenu.XPBarGO.transform.localPosition = new Vector3(mainMenu.XPBarGO.transform.localPosition.x, -0.423f, mainMenu.XPBarGO.transform.localPosition.z);
		
		//make boss page iPad friendly
		mainMenu.canvasBossPanel.gameObject.transform.localScale = new Vector3(1, 1.3f, 1);
		mainMenu.frameBossPanelLeft.transform.localScale = new Vector3(1, 1.26f, 1);
		mainMenu.frameBossPanelRight.transform.localScale = new Vector3(1, 1.26f, 1);
		aPos = mainMenu.frameBossPanelBottom.transform.localPosition;
		mainMenu.frameBossPanelBottom.transform.localPosition = new Vector3 (aPos.x, -1.287f, aPos.z);
		mainMenu.bossScrollList.viewableArea = new Vector2(mainMenu.bossScrollList.viewableArea.x, 2.1f);
		mainMenu.bossScrollList.transform.localPosition = new Vector3(mainMenu.bossScrollList.transform.localPosition.x, -0.2555f, mainMenu.bossScrollList.transform.localPosition.z);
		
		//make stage page iPad friendly
		mainMenu.canvasStagePanel.gameObject.transform.localScale = new Vector3(1, 1.3f, 1);
		mainMenu.frameStagePanelLeft.transform.localScale = new Vector3(1, 1.26f, 1);
		mainMenu.frameStagePanelRight.transform.localScale = new Vector3(1, 1.26f, 1);
		aPos = mainMenu.frameStagePanelBottom.transform.localPosition;
		mainMenu.frameStagePanelBottom.transform.localPosition = new Vector3 (aPos.x, -1.287f, aPos.z);
		mainMenu.stageScrollList.viewableArea = new Vector2(mainMenu.stageScrollList.viewableArea.x, 2.1f);
		mainMenu.stageScrollList.transform.localPosition = new Vector3(mainMenu.stageScrollList.transform.localPosition.x, -0.2555f, mainMenu.stageScrollList.transform.localPosition.z);
		
		//make store page iPad friendly
		mainMenu.canvasStorePanel.gameObject.transform.localScale = new Vector3(1, 1.3f, 1);
		mainMenu.frameStorePanelLeft.transform.localScale = new Vector3(1, 1.3f, 1);
		mainMenu.frameStorePanelRight.transform.localScale = new Vector3(1, 1.3f, 1);
		aPos = mainMenu.frameStorePanelBottom.transform.localPosition;
		mainMenu.frameStorePanelBottom.transform.localPosition = new Vector3 (aPos.x, -1.287f, aPos.z);
		mainMenu.bankScrollList.viewableArea = new Vector2(mainMenu.bankScrollList.viewableArea.x, 1.87f);
		mainMenu.bankScrollList.transform.localPosition = new Vector3(mainMenu.bankScrollList.transform.localPosition.x, -0.358f, mainMenu.bankScrollList.transform.localPosition.z);
		
		//make boss customization page iPad friendly
		mainMenu.canvasBossEditPanel.gameObject.transform.localScale = new Vector3(1, 1.3f, 1);
		mainMenu.frameBossEditPanelLeft.transform.localScale = new Vector3(1, 1.3f, 1);
		mainMenu.frameBossEditPanelRight.transform.localScale = new Vector3(1, 1.3f, 1);
		aPos = mainMenu.frameBossEditPanelBottom.transform.localPosition;
		mainMenu.frameBossEditPanelBottom.transform.localPosition = new Vector3 (aPos.x, -1.287f, aPos.z);
		foreach (UIScrollList aUIScrollList in mainMenu.customizeBossScrollList)
		{
			aUIScrollList.viewableArea = new Vector2(aUIScrollList.viewableArea.x, 1.75f);
			aUIScrollList.transform.localPosition = new Vector3(aUIScrollList.transform.localPosition.x, -0.22f, aUIScrollList.transform.localPosition.z);
		}
		
		// move weapon and boss customization window up a little
		WEAPON_CUSTOMIZATION_MENU_IN_POS = new Vector3(-2.46f, -0.45f, 4f);
		// These must be replaced before Awake assigns the OUT positions, or the menus would start
		// at the non-iPad height.
		WEAPON_CUSTOMIZATION_MENU_OUT_POS = new Vector3(1.23f, -0.45f, 4f);
		BOSS_CUSTOMIZATION_MENU_IN_POS = new Vector3(-2.1f, -0.47f, 5f);
		BOSS_CUSTOMIZATION_MENU_OUT_POS = new Vector3(1.23f, -0.47f, 5f);
		
		// The stats bar keeps its x and y; its z is set 5 less than the main menu's.
		statsBarGO.transform.localPosition = new Vector3(statsBarGO.transform.localPosition.x, statsBarGO.transform.localPosition.y, mainMenuGO.transform.localPosition.z - 5);
	}
	
	//UPDATE FUNCTIONS
	private void UpdateCoinsHandler(float iCoins)
	{
	}
	
	/// <summary>
	/// Every diamond change shows the diamond text for about two seconds while the main menu is
	/// closed.
	/// </summary>
	private void UpdateDiamondsHandler(float iDiamonds)
    {
		ShowDiamondTextBriefly();
	}

	private void UpdateHeartsHandler(int iRevives)
    {
	}

	private void UpdateXPHandler(float iXP, string iOldRank, bool iHasLeveledUp, bool iHasNewRank)
    {
		// The level-up panel needs both a new rank and a level at or above
		// GHConst.LEVEL_TO_SHOW_LEVEL_UP_PANEL.
		if (iHasNewRank && GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_SHOW_LEVEL_UP_PANEL)
        {
			instance.panelModel.CreateLevelUpPanel();
		}
		if (iHasLeveledUp)
		{
			// A level-up can cross the unlock levels, so iPad button placement is checked again.
			UpdateButtonPositionForIpad();
		}
	}

	/// <summary>
	/// Off iPad this does nothing. On iPad, the objective button is shown from
	/// LEVEL_TO_UNLOCK_OBJECTIVES and the everyplay button from LEVEL_TO_BE_SHOWN_EVERYPLAY. Below
	/// its level, each button is parked at x and y 3000 with its z unchanged.
	/// </summary>
	private void UpdateButtonPositionForIpad()
	{
		if (GameModel.IsIPad())
		{
			if (GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_UNLOCK_OBJECTIVES)
			{
				GHTool.MoveIn(objectiveButton.gameObject);
			}
			else
			{
				Vector3 aPos = objectiveButton.transform.localPosition;
				aPos.x = 3000f;
				aPos.y = 3000f;
				objectiveButton.transform.localPosition = aPos;
			}
			
			if (GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_BE_SHOWN_EVERYPLAY)
			{
				GHTool.MoveIn(everyplayButton.gameObject);
			}
			else
			{
				Vector3 aPos = everyplayButton.transform.localPosition;
				aPos.x = 3000f;
				aPos.y = 3000f;
				everyplayButton.transform.localPosition = aPos;
			}
		}
	}
}
