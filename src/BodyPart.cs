/*
 * Gives one physical piece of the boss its behaviour in the scene and forwards most appearance
 * calls to a BossBodyPartLWF on the same object. Start records the starting pose, begins a
 * position check five times a second and subscribes to DraggableObject. Drags, hard hits from the
 * player and drifting too far away are then reported to the shared BossScript or PlayScene. The
 * colour, clothing, base and wound methods keep no state of their own and delegate, so
 * bossBodyPartLWF must be set, either in the Inspector or by Start, before any of them is called.
 */
using UnityEngine;
using System.Collections;
using SomaSim;
using System.Collections.Generic;

public class BodyPart : MonoBehaviour
{
	/// <summary>
	/// SlowUpdate turns this into a wait of 1 / 5 = 0.2 seconds between checks.
	/// </summary>
	private const float SLOW_UPDATE_FREQUENCY = 5.0f; //5 times a second

	public BossBodyPartLWF bossBodyPartLWF;
	public BossScript bossScript;
	private float SLOW_DELTA;
	public string bodyPartWoundImagePrefix;
	/// <summary>
	/// Captured once by Initialize when Start runs.
	/// </summary>
	public Vector3 originalPosition;
	public Quaternion originalRotation;
	private bool isOutside = false;
	/// <summary>
	/// While true, OnTriggerExit ignores leaving the BoxSize trigger.
	/// </summary>
	public bool isDoingSpecialOffScreenEffect;
	public BodyPartType bodyPartType;

	protected bool isBeingDragged = false;
	private Transform theTransform;
	private GameObject[] currentWounds;

	/// <summary>
	/// Guard flag that keeps DisableColliderShortly from starting a second, overlapping coroutine.
	/// </summary>
	private bool isDisablingColliderShortly = false;

	// Use this for initialization
	void Start() 
	{
		// Runs first so originalPosition and originalRotation hold the pose at Start.
		Initialize();

		// SlowUpdate yields before it first reads theTransform, so assigning theTransform a few
		// lines below is still in time.
		StartCoroutine(SlowUpdate(SLOW_UPDATE_FREQUENCY));

		// The result is used without a null check, so the object needs a DraggableObject
		// component.
		DraggableObject draggableObject = gameObject.GetComponent<DraggableObject>();
		draggableObject.draggingObjectDelegate += BeingDraggedHandler;

		theTransform = transform;

		// A value set in the Inspector takes priority. Only when it is empty is a component on
		// this GameObject looked up, and a failed lookup is only logged.
		if (bossBodyPartLWF == null)
		{
			bossBodyPartLWF = gameObject.GetComponent<BossBodyPartLWF>();

			if (bossBodyPartLWF == null)
			{
				Debug.LogError("Can't find BossBodyPartLWF on " + gameObject.name);
			}
		}
	}

	//a way to slow update wainting 
	IEnumerator SlowUpdate(float frequency)
	{
		float timeToWait = 1.0f / frequency;

		while(gameObject.activeSelf)
		{
			yield return new WaitForSeconds(timeToWait);

			// Reset the whole body if it is too far from the center of the screen
			if (bossScript != null && !bossScript.isBossDrasticEffect)
			{ 
				// Checks a square of ±10 world units around the origin. For example, x = 10.5 is
				// outside, while x = 9.9 with y = -3 is inside. Only the head or body triggers a
				// whole-boss reset, and never during a drastic boss effect or without a
				// BossScript.
				float maxDistance = 10.0f;
				if (theTransform.position.x > maxDistance || theTransform.position.x < (-1.0f * maxDistance) ||
				    theTransform.position.y > maxDistance || theTransform.position.y < (-1.0f * maxDistance))
				{
					if (bodyPartType == BodyPartType.Head || bodyPartType == BodyPartType.Body)
					{
						PlayScene.instance.ResetBossFromBeingTooFar();
					}
				}
			}
		}
	}

	//handle off screen reset
	protected virtual void OnTriggerExit(Collider iCollider)
	{
		// Only leaving the trigger named BoxSize counts. Stopping the coroutine by name first
		// restarts the 3-second wait on every exit instead of running several at once.
		if (iCollider.name.Equals("BoxSize"))
		{
			if (!isDoingSpecialOffScreenEffect)
			{
				isOutside = true;

				//when the body part leave the screen, wait 3 sec
				StopCoroutine("ResetBoss");
				StartCoroutine("ResetBoss");
			}
		}
	}

	protected virtual void OnCollisionEnter(Collision iCollision)
	{
		if (bossScript != null)
		{
			// Landing is reported only while the boss is hopping and the contact is the object
			// named BottomWall.
			if (bossScript.isHopping)
			{
				if (iCollision.gameObject.name == "BottomWall")
				{
					bossScript.HoppingLanded(this);
				}
			}
		}

		if (bodyPartType == BodyPartType.Body || bodyPartType == BodyPartType.Head)
		{
			// Player layer 12
			if (iCollision.gameObject.layer == 12)
			{
				float sqrMag = iCollision.relativeVelocity.sqrMagnitude;
				
				// Compares squared speed to avoid a square root. A threshold of 70 is a relative
				// speed of about 8.37, so a hit at 9 (81) hurts and one at 8 (64) does not. Either
				// punch sound is picked with equal odds.
				if (sqrMag > 70f)
				{
					float volume = 0.2f;
					float rand = Random.value;

					if (rand < 0.5f)
						SoundManager.instance.PlaySound(SoundEnum.soundPunch1, transform.position);
					else
						SoundManager.instance.PlaySound(SoundEnum.soundPunch2, transform.position);

					if (bossScript != null)
					{
						bossScript.AttackBoss(1.0f, 0.1f, WoundID.NoWound, WeaponID.None, this);
					}
				}
			}
		}
	}



