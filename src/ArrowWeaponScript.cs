/*
 * Makes a homing projectile stick where it lands. A hit on a boss body part hands it to the boss
 * to attach, and any other hit parents it to the object it struck. In both cases its rigidbody is
 * removed so physics stops moving it. Surfaces other than the boss can only catch it after a short
 * flight time, counted by a timer that Start launches.
 */
using UnityEngine;
using System.Collections;

public class ArrowWeaponScript : HomingWeaponScript
{
    /// <summary>
    /// Seconds of flight before walls or other objects can hold the arrow. Boss body parts are not
    /// subject to this delay.
    /// </summary>
    protected const float MIN_FLY_TIME_TO_STAB_WALL = 0.02f;

    protected FixedJoint stabJoint;
    protected bool hasAttached = false;
    protected bool hasStabbedBoss = false;
    protected bool canCollideWall = false;
    protected Quaternion initialRotation;

    public bool willAttachToBoss = true;
    public bool willAttachToWall = true;
    public bool destroyColliderAfterStabbed = true;
    public bool LookRotation = false;

    protected override void Start()
    {
        base.Start();
        StartCoroutine(StartCanCollideTimer());
        initialRotation = theTransform.rotation;
    }

    protected override void Update()
    {
        base.Update();

        // Optionally points the arrow along its velocity while it flies. This is skipped once the
        // arrow has attached, and at zero velocity, where there is no direction.
        if (LookRotation && !hasAttached && gameObject.rigidbody.velocity != Vector3.zero)
        {
            Quaternion rot = Quaternion.LookRotation(gameObject.rigidbody.velocity, new Vector3(0, 0, -1));
            rot.x = 0;
            rot.y = 0;
            gameObject.transform.rotation = rot;
        }
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        Transform otherT = iCollision.transform;

        if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            if (!hasAttached && willAttachToBoss)
            {
                hasAttached = true;
                hasStabbedBoss = true;
            }

			if(PlayScene.instance.IsBackWall(otherT.position))
			{
			}
        }
        else if (iCollision.gameObject.tag == GHConst.TAG_WALL || doWallExplosionOnOthers)
        {
            if (!hasAttached && willAttachToWall && canCollideWall)
            {
                hasAttached = true;
            }
        }
        else if (!hasAttached && willAttachToWall && canCollideWall)
        {
            hasAttached = true;
        }

        if (hasAttached)
        {
            Destroy(gameObject.rigidbody);

            if (hasStabbedBoss)
            {
                boss.AttachToBoss(gameObject, iCollision.gameObject);
            }
            else
            {
                theTransform.parent = iCollision.transform;
            }

            if (!LookRotation)
            {
                // Without velocity alignment, a stuck arrow is set back to the rotation it spawned
                // with.
                theTransform.rotation = initialRotation;
            }

            if (destroyColliderAfterStabbed)
            {
                gameObject.collider.enabled = false;
            }
        }

        // Runs after the attach handling, so the base sees the arrow already attached.
        base.OnCollisionEnter(iCollision);
    }

    protected IEnumerator StartCanCollideTimer()
    {
        yield return new WaitForSeconds(MIN_FLY_TIME_TO_STAB_WALL);

        canCollideWall = true;
    }
}
