using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON2;
using System.Linq;
using P31RestKit;

public class GameModel : MonoBehaviour 
{
	#region Properties
	public static DeviceType deviceType = DeviceType.android;

    public static string appVersion = "2.0.1";
    public static GameModel instance { get {return sharedInstance;}}
	public static ScreenRatio screenRatio;
	public static ScreenRatioHUD screenRatioHUD;

    private static GameModel sharedInstance;
    private static bool isMuteGame;
    private static float theBossVoiceVolume;
    private static bool theBossTalkBubbleIsOn;
    private static Language theLanguage;

    public static bool allowNotification { get; private set; }
    public static bool allowEveryPlay { get; private set; }

    public FontModel fontModel;
    public int sessionKillCount;
    private bool promotionChecked;
    private int currentSection;
    private GameObject allTestWeapons;

    #region sub models
    public WeaponModel weaponModel { get; protected set; }
    public PlayerModel playerModel { get; protected set; }
    public StageModel stageModel { get; protected set; }
    public SaveModel saveModel { get; protected set; }
    public BossModel bossModel { get; protected set; }
    public ObjectiveModel objectiveModel { get; protected set; }
    public NarratorModel narratorModel { get; protected set; }
    public SkinModel skinModel { get; protected set; }
    public ServerVars serverVars { get; private set; }
	public InstantBattleModel instantBattleModel { get; private set; }

    #endregion
    public static bool canDoFading = true;
    public static bool canShowQuitAlert = true;

    #region enum id arrays
    public WeaponID[] allWeaponIDs { get; private set; }
    public WeaponPartID[] allWeaponPartIDs { get; private set; }
    public StageID[] allStageIDs { get; private set; }
    #endregion

    public static bool IsRatedR()
    {
        return GameModel.isRatedR;
    }
    #endregion


    #region Debug Switch
    public static bool isTestMode = false;
    public static bool isRatedR = false;
    public static bool isWeaponBalanceMode = false;
    public static bool isAmazonAppStore = false;
    public static bool needToLog = false;
    public static bool isPreReleaseBuild = false;
    public bool disableClearNotificationInTestMode = true;

    #endregion

    public bool isNewGame { get; private set; }
    public bool isGameLoaded { get; private set; }
    public float coinEarnRate { get; private set; }
    public DateTime lastTimeElapsedUpdateTime;

    #region ServerTime

    private int MAX_SERVER_TIME_REQUEST_COUNT = 3;
    private double MAX_SERVER_TIME_REQUEST_LATENCY = 1;//in second
    private DateTime serverTimeRequestTime;
    private int serverTimeRequestCount = 0;
    public bool isConnectedToGHServer;

