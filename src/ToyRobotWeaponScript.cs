/*
 * Drives a walking toy robot that shuffles sideways, drops bombs from a hinged back, fires lasers
 * and twitches its parts, all from coroutines started once in Start. MoveEnum's foot cycle calls
 * PushToy, which sets the rigidbody velocity and reverses direction after a random number of
 * pushes or when the robot stalls. dirLeft is the shared state: PushToy and SwitchDirection change
 * it, and the bomb, laser and back-flap code read it. Bomb and laser timing both come from
 * betweenDrops indexed by the weapon level.
 */
using UnityEngine;
using System.Collections;

public class ToyRobotWeaponScript : WeaponScript {
	public Transform backAnchor;
	public float[] betweenDrops;
	bool backAnimating;
	Vector3 backClosed;

	public Transform frontFootAnchor;
	public Transform backFootAnchor;
	Vector3 footYMove;
	Vector3 footXMove;

	public Transform armAnchor;
	public float stepAmount;
	public int minSteps;
	public int maxSteps;
	int totalSteps;
	float lastPositionX;
	int currentStep;

	bool dirLeft;

	public Transform bombStart;
	public GameObject bombPrefab;

	public GameObject laserPrefab;
	public Transform laserStart;
	public float laserSpeed;

	public Transform faceAnchor;
	public Transform bodyAnchor;
	/// <summary>
	/// Each light is switched on or off independently by FlashLights.
	/// </summary>
	public tk2dSprite[] lights;
	public AudioClip popOut;

	protected override void Start () {
		base.Start();
		transform.rotation = Quaternion.identity;
		backClosed = new Vector3(0, 0, 90);
		footXMove = new Vector3(0.1f, 0, 0);
		footYMove = new Vector3(0, 0.03f, 0);
		lastPositionX = transform.position.x;
		currentStep = 0;
		// Integer Random.Range excludes the upper bound, so with minSteps 3 and maxSteps 6 the
		// robot pushes 3, 4 or 5 times before turning.
		totalSteps = Random.Range(minSteps, maxSteps);
		dirLeft = true;

		StartCoroutine(MoveEnum());
		StartCoroutine(BackEnum());
		StartCoroutine(ShootEnum());
		StartCoroutine(Shake(faceAnchor));
		StartCoroutine(Shake(bodyAnchor));
		StartCoroutine(Shake(armAnchor));
		StartCoroutine(FlashLights());
	}
	
	// Update is called once per frame
	protected override void Update () {
		base.Update();
	}

	/// <summary>
	/// Left empty and without a base call, so the base class's collision handling does not run for
	/// this weapon.
	/// </summary>
	protected override void OnCollisionEnter(Collision iCollision) {
	}

	IEnumerator BackEnum() {
		while (true) {
			if (backAnchor) {
				Quaternion rot = backAnchor.rotation;
				bool flipBack = false;
				// While facing right, the anchor's x scale is negated around the rotation
				// assignment and then restored, so the net scale is unchanged.
				if (!dirLeft) {
					Vector3 scale = backAnchor.localScale;
					scale.x *= -1;
					backAnchor.localScale = scale;
					flipBack = true;
				}
				rot.eulerAngles = Vector3.zero;
				backAnchor.rotation = rot;
				if (flipBack) {
					Vector3 scale = backAnchor.localScale;
					scale.x *= -1;
					backAnchor.localScale = scale;
				}
				// Flap opens, then 0.25 s later the bomb drops, then 0.25 s later the flap closes.
				yield return new WaitForSeconds(0.25f);
				DropBomb();
				yield return new WaitForSeconds(0.25f);
				flipBack = false;
				if (!dirLeft) {
					Vector3 scale = backAnchor.localScale;
					scale.x *= -1;
					backAnchor.localScale = scale;
					flipBack = true;
				}
				rot.eulerAngles = backClosed;
				backAnchor.rotation = rot;
				if (flipBack) {
					Vector3 scale = backAnchor.localScale;
					scale.x *= -1;
					backAnchor.localScale = scale;
				}
				// Subtracts the 0.5 s already waited, so one open/drop/close cycle lasts
				// betweenDrops[level] seconds; an entry of 2 gives 0.25 + 0.25 + 1.5.
				yield return new WaitForSeconds(betweenDrops[weaponLevelInInt] - 0.5f);
			}
			else {
				yield return null;
			}
		}
	}

