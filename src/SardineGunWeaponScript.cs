/*
 * A thrown sardine projectile built on the grenade weapon: it spawns at a random size, hops on the
 * stage floor, and sticks to the boss or walls on collision. A boss hit detonates an area
 * explosion and then either drops off at once or clings while animating before detaching. The
 * flags floppable, canCollide and hasAttached are shared between Update, the collision handler and
 * several coroutines, which re-enable them after timed waits. After its second hop, the next floor
 * contact sends the fish flying off and destroys it.
 */
using UnityEngine;
using System.Collections;

public class SardineGunWeaponScript : GrenadeWeaponScript
{
    /// <summary>
    /// Delay after spawn before wall or untagged collisions may attach the fish.
    /// StartCanCollideTimer applies it.
    /// </summary>
    protected const float MIN_FLY_TIME_TO_STAB_WALL = 0.02f;
    public bool willAttachToBoss = true;
    public bool willAttachToWall = true;
    public GameObject mashedPotatoPrefab;
    public float flopCoolTime = 2f;
    protected float mashedPotatoExplosionForce = 10.0f;

    protected Quaternion initialRotation;

    /// <summary>
    /// Set on the first qualifying collision. It is never cleared in this class, so the attach
    /// branch below can run again each time canCollide is reset.
    /// </summary>
    protected bool hasAttached = false;
    protected bool hasStabbedBoss = false;
    protected bool canCollideWall = false;
    protected bool destroyAfterExplosion = false;

    /// <summary>
    /// True while the fish may hop or start a new flop animation. The cooldown coroutines clear it
    /// and later restore it.
    /// </summary>
    protected bool floppable = true;

    private float scaleMin = 0.8f;
    private float scaleMax = 1.2f;