    #endregion
    private void Awake()
    {
        Application.targetFrameRate = 60;
        sharedInstance = this;
        this.isGameLoaded = false;
        this.isNewGame = false;

        this.weaponModel = this.gameObject.GetComponent<WeaponModel>();
        this.playerModel = this.gameObject.GetComponent<PlayerModel>();
        this.stageModel = this.gameObject.GetComponent<StageModel>();
        this.saveModel = this.gameObject.GetComponent<SaveModel>();
        this.bossModel = this.gameObject.GetComponent<BossModel>();
        this.objectiveModel = this.gameObject.GetComponent<ObjectiveModel>();
        this.narratorModel = this.gameObject.GetComponent<NarratorModel>();
        this.skinModel = this.gameObject.GetComponent<SkinModel>();
        this.serverVars = this.gameObject.GetComponent<ServerVars>();
        this.instantBattleModel = this.gameObject.GetComponent<InstantBattleModel>();

        SaveFile saveFile = this.GetLatestSaveFile();
        if (saveFile == null)
        {
            isNewGame = true;
            saveFile = new SaveFile();
        }

        bool isUpdating = false;
        if (saveFile.lastSavedVersion != appVersion)
        {
            isUpdating = true;
        }

        if (isTestMode && isUpdating == false)
        {
            print("Not Updating");
        }
        
		this.InitStaticVars(saveFile.gameModelSaveString);

        this.serverVars.LoadFromJSON(saveFile.serverVarsSaveString, true);

        this.InitEnumIDArrays();

        this.weaponModel.InitializeWeaponModel(saveFile.weaponModelSaveString);
        this.playerModel.InitializePlayerModel(saveFile);

        this.objectiveModel.InitializeObjectiveModel(saveFile.objectiveModelSaveString);
        this.stageModel.Initialize(saveFile.stageModelSaveString);

        this.bossModel.Initialize(saveFile.bossModelSaveString);
        this.narratorModel.Initialize(saveFile.narratorModelSaveString);
        this.skinModel.Initialize(saveFile);

        this.instantBattleModel.LoadFromJSON(saveFile.instantBattleModelSaveString);

        AdsModel.instance.Initialize(saveFile.adsModelSaveString);
        NotificationModel.instance.Initialize();

        if (isUpdating)
        {
            float valueOfVersion = 0;
            float.TryParse(GHTool.ConvertVersionTo2Digits(saveFile.lastSavedVersion), out valueOfVersion);
            valueOfVersion += 0.000001f;
            if (valueOfVersion < 1.3f)
            {
                allowEveryPlay = true;
            }
            IAPModel.instance.ResetIAPSalesTimeByUpdate();
            AdsModel.instance.ResetRateGameCount();
            this.StartCoroutine(this.PromptUpdateMessageSoon());
        }

        if (isNewGame)
        {
            this.LoadDefaultLanguage();

            this.playerModel.playerInfo.SetInstalledDateTime(GetCurrentUTCDateTime());
            this.playerModel.playerInfo.installedVersion = appVersion;
			Fiksu.UploadRegistrationEvent (String.Empty);

            if (GameModel.IsRatedR())// First time installed from ratedR
            {
                this.AddHearts(867725562, IncomeType.None);
                this.AddCoins(3500, IncomeType.None);
            }
            else
            {
                this.AddHearts(867725562, IncomeType.None);
                this.AddCoins(1000, IncomeType.None);
            }
        }
    }

    private void Start()
    {
        GameObject oldLoadingModelGO = GameObject.Find("LoadingModel");

        //If no LoadingModel is found, create a new one
        if (oldLoadingModelGO == null)
        {
            Vector3 hudPos = HUD.instance.transform.position;
            float camY = hudPos.y;

            //get a new LoadingModel 
            Transform loadingModel;

            loadingModel = (Instantiate(Resources.Load("HUD/LoadingModel") as GameObject, Vector3.zero, Quaternion.identity) as GameObject).transform;

            loadingModel.position = new Vector3(0f,camY,-45);
        }

        BossScript.bossDeathDelegate += this.BossDeathHandler;

        this.LoadGame();

        this.lastTimeElapsedUpdateTime = GetCurrentUTCDateTime();

        SyncServerTimeOffset();

        bool isLoaded = false;

        if (isLoaded)
        {
            string str = string.Empty;

            str += "Screen Width:(" + Screen.width + "," + Screen.height + ")\n";
            str += "Screen dpi:" + Screen.dpi + "\n";
            str += "Camera Aspect Ratio:" + Camera.main.aspect + "\n";
            str += "Resolution:(" + Screen.resolutions[0].width + "," + Screen.resolutions[0].height + ")\n";


        }
this.StartCoroutine(this.SetLanguageSoon());
this.StartCoroutine(this.CheckBannerSoon());

        LoadingModel.instance.DoneLoadingGame();

        if (saveModel.promptCopyRegularSaveFiles)
        {
        }
    }

    IEnumerator SetLanguageSoon()
    {
        yield return new WaitForSeconds(0.1f);
        this.ChangeLanguage(language);
    }

    IEnumerator CheckBannerSoon()
    {
        yield return new WaitForSeconds(0.5f);
        HUD hud = null;
        GameObject hudGO = GameObject.Find("HUD");
        if (hudGO != null)
        {
            hud = hudGO.GetComponent<HUD>();
        }
    }

