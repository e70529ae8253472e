/*
 * Holds the camera's follow bounds, follow and parallax switches and background parallax objects;
 * at Start it narrows bossBoundX for the iPhoneOrIPod ratio.
 */
using UnityEngine;

public class CameraFollowScript : MonoBehaviour {

	public float widerBossBoundX = 0f;
	public float widerBossBoundY = 0f;
	
	public float bossBoundX = 1f;
	public float bossBoundY = 1f;
	
	
	public float minX = -1.5f;
	public float maxX = 1.5f;
	public float minY = -1f;
	public float maxY = 1f;
	
	
	public bool followX = true;
	public bool followY = true;
	public bool parallaxX = true;
	public bool parallaxY = true;
	
	public ParallaxObjectScript[] backgroundParralaxObjects;
	
	
	// Use this for initialization
	void Start () {
		if(GameModel.screenRatio == ScreenRatio.iPhoneOrIPod){
			// For example, the default of 1 becomes 0.8; iPhoneWide keeps the set value.
			bossBoundX *= 0.8f;
		}
		else if(GameModel.screenRatio == ScreenRatio.iPhoneWide){
		}
	}
}
