using UnityEngine;

/// <summary>
/// A dragged weapon swung like a sword. When the finger picks it up (OnDragBegin) its rotation is
/// frozen and it turns upright; while dragged it tilts against its sideways speed, up to
/// MAX_TILT_ANGLE degrees; when let go (OnDragEnd) it is free to turn again and tips over.
/// </summary>
public class SwordActionMeleeWeaponScript : MeleeWeaponScript
{
	protected bool IsBeingDragged = false;
	
	/// <summary>
	/// Degrees of tilt per world unit per second of sideways speed.
	/// </summary>
	private const float TILT_PER_SPEED = 6.0f;
	private const float MAX_TILT_ANGLE = 50.0f;
	/// <summary>
	/// How quickly the tilt follows the speed (fraction per second).
	/// </summary>
	private const float TILT_FOLLOW_RATE = 10.0f;
	private const float TIP_OVER_TORQUE = 10.0f;
	
	private float currentTilt = 0.0f;
	private float lastX;
	
	protected override void Start()
	{
		base.Start();
		lastX = theTransform.position.x;
	}
	
	protected override void Update()
	{
		base.Update();
		
		if (dragScript == null)
			return;
		
		if (IsBeingDragged)
		{
			if (dragScript.isBeingDragged)
			{
				OnDragMoved();
			}
			else
			{
				OnDragEnd();
			}
		}
		else if (dragScript.isBeingDragged)
		{
			OnDragBegin();
		}
		
		lastX = theTransform.position.x;
	}
	
	#region Dragging
	
	protected virtual void OnDragBegin()
	{
		IsBeingDragged = true;
		currentTilt = 0.0f;
		
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		rigidbody.angularVelocity = Vector3.zero;
		GHTool.RotateTo(gameObject, Vector3.zero, 0.5f);
	}
	
	/// <summary>
	/// The sword action: the blade leans back from the way it is swung.
	/// </summary>
	protected virtual void OnDragMoved()
	{
		if (Time.deltaTime <= 0.0f)
			return;
		
		float sidewaysSpeed = (theTransform.position.x - lastX) / Time.deltaTime;
		float targetTilt = Mathf.Clamp(sidewaysSpeed * TILT_PER_SPEED, -MAX_TILT_ANGLE, MAX_TILT_ANGLE);
		float newTilt = Mathf.Lerp(currentTilt, targetTilt, Mathf.Clamp01(TILT_FOLLOW_RATE * Time.deltaTime));
		
		theTransform.Rotate(Vector3.forward, newTilt - currentTilt);
		currentTilt = newTilt;
	}
	
	protected virtual void OnDragEnd()
	{
		IsBeingDragged = false;
		currentTilt = 0.0f;
		
		rigidbody.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
		
		// Tips over to the side it leans to.
		float lean = Mathf.DeltaAngle(0.0f, theTransform.eulerAngles.z);
		rigidbody.AddTorque((lean >= 0.0f ? Vector3.forward : Vector3.back) * TIP_OVER_TORQUE);
	}
	
	#endregion
}
