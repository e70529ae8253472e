/*
 * A crab weapon that runs along the floor, pushed horizontally in the direction it faces with its
 * speed capped, and turns around when something at or above its centre hits it. A hermit crab that
 * touches a boss body part enters an attach mode. In this mode it circles the boss head, pulled
 * both sideways and toward the head, and it leaves the mode once it is a full unit away. A
 * non-hermit crab jumps and spins when it is horizontally close to the head. A tk2d sprite is
 * animated through numbered frames, and boss damage is limited to one hit per hitCoolDownTime.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CrabsWeaponScript : WeaponScript
{
    public bool homingEnabled;
    /// <summary>
    /// Set when a hermit crab touches a body part. It switches Update from floor movement to
    /// circling the head.
    /// </summary>
    protected bool attachBossAttack;
    public float homingForce = 100;
    public float homingMaximumSpeed = 2;
    public float homingRotateSpeed = 500;
    public float hitCoolDownTime = 1;

    public float spinCoolDown = 1;
    public float spinAttackForce = 100;
    public float spinAttackTorque = 50;
    public bool spinReady = true;
    /// <summary>
    /// Horizontal distance to the boss head inside which a crab spins or speeds up its animation.
    /// </summary>
    public float attackPosition = 0.3f;
    public float attachForce = 10.0f;
    public bool hermitCrab = true;

    public AudioClip[] crabSounds;

    public AudioClip[] spinSounds;

    protected BossScript boss;

    /// <summary>
    /// Frames are sprites named spriteName followed by a number from minframe to maxframe. Frame
    /// maxframe + 1 is the attack image.
    /// </summary>
    public int minframe;
    public int maxframe;
    public bool isEndOfAnimation;
    public float AnimationRate = 1;
    public float AttackAnimationRate = 0.1f;
    public bool isAnimating = true;
    public string spriteName = string.Empty;
    public bool isLooping = true;
    private tk2dSprite mySprite;
    protected bool movingRight = true;
    public int currentFrame;
    private float spriteTimer;
    protected float currentAnimationRate;
    public bool crabCustomizable = true;
    public GameObject customizableObject;
    protected tk2dSprite customSprite;
    /// <summary>
    /// Holds the crab's staggered depth, which Start calculates.
    /// </summary>
    protected float positionZOffset = -0.54f;

    protected override void Start()
    {
        base.Start();
        boss = PlayScene.instance.GetBoss();
        currentFrame = minframe;
        mySprite = GetComponent<tk2dSprite>();
        if (crabCustomizable == true && customizableObject != null)
        {
            customSprite = customizableObject.GetComponent<tk2dSprite>();
        }
        if (UnityEngine.Random.value >= 0.5f)
        {
            movingRight = false;
        }
        currentAnimationRate = AnimationRate;
        // Cycles from 0 to 9 across spawned crabs. Each crab is pushed 0.0001 further forward in z
        // per step; for example, the fourth crab gets an offset of -0.0003. This keeps overlapping
        // crabs at distinct depths.
        crabCount = (crabCount + 1) % 10;
        Vector3 tmpPos = theTransform.position;
        positionZOffset = tmpPos.z - 0.0001f * crabCount;
        tmpPos.z = positionZOffset;
        gameObject.transform.position = tmpPos;

    }

    /// <summary>
    /// Static, so the counter is shared by all crabs.
    /// </summary>
    protected static int crabCount = 0;

    public void SetFrame(int i)
    {
        if (mySprite != null)
        {
            int spriteID = mySprite.GetSpriteIdByName(spriteName);
            // Frame 1 uses the bare spriteName, and any other number is appended to it, so
            // SetFrame(2) looks up spriteName followed by "2".
            if (i != 1)
                spriteID = mySprite.GetSpriteIdByName(spriteName + i);
            mySprite.spriteId = spriteID;
        }
    }

    protected override void Update()
    {
        if (boss == null)
            boss = PlayScene.instance.GetBoss();

        if (boss == null)
        {
            return;
        }

        // Homing is on only within 0.3 units of the stage floor, so an airborne crab is not
        // pushed.
        float heightAboveFloor = theTransform.position.y - PlayScene.instance.getStageFloorY();
        if (heightAboveFloor < 0.3f)
        {
            homingEnabled = true;
        }
        else
        {
            homingEnabled = false;
        }

        if (movingRight == true)
        {
            // ScaleBy multiplies by -1 on x, which mirrors the sprite. Facing right corresponds to
            // a localScale.x of -1, and facing left to 1.
            if (theTransform.localScale.x != -1)
//            if multiplying the scale with -1 it flips.
            {
                GHTool.ScaleBy(this.gameObject, new Vector3(-1, 1, 1));
            }
        }
        else if (movingRight == false)
        {
            if (theTransform.localScale.x != 1)
            {
                GHTool.ScaleBy(this.gameObject, new Vector3(-1, 1, 1));
            }
        }

        if (homingEnabled == true && this.gameObject.rigidbody != null && attachBossAttack == false)
        {
            float force = homingForce*Time.deltaTime;
            Vector3 forceVector = new Vector3(-1,0,0);
            if (movingRight == true)
            {
                forceVector = new Vector3(1,0,0);
            }
            forceVector.y = 0;
            this.gameObject.rigidbody.AddForce(forceVector.normalized*force, ForceMode.Acceleration);
            if (this.gameObject.rigidbody.velocity != Vector3.zero)
            {
                Quaternion targetRotation = Quaternion.LookRotation(this.gameObject.rigidbody.velocity, new Vector3(0,0,-1));
                targetRotation.x = 0;
                targetRotation.y = 0;
                // The look rotation above is replaced with identity, so the crab is turned back
                // upright at a rate of homingRotateSpeed * deltaTime.
                targetRotation = Quaternion.identity;
                this.gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, targetRotation, Time.deltaTime*homingRotateSpeed);

            }

            // Caps the speed without changing the direction of travel.
            if(this.gameObject.rigidbody.velocity.magnitude > homingMaximumSpeed)
            {
                this.gameObject.rigidbody.velocity = this.gameObject.rigidbody.velocity.normalized * homingMaximumSpeed;
            }
        }

        //New behaviors for moving towards and swiping boss' head.
        Vector3 bossCrabPosition = boss.head.transform.position - theTransform.position;

        if (this.gameObject.rigidbody != null && attachBossAttack == true)
        {
            float force = homingForce*Time.deltaTime;
            float attachForceMag = attachForce * Time.deltaTime;
            // Crossing with Vector3.back gives a vector in the XY plane at right angles to the
            // offset to the head, so the force moves the crab around the head. The attach force
            // added below pulls it inward.
            Vector3 forceVector = Vector3.Cross(Vector3.back,bossCrabPosition);
            // Changes direction only when the head is more than 0.1 units past the other side.
            // Within ±0.1, the current direction is kept, so the crab does not flip back and forth
            // every frame.
            if (bossCrabPosition.x < -0.1 && movingRight == true)
            {
                movingRight = false;
            }
            else if (bossCrabPosition.x > 0.1 && movingRight == false)
            {
                movingRight = true;
            }
            else if (bossCrabPosition.x >= -0.1 && movingRight == true)
            {
                movingRight = true;
            }
            else
            {
                movingRight = false;
            }

            if (movingRight == true)
            {
                forceVector *= -1;
            }

            this.gameObject.rigidbody.AddForce(forceVector.normalized*force, ForceMode.Acceleration);
            this.gameObject.rigidbody.AddForce(bossCrabPosition.normalized*attachForceMag, ForceMode.Acceleration);
            if (this.gameObject.rigidbody.velocity != Vector3.zero)
            {


                Quaternion targetRotation = Quaternion.identity;
                if (movingRight == true)
                {
                    targetRotation = Quaternion.LookRotation(Vector3.Cross(forceVector, Vector3.forward),Vector3.forward);
                }
                else
                {
                    targetRotation = Quaternion.LookRotation(Vector3.Cross(forceVector, Vector3.forward), Vector3.back);
                }
                targetRotation.x = 0;
                targetRotation.y = 0;
                // A Slerp factor of 1 sets the rotation outright, so the crab's orientation
                // follows the tangent every frame.
                this.gameObject.transform.rotation = Quaternion.Slerp(this.gameObject.transform.rotation, targetRotation, 1);

            }

            if(this.gameObject.rigidbody.velocity.magnitude > homingMaximumSpeed)
            {
                this.gameObject.rigidbody.velocity = this.gameObject.rigidbody.velocity.normalized * homingMaximumSpeed;
            }
            // Once the crab is at least 1 unit from the head, attach mode ends and floor homing
            // takes over again.
            if (bossCrabPosition.sqrMagnitude >= 1)
            {
                attachBossAttack = false;
            }
        }

        // Hermit crabs never spin, and spinReady stays false for spinCoolDown seconds after each
        // spin.
        if (Mathf.Abs(bossCrabPosition.x) < attackPosition && hermitCrab == false && spinReady == true)
        { 
            SpinAttack(bossCrabPosition);
        }

        if (mySprite != null)
        {
            AnimateCrab(bossCrabPosition);
        }
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        if (hermitCrab == true)
        {
            if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
            {
                attachBossAttack = true;
            }
        }
        // While attached, hits do not reverse the crab, because the circling logic in Update sets
        // its direction.
        if (attachBossAttack == false)
        {
            // Turns around only when the other object's centre is at or above the crab's, so
            // landing on something below it does not reverse it.
            if (iCollision.gameObject.transform.position.y >= theTransform.position.y)
            {
                movingRight = !movingRight;
                SoundManager.instance.PlaySound(crabSounds, this.transform.position);
                if (mySprite != null)
                {
                    SwitchAttackImage();
                }
            }
        }

        // hasCollided is reset after hitCoolDownTime by HitCoolDownTimer, so a crab touching the
        // boss deals damage at most once per cooldown.
        if (hasCollided == false && 
            iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            StartCoroutine(HitCoolDownTimer());
            GameObject explosionPrefabUsed = GetExplosionPrefabOnBoss();
            SoundManager.instance.PlaySound(collideBossSounds, iCollision.transform.position);
            SendBossDamage(iCollision);
            DoExplosion(
                explosionPrefabUsed, 
                explosionForce, 
                explosionTorque,
                explosionRadius,
                explosionUpwardMult,
                iCollision.transform.position);

            hasCollided = true;
        }
    }



    protected virtual void AnimateCrab(Vector3 bossCrabPosition)
    {
        // A hermit crab near the head animates at AttackAnimationRate, which is faster with the
        // defaults.
        if (Mathf.Abs(bossCrabPosition.x) < attackPosition && hermitCrab == true)
        {
            currentAnimationRate = AttackAnimationRate;
        }
        else
        {
            currentAnimationRate = AnimationRate;
        }
        // check if we need to be annimating
        if (isAnimating == true)
        {
            // use timer to see if we need to change the frame
            if (spriteTimer < currentAnimationRate)
            {
                spriteTimer += Time.deltaTime;
            }
            else
            {
                // reset the timer before switching to the new frame
                spriteTimer = 0;

                // Shows currentFrame and then advances it. With minframe 1 and maxframe 3, the
                // frames run 1, 2, 3 and then restart at 1 when looping. When not looping, the
                // crab stays on the last frame shown.
                if (currentFrame < maxframe + 1)
                {
                    int spriteID = mySprite.GetSpriteIdByName(spriteName + currentFrame);
                    mySprite.spriteId = spriteID;
                    if (crabCustomizable == true && customSprite != null)
                    {
                        // The gradient overlay uses the same frame name with "_gradient" appended,
                        // and the skin is applied again after each swap.
                        spriteID = customSprite.GetSpriteIdByName(spriteName + currentFrame + "_gradient");
                        customSprite.spriteId = spriteID;
                        SkinChangeHandler(weaponID, currentSkin);
                    }
                    currentFrame++;

                }
                else if (isLooping == true)
                {
                    currentFrame = minframe;
                    int spriteID = mySprite.GetSpriteIdByName(spriteName + currentFrame);
                    mySprite.spriteId = spriteID;
                    if (crabCustomizable == true && customSprite != null)
                    {
                        spriteID = customSprite.GetSpriteIdByName(spriteName + currentFrame + "_gradient");
                        customSprite.spriteId = spriteID;
                        SkinChangeHandler(weaponID, currentSkin);
                    }
                    currentFrame++;

                }

            }
        }
    }

    protected virtual void SwitchAttackImage()
    {
        if (isAnimating == true)
        {
            // Shows the extra frame after the walk cycle, but only when the lookup returns a
            // nonzero id. Resetting spriteTimer holds the image for a full animation interval
            // before AnimateCrab moves on.
            int nextFrame = maxframe+1;
            int spriteID = mySprite.GetSpriteIdByName(spriteName + nextFrame);
            if (spriteID != 0)
            {

                mySprite.spriteId = spriteID;
                spriteTimer = 0;

                if (crabCustomizable == true && customSprite != null)
                {
                    spriteID = customSprite.GetSpriteIdByName(spriteName + nextFrame + "_gradient");
                    if (spriteID != 0 && crabCustomizable == true)
                    {
                        customSprite.spriteId = spriteID;
                        SkinChangeHandler(weaponID, currentSkin);
                    }
                }
            }
        }
    }


    protected virtual void SpinAttack(Vector3 attackDirection)
    {
        // The spin is a plain upward push plus torque about the z axis.
        this.gameObject.rigidbody.AddForce(Vector3.up*spinAttackForce);
        this.gameObject.rigidbody.AddTorque(Vector3.forward*spinAttackTorque);
        spinReady = false;
        StartCoroutine(SpinAttackCoolDownTimer());
        SoundManager.instance.PlaySound(spinSounds, this.transform.position);

    }

    protected IEnumerator SpinAttackCoolDownTimer()
    {
        yield return new WaitForSeconds(spinCoolDown);
        spinReady = true;
    }

    protected IEnumerator HitCoolDownTimer()
    {
        yield return new WaitForSeconds(hitCoolDownTime);
        hasCollided = false;
    }

}
