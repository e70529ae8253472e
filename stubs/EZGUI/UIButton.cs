// Stand-in for the EZ GUI plug-in's UIButton: when a tap begins (mouse button 0 or a touch) on the
// screen and the ray through a camera at the tap's screen position hits this button's collider
// before the collider of any other UIButton (EZ GUI gives a pointer to one control only), it calls
// each input delegate with a POINTER_INFO whose evt is TAP and targetObj this button. No camera is
// set on it by the callers, so every camera (Camera.allCameras, which holds Camera.main and the HUD
// camera) casts. The plug-in's TAP comes on the release, a later frame; here it comes in LateUpdate,
// so the scene's own touch handling of that frame (Update) still sees the button where it was touched.
// No pressed/disabled states, no sounds.
using System;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	[NonSerialized] EZInputDelegate inputDelegate;

	public void AddInputDelegate(EZInputDelegate del)
	{
		inputDelegate += del;
	}

	void LateUpdate()
	{
		if (inputDelegate == null)
			return;

		bool isTapped = false;
		bool hadTouch = false;
		for (int i = 0; i < Input.touchCount && !isTapped; i++)
		{
			Touch aTouch = Input.GetTouch(i);
			if (aTouch.phase != TouchPhase.Began)
				continue;
			hadTouch = true;
			isTapped = NearestButtonAt(aTouch.position) == this;
		}
		if (!hadTouch && Input.GetMouseButtonDown(0))
			isTapped = NearestButtonAt(Input.mousePosition) == this;

		if (isTapped)
		{
			POINTER_INFO ptr = new POINTER_INFO();
			ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
			ptr.targetObj = this;
			foreach (EZInputDelegate aDelegate in inputDelegate.GetInvocationList())
				aDelegate(ref ptr);
		}
	}

	static UIButton NearestButtonAt(Vector3 iScreenPosition)
	{
		UIButton nearest = null;
		if (!new Rect(0f, 0f, Screen.width, Screen.height).Contains(iScreenPosition))
			return null;
		float nearestDistance = float.MaxValue;
		UnityEngine.Object[] buttons = FindObjectsOfType(typeof(UIButton));
		foreach (Camera aCamera in Camera.allCameras)
		{
			Ray aRay = aCamera.ScreenPointToRay(iScreenPosition);
			foreach (UnityEngine.Object anObject in buttons)
			{
				UIButton aButton = (UIButton)anObject;
				Collider aCollider = aButton.collider;
				if (!aButton.enabled || aCollider == null || !aCollider.enabled)
					continue;
				RaycastHit aHit;
				if (aCollider.Raycast(aRay, out aHit, float.MaxValue) && aHit.distance < nearestDistance)
				{
					nearest = aButton;
					nearestDistance = aHit.distance;
				}
			}
		}
		return nearest;
	}
}
