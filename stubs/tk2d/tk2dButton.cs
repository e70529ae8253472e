// Stand-in for the 2D Toolkit plug-in's tk2dButton: when a tap begins (mouse button 0 or a touch)
// on the screen and the ray through viewCamera (Camera.main when none is set) at the tap's screen
// position hits this object's collider before any other, it raises ButtonPressedEvent. The plug-in
// raises it on the release, a later frame; here it comes in LateUpdate, so the scene's own touch
// handling of that frame (Update) still sees the button where it was touched.
// No pressed/released sprites, no sounds.
using System;
using UnityEngine;

public class tk2dButton : MonoBehaviour
{
	public delegate void ButtonHandler(tk2dButton source);

	public Camera viewCamera;

	[field: NonSerialized]
	public event ButtonHandler ButtonPressedEvent;

	void LateUpdate()
	{
		Camera aCamera = viewCamera != null ? viewCamera : Camera.main;
		if (aCamera == null)
			return;
		Collider aCollider = collider;
		if (aCollider == null || !aCollider.enabled)
			return;

		// Touches that begin this frame; the mouse button when no touch began (one tap raises at
		// most one press per frame, whichever way the host reports it).
		bool isPressed = false;
		bool hadTouch = false;
		for (int i = 0; i < Input.touchCount && !isPressed; i++)
		{
			Touch aTouch = Input.GetTouch(i);
			if (aTouch.phase != TouchPhase.Began)
				continue;
			hadTouch = true;
			isPressed = HitsCollider(aCamera, aCollider, aTouch.position);
		}
		if (!hadTouch && Input.GetMouseButtonDown(0))
			isPressed = HitsCollider(aCamera, aCollider, Input.mousePosition);

		if (isPressed && ButtonPressedEvent != null)
			ButtonPressedEvent(this);
	}

	/// <summary>The nearest collider that the camera sees wins, so a button behind a panel's button stays still.</summary>
	static bool HitsCollider(Camera iCamera, Collider iCollider, Vector3 iScreenPosition)
	{
		if (!new Rect(0f, 0f, Screen.width, Screen.height).Contains(iScreenPosition))
			return false;
		Ray aRay = iCamera.ScreenPointToRay(iScreenPosition);
		RaycastHit aHit;
		return Physics.Raycast(aRay, out aHit, float.MaxValue, iCamera.cullingMask) && aHit.collider == iCollider;
	}
}