    private void ToggleDoNotShowPanel(bool iValue)
    {
        if (iValue)
        {
            this.saveModel.promptCopyRegularSaveFiles = false;
        }
        else
        {
            this.saveModel.promptCopyRegularSaveFiles = true;
        }
    }

    private void Update()
    {
#if UNITY_ANDROID
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			HUD.instance.panelModel.CreateConfirmationPanel(ConfirmAndroidQuitAppYesHandler, null, null, Localization.GetLocalizedString(131), Localization.GetLocalizedString(132));
        }
#endif

        if (GameModel.isTestMode)
        {
            if (Input.GetKeyDown("k"))
            {
                Debug.Log("Multiplier: " + this.playerModel.playerInfo.GetMultiplierAsInt() + "%, or " +
                    this.playerModel.playerInfo.multiplier + " ( level " + this.playerModel.playerInfo.GetLevel() +
                    " upgraded " + this.playerModel.playerInfo.totalWeaponsUpgraded + ")");
            }
            else if (Input.GetKeyDown("x"))
            {
                PlayScene.instance.GetCurrentBoss().KillBoss(false);
            }
            else if (Input.GetKeyDown("1"))
            {
                string promptStr = "You are rewarded with " + instance.serverVars.instantBattleBonusDiamonds + " diamonds. Come back tomorrow for the next Crown Boss!";
                HUD.instance.narrator.PlayMessage(promptStr);
            }
            else if (Input.GetKeyDown("2"))
            {
                PlayScene.instance.SelectWeapon(WeaponID.AA12);
            }
            else if (Input.GetKeyDown("3"))
            {
                PlayScene.instance.SelectWeapon(WeaponID.AK47);
            }
            else if (Input.GetKeyDown("4"))
            {
                ChangeLanguage(Language.English);
            }
            else if (Input.GetKeyDown("5"))
            {
                this.StartCoroutine(this.PromptUpdateMessageSoon());
            }
            else if (Input.GetKeyDown("6"))
            {
                TestAllWeapons(0);
            }
            else if (Input.GetKeyDown("7"))
            {
                TestAllWeapons(1);
            }
            else if (Input.GetKeyDown("8"))
            {
                this.StartCoroutine(this.PromptUpdateMessageSoon());
            }
            else if (Input.GetKeyDown("9"))
            {
                TestAllWeapons(3);
            }
            else if (Input.GetKeyDown("0"))
            {
                TestAllWeapons(4);
            }
            else if (Input.GetKeyDown("a"))
            {
                PlayScene.instance.SelectStage(StageID.Secret);
            }
        }
    }

    private void TestAllWeapons(int iSection)
    {
        float diameter = 0.2f;
        int weaponsPerRow = 15;
        int i = 0;
        int j = 0;

        UnityEngine.Object[] allResources = Resources.LoadAll("Weapons/");

        int count = allResources.Length;
        Debug.LogError("num prefabs in total:" + count);
        int section = 5;
        int numEachSection = count / section;
        int startingI = numEachSection * iSection;
        int upperBound = numEachSection * (iSection + 1);
        if (upperBound >= count || iSection == section - 1)
        {
            upperBound = count;
        }

        for (int weaponI = startingI; weaponI < upperBound; weaponI++)
        {
            GameObject weaponGO = allResources[weaponI] as GameObject;

            if (weaponGO != null)
            {
                GameObject weaponInstanceGO = Instantiate(weaponGO) as GameObject;
                if (weaponInstanceGO != null)
                {
                    i++;
                    WeaponScript script = weaponInstanceGO.GetComponent<WeaponScript>();
                    WeaponID weaponID = WeaponID.None;
                    if (script != null)
                    {
                        weaponID = script.weaponID;
                    }
                    Vector3 localPos = new Vector3((i - weaponsPerRow / 2) * diameter, j * diameter, -0.5f);

                    if (weaponID == WeaponID.FireExtinguisher)
                    {
                        Destroy(script.gameObject);
                    }
                    else if (weaponID == WeaponID.FlameThrowerGun)
                    {
                        Destroy(script.gameObject);
                    }

                    weaponInstanceGO.transform.localPosition = localPos;

                    if (i >= weaponsPerRow)
                    {
                        i = 0;
                        j++;
                    }

                    if (weaponInstanceGO.GetComponent<Rigidbody>() != null)
                    {

                        weaponInstanceGO.GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
            }
        }
    }

    private void ConfirmAndroidQuitAppYesHandler(PanelScript iPanelScript)
    {
        Application.Quit();
    }

    private void TestYesButtonHandler(PanelScript iPanelScript)
    {
        Debug.LogError("test yes in GM");

    }

    private void TestNoButtonHandler(PanelScript iPanelScript)
    {
        Debug.LogError("test no in GM");
    }

    private void OnApplicationQuit()
    {
        print("GH: application quitting!");
        SaveGame();
    }

    private void OnApplicationPause(bool iPause)
    {
        if (iPause)
        {
            OnEnterBackgroundAction();
        }
        else
        {
            OnEnterForegroundAction();
        }
    }

    private void OnEnterForegroundAction()
    {
        if (isGameLoaded)
        {
            this.lastTimeElapsedUpdateTime = GetCurrentUTCDateTime();

            this.playerModel.SyncPlayerModel(false);
            NotificationModel.instance.GetUnreadNotifications();

            SetIsConnectedToGHServer(false);
            SyncServerTimeOffset();

        }

    }

    private void OnEnterBackgroundAction()
    {
        SaveGame();

        if (allowNotification)
        {
            SetNewLocalNotification();
        }
    }

    private void SetNewLocalNotification()
    {
    }

    public TimeSpan UpdateAndGetTotalGameTime()
    {
        if (this.playerModel.playerInfo != null)
        {
            this.playerModel.playerInfo.IncrementTotalGameTime(GetCurrentUTCDateTime() - this.lastTimeElapsedUpdateTime);
            this.lastTimeElapsedUpdateTime = GetCurrentUTCDateTime();
        }

        return this.playerModel.playerInfo.totalGameTime;
    }
    #region Popup Messages
    private IEnumerator PromptUpdateMessageSoon()
    {
        yield return new WaitForSeconds(2f);
        GameObject whatsNewGO = Instantiate(HUD.instance.prefabWhatsNewPanel) as GameObject;
        if (whatsNewGO != null)
        {
            whatsNewGO.transform.parent = HUD.instance.transform;
            whatsNewGO.transform.localPosition = new Vector3(0f, 0f, -3f);

            WhatsNewPanelScript whatsNewPanelScript = whatsNewGO.GetComponent<WhatsNewPanelScript>();
            whatsNewPanelScript.SetTitle(Localization.GetLocalizedString(234) + " (v" + appVersion + ")");
            whatsNewPanelScript.AddNewItem(WeaponID.Telekinisis);
            whatsNewPanelScript.AddNewItem(WeaponID.Missile);
            whatsNewPanelScript.AddNewItem(WeaponID.ToySoldier);
            whatsNewPanelScript.AddNewItem(WeaponID.Nunchuk);
            whatsNewPanelScript.SetDescription(Localization.GetLocalizedString(241) + " & " + Localization.GetLocalizedString(242) + "!");
            whatsNewPanelScript.UpdateItemsPosition();
        }
    }
    #endregion 
    #region call back handlers

    private void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
    {
        this.sessionKillCount++;

        if (iIsDramaticKill && playerModel.playerInfo.IsHacker())
        {
        }
    }

    private IEnumerator RewardPromotionSoon(DateTime iCurrentTime, DateTime iLastDay, int iCoins, int iDiamonds, int iHearts)
    {
        yield return new WaitForSeconds(1f);
    }
    #endregion
    #region Messages to GameModel
    #region weaponModel
    public WeaponInfo[] GetWeaponList(WeaponCategory category)
    {
        return this.weaponModel.GetWeaponList(category);
    }

    public WeaponInfo GetWeaponInfo(WeaponID iWeaponID)
    {
        return this.weaponModel.GetWeaponInfo(iWeaponID);
    }
    public bool BuyCoinWeapon(WeaponID iWeaponID)
    {
        return this.weaponModel.BuyCoinWeapon(iWeaponID);
    }

    public bool UpgradeWeapon(WeaponID iWeaponID)
    {
        return this.weaponModel.UpgradeWeapon(iWeaponID);
    }

    public WeaponLevel GetWeaponLevel(WeaponID iWeaponID)
    {
        return this.weaponModel.GetWeaponLevel(iWeaponID);
    }

    public void REMOVE_LATER_SetWeaponLevel(WeaponID iWeaponID, WeaponLevel iWeaponLevel)
    {
        this.weaponModel.REMOVE_LATER_SetWeaponLevel(iWeaponID, iWeaponLevel);
    }

    public WeaponPartInfo GetWeaponPartInfo(WeaponPartID iWeaponPartID)
    {
        return this.weaponModel.GetWeaponPartInfo(iWeaponPartID);
    }

    public WeaponPartID GetWeaponPartID(WeaponID iWeaponID, int iWeaponPartIndex)
    {
        return this.weaponModel.GetWeaponPartID(iWeaponID, iWeaponPartIndex);
    }

    public bool CanAssembleWeapon(WeaponID iWeaponID)
    {
        return this.weaponModel.CanAssembleWeapon(iWeaponID);
    }

    public void AssembleWeapon(WeaponID iWeaponID)
    {
        this.weaponModel.AssembleWeapon(iWeaponID);
    }

    public void StartAssemblingOneWeapon(WeaponInfo iWeaponInfo, bool iResumeAssembling)
    {
        this.weaponModel.StartAssemblingOneWeapon(iWeaponInfo, iResumeAssembling);
    }

    public bool CollectWeapon(WeaponID iWeaponID)
    {
        return this.weaponModel.CollectWeapon(iWeaponID);
    }

    public void BuyWeaponPart(WeaponPartID iWeaponPartID)
    {
        this.weaponModel.BuyWeaponPart(iWeaponPartID);
    }

    public void SellWeaponPart(WeaponPartID iWeaponPartID)
    {
        this.weaponModel.SellWeaponPart(iWeaponPartID);
    }

    public float GetDiamondCostToSpeedUpAssemble(WeaponID iWeaponID)
    {
        return this.weaponModel.GetDiamondCostToSpeedUpAssemble(iWeaponID);
    }

    public void SpeedUpAssemblingWeapon(WeaponID iWeaponID)
    {
        this.weaponModel.SpeedUpAssemblingWeapon(iWeaponID);
    }
    #endregion
    #region playerModel
    public bool HasEnoughCoins(float iCoins)
    {
        return this.playerModel.HasEnoughCoins(iCoins);
    }

    public void AddCoins(float iTotalCoins, IncomeType iIncomeType)
    {
        playerModel.AddCoins(iTotalCoins, iIncomeType);
    }

    public void SpendCoins(float iTotalCoins)
    {
        this.playerModel.SpendCoins(iTotalCoins);
    }

    public void AddCoins(float iTotalCoins, float iCoinsOnGround, IncomeType iIncomeType)
    {
        this.playerModel.AddCoins(iTotalCoins, iCoinsOnGround, iIncomeType);
    }

	public void AddCoinsViaWeapon(float iTotalCoins)
	{
		this.playerModel.AddCoinsViaWeapon (iTotalCoins);
	}

    public void SpendDiamonds(float iTotalDiamonds)
    {
        this.playerModel.SpendDiamonds(iTotalDiamonds);
    }

    public void AddDiamonds(float iTotalDiamonds, IncomeType iIncomeType)
    {
        this.playerModel.AddDiamonds(iTotalDiamonds, iIncomeType);
    }

    public void AddDiamonds(float iTotalDiamonds, float iDiamondsOnGround, IncomeType iIncomeType)
    {
        this.playerModel.AddDiamonds(iTotalDiamonds, iDiamondsOnGround, iIncomeType);
    }

    public void AddXP(float iAmount)
    {
        this.playerModel.AddXP(iAmount);
    }

    public void SpendHearts(int iAmount)
    {
        this.playerModel.SpendHearts(iAmount);
    }

    public void AddHearts(int iAmount, IncomeType iIncomeType)
    {
        this.playerModel.AddHearts(iAmount, iIncomeType);
    }
    #endregion
    #region stageModel
    public StageInfo GetStageInfo(StageID iStageID)
    {
        return this.stageModel.GetStageInfo(iStageID);
    }

    public bool BuyStage(StageID iStageID)
    {
        return this.stageModel.BuyStage(iStageID);
    }

    public bool SpeedUpStage(StageID iStageID)
    {
        return this.stageModel.SpeedUpStage(iStageID);
    }
    #endregion

    #region saveModel
    public void SaveGame()
    {
        this.saveModel.SaveToSaveFile();
    }

    private void LoadGame()
    {
        saveModel.LoadGame();
        this.isGameLoaded = true;
    }

    private SaveFile GetLatestSaveFile()
    {
        return this.saveModel.GetLatestSaveFile();
    }

    public string SaveAndPrintStats()
    {
        return this.saveModel.SaveAndPrintStats();
    }
    #endregion
    #endregion


    private void LoadDefaultLanguage()
    {
        this.saveModel.LoadDefaultLanguage();
    }

    public static bool IsIOS()
    {
        return false;
    }
    public static bool IsIPad()
    {
        if (HUD.instance != null)
        {
            return Camera.allCameras[0].aspect <= 4f / 3f && deviceType == DeviceType.iOS;
        }
        else
        {
            return GameObject.Find("0HUDCamera").GetComponent<Camera>().aspect <= 4f / 3f && deviceType == DeviceType.iOS;

        }
    }

    public static bool IsAndroid()
    {
        return deviceType == DeviceType.android;
    }

    #region DateTime

    public DateTime GetCurrentUTCDateTime()
    {
        return System.DateTime.UtcNow + playerModel.playerInfo.deviceTimeOffset;
    }

    public DateTime GetCurrentLocalDateTime()
    {
        return GetCurrentUTCDateTime() + System.TimeSpan.FromHours(playerModel.playerInfo.initialTimeOffset);
    }

    public System.TimeSpan GetDeviceTimeOffset()
    {
        if (playerModel == null)
        {
            return TimeSpan.Zero;
        }
        return playerModel.playerInfo.deviceTimeOffset;
    }

    public void SyncServerTimeOffset()
    {
        serverTimeRequestTime = DateTime.UtcNow;
        serverTimeRequestCount ++;
        WebModel.instance.GetServerTime(this.SyncServerTimeOffsetSuccessfulHandler, this.SyncServerTimeOffsetFailedHandler);
    }

    public void SetIsConnectedToGHServer(bool iIsConnected)
    {
        bool hasChanged = false;
        if (isConnectedToGHServer != iIsConnected)
        {
            hasChanged = true;
        }

        isConnectedToGHServer = iIsConnected;

        if (hasChanged && GameModel.gHConnectionStateChangedDelegate != null)
        {
            GameModel.gHConnectionStateChangedDelegate(iIsConnected);
        }
    }

    private void SyncServerTimeOffsetSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
    {
        if (isTestMode) Debug.Log("GetServerTimeOffsetSuccessfulHanlder:(" + iSenderID + ")" + Json.Serialize (iResult));

        double roundTripSeconds = (DateTime.UtcNow - serverTimeRequestTime).TotalSeconds;
        if (roundTripSeconds > MAX_SERVER_TIME_REQUEST_LATENCY && serverTimeRequestCount <= MAX_SERVER_TIME_REQUEST_COUNT)
        {
            if (isTestMode) Debug.Log("Getting server time delay is too long:" + roundTripSeconds);
            this.SyncServerTimeOffset();
        }
        else
        {
            serverTimeRequestCount = 0;

            DateTime dateTime = GHTool.GetDateTimeFromDict("server_time", iResult);
			dateTime += System.TimeSpan.FromSeconds(roundTripSeconds/2);
            TimeSpan timeOffset = dateTime - DateTime.UtcNow;

            playerModel.playerInfo.UpdateDeviceTimeOffset(timeOffset);
            this.lastTimeElapsedUpdateTime = GameModel.instance.GetCurrentUTCDateTime();
            if (isTestMode) Debug.Log("Got new time offset from server:" + timeOffset + ". Latency was:" + roundTripSeconds);

            SetIsConnectedToGHServer(true);
        }
    }

    private void SyncServerTimeOffsetFailedHandler(String iErrorCode, String iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
    {
        if (isTestMode) Debug.Log("GetServerTimeOffsetFailedHanlder:(" + iErrorCode + ")" + iErrorMessage);

        SetIsConnectedToGHServer(false);
    }
    #endregion

    #region Internet
    public bool HasInternet()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }

  public  static bool IsLowEndDevice()
    {
        return false;
    }
    #endregion


    private bool willUnloadUnusedAssetSoon = false;
    public void UnloadUnusedAssetSoon(float iDur)
    {
        if (!willUnloadUnusedAssetSoon)
        {
            willUnloadUnusedAssetSoon = true;
            this.StartCoroutine(UnloadUnusedAssetSoonAction(iDur));
        }
    }

    private IEnumerator UnloadUnusedAssetSoonAction(float iDur)
    {
        yield return new WaitForSeconds(iDur);
        Resources.UnloadUnusedAssets();
        willUnloadUnusedAssetSoon = false;
    }

    #region static vars

    public static ChangedLanguageDelegate changedLanguageDelegate;
    public static UpdateCoinsDelegate updateCoinsDelegate;
    public static UpdateDiamondsDelegate updateDiamondsDelegate;
    public static UpdateHeartsDelegate updateHeartsDelegate;
    public static GHConnectionStateChangedDelegate gHConnectionStateChangedDelegate;
    public delegate void ChangedLanguageDelegate(Language iLanguage);
    public delegate void UpdateCoinsDelegate(float iCoinAmount);
    public delegate void UpdateDiamondsDelegate(float iDiamondAmount);
    public delegate void UpdateHeartsDelegate(int iHeartAmount);
    public delegate void GHConnectionStateChangedDelegate(bool iIsConnected);

    public static bool gameMuted
    {
        get { return isMuteGame; }
    }

    public static float bossVoiceVolume
    {
        get { return theBossVoiceVolume; }
    }

    public static bool bossTalkBubbleIsOn
    {
        get { return theBossTalkBubbleIsOn; }
    }
	public static Language language {  get { return theLanguage; } }
	public static bool showLockedCustomizationPanel;

    private void InitStaticVars(string iJSONString)
    {
		GameModel.isMuteGame = false;
		GameModel.theBossVoiceVolume = 1;
		GameModel.theBossTalkBubbleIsOn = true;
		GameModel.theLanguage = Language.English;
		GameModel.allowNotification = true;
        GameModel.allowEveryPlay = true;
        GameModel.showLockedCustomizationPanel = true;

        if (iJSONString != null && iJSONString.Length > 0)
        {
            Dictionary<string, object> dict = Json.Deserialize(iJSONString) as Dictionary<string, object>;
            if (dict != null)
            {
                GameModel.isMuteGame = GHTool.GetBoolFromDict("isMuteGame", dict);
                GameModel.theBossVoiceVolume = GHTool.GetFloatFromDict("theBossVoiceVolume", dict);
                GameModel.theBossTalkBubbleIsOn = GHTool.GetBoolFromDict("theBossTalkBubbleIsOn", dict);
                GameModel.theLanguage = (Language)GHTool.GetIntFromDict("theLanguage", dict);
                GameModel.allowNotification = GHTool.GetBoolFromDict("allowNotification", dict);
                GameModel.allowEveryPlay = GHTool.GetBoolFromDict("allowEveryPlay", dict);
                GameModel.showLockedCustomizationPanel = GHTool.GetBoolFromDict("showLockedCustomizationPanel", dict);
            }
        }
    }

    public string GetJSONString()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        dict["isMuteGame"] = GameModel.isMuteGame;
        dict["theBossVoiceVolume"] = GameModel.theBossVoiceVolume;
        dict["theBossTalkBubbleIsOn"] = GameModel.theBossTalkBubbleIsOn;
        dict["theLanguage"] = (int)GameModel.theLanguage;
        dict["allowNotification"] = GameModel.allowNotification;
        dict["allowEveryPlay"] = GameModel.allowEveryPlay;
        dict["showLockedCustomizationPanel"] = GameModel.showLockedCustomizationPanel;

        return Json.Serialize(dict);
    }

    /// <summary>
    /// Notifies the listeners.
    /// </summary>
    /// <param name="iLanguage">Language.</param>
    public void ChangeLanguage(Language iLanguage)
    {
        print("----------- " + (iLanguage.ToString().ToUpper()) + "----------------");
        theLanguage = iLanguage;

        if (changedLanguageDelegate != null)
        {
            changedLanguageDelegate(theLanguage);
        }
    }

    public static void SetGameMuted(bool isMuted)
    {
        if (isMuteGame)
            print("Current = Muted ");
        else
            print("Current = Unmuted ");

        isMuteGame = isMuted;

        if (isMuteGame)
            print("New Current = Muted ");
        else
            print("New Current = Unmuted ");

        SoundManager.instance.SetSoundMute(isMuted);
    }

	public static void SetAllowNotifications(bool iEnabled)
	{
		allowNotification = iEnabled;
        if (!allowNotification)
        {
            GHTool.CancelAllLocalNotifications();
        }
	}
    public static void SetAllowEveryPlay(bool iEnabled)
    {
        allowEveryPlay = iEnabled;
        if (allowEveryPlay)
        {
            EveryplayManager.ResetConfigure();
            EveryplayManager.ConfigureEveryplay();
            EveryplayManager.StartRecording();
        }
        else
        {
            EveryplayManager.ResetConfigure();
            EveryplayManager.ConfigureEveryplay();
            EveryplayManager.StopRecording();
        }
    }
	
	public static void SetBossVoiceVolume(float iVolume)
	{
		theBossVoiceVolume = iVolume;
		if (iVolume >= .25)
			theBossVoiceVolume = .25f;
	}
	
	public static void SetBossTalkBubble(bool iIsOn)
	{
		theBossTalkBubbleIsOn = iIsOn;
	}
    #endregion

    public bool CanDoBlood()
    {
        bool canDoBlood = true;
        //not in review app
        if (GameModel.instance.serverVars.isInReview)
        {
            canDoBlood = false;
        }

        //level not satisfied   
        if (this.playerModel.playerInfo.GetLevel() < this.serverVars.minLevelToShowBlood)
        {
            canDoBlood = false;
        }

        return canDoBlood;
    }

    private void InitEnumIDArrays()
    {
        Array tempWeaponIDArray = Enum.GetValues(typeof(WeaponID));
        Array tempWeaponPartIDArray = Enum.GetValues(typeof(WeaponPartID));
        Array tempStageIDArray = Enum.GetValues(typeof(StageID));

        this.allWeaponIDs = new WeaponID[GHConst.WEAPON_ID_COUNT];
        this.allWeaponPartIDs = new WeaponPartID[GHConst.WEAPON_PART_ID_COUNT];
        this.allStageIDs = new StageID[GHConst.STAGE_ID_COUNT];

        tempWeaponIDArray.CopyTo(this.allWeaponIDs, 0);
        tempWeaponPartIDArray.CopyTo(this.allWeaponPartIDs, 0);
        tempStageIDArray.CopyTo(this.allStageIDs, 0);
    }
}

public sealed class InstantBattleType {
	public const string None = "none";
	public const string Server = "server";
	public const string InstantBattle1 = "instant_battle_1";
	public const string InstantBattle2 = "instant_battle_2";
}
