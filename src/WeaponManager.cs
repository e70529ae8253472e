using UnityEngine;

/// <summary>
/// Base of the per-weapon managers that WeaponManagerHandler keeps, one per WeaponID. A manager
/// turns the touches it is given into weapons: by default a swipe throws weaponPrefab from where
/// the touch began along the swipe, and a tap drops it there (or throws it at the boss when
/// tapToAutoAim is set). Tap weapons (createOnTouchBegan) make their weapon as the touch begins
/// and let go of the finger at once.
/// </summary>
public class WeaponManager : MonoBehaviour
{
	/// <summary>
	/// The finger this manager is following; WeaponManagerHandler writes it.
	/// </summary>
	public int currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
	
	/// <summary>
	/// When set, touches on the boss and other objects still go to this weapon instead of dragging
	/// them.
	/// </summary>
	public bool disablePlaySceneDragging = false;
	
	public WeaponID weaponID = WeaponID.None;
	public GameObject weaponPrefab;
	public float launchForce = 10.0f;
	public bool tapToAutoAim = false;
	public bool createOnTouchBegan = false;
	
	protected Transform theTransform;
	
	private const float MIN_SWIPE_DISTANCE = 0.05f;
	
	#region Selection
	
	public virtual void InitWeaponManager(WeaponID iWeaponID)
	{
		weaponID = iWeaponID;
		theTransform = transform;
		currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
	}
	
	public virtual void ReselectWeaponManager()
	{
		gameObject.SetActive(true);
		currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
	}
	
	/// <summary>
	/// Releases the finger and hides the manager until it is selected again.
	/// </summary>
	public virtual void DeselectWeaponManager()
	{
		currentTouchIndex = WeaponManagerHandler.NO_TOUCH_INDEX;
		gameObject.SetActive(false);
	}
	
	#endregion
	
	#region Touches
	
	public virtual void WeaponManagerAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
	{
		if (weaponPrefab == null)
			return;
		
		if (createOnTouchBegan && iTouchType == TouchType.OnBegan)
		{
			CreateWeapon(iTouchedGO, iBeganPos, iBeganPos, launchForce, iTouchType);
		}
		else if (!createOnTouchBegan && iTouchType == TouchType.OnEnded)
		{
			CreateWeapon(iTouchedGO, iBeganPos, iEndedPos, launchForce, iTouchType);
		}
	}
	
	/// <summary>
	/// Called right after this manager took a finger. A tap weapon has made its weapon already and
	/// needs no moves or end of that finger, so it gives the finger back (HACK_TOUCH_INDEX) and the
	/// next finger can tap again at once.
	/// </summary>
	public void CheckBottleHack()
	{
		if (createOnTouchBegan)
		{
			currentTouchIndex = WeaponManagerHandler.HACK_TOUCH_INDEX;
		}
	}
	
	#endregion
	
	#region Weapons
	
	/// <summary>
	/// Makes a weapon where the touch began, at the prefab's depth, and launches it along the
	/// touch.
	/// </summary>
	protected virtual WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
	{
		Camera mainCamera = PlayScene.instance.mainCamera;
		
		Vector3 beganWorldPos = mainCamera.ScreenToWorldPoint(iBeganPos);
		Vector3 endedWorldPos = mainCamera.ScreenToWorldPoint(iEndedPos);
		beganWorldPos.z = weaponPrefab.transform.position.z;
		endedWorldPos.z = beganWorldPos.z;
		
		GameObject weaponGO = WeaponManagerHandler.InstantiateWeapon(weaponPrefab, beganWorldPos);
		
		if (weaponGO == null)
			return null;
		
		WeaponScript weaponScript = weaponGO.GetComponent<WeaponScript>();
		
		if (weaponScript != null)
		{
			LaunchWeapon(weaponScript, endedWorldPos - beganWorldPos, iLaunchForce, tapToAutoAim);
		}
		
		return weaponScript;
	}
	
	/// <summary>
	/// Throws the weapon along the launch vector at iLaunchForce units per second. A tap (no
	/// vector) is aimed at the boss's body when iTapToAutoAim is set, and otherwise drops.
	/// </summary>
	protected virtual void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
	{
		Rigidbody weaponBody = iWeaponScript.rigidbody;
		
		if (weaponBody == null || weaponBody.isKinematic)
			return;
		
		Vector3 direction = iLaunchVector;
		
		if (direction.magnitude < MIN_SWIPE_DISTANCE)
		{
			Transform bossBody = PlayScene.instance.GetBossBodyTransform();
			
			if (!iTapToAutoAim || bossBody == null)
				return;
			
			direction = bossBody.position - iWeaponScript.transform.position;
		}
		
		direction.z = 0.0f;
		
		if (direction == Vector3.zero)
			return;
		
		weaponBody.AddForce(direction.normalized * iLaunchForce, ForceMode.VelocityChange);
		iWeaponScript.transform.rotation = Quaternion.LookRotation(Vector3.forward, direction.normalized);
	}
	
	#endregion
}
