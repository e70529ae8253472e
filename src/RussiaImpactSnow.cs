/*
 * Spawns a snow particle prefab where a fast-moving rigidbody enters this trigger.
 */
using UnityEngine;

public class RussiaImpactSnow : MonoBehaviour
{
	public GameObject snowPSPrefab = null;
	public float velocityToTrigger = 5.0f;
    	
	protected void OnTriggerEnter(Collider iCollider)
	{
		if(iCollider.rigidbody != null)
		{
			// Compares squared values to avoid a square root; the default 5 means a squared speed
			// of 25 or more.
			if(iCollider.rigidbody.velocity.sqrMagnitude >= velocityToTrigger * velocityToTrigger)
			{
				Vector3 objPos = Vector3.zero;
				objPos.x = iCollider.transform.position.x;
				// Places the burst 0.1 below the top edge of this trigger's bounds.
				objPos.y = collider.bounds.center.y + (collider.bounds.size.y / 2) - 0.1f;
				objPos.z = transform.position.z + 0.2f;
				Instantiate(snowPSPrefab, objPos, Quaternion.identity);
			}
		}
	}
}
