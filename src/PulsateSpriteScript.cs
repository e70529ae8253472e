/*
 * Makes the object pulse forever by calling GHTool.ScaleTo. Each set has OSCIL rounds of scale up,
 * scale down and back to original, and each step waits its duration plus 5 ms. A pause of
 * WAIT_NEXT_OSCIL follows each set. StartPulsateHotIcon stops the coroutine by name before
 * starting it, so only one loop runs.
 */
using UnityEngine;
using System.Collections;

public class PulsateSpriteScript : MonoBehaviour {
	public Vector3 SCALE_UP = new Vector3(1.10f, 1.10f, 1.10f);
	public Vector3 SCALE_DOWN = new Vector3(0.93f, 0.93f, 0.93f);
	public Vector3 SCALE_ORIGINAL = new Vector3(1.0f, 1.0f, 1.0f);
	public float DUR_UP = 0.25f;
	public float DUR_DOWN = 0.06f;
	public float DUR_ORIGINAL = 0.01f;
	public float WAIT_NEXT_OSCIL = 0.40f;
	
	public int OSCIL = 3;

	// Use this for initialization
	void Start () {
		StartPulsateHotIcon();
	}
	
	void StartPulsateHotIcon()
	{
		StopCoroutine("PulsateHotIconHelper");
		StartCoroutine("PulsateHotIconHelper");
	}
	void StopPulsateHotIcon()
	{
		StopCoroutine("PulsateHotIconHelper");
	}

	IEnumerator PulsateHotIconHelper()
	{
		while(true) {
			for(int i = 0; i < OSCIL; ++i) {
				GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
				GHTool.ScaleTo(gameObject, SCALE_UP, DUR_UP);
				// With the defaults one round takes 0.255 + 0.065 + 0.015 = 0.335 s, so three
				// rounds take about 1.0 s before the 0.4 s pause.
				yield return new WaitForSeconds(DUR_UP + 0.005f);
				GHTool.ScaleTo(gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(gameObject, SCALE_DOWN, DUR_DOWN);
				GHTool.ScaleTo(gameObject, SCALE_DOWN, DUR_DOWN);
				yield return new WaitForSeconds(DUR_DOWN + 0.005f);
				GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				GHTool.ScaleTo(gameObject, SCALE_ORIGINAL, DUR_ORIGINAL);
				yield return new WaitForSeconds(DUR_ORIGINAL + 0.005f); 
			}
			yield return new WaitForSeconds(WAIT_NEXT_OSCIL);
		}
	}
}
