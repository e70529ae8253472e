/*
 * Lets touch input drag a rigidbody by pulling it with a spring toward a kinematic helper object,
 * and optionally fling it on release. A drag starts with touchBegan, which builds the helper and
 * joint. touchMoved then moves the helper to the touch's world point. touchEnded applies any
 * flick, restores the disabled collider and destroys the helper. The dragged flag and listener
 * callback live on draggedObject's own DraggableObject, so that object must carry this component.
 * Optional particle emitters switch between a rest state and a drag state at the same points.
 */
using System.Collections;
using UnityEngine;

public class DraggableObject : MonoBehaviour
{
	public delegate void DraggingObjectDelegate(bool iIsBeingDragged);
	
	public bool isBeingDragged;
	public bool isDraggable = true;
	/// <summary>
	/// Spring stiffness per unit of mass; touchBegan multiplies it by the rigidbody's mass, so a
	/// body of mass 2 gets a spring of 6000.
	/// </summary>
	public float SPRING_MULTIPLIER = 3000f;
	/// <summary>
	/// Per-axis cap on the flick value in touchEnded, applied before it is multiplied by mass.
	/// </summary>
	public float MAX_FORCE = 1000f;
	
	/// <summary>
	/// Seconds after touchBegan during which a release can still flick;
	/// startCountingFlickExpiration sets flickExpired when they run out.
	/// </summary>
	protected float MAX_FLICK_TIME = .5f;
	protected float resetTouchTime = 300f; //300 seconds -> 5 minutes
	
	private SpringJoint springJoint;
	private GameObject dragger;
	public GameObject draggedObject;
	public bool attachToCenterOfMass;
	public bool canFlick;
	protected Vector3 beginPosition;
	protected bool flickExpired;
	
	public Collider colliderToDisable;
	public DraggingObjectDelegate draggingObjectDelegate;
	
	//PARTICLE ANIMATION
	public bool animateEmmiters;
	public bool turnEmmiterOn;
	public GameObject[] emmiters;
	
	//AUDIO ANIMATION
	public bool animateAudio;
	public bool turnAudioOn;
	public GameObject[] audioGameObjects;
	
	/// <summary>
	/// Seconds the current drag has lasted; touchBegan resets it, and so does a forced release.
	/// </summary>
	protected float resetTouchTimer;
	
	/// <summary>
	/// Emitters start in their rest state, the opposite of turnEmmiterOn; touchBegan switches them
	/// to turnEmmiterOn and touchEnded switches them back.
	/// </summary>
	protected virtual void Start()
	{
		if(draggedObject == null)
		{
			draggedObject = this.gameObject;
		}
		
		
		//emmiters animations
		if(animateEmmiters)
		{
			for(int i = 0; i < emmiters.Length; i++)
			{
				GameObject emitterObject = emmiters[i];
				ParticleEmitter emitter = emitterObject.GetComponent<ParticleEmitter>();
				emitter.emit = !turnEmmiterOn;
			}
		}
	}
	
	/// <summary>
	/// A drag held longer than resetTouchTime is released as a touch end without a flick; the flag
	/// read here is this component's own, set through SetObjectBeingDragged.
	/// </summary>
	protected virtual void Update()
	{
		if(isBeingDragged)
		{
			resetTouchTimer += Time.deltaTime;
			if(resetTouchTimer > resetTouchTime)
			{
				touchEnded(Vector3.zero, false);
				resetTouchTimer = 0f;
			}
		}
	}
	
	#region Destroying
	
	/// <summary>
	/// Removes the helper dragger if this object is destroyed mid-drag.
	/// </summary>
	private void OnDestroy()
	{
		if(dragger != null)
		{
			Destroy(dragger);
		}
	}
	
	#endregion	
	
