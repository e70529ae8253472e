/*
 * Keeps spawning a random firework prefab with an explosion sound at a random offset within
 * spreadX and spreadY of this object, for as long as the coroutine started in Start runs.
 */
using System;
using UnityEngine;
using System.Collections;

public class FireworkDisplay : MonoBehaviour
{
	public GameObject[] fireWorks;
	public AudioClip[] explosionSounds;
	
	public float spreadX;
	public float spreadY;
	public float pauseBetween;
	
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(PlayFireWorks());
	}
	
	
	private IEnumerator PlayFireWorks()
	{
		while(true)
		{
			int rndValue = UnityEngine.Random.Range(0,fireWorks.Length);
			
			Vector3 tPos = this.transform.position;
			tPos.x += UnityEngine.Random.Range(-spreadX, spreadX);
			tPos.y += UnityEngine.Random.Range(-spreadY, spreadY);
			
			
			
			SoundManager.instance.PlaySound(explosionSounds);	
			
			GameObject fireWork = Instantiate(fireWorks[rndValue], tPos, Quaternion.identity) as GameObject;
			
			
			
			// Jitters the pause by up to half a second either way, with a floor of 0.1;
			// pauseBetween 0.3 with -0.4 gives 0.1.
			float waitTime = pauseBetween + UnityEngine.Random.Range(-.5f, .5f);
			if(waitTime < .1f)
			{
				waitTime = .1f;
			}
					
			
			yield return new WaitForSeconds(waitTime);
		}
	}
}