    protected override void Start()
    {
        if (spit != null)
        {
            spit.enableEmission = true;
        }
        StartCoroutine(StartCanCollideTimer());
        initialRotation = theTransform.rotation;
        // Uniform random scale on x and y between 0.8 and 1.2, with z held at 1. For example, a
        // roll of 1.1 makes the fish 10% larger.
        float scale = Random.Range(scaleMin, scaleMax);
        gameObject.transform.localScale = new Vector3(scale, scale, 1f);
        if (creationSounds != null)
        {
            SoundManager.instance.PlaySound(creationSounds, transform.position);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (floppable)
        {
            float pos = gameObject.transform.localPosition.y;
            // Within 0.05 units of the floor counts as landed. While floppable stays true, this
            // check repeats every frame.
            if (pos < PlayScene.instance.getStageFloorY()+0.05f)
            {
                FlopFish();
            }
        }
    }

    IEnumerator JumpOutOfArena()
    {
        yield return new WaitForSeconds(7.5f);
        DestroyWeapon();
    }

    protected virtual void FlopFish()
    {
        // After two hops the next landing destroys the fish instead of hopping again.
        if(jumpCount == 2)
        {
            floppable = false;
            DestroyWeapon();
            return;
        }
        var distToFloor = Mathf.Abs(PlayScene.instance.getStageFloorY() - theTransform.position.y);
        // Each landed frame gives a 70% chance to hop. On a miss floppable stays true, so Update
        // retries on the next frame.
        if (Random.value < .7f)
        {
            jumpCount++;
            if (spit != null)
            {
                spit.enableEmission = true;
            }
            gameObject.rigidbody.AddForce(Vector3.up * 3f, ForceMode.VelocityChange);
            gameObject.rigidbody.AddTorque(Vector3.forward * 3f);
            floppable = false;
            StartCoroutine(flopCoolDown());
        }
    }

    protected virtual IEnumerator flopCoolDown()
    {
        int counter = 0;

        if (SlapSound != null)
        {
            SoundManager.instance.PlaySound(SlapSound, transform.position);
        }


        // Four passes of four 0.1s frames (1.6s), plus the final 0.3s wait, keep floppable false
        // for about 1.9s.
        while (counter != 4)
        {

            yield return new WaitForSeconds(.1f);
            GHTool.SwitchImageTo(gameObject, "Sardine_MouthClosed");

            yield return new WaitForSeconds(.1f);
            GHTool.SwitchImageTo(gameObject, "Sardine");

            yield return new WaitForSeconds(.1f);
             GHTool.SwitchImageTo(gameObject, "Sardine_flap1");

            yield return new WaitForSeconds(.1f);
             GHTool.SwitchImageTo(gameObject, "Sardine_flap2");
            counter++;
        }

        yield return new WaitForSeconds(.3f);
        floppable = true;
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        // Any contact, including with the boss, restarts the flop animation when one isn't already
        // running.
        if (floppable)
        {
            floppable = false;
            StartCoroutine(flopCoolDown());
        }
        //When collide on Boss Part, attach to boss
        if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            // Boss parts don't wait for canCollideWall, so the fish can stick to the boss
            // immediately after it is thrown.
            if (!hasAttached && willAttachToBoss)
            {
                hasAttached = true;
                hasStabbedBoss = true;
            }
        }
        else if( iCollision.gameObject.tag == GHConst.TAG_WALL)
        {
            //When collide on Wall, attach to wall
            if (!hasAttached && willAttachToWall && canCollideWall)
            {
                hasAttached = true;
            }
        }
        else
        {
            // Objects that are neither boss parts nor walls follow the same rule as walls.
            if (!hasAttached && willAttachToWall && canCollideWall)
            {
                hasAttached = true;
            }
        }


        //so if both are true, action
        if (hasAttached && canCollide)
        {
            canCollide = false;
            if (hasStabbedBoss)
            {
                SoundManager.instance.PlaySound(SlapSound, transform.position);
                // Kinematic mode keeps physics from pulling the fish off while it is parented to
                // the boss.
                gameObject.rigidbody.isKinematic = true;
                Vector3 attachPosition = PlayScene.instance.GetBoss().transform.localPosition;

                // One draw picks one of three offsets or, in the last quarter, the boss position
                // with no offset.
                float offsetRoll = Random.value;
                // Example: a roll of 0.6 falls in the third band, moving the fish 0.1 right and
                // 0.1 up. A roll of 0.9 leaves the boss position unchanged.
                if (offsetRoll <= .25f)
                {
                    attachPosition.x += .1f;
                    attachPosition.y -= .1f;
                }
                else if (offsetRoll <= .5f)
                {
                    attachPosition.x -= .1f;
                    attachPosition.y += .1f;
                }
                else if (offsetRoll <= .75f)
                {
                    attachPosition.x += .1f;
                    attachPosition.y += .1f;
                }


				PlayScene.instance.GetBoss().
					AttachToBoss(gameObject, iCollision.gameObject);
                gameObject.collider.enabled = false;
                GHTool.SwitchImageTo(gameObject, "Sardine");
                Vector3 localPos = attachPosition;
                // The fixed z value matches the explosion effect depth, keeping the fish drawn in
                // front.
                localPos.z = -.54f;
                gameObject.transform.localPosition = localPos;
                // With chanceToNotStick at 0.8, four hits in five detach at once. The rest stay
                // for CoolDownOnceFishAttached.
                if (Random.value < chanceToNotStick)
                {
                    HitAndPassFish();
                }
                else
                {
                    BossScript bossSc = PlayScene.instance.GetBoss();
                    if (Random.value < .2f)
                    {
                        //sardine boss reaction
                        bossSc.SetBossExpressionWithSound(BossExpression.Puke, BossSound.Puke);
                    }

                    StartCoroutine(CoolDownOnceFishAttached(bossSc, gameObject));
                }
                DoExplosionWithDamage(explosionRadius, explosionForce, explosionUpwardMult, transform.position);
                PlayScene.instance.InstantiateManagedGO(GetExplosionPrefabOnBoss(), transform.position, transform.rotation);
            }
            StartCoroutine(coolDown());
        }
    }
    /// <summary>
    /// Probability that a boss hit detaches the fish straight away instead of clinging.
    /// </summary>
    private float chanceToNotStick = .8f;
    protected bool canCollide = true;
    protected virtual IEnumerator coolDown()
    {
        yield return new WaitForSeconds(1f);
        canCollide = true;
        floppable = true;
    }

