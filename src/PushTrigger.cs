/*
 * Pushes any rigidbody that stays inside this trigger along pushDirection every physics step.
 */
using UnityEngine;

public class PushTrigger : MonoBehaviour
{
	public Vector3 pushDirection = Vector3.down;
	public float pushForce = 500.0f;
	
	private void OnTriggerStay(Collider iCollider)
	{
		if(iCollider.rigidbody != null)
		{
			// ForceMode.Acceleration ignores mass, so light and heavy bodies speed up by the same
			// amount.
			iCollider.rigidbody.AddForce(Time.deltaTime * pushForce * pushDirection, ForceMode.Acceleration);
		}
	}

}
