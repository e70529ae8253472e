/*
 * Spins the object each frame by the per-axis speeds in degrees per second, and when doSway is
 * set, reverses the z speed every swayMaxLimit + 1 frames to rock back and forth.
 */
using UnityEngine;

public class AutoRotateScript : MonoBehaviour 
{
	public bool RotateFlag = true;
	public bool doSway = false;
	
	private int swayLimit = 0;
    private bool swayDirection;
	
    public int swayMaxLimit = 10;
	public float rotateSpeedX = 0;
	public float rotateSpeedY = 0;
	public float rotateSpeedZ = 90;
	
	
	// Use this for initialization

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(RotateFlag == true)
		{
			Vector3 tSpeed = new Vector3(rotateSpeedX, rotateSpeedY, rotateSpeedZ);
			transform.Rotate(tSpeed * Time.deltaTime );
			if (doSway == true) {
				// The count is in frames, not time, so the sway period depends on frame rate.
				swayLimit++;
				if (swayLimit > swayMaxLimit) {
				swayLimit = 0;
				rotateSpeedZ *= -1;
					
				}
			}
		}
	}
}