    protected void HitAndPassFish()
    {
		PlayScene.instance.GetBoss().DetachFromBoss(gameObject);
        gameObject.rigidbody.isKinematic = false;
        gameObject.collider.enabled = true;
    }

    protected virtual IEnumerator CoolDownOnceFishAttached(BossScript bossSc, GameObject gameObj)
    {
        int counter = 0;
        // Six passes of 0.6s keep the fish on the boss for about 3.6s before physics and the
        // collider come back.
        while (counter != 6)
        {
            yield return new WaitForSeconds(.2f);
            GHTool.SwitchImageTo(gameObj, "Sardine_MouthClosed");

            yield return new WaitForSeconds(.2f);
            GHTool.SwitchImageTo(gameObj, "Sardine");

            yield return new WaitForSeconds(.1f);
            GHTool.SwitchImageTo(gameObj, "Sardine_flap1");

            yield return new WaitForSeconds(.1f);
            GHTool.SwitchImageTo(gameObj, "Sardine_flap2");
            counter++;
        }
        bossSc.DetachFromBoss(gameObj);
        gameObj.rigidbody.isKinematic = false;
        gameObj.collider.enabled = true;
    }

    //overides method in Grenade Weapon Script, they key here is to spawn a new explosion that is on top of everything
    public override void DoExplosionWithDamage(float iRadius, float iPower, float iUpwardMult, Vector3 iPosition)
    {
        Vector3 effectPosition = iPosition;
        effectPosition.z = -.54f;
        // The effect prefab is picked by the current weapon level. With no prefab at that level,
        // no damage or force is applied either.
        if (explosionPrefab[weaponLevelInInt] != null)
        {
            // Make an area effect.  
            GameObject.Instantiate(explosionPrefab[weaponLevelInInt], effectPosition, Quaternion.identity);
            if (explosionSounds.Length > 0)
            {
                SoundManager.instance.PlaySound(explosionSounds, transform.position);
            }
            // The explosionForce field gates the overlap check, while the iPower argument sets the
            // push strength.
            if (explosionForce > 1f)
            {
                Collider[] colliders = Physics.OverlapSphere(iPosition, iRadius);
                foreach (Collider hit in colliders)
                {
                    if (!hit)
                        continue;

                    BodyPart bodyPart = hit.gameObject.GetComponent<BodyPart>();
                    // Only body parts of type Target take damage. Other colliders in range just
                    // get the force and possible detonation.
                    if (bodyPart != null && bodyPart.bodyPartType == BodyPartType.Target)
                    {
                        SendBossDamage(bodyPart);
                    }
                    if (hit.rigidbody)
                    {

                        hit.rigidbody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult);
                    }


                    if (canDetonateOtherObject)
                    {
                        DetonateObject(hit.gameObject);
                    }

                }
            }
        }
    }

    public override void DestroyWeapon()
    {
        StartCoroutine(SelfDestruct());
    }

    IEnumerator SelfDestruct()
    {

                // Random.Range with ints returns 0 to 99, so each side is chosen with even odds.
                // The fish is pushed up and either right or left.
                if(Random.Range(0, 100) < 50)
                {
            GetComponent<Rigidbody>().AddForce(300f, 300f, 0f);
                    GetComponent<Rigidbody>().AddTorque(Vector3.forward* 5f);                   
                }
                else
                {
            GetComponent<Rigidbody>().AddForce(-300f, 300f, 0f);
                    GetComponent<Rigidbody>().AddTorque(Vector3.forward* 5f);
                }

        // Turning the collider into a trigger lets the fish fall through the stage during the 1.5s
        // before it is destroyed.
        GetComponent<Collider>().isTrigger = true;
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }

    protected IEnumerator StartCanCollideTimer()
    {
        yield return new WaitForSeconds(MIN_FLY_TIME_TO_STAB_WALL);
        canCollideWall = true;
    }

    public ParticleSystem spit;

    public AudioClip FlapSound;

    /// <summary>
    /// Counts successful hops. FlopFish destroys the fish when this reaches 2.
    /// </summary>
    int jumpCount;

    public AudioClip SlapSound;
}
