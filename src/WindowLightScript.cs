/*
 * Makes a window light fade in and out repeatedly. Awake turns the object off if it has no
 * tk2dSprite. Start launches a loop that restarts RunPattern0 by name every 4 seconds, and each
 * run fades in over 2 s and back out over 2 s.
 */
using UnityEngine;
using System.Collections;

public class WindowLightScript: MonoBehaviour
{
	private tk2dSprite lightSprite;
	public bool pattern0 = true;
	public bool pattern1 = true;
	public bool pattern2 = true;
	private bool[] patterns = new bool[3];
	
	private void Awake()
	{
		lightSprite = gameObject.GetComponent<tk2dSprite>();
		if(lightSprite == null)
			gameObject.SetActive(false);
		
		patterns[0] = pattern0;
		patterns[1] = pattern1;
		patterns[2] = pattern2;
	}
	
	private void Start()
	{
		RunPattern(0);
	}
	
	private void RunPattern(int iPattern)
	{
		StartCoroutine(RunPatternHelper(iPattern));
	}
	
	private IEnumerator RunPatternHelper(int iPattern)
	{
		while (true)
		{
			// Stopping by name only works on coroutines started by name, which is why both calls
			// use the string form.
			StopCoroutine("RunPattern" + iPattern);
			StartCoroutine("RunPattern" + iPattern);
			
			yield return new WaitForSeconds(4);
		}
	}
	
	private IEnumerator RunPattern0()
	{
		float DUR = 2.0f;
		float IN = 1.0f;
		float OUT = 0.0f;
		
		GHTool.FadeTo(gameObject, IN, DUR);
		yield return new WaitForSeconds(DUR);
		GHTool.FadeTo(gameObject, OUT, DUR);
		yield return new WaitForSeconds(DUR);
	}
	
	private IEnumerator RunPattern1()
	{
		float DUR = 2.0f;
		float IN = 1.0f;
		float OUT = 0.0f;
		
		GHTool.FadeTo(gameObject, IN, DUR);
		yield return new WaitForSeconds(DUR + 0.05f);
		GHTool.FadeTo(gameObject, OUT, DUR);
		yield return new WaitForSeconds(DUR + 0.05f);
	}
}