	// Wait after the body part left the screen
	IEnumerator ResetBoss()
	{
		yield return new WaitForSeconds(3);

		if (isOutside == true)
		{
		}
	}

	/// <summary>
	/// Initialize all the variables
	/// </summary>
	void Initialize()
	{
		currentWounds = new GameObject[GHConst.WOUND_ID_COUNT];
		SLOW_DELTA = 0.2f;
		originalPosition = transform.position;
		originalRotation = transform.rotation;
	}
	
	
	//disable collider is some times we don't want object to be collide
	public void DisableColliderShortly()
	{
		// A call while the collider is already switched off returns at once, so the 0.1-second
		// window is not extended.
		if (isDisablingColliderShortly)
			return;
		
		isDisablingColliderShortly = true;

		StartCoroutine(DisableColliderShortlyEnum());
	}

	private IEnumerator DisableColliderShortlyEnum()
	{
		// Remembers the prior state so that a collider that was already disabled stays disabled
		// when the window ends.
		bool currentColliderEnabled = collider.enabled;
		
		if (currentColliderEnabled)
			collider.enabled = false;

		yield return new WaitForSeconds(0.1f);

		if (currentColliderEnabled)
			collider.enabled = true;
		
		isDisablingColliderShortly = false;

	}

	protected void BeingDraggedHandler(bool iIsBeingDragged)
	{
		// Only changes in drag state are forwarded. isBeingDragged is updated only when a
		// BossScript exists, so without one every call is ignored.
		if (iIsBeingDragged != isBeingDragged)
		{
			if (bossScript != null)
			{	
				bossScript.SetBeingDragged(iIsBeingDragged);
					
				isBeingDragged = iIsBeingDragged;
			}
		}
	}
	
	public void SetBodyPartColour(Color color)
	{
		bossBodyPartLWF.SetBodyPartColour(color);
	}

	public void SetWoundsColour(Color color)
	{
		bossBodyPartLWF.SetWoundsColour(color);
	}

	public void SetClothesColour(Color color)
	{
		bossBodyPartLWF.SetClothesColour(color);
	}


	public Color GetBodyPartColour()
	{
		return bossBodyPartLWF.GetBodyPartColour();
	}

	public Color GetWoundsColour()
	{
		return bossBodyPartLWF.GetWoundsColour();
	}

	public Color GetClothesColour()
	{
		return bossBodyPartLWF.GetClothesColour();
	}

	public void SetClothes(ClothingID clothingID)
	{
		// The head gets no clothing. Other part types pass their own BodyPartType along with the
		// id.
		if (bodyPartType != BodyPartType.Head)
		{
			bossBodyPartLWF.SetClothing(clothingID, bodyPartType);
		}
	}

	public void SetShoes(ShoeID shoeID)
	{
		// Shoes apply only to parts that carry a BossBodyPartLegLWF; other parts ignore the call.
		BossBodyPartLegLWF bodyPartLegLWF = GetComponent<BossBodyPartLegLWF>();
		
		if (bodyPartLegLWF != null)
		{
			bodyPartLegLWF.LoadShoes(shoeID, bodyPartType, 0);
		}
	}

	public void SetBase(BossBaseID baseID)
	{
		bossBodyPartLWF.SetBase(baseID, bodyPartType);
	}
	
	public virtual void SetWoundSequence(int iSequence)
	{
		bossBodyPartLWF.UpdateWoundSequence(iSequence);
	}
	
	public void RemoveAllWounds()
	{
		bossBodyPartLWF.RemoveAllWounds();
	}

	public void ApplyWound(WoundID iWoundID, float iDur)
	{
		bossBodyPartLWF.ApplyWound(iWoundID, iDur);
	}

	public void ApplyWound(WoundID iWoundID)
	{
		// Overload that passes -1.0f as the duration.
		ApplyWound(iWoundID, -1.0f);
	}

	public WoundScript GetWoundScriptByType(WoundID iWoundID)
	{
		return bossBodyPartLWF.GetWoundScriptByType(iWoundID);
	}
	
	public int GetWoundLevelByType(WoundID iWoundID)
	{
		return bossBodyPartLWF.GetWoundLevelByType(iWoundID);
	}

	private bool CheckIfWoundHasMoreLevel(WoundID iWoundID)
	{
		return bossBodyPartLWF.CheckIfWoundHasMoreLevel(iWoundID);
	}

	private void ResetWoundDestroyTimer(WoundID iWoundID)
	{
		bossBodyPartLWF.ResetWoundDestroyTimer(iWoundID);
	}
}