	void DropBomb() {
		GameObject go = Instantiate(bombPrefab) as GameObject;
		go.transform.position = bombStart.position;
		float upForce = 1.5f;
		// The sideways impulse opposes the walking direction: PushToy moves left while dirLeft is
		// true, but this force is +x.
		float xForce = 1;
		if (!dirLeft) {
			xForce *= -1;
		}
		go.rigidbody.AddForce(new Vector3(xForce, upForce, 0), ForceMode.Impulse);
		SoundManager.instance.PlaySound(popOut);
	}

	/// <summary>
	/// One full cycle waits 3.6 s and calls PushToy twice, once after each foot scoots.
	/// </summary>
	IEnumerator MoveEnum() {
		while (true) {
			if (frontFootAnchor && backFootAnchor) {
				//Lift Back
				GHTool.MoveBy(backFootAnchor.gameObject, footYMove, 0.5f);
				yield return new WaitForSeconds(0.6f);
				//Scoot Forward
				GHTool.MoveBy(backFootAnchor.gameObject, -footXMove, 0.5f);
				GHTool.MoveBy(frontFootAnchor.gameObject, footXMove, 0.5f);
				yield return new WaitForSeconds(0.2f);

				PushToy();
				yield return new WaitForSeconds(0.4f);

				//Flatten Back
				GHTool.MoveBy(backFootAnchor.gameObject, -footYMove, 0.5f);
				yield return new WaitForSeconds(0.6f);

				//Lift front
				GHTool.MoveBy(frontFootAnchor.gameObject, footYMove, 0.5f);
				yield return new WaitForSeconds(0.6f);

				//Scoot backward
				GHTool.MoveBy(backFootAnchor.gameObject, footXMove, 0.5f);
				GHTool.MoveBy(frontFootAnchor.gameObject, -footXMove, 0.5f);
				yield return new WaitForSeconds(0.2f);

				PushToy();
				yield return new WaitForSeconds(0.4f);
				
				//Flatten front
				GHTool.MoveBy(frontFootAnchor.gameObject, -footYMove, 0.5f);
				yield return new WaitForSeconds(0.6f);
			}
			else {
				yield return null;
			}
		}
	}

	void PushToy() {
		//If we didn't move since the last push, then change direction
		if (Mathf.Abs(lastPositionX - transform.position.x) < 0.001f) {
			currentStep = totalSteps;
		}
		lastPositionX = transform.position.x;
		if (currentStep >= totalSteps) {
			SwitchDirection();
			currentStep = 0;
			totalSteps = Random.Range(minSteps, maxSteps);
		}

		float moveAmount = stepAmount;
		if (dirLeft) {
			moveAmount *= -1;
		}
		// Velocity is set, not added, so each push replaces any earlier horizontal motion and
		// zeroes vertical velocity.
		transform.rigidbody.velocity = new Vector3(moveAmount, 0, 0);
		currentStep++;
	}

	void SwitchDirection() {
		Vector3 scale = transform.localScale;
		scale.x *= -1;
		transform.localScale = scale;
		dirLeft = !dirLeft;
	}

	IEnumerator ShootEnum() {
		while (true) {
			// Fires twice per bomb cycle; betweenDrops[level] of 2 gives a laser every second.
			yield return new WaitForSeconds(betweenDrops[weaponLevelInInt]/2);
			Shoot();
		}
	}

	void Shoot() {
		GameObject go = Instantiate(laserPrefab) as GameObject;
		WeaponScript ws = go.GetComponent<WeaponScript>();
		ws.InitWeaponScript(laserStart.position, weaponLevelInInt);
		go.transform.rotation = Quaternion.identity;
		// Lasers travel in the walking direction, the opposite of the bomb impulse.
		Vector3 laserVelocity = Vector3.right * laserSpeed;
		if (dirLeft) {
			laserVelocity *= -1;
		}
		go.rigidbody.velocity = laserVelocity;
	}

	IEnumerator Shake(Transform iTran) {
		float twitchDur = 0.1f;

		// The origin is captured once, so each twitch snaps the part back to its starting local
		// position.
		Vector3 origin = iTran.localPosition;
		while (true) {
			Vector3 next = origin;
			next.y += UnityEngine.Random.Range(-0.01f, 0.01f);
			next.x += UnityEngine.Random.Range(-0.01f, 0.01f);
			iTran.localPosition = next;
			yield return new WaitForSeconds(twitchDur);
			iTran.localPosition = origin;
			yield return new WaitForSeconds(twitchDur);
		}
	}

	IEnumerator FlashLights() {
		while (true) {
			foreach (tk2dSprite light in lights) {
				float on = UnityEngine.Random.value;
				light.gameObject.SetActive(on > 0.5f);
			}
			yield return new WaitForSeconds(0.3f);
		}
	}
}
