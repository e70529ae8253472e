/*
 * Switches the active weapon and routes touches to per-weapon managers, and tracks every spawned
 * weapon object so it can be cleaned up. SelectWeapon creates a WeaponManager from a Resources
 * prefab the first time a weapon is chosen and caches it by WeaponID for reuse. WeaponAction ties
 * each touch to one manager through that manager's currentTouchIndex, binding it on OnBegan and
 * freeing it on OnEnded. The static InstantiateWeapon overloads record created objects in three
 * fixed ring buffers (misc 50, permanent 15, temporary 100). Registering into a full buffer
 * destroys the oldest entry, so the number of live weapons stays bounded.
 */
using UnityEngine;
using System.Collections.Generic;


public class WeaponManagerHandler : MonoBehaviour
{
	public delegate void WeaponSelectedDelegate(WeaponID iWeaponID);
	/// <summary>
	/// Invoked at the end of every SelectWeapon call, even when the ID did not change.
	/// </summary>
	public static WeaponSelectedDelegate weaponSelectedDelegate;
	
    /// <summary>
    /// Marks a manager that holds no touch. HACK_TOUCH_INDEX is also treated as free when routing
    /// new touches.
    /// </summary>
    public static int NO_TOUCH_INDEX = -2;
    public static int HACK_TOUCH_INDEX = -3;
    private WeaponID currentWeaponID;
    private WeaponID previousWeaponID;
	private Dictionary<WeaponID, WeaponManager> allWeaponManagers = new Dictionary<WeaponID, WeaponManager>();
	private WeaponManager currentSceneWeaponManager;
	private bool canDoMultipleWeapons = true;
    public int numWeaponsBeingUsed;
	
	private static int MAX_MISC_GO_COUNT = 50;
	private static int currentMiscGOIndex = 0;
	/// <summary>
	/// Ring buffer of spawned objects that have no WeaponScript. currentMiscGOIndex is the next
	/// slot to write, wrapping modulo the count.
	/// </summary>
	private static GameObject[] allMiscGOs = new GameObject[MAX_MISC_GO_COUNT];
	
	private static int MAX_PERMANENT_GO_COUNT = 15;
	private static int currentPermanentGOIndex = 0;
	private static GameObject[] allPermanentWeapons = new GameObject[MAX_PERMANENT_GO_COUNT];
	
	private static int MAX_TEMPORARY_GO_COUNT = 100;
	private static int currentTemporaryGOIndex = 0;
	private static GameObject[] allTemporaryWeapons = new GameObject[MAX_TEMPORARY_GO_COUNT];
	
   public WeaponID GetCurrentWeaponID()
    {
        return currentWeaponID;
    }

