/*
 * A throwable coffee cup that, while it still holds coffee, keeps steam and two pour particle
 * effects on its tip and spawns coffee-liquid weapons whenever it is tipped past horizontal, until
 * coffeeAmount portions have been poured. Pouring is paced by spillReady, which SpillCoffee clears
 * and the SpillTimer coroutine sets again after spillTime, and by spillTimeCount, which must reach
 * spillWeaponFactor before InitializeCoffeeLiquid spawns a portion. Cups with the same weaponID
 * that land on each other are joined by FixedJoints, and the joints are recorded in the static
 * theTower array, which all cups share. When every slot is filled, the tower is spread out enough
 * and it still stands after towerTime, an objective is counted and a damaging large explosion
 * fires.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoffeeWeaponScript : ShardMakerWeaponScript
{
    /// <summary>
    /// Prefabs only; Start instantiates managed copies of these three into the protected fields
    /// below.
    /// </summary>
    public GameObject spillingPrefab;
    public GameObject spillingFastPrefab;
    public GameObject steamPrefab;

    /// <summary>
    /// Weapon prefab spawned at the cup tip for each poured portion.
    /// </summary>
    public GameObject coffeeLiquidWeapon;

    protected int coffeeCount;
    protected float screenWidth;
    //These are the actual ones instantiated. The things above are the prefabs.
    protected GameObject coffeeSteamPrefab;
    protected GameObject coffeeLiquidPrefab;
    protected GameObject coffeeLiquidFastPrefab;
    protected ParticleSystem coffeeLiquidPrefabPS;
    protected ParticleSystem coffeeLiquidFastPrefabPS;
    /// <summary>
    /// Seconds between spill checks; each check runs only after SpillTimer has set spillReady
    /// again.
    /// </summary>
    public float spillTime = 0.1f;
    /// <summary>
    /// Number of spill checks needed between two spawned portions, because spillTimeCount must
    /// climb back to this value after each spawn.
    /// </summary>
    public int spillWeaponFactor = 3;
    /// <summary>
    /// Number of portions the cup pours before it counts as empty.
    /// </summary>
    public int coffeeAmount = 10;
    /// <summary>
    /// Compared with the squared speed of the rigidbody, so the default of 2 means a speed of about
    /// 1.41 or more.
    /// </summary>
    public float fastSpillSpeed = 2;

    public GameObject emptyExplosionPS;
    protected bool spillReady = true;
    /// <summary>
    /// Starts at 3, so with the default factor of 3 the first tipped check already spawns a
    /// portion.
    /// </summary>
    protected int spillTimeCount = 3;
    Vector3 cupPosition = Vector3.zero;

    public Transform cupTip;

    public int towerHeight = 5;
    public float towerTime = 5;
    public float towerDistance = 0.5f;
    public float jointBreakForce = 1;

    /// <summary>
    /// Static, so every cup in the scene shares one tower. Start creates it only if it is still
    /// null, so the towerHeight of the first cup to start fixes its length, which is towerHeight
    /// minus one joints.
    /// </summary>
    public static FixedJoint[] theTower;

    /// <summary>
    /// The joint this cup made when it stacked, which checkJoint watches every frame.
    /// </summary>
    protected FixedJoint towerJoint;
    /// <summary>
    /// True when the cup this one is jointed to sat lower at the moment of contact.
    /// </summary>
    protected bool jointBelow;
    /// <summary>
    /// Half the height of the box collider, set in Start and used by checkJoint as the vertical
    /// tolerance.
    /// </summary>
    protected float cupHeight = 0.1f;

    public GameObject largeExplosionPS;
    public float largeExplosionForce = 1000;
    public float largeExplosionTorque = 1;
    public float largeExplosionRadius = 2;
    public float largeExplosionUpwardMult = 10;

    /// <summary>
    /// Set when a gun weapon hits the cup. It raises the shard force and counts an objective when
    /// the cup explodes.
    /// </summary>
    private bool shotByGun;

    protected override void Start()
    {
        spillReady = true;
        spillTimeCount = 3;
        coffeeCount = 0;
        // orthographicSize is half the view height, so multiplying it by the aspect ratio gives
        // half the visible width in world units.
        screenWidth = PlayScene.instance.mainCamera.orthographicSize * PlayScene.instance.mainCamera.aspect;

        if (cupTip != null)
        {
            cupPosition = cupTip.transform.position;
        }
        else
        {
            cupPosition = this.gameObject.transform.position;
        }

        // Runs after cupPosition is set, so that the effects below can be spawned at the tip.
        base.Start();

        if (steamPrefab != null)
        {
            coffeeSteamPrefab = PlayScene.instance.InstantiateManagedGO(steamPrefab, cupPosition, Quaternion.identity);
        }

        if (spillingPrefab != null)
        {
            coffeeLiquidPrefab = PlayScene.instance.InstantiateManagedGO(spillingPrefab, cupPosition, Quaternion.identity);
        }
        if (coffeeLiquidPrefab != null)
        {
            // Each pour effect starts with emission off, and SpillCoffee turns it on only while
            // the cup is tipped.
            coffeeLiquidPrefabPS = (ParticleSystem)coffeeLiquidPrefab.GetComponent("ParticleSystem");
        }
        if (coffeeLiquidPrefabPS != null)
        {
            coffeeLiquidPrefabPS.enableEmission = false;
        }

        if (spillingFastPrefab != null)
        {
            coffeeLiquidFastPrefab = PlayScene.instance.InstantiateManagedGO(spillingFastPrefab, cupPosition, Quaternion.identity);
        }
        if (coffeeLiquidFastPrefab != null)
        {
            coffeeLiquidFastPrefabPS = (ParticleSystem)coffeeLiquidFastPrefab.GetComponent("ParticleSystem");
        }
        if (coffeeLiquidFastPrefabPS != null)
        {
            coffeeLiquidFastPrefabPS.enableEmission = false;
        }

        
        if (theTower == null)
            theTower = new FixedJoint[towerHeight - 1];

        // cupHeight keeps its default of 0.1 when the cup has no BoxCollider.
        BoxCollider boxCollider = gameObject.GetComponent<BoxCollider>();
        if (boxCollider != null)
        {
            cupHeight = boxCollider.size.y / 2;
        }
    }

    protected override void Update()
    {
        // Once the cup is empty, tracking and pouring stop, and the effect objects have already
        // been destroyed by InitializeCoffeeLiquid.
        if (coffeeCount < coffeeAmount)
        {
            if (cupTip != null)
            {
                cupPosition = cupTip.transform.position;
            }
            else
            {
                cupPosition = this.gameObject.transform.position;
            }
            SpillCoffee();
            if (coffeeSteamPrefab != null)
            {
                coffeeSteamPrefab.transform.position = cupPosition;
            }

            if (coffeeLiquidPrefab != null)
            {
                coffeeLiquidPrefab.transform.position = cupPosition;
            }
            if (coffeeLiquidFastPrefab != null)
            {
                coffeeLiquidFastPrefab.transform.position = cupPosition;
            }
        }

        // Runs even after the cup is empty, so a stacked cup can still come loose from its tower.
        if (towerJoint != null)
        {
            checkJoint();
        }

        base.Update();
    }

    public override void WeaponAction(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, TouchType iTouchType)
    {
        AimCup();
    }

    protected virtual void AimCup()
    {
        Transform bossTransform = PlayScene.instance.GetBossBodyTransform();
        Vector3 toBoss = Vector3.zero;
        if (bossTransform != null)
        {
            toBoss = (bossTransform.position - theTransform.position).normalized;
            // toBoss is a unit vector, so x is within [-1, 1]. It is compared with a quarter of
            // the screen width.
            if (toBoss.x <= screenWidth / 4 && toBoss.x >= -screenWidth / 4)
            {
                // Maps the horizontal component to an angle around 180 degrees. For example, with
                // screenWidth 5 and toBoss.x 0.1, the angle is 0.1 / 5 * 4 * 180 + 180 = 194.4.
                // The Slerp factor of 10 * deltaTime eases the cup toward that angle over several
                // frames.
                float zAngle = (toBoss.x / screenWidth) * 4 * 180 + 180;
                Quaternion targetRotation = Quaternion.Euler(0, 0, zAngle);
                theTransform.rotation = Quaternion.Slerp(theTransform.rotation, targetRotation, 10 * Time.deltaTime);
            }
            else
            {
                // A Slerp factor of 1 sets the rotation directly to zero, so the cup snaps upright
                // instead of easing.
                theTransform.rotation = Quaternion.Slerp(theTransform.rotation, Quaternion.Euler(0, 0, 0), 1);
            }
        }
    }

    protected virtual void SpillCoffee()
    {
        // Returns early until SpillTimer has run, so the rest of this method runs at most once
        // every spillTime seconds, however fast frames come.
        if (spillReady == true)
        {
            float rotation = this.gameObject.transform.rotation.eulerAngles.z;
            // The count rises even while the cup is upright, but it stops at spillWeaponFactor +
            // 1. A cup that is tipped after being held upright for a while therefore pours at
            // once.
            if (spillTimeCount <= spillWeaponFactor)
            {
                spillTimeCount += 1;
            }
            // A z angle between 90 and 270 degrees means the opening points downward. The
            // spillingPrefab check uses the prefab field, not the spawned copy.
            if ((rotation >= 90 && rotation <= 270) && spillingPrefab != null)
            {
                if (coffeeLiquidFastPrefabPS != null)
                {
                    // A fast-moving cup shows the fast pour effect, and a slower one shows the
                    // normal effect. When the fast effect is missing, the normal effect is used
                    // instead.
                    if (theTransform.rigidbody.velocity.sqrMagnitude >= fastSpillSpeed)
                    {
                        coffeeLiquidFastPrefabPS.enableEmission = true;
                    }
                    else if(coffeeLiquidPrefabPS != null)
                    {
                        coffeeLiquidPrefabPS.enableEmission = true;
                    }
                }
                else if(coffeeLiquidPrefabPS != null)
                {
                    coffeeLiquidPrefabPS.enableEmission = true;
                }
                spillReady = false;

                // A portion is spawned only when spillTimeCount has reached the factor. With
                // factor 3, the count after a spawn goes 1, 2, 3, so every third tipped check
                // spawns a portion.
                InitializeCoffeeLiquid(cupPosition);
            }
            else
            {
                if (coffeeLiquidPrefabPS != null)
                {
                    coffeeLiquidPrefabPS.enableEmission = false;
                }
                if (coffeeLiquidFastPrefabPS != null)
                {
                    coffeeLiquidFastPrefabPS.enableEmission = false;
                }
                spillReady = false;
            }
            // This runs in both branches, so upright checks are paced by spillTime as well.
            StartCoroutine("SpillTimer");
        }
    }

    public virtual void InitializeCoffeeLiquid(Vector3 cupPosition)
    {
        if (coffeeLiquidWeapon != null && spillTimeCount >= spillWeaponFactor)
        {
            GameObject newCoffeeLiquid = WeaponManagerHandler.InstantiateWeapon(coffeeLiquidWeapon, false);
            if (newCoffeeLiquid != null)
            {
                newCoffeeLiquid.transform.position = cupPosition;
            }
            spillTimeCount = 0;
            coffeeCount += 1;

            if (coffeeCount >= coffeeAmount)
            {
                // From here on the cup counts as empty, so the base class destruction uses the
                // empty explosion effect.
                destroyPSPrefab = emptyExplosionPS;
                if (coffeeSteamPrefab != null)
                {
                    GameObject.Destroy(coffeeSteamPrefab);
                }
                if (coffeeLiquidPrefab != null)
                {
                    GameObject.Destroy(coffeeLiquidPrefab);
                }
                if (coffeeLiquidFastPrefab != null)
                {
                    GameObject.Destroy(coffeeLiquidFastPrefab);
                }

            }
        }
    }

    protected virtual IEnumerator SpillTimer()
    {
        yield return new WaitForSeconds(spillTime);
        spillReady = true;
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        // Records the gun hit before base handling, so that any explosion triggered there already
        // sees shotByGun.
        if (iCollision.gameObject.GetComponent<GunWeaponScript>() != null)
        {
            shotByGun = true;
        }
        base.OnCollisionEnter (iCollision);

        //Made it so that the cups stack into a tower. If it reaches a certain height you get an explosion you wouldn't otherwise with cups
        if (iCollision.contacts[0].otherCollider.GetComponent<WeaponScript>() && iCollision.contacts[0].otherCollider.GetComponent<WeaponScript>().weaponID == weaponID)
        {
            // Joins the cups only when the contact point is above this cup's centre and within 0.2
            // units of both centres, which means the other cup sits on top of this one. Side hits
            // do not join.
            if (iCollision.contacts[0].point.y > transform.position.y && Vector3.Distance(iCollision.contacts[0].point, transform.position) < 0.2
                && Vector3.Distance(iCollision.contacts[0].point, iCollision.contacts[0].otherCollider.transform.position) < 0.2)
            {
                FixedJoint joint = this.gameObject.AddComponent<FixedJoint>();

                Vector3 locAnchor = transform.position;
                locAnchor.y += 0.1f;
                locAnchor = iCollision.transform.position;
                joint.anchor = locAnchor;
                joint.breakForce = jointBreakForce;
                joint.connectedBody = iCollision.contacts[0].otherCollider.rigidbody;
                // Records the joint in the shared tower, which may start the tower check.
                addToTower(joint);
                towerJoint = joint;
                // The height order at contact time is kept so that checkJoint can tell later when
                // the two cups have swapped places.
                if (iCollision.gameObject.transform.position.y < theTransform.position.y)
                {
                    jointBelow = true;
                }
                else
                {
                    jointBelow = false;
                }
            }
        }
    }

    protected override void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius, float iUpwardMult, Vector3 iPosition)
    {
        Vector3 effectPosition = iPosition;
        // Moves the effect forward in z so that it draws in front of the boss. The physics push
        // still uses the unchanged iPosition.
        if (explosionPSInFrontOfBoss == true)
        {
            effectPosition.z = -0.7f;
        }

        if (iExplosionPrefab != null)
        {
            Instantiate(iExplosionPrefab, effectPosition, Quaternion.identity);
        }
        SoundManager.instance.PlaySound(explosionSounds, iPosition);
        // The push is gated on the explosionForce field, while its strength comes from iForce.
        if (explosionForce > 1)
        {
            Collider[] hitColliders = Physics.OverlapSphere(iPosition, iRadius);
            for (int i = 0; i < hitColliders.Length; i++)
            {
                if (hitColliders[i] == null)
                {
                    continue;
                }

                if (hitColliders[i].rigidbody != null)
                {

                    hitColliders[i].rigidbody.AddExplosionForce(iForce, iPosition, iRadius, iUpwardMult);
                }
            }
        }

        if (GameModel.instance.CanDoBlood())
        {
            if (shotByGun)
            {
                ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia16, 1);
            }
            // Each shard is placed at the blast with a random offset of up to ±0.3 in x and 0 to
            // 0.6 upward, then pushed outward within a radius of 2.5. The force is 1000 after a
            // gun hit and 100 otherwise, each scaled by a random factor from 0.5 to 1.
            for (int i = 0; i < allShards.Length; i++)
            {
                if (allShards[i] == null)
                {
                    continue;
                }
                ShardsWeaponScript shardScript = allShards[i].GetComponent<ShardsWeaponScript>();
                shardScript.addToShardCount();
                shardScript.weaponID = weaponID;
                // Shards are reactivated from a pool held in allShards instead of being
                // instantiated.
                allShards[i].active = true;
                Vector3 shardPosition = iPosition;
                float multiShardFactor = 0.6f;
                shardPosition.x += (UnityEngine.Random.value - 0.5f) * multiShardFactor;
                shardPosition.y += UnityEngine.Random.value * multiShardFactor;
                shardPosition.z = -0.54f;
                allShards[i].transform.position = shardPosition;
                if (shotByGun)
                {
                    allShards[i].rigidbody.AddExplosionForce(1000 * (UnityEngine.Random.value * 0.5f + 0.5f), iPosition, 2.5f);
                }
                else
                {
                    allShards[i].rigidbody.AddExplosionForce(100 * (UnityEngine.Random.value * 0.5f + 0.5f), iPosition, 2.5f);
                }
            }
        }


    }

    protected virtual void addToTower(FixedJoint iFixedJoint)
    {
        if (theTower != null)
        {
            bool addedJoint = true;
            int i = 0;

            // Scans for the first empty slot, up to index towerHeight - 2. When every slot is
            // taken, the joint stays on the cup but is not recorded.
            while (addedJoint == true)
            {
                // A destroyed joint compares equal to null in Unity, so slots whose joints broke
                // or were removed are reused.
                if (theTower[i] == null)
                {
                    theTower[i] = iFixedJoint;
                    addedJoint = false;
                    checkTowerComplete(false);
                }
                if (i < towerHeight - 2)
                {
                    i++;
                }
                else
                {
                    addedJoint = false;
                }
            }
        }

    }

    protected virtual void checkTowerComplete(bool towerHeld)
    {
        if (theTower != null)
        {
            bool towerComplete = true;
            // The tower counts as complete only when no slot is empty, which again includes
            // destroyed joints.
            for (int i = 0; i < theTower.Length; i++)
            {
                if (theTower[i] == null)
                {
                    towerComplete = false;
                }
                else
                {
                }
            }
            if (towerComplete == true)
            {
                float maxDist = 0;
                // Finds the greatest distance between any two jointed cups. When that spread is
                // under 0.5, the cups are clustered rather than stacked, and the tower is
                // rejected.
                for (int i = 0; i <= theTower.Length - 2; i++)
                {
                    for (int j = i + 1; j <= theTower.Length - 1; j++)
                    {
                        float tempDist = Vector3.Distance(theTower[i].gameObject.transform.position, theTower[j].gameObject.transform.position);
                        if (tempDist > maxDist)
                        {
                            maxDist = tempDist;
                        }
                    }
                }
                if (maxDist < 0.5)
                {
                    towerComplete = false;
                    UnityEngine.MonoBehaviour.print("Fail on teh distace:" + maxDist);
                }
                if (towerComplete == true)
                {
                    // The first complete check starts HoldTower. The check is repeated after
                    // towerTime, and only a tower that is still complete then triggers the reward.
                    if (towerHeld == true)
                    {
                        ObjectiveModel.instance.AddToObjective(ObjectiveID.ObjTrivia7, 1);
                        if (largeExplosionPS != null)
                        {
                            // Needs largeExplosionPS to be set, and also destroys this cup through
                            // DoCoffeeExplosionWithDamage.
                            DoCoffeeExplosionWithDamage(largeExplosionRadius, largeExplosionForce, largeExplosionUpwardMult, theTransform.position);
                        }
                    }
                    else
                    {
                        StartCoroutine(HoldTower());
                    }
                }
            }
        }
    }

    protected virtual IEnumerator HoldTower()
    {
        yield return new WaitForSeconds(towerTime);
        checkTowerComplete(true);
    }

    protected virtual void checkJoint()
    {
        if (!(towerJoint == null || towerJoint.connectedBody == null))
        {
            Vector3 connectedBodyPosition = towerJoint.connectedBody.gameObject.transform.position;
            // A positive value means this cup is above the one it is jointed to.
            float distance = theTransform.position.y - connectedBodyPosition.y;

            // Removes the joint once the stacking order has reversed within half a cup. For
            // example, with cupHeight 0.1, a cup that was joined below and now sits only 0.05
            // higher than its partner loses its joint.
            if (!jointBelow && distance >= -cupHeight)
            {
                DestroyObject(towerJoint);
            }
            else if (jointBelow && distance <= cupHeight)
            {
                DestroyObject(towerJoint);
            }


        }
    }


    protected override void OnDestroy()
    {
        // The effect objects are separate scene objects, so they are destroyed here together with
        // the cup.
        if (coffeeSteamPrefab != null)
        {
            GameObject.Destroy(coffeeSteamPrefab);
        }
        if (coffeeLiquidPrefab != null)
        {
            GameObject.Destroy(coffeeLiquidPrefab);
        }
        if (coffeeLiquidFastPrefab != null)
        {
            GameObject.Destroy(coffeeLiquidFastPrefab);
        }
        base.OnDestroy();
    }

    public virtual void DoCoffeeExplosionWithDamage(float iRadius, float iPower, float iUpwardMult, Vector3 iPosition)
    {
        Vector3 effectPosition = iPosition;
        if (explosionPSInFrontOfBoss == true)
        {
            effectPosition.z = -0.54f;
        }

        // With no largeExplosionPS set, no sound, force or damage happens, but the weapon is still
        // destroyed below.
        if (largeExplosionPS != null)
        {
            Instantiate(largeExplosionPS, effectPosition, Quaternion.identity);
            if (explosionSounds.Length > 0)
                SoundManager.instance.PlaySound(explosionSounds, this.transform.position);
            if (iPower > 1)
            {
                Collider[] hitColliders = Physics.OverlapSphere(iPosition, iRadius);
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    if (!hitColliders[i])
                    {
                        continue;
                    }
                    BodyPart bodyPart = hitColliders[i].gameObject.GetComponent<BodyPart>();
                    if (bodyPart != null)
                    {
                        // Only body parts of the boss type take damage. Every rigidbody in the
                        // radius is pushed.
                        if (bodyPart.bodyPartType == BodyPartType.Boss)
                        {
                            SendBossDamage(bodyPart);
                        }
                    }
                    if (hitColliders[i].rigidbody)
                    {

                        hitColliders[i].rigidbody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult);
                    }

                    if (canDetonateOtherObject == true)
                    {
                        DetonateObject(hitColliders[i].gameObject);
                    }
                }
            }
        }
        DestroyWeapon();
    }
}
