/*
 * Makes a toy soldier face the current boss and shoot it on a timer. Start and Update repeat the
 * same facing check, which flips only the image's x scale and keeps faceRight in step. The Shoot
 * coroutine reads faceRight to choose the muzzle-effect rotation, the recoil torque and the push
 * direction. It then damages the boss's head while the boss is alive.
 */
using UnityEngine;
using System.Collections;

public class ToySoldierWeaponScript : WeaponScript {
	private BossScript boss;

	public GameObject image;
	public GameObject firePS;
	public Transform muzzle;
	public float shotRate;
	public float kickBack;
	public float bulletForce;
	public AudioClip shotSound;

	private bool faceRight;

	protected override void Start () {
		base.Start();
		transform.rotation = Quaternion.identity;
		if (!boss) {
			boss = PlayScene.instance.GetCurrentBoss();
		}
		// Ties on x count as facing right.
		if (boss.bodyTransform.position.x >= transform.position.x) {
			faceRight = true;
			if (image.transform.localScale.x < 0) {
				Flip();
			}
		}
		else {
			faceRight = false;
			if (image.transform.localScale.x > 0) {
				Flip();
			}
		}
		StartCoroutine(Shoot());
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
		if (!boss) {
			boss = PlayScene.instance.GetCurrentBoss();
		}
		if (boss.bodyTransform.position.x >= transform.position.x) {
			faceRight = true;
			if (image.transform.localScale.x < 0) {
				Flip();
			}
		}
		else {
			faceRight = false;
			if (image.transform.localScale.x > 0) {
				Flip();
			}
		}
	}

	void Flip() {
		Vector3 scale = image.transform.localScale;
		scale.x *= -1;
		image.transform.localScale = scale;
	}

	protected IEnumerator Shoot() {
		// The first shot comes 1 s plus shotRate after Start.
		yield return new WaitForSeconds(1f);
		while (true) {
			if (!boss) {
				boss = PlayScene.instance.GetCurrentBoss();
			}
			yield return new WaitForSeconds(shotRate);
			if (boss.IsBossDead() == false) {
				Quaternion rot = Quaternion.identity;
				float direction = 1;
				if (!faceRight) {
					Vector3 euler = rot.eulerAngles;
					euler.z = 180;
					rot.eulerAngles = euler;
					// direction is reused to sign the recoil torque and the push on the boss.
					direction = -1;
				}
				SoundManager.instance.PlaySound(shotSound, muzzle.position, 0.5f);
				GameObject thePS = Instantiate(firePS, muzzle.position, rot) as GameObject;

				rigidbody.AddTorque(direction * Vector3.forward * kickBack);
				// Each shot pushes either the body or the head, with about even odds.
				if (Random.value > 0.5f) {
					boss.bodyTransform.rigidbody.AddForce(direction * Vector3.right * bulletForce);
				}
				else {
					boss.headTransform.rigidbody.AddForce(direction * Vector3.right * bulletForce);
				}
				SendBossDamage(boss.head);
			}
		}
	}
}
