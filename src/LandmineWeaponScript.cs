/*
 * Runs a landmine that arms on boss contact and lets landmines be stacked into a jointed tower. On
 * its first body-part collision it beeps after 0.2 s and explodes with damage after explosionTime.
 * A mine landing on another mine of the same weaponID is pinned to it by a breakable FixedJoint.
 * Each joint goes into a static array that all landmines share.
 */
using UnityEngine;
using System.Collections;

public class LandmineWeaponScript : GrenadeWeaponScript
{
	public AudioClip beepSound;
	protected bool hasTriggered=false;
	
	/// <summary>
	/// This replaces the base Start. Dragging is turned off at spawn and handed to
	/// WaitAndEnableDragging with DRAG_WAIT_TIME.
	/// </summary>
	protected override void Start()
	{
		DraggableObject draggable=gameObject.GetComponent<DraggableObject>();
		if (draggable!=null)
		{
			draggable.isDraggable=false;
			StartCoroutine(WaitAndEnableDragging(DRAG_WAIT_TIME, draggable));
		}
	}
	
	protected override void OnCollisionEnter(Collision collision)
	{
		// Once armed, the mine plays no more collision sounds.
		if (!hasTriggered)
		{
			if (collision.gameObject.tag==GHConst.TAG_BODY_PART)
			{
				hasTriggered=true;
				SoundManager.instance.PlaySound(collideBossSounds, transform.position, 1f);
				StartCoroutine(WaitAndBeep(0.2f));
				StartCoroutine(WaitAndExplode(explosionTime));
			}
			else
			{
				SoundManager.instance.PlaySound(collideWallSounds, transform.position, 1f);
			}
		}
		// The stacking check runs on every collision, armed or not, and only uses the first
		// contact point.
		if (collision.contacts[0].otherCollider.GetComponent<WeaponScript>()&&collision.contacts[0].otherCollider.GetComponent<WeaponScript>().weaponID==weaponID) {// Another Landmine
			// The contact must be higher than this mine's centre and within 0.2 units of both
			// mines' centres.
			if (collision.contacts[0].point.y>transform.position.y && Vector3.Distance(collision.contacts[0].point, transform.position)<0.2 && Vector3.Distance(collision.contacts[0].point, collision.contacts[0].otherCollider.transform.position)<0.2) {// Ontop of landmine
				FixedJoint joint = gameObject.AddComponent<FixedJoint>();
				Vector3 anchorLoc = transform.position;
				// Anchors 0.11 units above the centre and converts that point to local space for
				// the joint.
				anchorLoc.y += 0.11f;
				joint.anchor = transform.InverseTransformPoint(anchorLoc);
				// With a break force of 20, a strong push snaps the stack apart.
				joint.breakForce = 20;
				joint.connectedBody = collision.contacts[0].otherCollider.rigidbody;
				addToTower(joint);
			}
		}
	}
	
	private IEnumerator WaitAndBeep(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		SoundManager.instance.PlaySound(beepSound, gameObject.transform.position, 0.5f);
	}
	
	protected override IEnumerator WaitAndExplode(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, gameObject.transform.position);
	}
	
	/// <summary>
	/// Static, so all landmines share these seven slots.
	/// </summary>
	public static FixedJoint[] theTower = new FixedJoint[7];
	
	/// <summary>
	/// Stores the joint in the first empty slot. If all seven are filled, the joint is not
	/// recorded.
	/// </summary>
	protected void addToTower(FixedJoint iFixedJoint) {
		bool adding = true;
		int i = 0;
		while (adding) {
			if (theTower[i] == null) {
				theTower[i] = iFixedJoint;
				adding = false;
			}
			if (i < (theTower.Length-1))
				i++;
			else
				adding = false;
		}
	}
	
	/// <summary>
	/// A complete tower needs all seven slots filled and a largest pairwise distance of at least
	/// 0.7. For example, if the mines are at most 0.5 apart, towerComplete is set back to false.
	/// </summary>
	protected void checkTowerComplete() {
		bool towerComplete = true;
		foreach (FixedJoint theFixedJoint in theTower) {
			if (theFixedJoint == null)
				towerComplete = false;
		}
		if (towerComplete) {
			float farthestDist = 0;
			for (int i = 0; i < theTower.Length-1; i++) {
				int k=i+1;
				for (; k < theTower.Length; k++) {
					float curDist = Vector3.Distance(theTower[i].gameObject.transform.position, theTower[k].gameObject.transform.position);
					if (curDist > farthestDist)
						farthestDist = curDist;
				}
			}
			if (farthestDist < 0.7) {// arbitrary constant
				towerComplete = false;
				print("Fail on teh distace");
			}
		}
	}
}
