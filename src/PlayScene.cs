using UnityEngine;

/// <summary>
/// The battle scene: it holds the boss, the stage and the cameras, hands the player's touches to
/// the touched object (dragging the boss or a prop) and to the weapons, selects weapons and stages,
/// and keeps count of the effects the game spawns into the scene.
/// </summary>
public class PlayScene : MonoBehaviour
{
	private static PlayScene sharedInstance;
	
	public static PlayScene instance
	{
		get { return sharedInstance; }
	}
	
	#region Cameras and effects
	
	public Camera mainCamera;
	public CameraScript mainCameraScript;
	public Camera FPSCamera;
	public WhiteLightController whiteLightController;
	
	#endregion
	
	#region Boss, stage and weapon settings
	
	public GameObject bossPrefab;
	
	/// <summary>
	/// Where the boss's body stands when it appears or is put back.
	/// </summary>
	public Vector3 bossSpawnPosition = new Vector3(0.0f, -0.3f, -0.5f);
	
	/// <summary>
	/// When false, the next SwitchBoss shows no greeting expression; it is set back to true after.
	/// </summary>
	public bool setInitExpression = true;
	
	/// <summary>
	/// The stage shown when none was chosen yet or the chosen one can't be shown.
	/// </summary>
	public StageID defaultStageID = StageID.Stage_0;
	
	/// <summary>
	/// The weapon in hand when the scene starts.
	/// </summary>
	public WeaponID startWeaponID = WeaponID.None;
	
	private const string STAGE_PREFAB_FOLDER = "Stages/";
	private const string STAGE_PREFAB_SUFFIX = "StagePrefab";
	
	private BossScript currentBoss;
	private StageScript currentStage;
	private StageID currentStageID = StageID.None;
	private WeaponManagerHandler weaponManagerHandler;
	
	#endregion
	
	#region Managed objects
	
	/// <summary>
	/// Spawned effects are kept in a ring; the oldest goes when the ring is full, and all go when
	/// the stage changes.
	/// </summary>
	private const int MAX_MANAGED_GO_COUNT = 60;
	private GameObject[] managedGOs = new GameObject[MAX_MANAGED_GO_COUNT];
	private int currentManagedGOIndex = 0;
	
	#endregion
	
	#region Touches
	
	private GameObject[] touchedGOs;
	private DraggableObject[] draggedObjects;
	private bool[] isHUDTouch;
	
	#endregion
	
	#region Unity Methods
	
	private void Awake()
	{
		sharedInstance = this;
		
		weaponManagerHandler = GetComponent<WeaponManagerHandler>();
		
		if (mainCamera == null)
		{
			mainCamera = Camera.main;
		}
		
		if (mainCameraScript == null && mainCamera != null)
		{
			mainCameraScript = mainCamera.GetComponent<CameraScript>();
		}
		
		// One slot per finger and one for the mouse, as PlaySceneController numbers them.
		int touchSlotCount = PlaySceneController.maxFingers + 1;
		touchedGOs = new GameObject[touchSlotCount];
		draggedObjects = new DraggableObject[touchSlotCount];
		isHUDTouch = new bool[touchSlotCount];
		
		BossScript.bossDeathDelegate += BossDeathHandler;
	}
	
	private void Start()
	{
		if (currentBoss == null)
		{
			SpawnBoss();
		}
		
		if (GetCurrentWeaponID() == WeaponID.None && startWeaponID != WeaponID.None)
		{
			SelectWeapon(startWeaponID);
		}
	}
	
	private void OnDestroy()
	{
		BossScript.bossDeathDelegate -= BossDeathHandler;
		
		if (sharedInstance == this)
		{
			sharedInstance = null;
		}
	}
	
	#endregion
	
	#region Touches
	
