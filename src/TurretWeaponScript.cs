/*
 * Turns a placed turret into a wall-mounted gun on the nearest screen edge. Start snaps the turret
 * to that edge and rotates it to match, then runs Unpack. Unpack plays the unfold moves and sets
 * canAim, the only gate on Update's aiming and firing. Each frame Update turns the gun joint
 * toward the boss and counts down two separate cooldowns. The top and bottom muzzles each fire a
 * laser along the joint's up axis when their timers expire.
 */
using UnityEngine;
using System.Collections;

public class TurretWeaponScript : WeaponScript {
	public GameObject gunJoint;
	public GameObject gunTop;
	public GameObject gunBottom;
	public GameObject legFront;
	public GameObject legBack;
	public Transform muzzleTop;
	public Transform muzzleBottom;
	public GameObject laser;
	public float laserSpeed;
	public float[] coolDown;
	float currentCoolDownTop;
	float currentCoolDownBottom;
	bool canAim;

	bool onFloor;
	bool onCeiling;
	bool onRightWall;
	bool onLeftWall;
	BossScript boss;
	float wallBuffer = 0.15f;

	protected override void Start () {
		base.Start();
		const float BASE_HEIGHT = 1f;
		float camHeightIP3 = BASE_HEIGHT * 1.3333334f;
		float camHeightNonIP3 = BASE_HEIGHT * 1f;
		
		bool isIpad = GameModel.IsIPad();
		// camWidth scales camHeight by the camera aspect, so both are in the same units.
		float camHeight = isIpad ? camHeightIP3 : camHeightNonIP3;
		float camWidth = camHeight * (PlayScene.instance.mainCamera.aspect);

		Vector3 pos = transform.position;
		// Picks whichever edge is nearer; non-iPad with aspect 1.5 gives camWidth 1.5, and at
		// (1.2, 0.3) 0.3 < 0.7 chooses the right wall with x snapped to 1.35.
		if (camWidth- Mathf.Abs(pos.x) < camHeight - Mathf.Abs(pos.y)) {
			if (pos.x > 0) {
				onRightWall = true;
				pos.x = camWidth - wallBuffer;
			}
			else {
				onLeftWall = true;
				pos.x = -camWidth + wallBuffer;
			}
		}
		else {
			if (pos.y > 0) {
				onCeiling = true;
				pos.y = camHeight - wallBuffer;
			}
			else {
				onFloor = true;
				pos.y = -camHeight + wallBuffer;
			}
		}
		transform.position = pos;
		
		Quaternion rot = Quaternion.identity;
		Vector3 euler = rot.eulerAngles;
		// The floor keeps z at 0; the right wall, ceiling and left wall give 90, 180 and 270.
		if (onRightWall) {
			euler.z = 90;
		}
		else if (onCeiling) {
			euler.z = 180;
		}
		else if (onLeftWall) {
			euler.z = 270;
		}
		rot.eulerAngles = euler;
		transform.rotation = rot;
		currentCoolDownTop = coolDown[weaponLevelInInt];
		// The bottom gun starts 1.5 times as long as the top, but both reload to the same value.
		// With coolDown 1, the top fires near 1 s and the bottom near 1.5 s, then each every
		// second, about 0.5 s apart.
		currentCoolDownBottom = coolDown[weaponLevelInInt]*1.5f;
		StartCoroutine(Unpack());
	}
	
	// Update is called once per frame
	protected override void Update () {
		if (canAim) {
			if (!boss) {
				boss = PlayScene.instance.GetCurrentBoss();
			}
			Vector3 dirToBoss = boss.bodyTransform.position - gunJoint.transform.position;
			// The up hint is -z; zeroing the x and y components below leaves only the z and w
			// parts before the slerp.
			Quaternion rot = Quaternion.LookRotation(dirToBoss, new Vector3(0,0,-1));
			rot.x = 0;
			rot.y = 0;
			// Eases toward the target instead of snapping, covering a fraction of deltaTime × 8 of
			// the remaining turn each frame.
			gunJoint.transform.rotation = Quaternion.Slerp(gunJoint.transform.rotation, rot, Time.deltaTime *8);
			//Top
			if (currentCoolDownTop >= 0) {
				currentCoolDownTop -= Time.deltaTime;
			}
			else {
				currentCoolDownTop = coolDown[weaponLevelInInt];
				// The timer resets even when the boss is dead, so firing resumes on schedule if a
				// live boss is found.
				if (boss.IsBossDead() == false) {
					GameObject go = Instantiate(laser) as GameObject;
					WeaponScript ws = go.GetComponent<WeaponScript>();
					ws.InitWeaponScript(muzzleTop.position, weaponLevelInInt);
					StartCoroutine(FireAnim(gunTop));
					go.rigidbody.velocity = gunJoint.transform.up.normalized * laserSpeed;
					go.transform.rotation = gunJoint.transform.rotation;
				}
				
			}
			
			//Bottom
			if (currentCoolDownBottom >= 0) {
				currentCoolDownBottom -= Time.deltaTime;
			}
			else {
				currentCoolDownBottom = coolDown[weaponLevelInInt];
				if (boss.IsBossDead() == false) {
					GameObject go = Instantiate(laser) as GameObject;
					WeaponScript ws = go.GetComponent<WeaponScript>();
					ws.InitWeaponScript(muzzleBottom.position, weaponLevelInInt);
					StartCoroutine(FireAnim(gunBottom));
					go.rigidbody.velocity = gunJoint.transform.up.normalized * laserSpeed;
					go.transform.rotation = gunJoint.transform.rotation;
				}
			}
		}
	}

	protected IEnumerator Unpack() {
		Vector3 gunJointMove = new Vector3(0.21f, 0.17f, 0);
		GHTool.MoveBy(gunJoint, gunJointMove, 1f);
		Vector3 legFrontMove = new Vector3(-0.27f, -0.17f, 0);
		Vector3 legBackMove = new Vector3(0.55f, -0.18f, 0);
		GHTool.MoveBy(legFront, legFrontMove, 1f);
		GHTool.MoveBy(legBack, legBackMove, 1f);
		// Legs and joint move during the first second, the gun barrels during the second, and only
		// then can the turret aim and fire.
		yield return new WaitForSeconds(1f);
		//move gunbottom and top out
		Vector3 gunTopMove = new Vector3(-0.72f, 0, 0);
		Vector3 gunBottomMove = new Vector3(-0.32f, 0, 0);
		GHTool.MoveBy(gunTop, gunTopMove, 1f);
		GHTool.MoveBy(gunBottom, gunBottomMove, 1f);
		yield return new WaitForSeconds(1f);
		canAim = true;
	}

	protected IEnumerator FireAnim(GameObject iGun) {
		Vector3 moveTo = new Vector3(0.4f, 0, 0);
		// Both moves use the same 0.4 offset, so the barrel ends where it started.
		GHTool.MoveBy(iGun, moveTo, 0.1f);
		yield return new WaitForSeconds(0.25f);
		GHTool.MoveBy(iGun, -moveTo, 0.25f);
	}
}
