using UnityEngine;

/// <summary>
/// Sits on each squeaker (the two striking ends) of the squeaky hammer and passes what the
/// squeaker strikes to the hammer, saying which side struck.
/// </summary>
public class SqueakyHammerSqueakerScript : MonoBehaviour
{
	public SqueakyHammerWeaponScript hammer;
	
	private void Awake()
	{
		// Without a hammer set, the squeaker belongs to the hammer above it.
		for (Transform parent = transform.parent; hammer == null && parent != null; parent = parent.parent)
		{
			hammer = parent.GetComponent<SqueakyHammerWeaponScript>();
		}
	}
	
	private void OnCollisionEnter(Collision iCollision)
	{
		if (hammer == null)
			return;
		
		hammer.SqueakerCollision(iCollision, gameObject == hammer.rightSqueaker);
	}
}