	public void TouchBegan(int iTouchIndex, Vector3 iTouchPosition)
	{
		if (iTouchIndex < 0 || iTouchIndex >= touchedGOs.Length)
			return;
		
		ReleaseTouch(iTouchIndex, iTouchPosition);
		
		// A touch on the HUD (buttons, menus, panels, the loading screen) is not for the scene.
		isHUDTouch[iTouchIndex] = IsTouchOnHUD(iTouchPosition);
		if (isHUDTouch[iTouchIndex])
			return;
		
		GameObject touchedGO = GetTouchedObject(iTouchPosition);
		touchedGOs[iTouchIndex] = touchedGO;
		
		if (touchedGO != null && !weaponManagerHandler.IsPlaySceneDraggingDisabled())
		{
			DraggableObject draggableObject = touchedGO.GetComponent<DraggableObject>();
			
			if (draggableObject != null && draggableObject.isDraggable)
			{
				draggableObject.touchBegan(iTouchPosition);
				draggedObjects[iTouchIndex] = draggableObject;
			}
		}
		
		weaponManagerHandler.WeaponAction(iTouchIndex, touchedGO, GetTouchWorldPos(iTouchPosition), GetTouchWorldPos(iTouchPosition), TouchType.OnBegan);
	}
	
	/// <summary>The touch as a world point on the boss's plane, where the weapons act.</summary>
	private Vector3 GetTouchWorldPos(Vector3 iScreenPosition)
	{
		Vector3 aWorldPos = GHTool.GetWorldPos(iScreenPosition);
		aWorldPos.z = bossSpawnPosition.z;
		return aWorldPos;
	}
	
	public void TouchMoved(int iTouchIndex, Vector3 iBeganPosition, Vector3 iTouchPosition)
	{
		if (iTouchIndex < 0 || iTouchIndex >= touchedGOs.Length || isHUDTouch[iTouchIndex])
			return;
		
		DraggableObject draggableObject = draggedObjects[iTouchIndex];
		
		if (draggableObject != null)
		{
			draggableObject.touchMoved(iTouchPosition);
		}
		
		weaponManagerHandler.WeaponAction(iTouchIndex, touchedGOs[iTouchIndex], GetTouchWorldPos(iBeganPosition), GetTouchWorldPos(iTouchPosition), TouchType.OnMoved);
	}
	
	public void TouchEnded(int iTouchIndex, Vector3 iBeganPosition, Vector3 iTouchPosition)
	{
		if (iTouchIndex < 0 || iTouchIndex >= touchedGOs.Length)
			return;
		
		if (isHUDTouch[iTouchIndex])
		{
			isHUDTouch[iTouchIndex] = false;
			return;
		}
		
		ReleaseTouch(iTouchIndex, iTouchPosition);
		
		weaponManagerHandler.WeaponAction(iTouchIndex, touchedGOs[iTouchIndex], GetTouchWorldPos(iBeganPosition), GetTouchWorldPos(iTouchPosition), TouchType.OnEnded);
		touchedGOs[iTouchIndex] = null;
	}
	
	/// <summary>
	/// Lets go of what the finger was dragging; a quick swipe flicks it.
	/// </summary>
	private void ReleaseTouch(int iTouchIndex, Vector3 iTouchPosition)
	{
		DraggableObject draggableObject = draggedObjects[iTouchIndex];
		draggedObjects[iTouchIndex] = null;
		
		if (draggableObject != null)
		{
			draggableObject.touchEnded(iTouchPosition, true);
		}
	}
	
	/// <summary>
	/// The nearest object under the touch that takes touches: something draggable (a boss part, a
	/// loose weapon), a weapon, or a stage prop. Walls, floor and background don't count.
	/// </summary>
	private GameObject GetTouchedObject(Vector3 iTouchPosition)
	{
		if (mainCamera == null)
			return null;
		
		Ray ray = mainCamera.ScreenPointToRay(iTouchPosition);
		
		foreach (RaycastHit hit in Physics.RaycastAll(ray, mainCamera.farClipPlane))
		{
			GameObject hitGO = hit.collider.gameObject;
			
			if (IsTouchable(hitGO))
				return hitGO;
			
			Rigidbody hitBody = hit.collider.attachedRigidbody;
			
			if (hitBody != null && IsTouchable(hitBody.gameObject))
				return hitBody.gameObject;
		}
		
		return null;
	}
	
	private bool IsTouchable(GameObject iGO)
	{
		return iGO.GetComponent<DraggableObject>() != null 
			|| iGO.GetComponent<WeaponScript>() != null 
			|| iGO.GetComponent<StageObjectScript>() != null;
	}
	
