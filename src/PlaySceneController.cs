/*
 * Reads touch input each frame and forwards began, moved and ended events to PlayScene.instance,
 * passing the position where each pointer began along with its current one. Touches are capped at
 * maxFingers, and the left mouse button acts as one extra pointer when ENABLE_MOUSE is set. Each
 * frame it also tilts Physics.gravity from the accelerometer unless SetGravity turned gravity off.
 * Static switches let any code disable touch or change gravity. Start must run first because it
 * allocates the position arrays.
 */
using UnityEngine;

// This class handles player inputs.
public class PlaySceneController : MonoBehaviour 
{
	/// <summary>
	/// Start forces this true in the editor, and TouchesUpdate clears it as soon as any touch is
	/// processed, after which the mouse path stays off.
	/// </summary>
	public bool		ENABLE_MOUSE;						// Can use mouse click even when it's not in the editor

	protected Vector3[] touchBeganPositions;
	protected Vector3[] previousTouchPositions;
		
	private float prevPositionTimer;
	/// <summary>
	/// Seconds between samples of previousTouchPositions, so a stored position can be up to 0.2 s
	/// old.
	/// </summary>
	private float PREVIOUS_POSITION_DELTA = 0.2f;
	public static int maxFingers = 6;
	
	static bool touchEnabled = true;
	
	static bool useGravity = true;
	static float GRAVITY_FORCE = 9.8f;

	void Start() {
		// One extra slot is kept at index maxFingers for the mouse; with 6, touches use 0–5 and
		// the mouse uses 6.
		touchBeganPositions = new Vector3[maxFingers+1];
		previousTouchPositions = new Vector3[maxFingers+1];
		
		if(Application.isEditor) {
			ENABLE_MOUSE = true;
		}
	}
    	
	void Update()
	{
		TouchesUpdate();
		
		if(prevPositionTimer >= 0.0f) {
			prevPositionTimer -= Time.deltaTime;
		}
		
		// Accelerometer-assisted physics
		if (useGravity) {
			// Example: x = -0.5 and y = 0.3 give a standing angle of 0.5, so the slope flips to
			// -0.3. The sideways gravity is then 0.3 × 9.8 / 8 ≈ 0.37, with -9.8 downward.
			float anglePhoneStanding = -1.0f * Input.acceleration.x;
			float slope = Input.acceleration.y;
			if(anglePhoneStanding > 0) {
				slope *= -1.0f;
			}
			Physics.gravity = new Vector3(-slope* GRAVITY_FORCE/8.0f,-GRAVITY_FORCE,0);
		}
	}
	
	protected void TouchesUpdate()
	{
		bool isSamplingPreviousPositions = false;
		if(prevPositionTimer <= 0.0f) {
			isSamplingPreviousPositions = true;
			prevPositionTimer = PREVIOUS_POSITION_DELTA;
		}
		
		int count = Input.touchCount;
		
		if(count > maxFingers) {
			count = maxFingers;
		}
		
		if(!touchEnabled) {
			count = 0;
		}
		
		for(int i=0; i < count; i++) {
			ENABLE_MOUSE = false;
			Touch touch = Input.GetTouch(i);
			int fingerId = touch.fingerId;
			// Wraps ids into 0..maxFingers-1 so a touch never lands in the mouse slot; id 7
			// becomes 1 and shares finger 1's slot.
			fingerId %= maxFingers;
			Vector3 position = touch.position;

			if(touch.phase == TouchPhase.Began) {
				touchBeganPositions[fingerId] = position;
				TouchBegan(fingerId, position);
				previousTouchPositions[fingerId] = position;
			}
			else if(touch.phase == TouchPhase.Moved
					|| touch.phase == TouchPhase.Stationary)
			{
				
				if(isSamplingPreviousPositions && fingerId < previousTouchPositions.Length) {
					previousTouchPositions[fingerId] = position;
				}
				
				TouchMoved(fingerId, position);
			}
			else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				TouchEnded(fingerId, position);
			}
		}
		
		if(ENABLE_MOUSE && touchEnabled) {
			int fingerId = maxFingers; // place at the end of the touches array
			Vector3 position = Input.mousePosition;
			
			if(Input.GetMouseButtonDown(0)) {
				touchBeganPositions[fingerId] = position;
				TouchBegan(fingerId, position);
				previousTouchPositions[fingerId] = position;
			}
			else if(Input.GetMouseButton(0)) {
				if(isSamplingPreviousPositions) {
					previousTouchPositions[fingerId] = position;
				}
				
				TouchMoved(fingerId, position);
			}
			else if(Input.GetMouseButtonUp(0)) {
				TouchEnded(fingerId, position);
			}
		}
	}
		
	protected void TouchBegan(int iTouchIndex, Vector3 iTouchPosition)
	{
		PlayScene.instance.TouchBegan( iTouchIndex, iTouchPosition );
	}
	protected void TouchMoved(int iTouchIndex, Vector3 iTouchPosition)
	{
		if(iTouchIndex < touchBeganPositions.Length) {
			PlayScene.instance.TouchMoved( iTouchIndex, touchBeganPositions[iTouchIndex], iTouchPosition );
		}
	}
	protected void TouchEnded(int iTouchIndex, Vector3 iTouchPosition)
	{
		if(iTouchIndex < touchBeganPositions.Length) {
			PlayScene.instance.TouchEnded( iTouchIndex, touchBeganPositions[iTouchIndex], iTouchPosition );
		}
	}
		
	
	public static void SetTouchEnabled(bool iEnable)
	{
		touchEnabled = iEnable;
		print("GH: Set touch enabled:" + iEnable);
	}
	
	public static void SetGravity(float gravity)
	{
		// Zero stops the tilt and clears gravity at once. Any other value takes effect on the next
		// Update.
		if(gravity == 0.0f) {
			useGravity = false;
			GRAVITY_FORCE = gravity;
			Physics.gravity = Vector3.zero;
		}
		else {
			useGravity = true;
			GRAVITY_FORCE = gravity;
		}
	}
}
