using UnityEngine;

/// <summary>
/// The play camera. It shakes on heavy impacts: the shake starts at its full amount and dies
/// down over its duration, then the camera goes back to where it was.
/// </summary>
public class CameraScript : MonoBehaviour
{
	private Transform theTransform;
	private Vector3 restLocalPosition;
	private bool isShaking = false;
	private float shakeDuration;
	private float shakeTimeLeft;
	private float shakeAmount;
	
	private void Awake()
	{
		theTransform = transform;
		restLocalPosition = theTransform.localPosition;
	}
	
	/// <summary>
	/// A shake that comes while one is running takes the longer time left and the bigger amount.
	/// </summary>
	public void shakeCamera(float iDuration, float iAmount)
	{
		if (iDuration <= 0.0f)
			return;
		
		if (!isShaking)
		{
			restLocalPosition = theTransform.localPosition;
			isShaking = true;
			shakeAmount = iAmount;
			shakeTimeLeft = iDuration;
			shakeDuration = iDuration;
		}
		else
		{
			shakeAmount = Mathf.Max(shakeAmount, iAmount);
			if (iDuration > shakeTimeLeft)
			{
				shakeTimeLeft = iDuration;
				shakeDuration = iDuration;
			}
		}
	}
	
	private void LateUpdate()
	{
		if (!isShaking)
			return;
		
		shakeTimeLeft -= Time.deltaTime;
		
		if (shakeTimeLeft <= 0.0f)
		{
			isShaking = false;
			theTransform.localPosition = restLocalPosition;
			return;
		}
		
		float strength = shakeAmount * (shakeTimeLeft / shakeDuration);
		Vector2 offset = Random.insideUnitCircle * strength;
		theTransform.localPosition = restLocalPosition + new Vector3(offset.x, offset.y, 0.0f);
	}
}