	private bool IsTouchOnHUD(Vector3 iTouchPosition)
	{
		if (HUD.instance == null || HUD.instance.hudCamera == null || !HUD.instance.hudCamera.enabled)
			return false;
		
		Camera hudCamera = HUD.instance.hudCamera;
		Ray ray = hudCamera.ScreenPointToRay(iTouchPosition);
		
		foreach (RaycastHit hit in Physics.RaycastAll(ray, hudCamera.farClipPlane))
		{
			Transform hitRoot = hit.transform.root;
			
			if (hitRoot == HUD.instance.transform.root)
				return true;
			
			if (LoadingModel.instance != null && hitRoot == LoadingModel.instance.transform.root)
				return true;
		}
		
		return false;
	}
	
	#endregion
	
	#region Boss
	
	public BossScript GetBoss()
	{
		return currentBoss;
	}
	
	public BossScript GetCurrentBoss()
	{
		return currentBoss;
	}
	
	public Transform GetBossBodyTransform()
	{
		if (currentBoss == null)
			return null;
		
		return currentBoss.bodyTransform;
	}
	
	public Transform GetBossHeadTransform()
	{
		if (currentBoss == null)
			return null;
		
		return currentBoss.headTransform;
	}
	
	public float GetBossMaxHP()
	{
		if (currentBoss == null)
			return 0.0f;
		
		return currentBoss.GetBossMaxHP();
	}
	
	/// <summary>
	/// Shows the boss in the look the player selected, back at its place; the health stays as it
	/// was.
	/// </summary>
	public void SwitchBoss()
	{
		if (currentBoss == null)
		{
			SpawnBoss();
			return;
		}
		
		currentBoss.SetBossCustomization(GameModel.instance.bossModel.GetCurrentBossCustomizationProfile());
		currentBoss.MoveBossTo(bossSpawnPosition);
		
		if (setInitExpression && !currentBoss.IsBossDead())
		{
			currentBoss.SetBossExpressionWithSound(BossExpression.Laugh, BossSound.Laugh);
		}
		
		setInitExpression = true;
	}
	
	public void SetBossStateToDead()
	{
		if (currentBoss != null)
		{
			currentBoss.SetBossStateToDead();
		}
	}
	
	/// <summary>
	/// The heart button: a dead boss comes back for one heart. Without hearts the store opens.
	/// </summary>
	public void ReviveBoss()
	{
		if (currentBoss == null || !currentBoss.IsBossDead())
			return;
		
		if (GameModel.instance.playerModel.playerInfo.GetRevives() < 1)
		{
			SoundManager.instance.PlaySound(SoundEnum.soundFail);
			if (HUD.instance != null)
			{
				HUD.instance.OpenMainMenuToTab(HUDTab.Store);
			}
			return;
		}
		
		GameModel.instance.SpendHearts(1);
		currentBoss.Revive();
		currentBoss.MoveBossTo(bossSpawnPosition);
		
		if (HUD.instance != null)
		{
			// Playing on past the free-coin video offer of the kill counts as ignoring it.
			HUD.instance.HideAndIgnoreFreeCoinButton();
			
			// In the main menu the heart button always shows.
			if (!HUD.isMainMenuOpen)
			{
				HUD.instance.HideHeartButton();
			}
		}
	}
	
	public void ResetBossFromBeingTooFar()
	{
		if (currentBoss != null)
		{
			currentBoss.MoveBossTo(bossSpawnPosition);
		}
	}
	
	private void SpawnBoss()
	{
		if (bossPrefab == null)
		{
			Debug.LogError("PlayScene has no boss prefab");
			return;
		}
		
		GameObject bossGO = Instantiate(bossPrefab) as GameObject;
		currentBoss = bossGO.GetComponent<BossScript>();
		currentBoss.SetBossCustomization(GameModel.instance.bossModel.GetCurrentBossCustomizationProfile());
		currentBoss.MoveBossTo(bossSpawnPosition);
		
		if (setInitExpression)
		{
			currentBoss.SetBossExpressionWithSound(BossExpression.Laugh, BossSound.Laugh);
		}
		
		setInitExpression = true;
	}
	
