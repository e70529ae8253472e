/*
 * A spinning ninja star that, each time its level's cooldown runs out, flies in a straight line
 * toward the boss's head. It stops just past where that line leaves the screen, then spins again.
 */
using UnityEngine;

public class NinjaStarWeaponScript : WeaponScript
{
    private float AttackCDTimer;
    private bool isMoving;
    private float startMoveTime;
    private float totalMoveTime;
    private float xSize;
    private float ySize;
    private BossScript boss;
    public float[] AttackCD = new float[] { 2f, 1.3f };
    private float moveSpeed = 7.5f;
    private Vector3 moveStart = Vector3.zero;
    private Vector3 moveTowards = Vector3.zero;
    private float SpinSpeed = 20f;
    private float AttackFlyTime = 0.5f;
    private Vector3 iPadOffset = Vector3.zero;

    protected override void Start()
    {
        base.Start();
        this.gameObject.rigidbody.angularVelocity = Vector3.back * this.SpinSpeed;
        this.AttackCDTimer = this.AttackCD[this.weaponLevelInInt];
        // The view height is twice orthographicSize and the width is the height times the aspect.
        // Both shrink by 0.4 as a margin. On iPad the height shrinks 0.3 more and the box shifts
        // down 0.15.
        this.ySize = PlayScene.instance.mainCamera.orthographicSize * 2f;
        this.xSize = this.ySize * PlayScene.instance.mainCamera.aspect;
        this.ySize -= 0.4f;
        this.xSize -= 0.4f;
        if (GameModel.IsIPad())
        {
            this.iPadOffset = new Vector3(0f, -0.15f, 0f);
            this.ySize -= 0.3f;
        }
    }

    protected override void Update()
    {
        base.Update();
        this.AttackCDTimer -= Time.deltaTime;
        if (this.AttackCDTimer <= 0f)
        {
            this.AttackCDTimer = this.AttackCD[this.weaponLevelInInt];
            this.Attack();
        }

        if (this.isMoving)
        {
            // Progress is the elapsed fraction of totalMoveTime; on reaching 1 the star snaps to
            // the target and its spin is reset.
            float progress = (Time.time - this.startMoveTime) / this.totalMoveTime;
            if (progress >= 1f)
            {
                this.theTransform.position = this.moveTowards;
                this.isMoving = false;
                this.gameObject.rigidbody.angularVelocity = Vector3.back * this.SpinSpeed;
            }
            else
            {
                this.theTransform.position = Vector3.Lerp(this.moveStart, this.moveTowards, progress);
            }
        }
    }

    private void Attack()
    {
        if (this.boss == null)
        {
            this.boss = PlayScene.instance.GetBoss();
        }

        if (this.boss == null)
        {
            return;
        }

        Vector3 headPosition = this.boss.head.transform.position;
        // Steps of 0.2 run from the star through the head and past it until the target leaves the
        // screen box. A head already outside the box is itself the target.
        Vector3 step = (headPosition - this.transform.position).normalized * 0.2f;
        Bounds screenBounds = new Bounds(PlayScene.instance.mainCamera.transform.position + this.iPadOffset, new Vector3(this.xSize, this.ySize, 2f));
        Vector3 target = headPosition;
        while (screenBounds.Contains(target))
        {
            target += step;
        }

        // The target then moves back by up to 0.2 * 0.2 = 0.04 units at random.
        target += step * -0.2f * Random.value;
        // Clearing hasCollided lets each attack hit again.
        this.hasCollided = false;
        this.moveStart = this.transform.position;
        this.moveTowards = target;
        // The duration follows from distance at 7.5 units per second; for example, 15 units take 2
        // seconds.
        this.totalMoveTime = (this.moveTowards - this.moveStart).magnitude / this.moveSpeed;
        this.startMoveTime = Time.time;
        this.isMoving = true;
    }
}