	#region Touches
	public virtual void touchBegan(Vector3 iPosition)
	{
		if(draggedObject == null)
		{
			draggedObject = this.gameObject;
		}
		Vector3 worldPos = draggedObject.transform.position;
		worldPos.z = draggedObject.transform.position.z;
		
		// Unity's overloaded bool test on the joint is false once destryoDragger has destroyed the
		// helper, so a new drag builds a fresh helper: a tiny trigger collider, a kinematic
		// rigidbody and a spring joint at the object's position.
		if(!springJoint)
		{
			dragger = new GameObject("Rigidbody dragger");
			BoxCollider boxCol = dragger.AddComponent("BoxCollider") as BoxCollider;
			float boxColAmount = .001f;
			boxCol.size = new Vector3(boxColAmount, boxColAmount, boxColAmount);
			boxCol.isTrigger = true;
			dragger.transform.position = worldPos;
			Rigidbody body = dragger.AddComponent("Rigidbody") as Rigidbody;
			springJoint = dragger.AddComponent("SpringJoint") as SpringJoint;
			body.isKinematic = true;
		}
		
		if(attachToCenterOfMass)
		{
			// The joint anchor is the dragged body's world center of mass, converted into the
			// helper's local space.
			Vector3 anchor = draggedObject.transform.TransformDirection(draggedObject.rigidbody.centerOfMass) + draggedObject.transform.position;
			anchor = springJoint.transform.InverseTransformPoint(anchor);
			springJoint.anchor = anchor;
		}
		else
		{
			Vector3 anchor = draggedObject.transform.TransformDirection(draggedObject.rigidbody.centerOfMass) + draggedObject.transform.position;
			anchor = springJoint.transform.InverseTransformPoint(anchor);
			springJoint.anchor = anchor;
		}
		
		// Zero damping and zero max distance keep the spring pulling toward the anchor for as long
		// as the helper exists.
		springJoint.spring = SPRING_MULTIPLIER * draggedObject.rigidbody.mass;
		springJoint.damper = 0f;
		springJoint.maxDistance = 0f;
		springJoint.connectedBody = draggedObject.rigidbody;
		
		// Needs a DraggableObject on draggedObject; its flag and delegate are the ones updated.
		draggedObject.GetComponent<DraggableObject>().SetObjectBeingDragged(true);
		
		if(canFlick)
		{
			flickExpired = false;
			beginPosition = iPosition;
			// Stopping the named coroutine first restarts the flick window on a repeated touch.
			StopCoroutine("startCountingFlickExpiration");
			StartCoroutine("startCountingFlickExpiration");
		}
		
		if(colliderToDisable != null)
		{
			colliderToDisable.enabled = false;
		}
		
		if(animateEmmiters)
		{
			for(int i = 0; i < emmiters.Length; i++)
			{
				GameObject emitterObject = emmiters[i];
				ParticleEmitter emitter = emitterObject.GetComponent<ParticleEmitter>();
				emitter.emit = turnEmmiterOn;
			}
		}
		
		resetTouchTimer = 0f;
	}
	
	public virtual void touchMoved(Vector3 iPosition)
	{
		// The touch arrives as a screen position; the helper moves to its world point at the
		// object's depth, and the spring drags the body after it.
		Vector3 worldPos = Camera.main.ScreenToWorldPoint( iPosition );
		worldPos.z = draggedObject.transform.position.z;
		
		if(dragger != null)
		{
			dragger.transform.position = worldPos;
		}
	}
	
	public virtual void touchEnded(Vector3 iPosition, bool iCanFlick)
	{
		// Flicks only when the component allows it, the caller allows it, and the release comes
		// within MAX_FLICK_TIME of touchBegan.
		if(canFlick && iCanFlick && !flickExpired)
		{
			Debug.Log("Performing Flick");
			// Screen travel since touchBegan is multiplied by 30 per axis and then by mass; for
			// example, 20 right and 10 down on a mass-2 body gives a force of (1200, -600, 0).
			Vector3 diffPosition = iPosition - beginPosition;
			float FORCE_MULTIPLIER = 30f;
			
			float forceX = FORCE_MULTIPLIER * diffPosition.x;
			// Both sides are capped; for example a 50 pixel swipe either way gives 1500, cut to
			// 1000.
			if(Mathf.Abs(forceX) > MAX_FORCE)
			{
				forceX = Mathf.Sign(forceX) * MAX_FORCE;
			}
			float forceY = FORCE_MULTIPLIER * diffPosition.y;
			if(Mathf.Abs(forceY) > MAX_FORCE)
			{
				forceY = Mathf.Sign(forceY) * MAX_FORCE;	
			}
			
			draggedObject.rigidbody.AddForce(new Vector3(forceX * draggedObject.rigidbody.mass, forceY * draggedObject.rigidbody.mass, 0f));
		}
		
		if(colliderToDisable != null)
		{
			colliderToDisable.enabled = true;
		}
		
		// Clears the dragged flag, notifies listeners and destroys the helper, which frees the
		// body from the spring.
		destryoDragger();
		
		
		if(animateEmmiters)
		{
			for(int i = 0; i < emmiters.Length; i++)
			{
				GameObject emitterObject = emmiters[i];
				ParticleEmitter emitter = emitterObject.GetComponent<ParticleEmitter>();
				emitter.emit = !turnEmmiterOn;
			}
		}
	}
	
	/// <summary>
	/// Release that never flicks.
	/// </summary>
	public virtual void touchEnded(Vector3 iPosition)
	{
		touchEnded(iPosition, false);
	}
	
	public virtual void destryoDragger()
	{
		if(draggedObject != null)
		{
			draggedObject.GetComponent<DraggableObject>().SetObjectBeingDragged(false);
		}
		Destroy(dragger);
	}
	
	
	/// <summary>
	/// Private, yet callable on draggedObject's component because it belongs to the same class.
	/// </summary>
	private void SetObjectBeingDragged(bool iIsBeingDragged)
	{
		isBeingDragged = iIsBeingDragged;
		
		if(draggingObjectDelegate != null)
		{
			draggingObjectDelegate(iIsBeingDragged);
		}
	}
	
	#endregion
	
	/// <summary>
	/// Runs once per touch; touchBegan restarts it.
	/// </summary>
	private IEnumerator startCountingFlickExpiration()
	{
		yield return new WaitForSeconds(MAX_FLICK_TIME);
		flickExpired = true;
	}
}
