/*
 * Keeps this object at a fixed x and y offset from a target transform, using the offset recorded
 * when the target is set, and can smooth the move with Slerp.
 */
using UnityEngine;

public class FollowTransformScript : MonoBehaviour
{
	private Transform followTransform;
	
	private Vector3 originalDiff = Vector3.zero;
	public bool needToSlerp;
	public bool followX = true;
	public bool followY = true;
	public float slerpAmount = 2f;
	
	// Use this for initialization
	private void Start ()
	{
		
	}
	
	/// <summary>
	/// A null argument is ignored and the previous target stays.
	/// </summary>
	public void SetFollowTransform(Transform iTransform)
	{
		if(iTransform != null)
		{
			followTransform = iTransform;
			originalDiff = this.transform.position - followTransform.position;
		}
	}
	
	// Update is called once per frame
	private void Update ()
	{
		if(followTransform != null)
		{
			Vector3 newPos = this.transform.position;
			if(followX)
			{
				newPos.x = followTransform.position.x + originalDiff.x;	
			}
			if(followY)
			{
				newPos.y = followTransform.position.y + originalDiff.y;	
			}
			
			if(!needToSlerp)
			{
				this.transform.position = newPos;
			}
			else
			{
				// Vector3.Slerp clamps its factor to 1, so the default slerpAmount of 2 reaches
				// the target in one frame; values below 1 close part of the gap each frame.
				this.transform.position = Vector3.Slerp(this.transform.position, newPos, slerpAmount);
			}
		}
	}
}