    public void SelectWeapon(WeaponID iWeaponID)
    {
        // Manager switching runs only for a real change. currentWeaponID and the delegate below
        // are still updated for None or a repeat selection.
        if (this.currentWeaponID != iWeaponID && iWeaponID != WeaponID.None)
        {
            // Deselects the old manager before recording it as previous, so SwapPreviousWeapon can
            // return to it.
            DeselectWeapon(this.currentWeaponID);
            this.previousWeaponID = this.currentWeaponID;
			
			// Plays the narrator's intro for the weapon's category only once the game has loaded.
			// Weapons not listed get no message.
			if(GameModel.instance.isGameLoaded)
			{
				if(iWeaponID == WeaponID.ThrowingSai || 
				   iWeaponID == WeaponID.Toothpick || 
				   iWeaponID == WeaponID.Rocket ||  
				   iWeaponID == WeaponID.GlowingDisc)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroAimWeapon);
				}
				else if(iWeaponID == WeaponID.AK47 || 
					iWeaponID == WeaponID.AUG || 
					iWeaponID == WeaponID.Bazooka || 
					iWeaponID == WeaponID.Slingshot || 
					iWeaponID == WeaponID.TaserGun ||
					iWeaponID == WeaponID.ACR ||
					iWeaponID == WeaponID.FAMAS ||
					iWeaponID == WeaponID.AK74U ||
					iWeaponID == WeaponID.AK74 ||
					iWeaponID == WeaponID.MP5 ||
					iWeaponID == WeaponID.P90 ||
					iWeaponID == WeaponID.SCAR ||
					iWeaponID == WeaponID.SCARH ||
					iWeaponID == WeaponID.SCARL ||
					iWeaponID == WeaponID.SnowballGun ||
					iWeaponID == WeaponID.Uzi ||
					iWeaponID == WeaponID.SpearGun ||
					iWeaponID == WeaponID.Tommy ||
					iWeaponID == WeaponID.XM8 ||
					iWeaponID == WeaponID.AA12 ||
					iWeaponID == WeaponID.AKM ||
					iWeaponID == WeaponID.AUGA2 ||
					iWeaponID == WeaponID.AUGPara ||
					iWeaponID == WeaponID.BowAndArrow ||
					iWeaponID == WeaponID.CAR15 ||
					iWeaponID == WeaponID.DragunovSVD ||
					iWeaponID == WeaponID.F2000 ||
					iWeaponID == WeaponID.F2000T ||
					iWeaponID == WeaponID.G36 ||
					iWeaponID == WeaponID.HK416 ||
					iWeaponID == WeaponID.HK417 ||
					iWeaponID == WeaponID.M14 ||
					iWeaponID == WeaponID.M16A1 ||
					iWeaponID == WeaponID.M16A2 ||
					iWeaponID == WeaponID.M16A4 ||
					iWeaponID == WeaponID.M200 ||
					iWeaponID == WeaponID.M249 ||
					iWeaponID == WeaponID.M4A1SOPMOD ||
					iWeaponID == WeaponID.M4CQBR ||
					iWeaponID == WeaponID.MK14MOD0 ||
					iWeaponID == WeaponID.MK14MOD1 ||
					iWeaponID == WeaponID.MK14MOD9 ||
					iWeaponID == WeaponID.MK46 ||
					iWeaponID == WeaponID.MP55D3 ||
					iWeaponID == WeaponID.MP5A2 ||
					iWeaponID == WeaponID.MP5A3 ||
					iWeaponID == WeaponID.MP5K ||
					iWeaponID == WeaponID.MP5PDW ||
					iWeaponID == WeaponID.NailGun ||
					iWeaponID == WeaponID.PotatoLauncher ||
					iWeaponID == WeaponID.SardineGun ||
					iWeaponID == WeaponID.SauceGun)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroGuns);
				}
				else if(iWeaponID == WeaponID.Molotov ||
						iWeaponID == WeaponID.MingVase ||
						iWeaponID == WeaponID.WoodenCrate ||
						iWeaponID == WeaponID.Coffee)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroPlates);
				}
				else if(iWeaponID == WeaponID.Dessert ||
					iWeaponID == WeaponID.Grenade ||
					iWeaponID == WeaponID.Landmine ||
					iWeaponID == WeaponID.StickyBomb ||
					iWeaponID == WeaponID.Dynamite ||
					iWeaponID == WeaponID.TimeBomb ||
					iWeaponID == WeaponID.ElectricGrenade ||
					iWeaponID == WeaponID.ForeignFood ||
					iWeaponID == WeaponID.Fruit ||
					iWeaponID == WeaponID.PopcornGrenade ||
					iWeaponID == WeaponID.RatExplosive ||
					iWeaponID == WeaponID.Blowfish)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroGrenade);
				}
				else if(iWeaponID == WeaponID.Sharpy)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroExactoKnife);
				}
				else if(iWeaponID == WeaponID.TennisRacket ||
						iWeaponID == WeaponID.SpikedBat)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroSilverBlade);
				}
				else if(iWeaponID == WeaponID.Card)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroFPSWeapon);
				}
				else if(iWeaponID == WeaponID.FireExtinguisher || 
						iWeaponID == WeaponID.FlameThrowerGun || 
						iWeaponID == WeaponID.ForceLightning || 
						iWeaponID == WeaponID.HandSlap || 
						iWeaponID == WeaponID.SamuraiSword || 
						iWeaponID == WeaponID.SqueakyHammer || 
						iWeaponID == WeaponID.Whip ||
						iWeaponID == WeaponID.Brander)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroSlashWeapon);
				}
				else if(iWeaponID == WeaponID.BitPickAxe ||
						iWeaponID == WeaponID.Crowbar ||
						iWeaponID == WeaponID.LanceSword ||
						iWeaponID == WeaponID.Lightsaber ||
						iWeaponID == WeaponID.Shovel)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroMeleeWeapon);
				}
				else if(iWeaponID == WeaponID.Nuclear)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroTapAndHold);
				}
				else if(iWeaponID == WeaponID.AttackDrone ||
						iWeaponID == WeaponID.Cactus ||
						iWeaponID == WeaponID.Crabs ||
						iWeaponID == WeaponID.Fireworks ||
						iWeaponID == WeaponID.JackBox ||
						iWeaponID == WeaponID.Kamikaze ||
						iWeaponID == WeaponID.Lightning ||
						iWeaponID == WeaponID.Meteor ||
						iWeaponID == WeaponID.Snake ||
						iWeaponID == WeaponID.TubeMan ||
						iWeaponID == WeaponID.Virus ||
						iWeaponID == WeaponID.Zombie ||
						iWeaponID == WeaponID.FistMissile ||
						iWeaponID == WeaponID.SpikyGlove ||
						iWeaponID == WeaponID.HomingMissile)
				{
					HUD.instance.narrator.PlayMessage(NarratorMessageID.IntroTapToCreate);
				}
			}
			
			// A cached manager is reactivated, and the FPS camera is turned off first. Otherwise
			// the prefab from GetWeaponManagerPrefab is instantiated and initialised for this ID.
			if (allWeaponManagers.ContainsKey(iWeaponID) && allWeaponManagers[iWeaponID] != null)
			{
				currentSceneWeaponManager = allWeaponManagers[iWeaponID];
				PlayScene.instance.FPSCamera.enabled = false;
				currentSceneWeaponManager.ReselectWeaponManager();
			}
			else
			{
				currentSceneWeaponManager = 
					(Instantiate(WeaponManagerHandler.GetWeaponManagerPrefab(iWeaponID)) as GameObject).GetComponent<WeaponManager>();
				currentSceneWeaponManager.InitWeaponManager(iWeaponID);
			}
			
			allWeaponManagers[iWeaponID] = currentSceneWeaponManager;
        }

        this.currentWeaponID = iWeaponID;
		
		if(weaponSelectedDelegate != null)
		{
			weaponSelectedDelegate(currentWeaponID);
		}
		
        if (GameModel.isTestMode)
        {
            print("Selecting weapon:" + iWeaponID);
        }
    }

    public void DeselectWeapon(WeaponID iWeaponID)
    {
        if (currentSceneWeaponManager != null)
        {
            currentSceneWeaponManager.DeselectWeaponManager();
        }
    }

    /// <summary>
    /// Gives the touched object's own WeaponScript first go at the touch. It then decides which
    /// manager, if any, receives it.
    /// </summary>
    public void WeaponAction(int iTouchIndex, GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        if (iTouchedGO != null)
        {
            WeaponScript weaponScript = iTouchedGO.GetComponent<WeaponScript>();

            if (weaponScript != null)
            {
                weaponScript.WeaponAction(iTouchedGO, iBeganPos, iEndedPos, iTouchType);
            }
        }

        if (currentSceneWeaponManager != null)
        {
            bool wasTouchProcessed = false;

            if (iTouchedGO != null)
            {
                StageObjectScript stageObjectScript = iTouchedGO.GetComponent<StageObjectScript>();
                // A stage object that allows no click, swipe or stage action cannot use the touch,
                // so the touch is passed to a weapon manager.
                if (stageObjectScript != null && !stageObjectScript.canClick && !stageObjectScript.canSwipe && !stageObjectScript.canApplyStageObject)
                {
                    wasTouchProcessed = true;
                }
            }
			
			// A touch on empty space, any touch while the manager blocks scene dragging, and every
			// OnEnded go to weapon managers. A touch on an interactive object without those
			// conditions stays with the object.
			if(iTouchedGO == null || (iTouchedGO != null && IsPlaySceneDraggingDisabled()) || iTouchType == TouchType.OnEnded)
			{
				wasTouchProcessed = true;
			}

            if (wasTouchProcessed && iTouchType != TouchType.OnEnded)
            {
                bool weaponManagerCalled = false;
                // A manager already bound to this touch index gets it first, and only the first
                // match is used. For example, after OnBegan for touch 0 binds the current manager,
                // an OnMoved for touch 0 is found here.
                foreach (WeaponID weaponID in allWeaponManagers.Keys)
                {
                    if (allWeaponManagers[weaponID] != null && allWeaponManagers[weaponID].currentTouchIndex == iTouchIndex)
                    {
                    	CallWeaponManagerAction(allWeaponManagers[weaponID], iTouchIndex, iTouchedGO, iBeganPos, iEndedPos, iTouchType);
                        weaponManagerCalled = true;
                        break;
                    }
                }

                if (weaponManagerCalled == false)
                {
                    // An unclaimed touch goes to the current manager only if that manager is free.
                    // A manager busy with another finger ignores it.
                    if ((currentSceneWeaponManager.currentTouchIndex == WeaponManagerHandler.NO_TOUCH_INDEX) || (currentSceneWeaponManager.currentTouchIndex == WeaponManagerHandler.HACK_TOUCH_INDEX))
                    {
                        CallWeaponManagerAction(currentSceneWeaponManager, iTouchIndex, iTouchedGO, iBeganPos, iEndedPos, iTouchType);
                    }
                }
            }
        }

        // OnEnded goes to every manager bound to this touch index, and each one is then reset to
        // NO_TOUCH_INDEX.
        if (iTouchType == TouchType.OnEnded)
        {
            foreach (WeaponID weaponID in allWeaponManagers.Keys)
            {
                if (allWeaponManagers[weaponID] != null && allWeaponManagers[weaponID].currentTouchIndex == iTouchIndex)
                {
                	CallWeaponManagerAction(allWeaponManagers[weaponID], iTouchIndex, iTouchedGO, iBeganPos, iEndedPos, iTouchType);
                }
            }
        }
    }
	
	private void CallWeaponManagerAction(WeaponManager iWeaponManager, int iTouchIndex, GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (iWeaponManager != null)
		{
			bool performAction = true;
			// A move from a finger the manager never bound is dropped, so drags need an OnBegan
			// first.
			if (iTouchType == TouchType.OnMoved)
			{
				if (iWeaponManager.currentTouchIndex == WeaponManagerHandler.HACK_TOUCH_INDEX || iWeaponManager.currentTouchIndex == WeaponManagerHandler.NO_TOUCH_INDEX)
				{
					performAction = false;
				}
			}
						
			if (performAction)
			{
				iWeaponManager.WeaponManagerAction(iTouchedGO, iBeganPos, iEndedPos, iTouchType);
			
				// OnBegan binds the finger to this manager, and OnEnded releases it. Any other
				// touch type leaves the binding unchanged.
				if (iTouchType == TouchType.OnBegan)
				{
					iWeaponManager.currentTouchIndex = iTouchIndex;
					iWeaponManager.CheckBottleHack();
				}
				else if (iTouchType == TouchType.OnEnded)
				{
					iWeaponManager.currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
				}
			}
		}
	}
	
	/// <summary>
	/// Returns a scale factor that lowers weapon effect as more fingers touch at once. A finger
	/// dragging the boss is not counted, and the count is floored at 1. Counts of 1, 2, 3 and 4 or
	/// more give 1.0, 0.6, 0.45 and 0.4. For example, three touches with one dragging the boss
	/// count as 2, giving 0.6.
	/// </summary>
	public float GetWeaponMultitouchNerfAmount()
	{
		int touchCount = Input.touchCount;

		if(PlayScene.instance.GetCurrentBoss() != null && PlayScene.instance.GetCurrentBoss().IsBeingDragged() == true)
		{
			touchCount--;
		}
		
		if(touchCount < 1)
		{
			touchCount = 1;
		}
		
		float nerfPercent = 1.0f;
		
		if(touchCount == 2)
		{
			nerfPercent = .6f;
		}
		else if(touchCount == 3)
		{
			nerfPercent = .45f;
		}
		else if(touchCount >= 4)
		{
			nerfPercent = .4f;
		}

		return nerfPercent;
	}
	
	public bool IsPlaySceneDraggingDisabled()
	{
		// With no active manager, dragging counts as allowed.
		if(currentSceneWeaponManager == null)
		{
			return false;
		}
		
		return currentSceneWeaponManager.disablePlaySceneDragging;
	}
	
	/// <summary>
	/// Destroys every object still held in the three buffers. Objects that have a WeaponScript go
	/// through its DestroyWeapon, and the rest are destroyed directly.
	/// </summary>
	public void ResetWeapons()
	{
		DestroyAllWeaponsInArray(allPermanentWeapons);
		DestroyAllWeaponsInArray(allTemporaryWeapons);
		DestroyAllWeaponsInArray(allMiscGOs);
	}
	
	private void DestroyAllWeaponsInArray(GameObject[] iArray)
	{
		for(int i= 0; i < iArray.Length; i++)
		{
			if(iArray[i] != null)
			{
				WeaponScript weaponScript = iArray[i].GetComponent<WeaponScript>();
				if(weaponScript != null)
				{
					weaponScript.DestroyWeapon();
				}
				else
				{
					Destroy(iArray[i].gameObject);
				}
			}
		}
	}
	
	public void SwapPreviousWeapon()
	{
		// StageWeapon and None are never restored as the previous weapon.
		if(previousWeaponID != WeaponID.None && previousWeaponID != WeaponID.StageWeapon)
		{
			SelectWeapon(previousWeaponID);
		}
	}
	
	public static GameObject GetWeaponManagerPrefab(WeaponID iWeapon)
	{
		string weaponIDString = System.Enum.GetName(typeof(WeaponID), iWeapon);
		GameObject newPrefab = null;
		
        // The enum name selects the asset, so WeaponID.Uzi loads "Weapons/UziWeaponManagerPrefab".
        // Resources.Load gives null when no such asset exists.
        string weaponManagerPath = "Weapons/" + weaponIDString + "WeaponManagerPrefab";
		newPrefab = Resources.Load(weaponManagerPath) as GameObject;
		
		return newPrefab;
	}
	
	//Creates a temporary or permanent gameobject and "Registers" it
	public static GameObject InstantiateWeapon(GameObject iPrefab, bool isPermanent)
	{
		GameObject newGO = Instantiate(iPrefab) as GameObject;
		
		if(newGO == null)
		{
			Debug.LogError("Can't instantiate prefab:" + iPrefab);
		}
		else
		{
			// The isPermanent flag alone chooses the buffer here. The other overloads choose by
			// the weapon's destroyTime instead.
			if(isPermanent) //if permanent, don't destroy over time
			{
				RegisterPermanentWeaponGO(newGO);
			}
			else //if temporary, destroy after some time
			{
		        WeaponScript weaponScript = newGO.GetComponent<WeaponScript>();
		        if (weaponScript == null)
		        {
		            RegisterMiscGO(newGO);
		        }
				else
				{
					RegisterTemporaryWeaponGO(newGO);
				}
			}
		}
		
		return newGO;
	}
	
	public static GameObject InstantiateWeapon(GameObject iPrefab)
	{
		if(iPrefab == null)
		{
			Debug.LogError("InstantiateWeapon: iPrefab is NULL!");
			return null;
		}
		
		GameObject newGO = Instantiate(iPrefab) as GameObject;
		
		if(newGO == null)
		{
			Debug.LogError("Can't instantiate prefab:" + iPrefab);
		}
		else
		{
	        WeaponScript weaponScript = newGO.GetComponent<WeaponScript>();
	        if (weaponScript == null)
	        {
	            RegisterMiscGO(newGO);
	        }
			else if(weaponScript.destroyTime <= 0)
			{
				RegisterPermanentWeaponGO(newGO);
			}
			else
			{
				RegisterTemporaryWeaponGO(newGO);
			}
		}
		
		return newGO;
	}
	
	public static GameObject InstantiateWeapon(GameObject iPrefab, Vector3 iPosition)
	{
		if(iPrefab == null)
		{
			Debug.LogError("InstantiateWeapon: iPrefab is NULL!");
			return null;
		}
		
		// Behaves like the overload above, but spawns at the given position with no rotation.
		GameObject newGO = Instantiate(iPrefab, iPosition, Quaternion.identity) as GameObject;
		
		if(newGO == null)
		{
			Debug.LogError("Can't instantiate prefab:" + iPrefab);
		}
		else
		{
	        WeaponScript weaponScript = newGO.GetComponent<WeaponScript>();
	        if (weaponScript == null)
	        {
	            RegisterMiscGO(newGO);
	        }
			else if(weaponScript.destroyTime <= 0)
			{
				RegisterPermanentWeaponGO(newGO);
			}
			else
			{
				RegisterTemporaryWeaponGO(newGO);
			}
		}
		
		return newGO;
	}
	
	private static void RegisterMiscGO(GameObject iGO)
	{
		// Overwrites the oldest slot once the buffer has wrapped. The 51st registration lands at
		// index 0 and destroys the first object.
		if(allMiscGOs[currentMiscGOIndex] != null)
		{
			Destroy(allMiscGOs[currentMiscGOIndex]);
		}
		
		allMiscGOs[currentMiscGOIndex] = iGO;
		
		currentMiscGOIndex++;
		currentMiscGOIndex %= MAX_MISC_GO_COUNT;
	}
	
	private static void RegisterPermanentWeaponGO(GameObject iGO)
	{
		// The 16th permanent weapon replaces the first one. The old weapon goes through
		// DestroyWeapon when it has a WeaponScript.
		if(allPermanentWeapons[currentPermanentGOIndex] != null)
		{
			WeaponScript weaponScript = allPermanentWeapons[currentPermanentGOIndex].GetComponent<WeaponScript>();
			if(weaponScript != null)
			{
				weaponScript.DestroyWeapon();
			}
			else
			{
				Destroy(allPermanentWeapons[currentPermanentGOIndex]);
			}
		}
		
		allPermanentWeapons[currentPermanentGOIndex] = iGO;
		
		currentPermanentGOIndex++;
		currentPermanentGOIndex %= MAX_PERMANENT_GO_COUNT;
	}
	
	private static void RegisterTemporaryWeaponGO(GameObject iGO)
	{
		// The 101st temporary weapon evicts the first, in the same way as the permanent buffer.
		if(allTemporaryWeapons[currentTemporaryGOIndex] != null)
		{
			WeaponScript weaponScript = allTemporaryWeapons[currentTemporaryGOIndex].GetComponent<WeaponScript>();
			if(weaponScript != null)
			{
				weaponScript.DestroyWeapon();
			}
			else
			{
				Destroy(allTemporaryWeapons[currentTemporaryGOIndex]);
			}
		}
		
		allTemporaryWeapons[currentTemporaryGOIndex] = iGO;
		
		currentTemporaryGOIndex++;
		currentTemporaryGOIndex %= MAX_TEMPORARY_GO_COUNT;
	}

    /// Iterates through the permanent or temporary weapons until it finds the weapon, "Destroys" and returns the first occurance, also removes it from the list
	public static GameObject RemoveWeaponGO(WeaponID iWeaponID, float iDestroyTime)
	{
		GameObject returnGO = null;
		
        GameObject[] allWeapons = null;
        int maxGOCount = 0;
        int currentGOIndex = 0;
		
		// Picks the buffer by the same destroyTime rule InstantiateWeapon uses, so the caller
		// should pass the weapon's own destroyTime.
		if(iDestroyTime <= 0.0f)
		{
			allWeapons = allPermanentWeapons;
        	maxGOCount = MAX_PERMANENT_GO_COUNT;
        	currentGOIndex = currentPermanentGOIndex;
		}
		else
		{
			allWeapons = allTemporaryWeapons;
        	maxGOCount = MAX_TEMPORARY_GO_COUNT;
        	currentGOIndex = currentTemporaryGOIndex;
		}
		
		
        // Scanning starts at the next write slot, which holds the oldest entry once the buffer has
        // wrapped, so the oldest match is removed first. With a permanent index of 3, the order is
        // 3 to 14, then 0 to 2.
        for (int i = 0; i < maxGOCount; i++)
        {
            int weaponIndex = (currentGOIndex + i) % maxGOCount;

            if (allWeapons[weaponIndex] != null)
            {
                WeaponScript weaponScript = allWeapons[weaponIndex].GetComponent<WeaponScript>();
                if (weaponScript != null)
                {
                    if (weaponScript.weaponID == iWeaponID)
                    {
						returnGO = allWeapons[weaponIndex];
                        weaponScript.DestroyWeapon();
                        // Clearing the slot stops a later registration from destroying the same
                        // object again. The returned object has already had DestroyWeapon called
                        // on it. The result is null when nothing matches.
                        allWeapons[weaponIndex] = null;
                        break;
                    }
                }
            }
        }
		
        return returnGO;
	}
	
	/// <summary>
	/// Calls DestroyWeapon on every permanent weapon with this ID rather than only the first. It
	/// leaves the slots as they are.
	/// </summary>
	public void RemovePermanentWeapon(WeaponID iWeaponID)
	{
		for(int i = 0; i < allPermanentWeapons.Length; i++)
		{
            if (allPermanentWeapons[i] != null)
            {
                WeaponScript weaponScript = allPermanentWeapons[i].GetComponent<WeaponScript>();
                if (weaponScript != null)
                {
                    if (weaponScript.weaponID == iWeaponID)
                    {
                        weaponScript.DestroyWeapon();
                    }
                }
            }
		}
	}
}
