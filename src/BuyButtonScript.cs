/*
 * Animates a buy button with a repeating pulse in scale and a star particle trail that travels
 * clockwise around four corner transforms. startAnimation starts both coroutines, and each one
 * loops for as long as the object stays active in the hierarchy.
 */
using UnityEngine;
using System.Collections;

public class BuyButtonScript : MonoBehaviour
{
	public ParticleSystem starTrail;
	public Transform topLeft,topRight,bottomLeft,bottomRight;
	/// <summary>
	/// Target scale for the pulse. The button grows to 105% in 0.3 s and shrinks back in 0.3 s, so
	/// one full cycle takes 0.6 s.
	/// </summary>
	private float incScale = 1.05f;
	
	public void startAnimation()
	{
		StartCoroutine(startTrail());
		StartCoroutine(startAction());		
	}
	
	IEnumerator startAction()
	{
		//wait a while
		yield return new WaitForSeconds(1.0f);
		
		while(gameObject.activeInHierarchy)
		{
			//animate the scale
			GHTool.ScaleTo(this.gameObject, new Vector3(incScale, incScale, 1), 0.3f);
			
			yield return new WaitForSeconds(0.3f);
			
			// Stops the grow tween before starting the shrink, so the two tweens do not overlap.
			GHTool.StopAnimation(this.gameObject);
			GHTool.ScaleTo(this.gameObject, new Vector3(1, 1, 1), 0.3f);
			
			yield return new WaitForSeconds(0.3f);
		}
	}
	
	IEnumerator startTrail()
	{
		// Without a collider or any corner, the trail is skipped while the scale pulse keeps
		// running.
		if(this.collider == null || starTrail == null || topLeft == null || topRight == null || bottomRight == null || bottomLeft == null)
			yield break;
		
		starTrail.transform.localPosition = topLeft.localPosition;
		starTrail.enableEmission = true;
		
		Transform trailT = starTrail.transform;
		
		while(gameObject.activeInHierarchy)
		{
		
			//top side
			while(trailT.localPosition != topLeft.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			}
			GHTool.MoveTo(starTrail.gameObject, topRight.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
			
			//right side
			while(trailT.localPosition != topRight.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			}
			GHTool.MoveTo(starTrail.gameObject, bottomRight.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
			
			//bottom side
			while(trailT.localPosition != bottomRight.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			}
			GHTool.MoveTo(starTrail.gameObject, bottomLeft.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
			
			//left side
			while(trailT.localPosition != bottomLeft.localPosition)
			{
				yield return new WaitForSeconds(0.1f);
			}
			GHTool.MoveTo(starTrail.gameObject, topLeft.localPosition, 0.7f);
			yield return new WaitForSeconds(0.7f);
		
		}
	
		yield return null;
	}
	
}