	/// <summary>
	/// A dead boss waits for the heart button.
	/// </summary>
	private void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		if (HUD.instance != null)
		{
			HUD.instance.ShowHeartButton();
		}
	}
	
	#endregion
	
	#region Weapons
	
	public WeaponID GetCurrentWeaponID()
	{
		return weaponManagerHandler.GetCurrentWeaponID();
	}
	
	/// <summary>
	/// A weapon without a manager prefab can't be used; the weapon in hand is kept.
	/// </summary>
	public void SelectWeapon(WeaponID iWeaponID)
	{
		if (iWeaponID != WeaponID.None && WeaponManagerHandler.GetWeaponManagerPrefab(iWeaponID) == null)
		{
			Debug.LogError("No weapon manager prefab for " + iWeaponID);
			return;
		}
		
		weaponManagerHandler.SelectWeapon(iWeaponID);
	}
	
	#endregion
	
	#region Stages
	
	public StageScript GetCurrentStage()
	{
		return currentStage;
	}
	
	public StageID GetCurrentStageID()
	{
		return currentStageID;
	}
	
	/// <summary>
	/// Shows a stage the player has unlocked (any stage in test mode) and remembers it for the next
	/// start. The weapons and effects of the old stage go, and the boss goes back to its place.
	/// </summary>
	public void SelectStage(StageID iStageID)
	{
		StageID stageID = iStageID;
		
		if (stageID == StageID.None)
		{
			stageID = defaultStageID;
		}
		
		if (currentStage != null && stageID == currentStageID)
			return;
		
		if (!CanShowStage(stageID))
		{
			Debug.LogWarning("Stage " + stageID + " can't be shown");
			
			if (currentStage != null)
				return;
			
			stageID = defaultStageID;
		}
		
		GameObject stagePrefab = Resources.Load(STAGE_PREFAB_FOLDER + stageID + STAGE_PREFAB_SUFFIX) as GameObject;
		
		if (stagePrefab == null)
		{
			Debug.LogError("No stage prefab for " + stageID);
			return;
		}
		
		ClearManagedGOs();
		weaponManagerHandler.ResetWeapons();
		
		if (currentStage != null)
		{
			Destroy(currentStage.gameObject);
		}
		
		GameObject stageGO = Instantiate(stagePrefab) as GameObject;
		currentStage = stageGO.GetComponent<StageScript>();
		currentStageID = stageID;
		
		GameModel.instance.playerModel.playerInfo.lastSelectedStage = stageID;
		
		if (currentBoss != null)
		{
			currentBoss.MoveBossTo(bossSpawnPosition);
		}
	}
	
	private bool CanShowStage(StageID iStageID)
	{
		if (GameModel.isTestMode)
			return true;
		
		StageInfo stageInfo = GameModel.instance.GetStageInfo(iStageID);
		
		return stageInfo != null && stageInfo.stageState == StageState.Unlocked;
	}
	
	/// <summary>
	/// World y of the top of the floor; without a stage, the bottom of the view.
	/// </summary>
	public float getStageFloorY()
	{
		if (currentStage != null && currentStage.bottomWall != null)
		{
			return currentStage.GetFloorY();
		}
		
		return mainCamera.transform.position.y - mainCamera.orthographicSize;
	}
	
	/// <summary>
	/// Whether a point lies at or behind the stage's back wall.
	/// </summary>
	public bool IsBackWall(Vector3 iPosition)
	{
		if (currentStage == null || currentStage.backWall == null || currentStage.backWall.collider == null)
			return false;
		
		return iPosition.z >= currentStage.backWall.collider.bounds.min.z;
	}
	
	#endregion
	
	#region Managed objects
	
	public GameObject InstantiateManagedGO(GameObject iPrefab, Vector3 iPosition, Quaternion iRotation)
	{
		if (iPrefab == null)
		{
			Debug.LogError("InstantiateManagedGO: iPrefab is NULL!");
			return null;
		}
		
		GameObject newGO = Instantiate(iPrefab, iPosition, iRotation) as GameObject;
		
		if (managedGOs[currentManagedGOIndex] != null)
		{
			Destroy(managedGOs[currentManagedGOIndex]);
		}
		
		managedGOs[currentManagedGOIndex] = newGO;
		currentManagedGOIndex = (currentManagedGOIndex + 1) % MAX_MANAGED_GO_COUNT;
		
		return newGO;
	}
	
	private void ClearManagedGOs()
	{
		for (int i = 0; i < managedGOs.Length; i++)
		{
			if (managedGOs[i] != null)
			{
				Destroy(managedGOs[i]);
			}
			managedGOs[i] = null;
		}
		
		currentManagedGOIndex = 0;
	}
	
	#endregion
}
