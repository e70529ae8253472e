/*
 * Launches a missile from beyond the left screen edge flying right, and blows it up on its first
 * collision. Start places and fires it; OnCollisionEnter and DoExplosion both lead to
 * DoExplosionWithDamage, which spawns the level's effect, damages heads, may sever other limbs,
 * pushes nearby rigidbodies and then destroys the missile.
 */
using UnityEngine;

public class MissileWeaponScript : ArrowWeaponScript
{
    public float force;
    public GameObject smokeRemainPS;
    /// <summary>
    /// Both arrays are indexed by weaponLevelInInt, so that level must be 0 or 1.
    /// </summary>
    public GameObject[] explosionPrefab = new GameObject[2];
    public float[] chanceToSeverLimbsOnHit = new float[2];

    protected override void Start()
    {
        base.Start();
        this.transform.rotation = Quaternion.identity;
        float screenScale = GameModel.IsIPad() ? 1.3333334f : 1f;
        float halfWidth = screenScale * PlayScene.instance.mainCamera.aspect;
        Vector3 startPosition = this.transform.position;
        // With a camera aspect of 1.5 and no iPad, halfWidth is 1.5, so the missile starts at x =
        // -1.8, past the left edge.
        startPosition.x = -halfWidth * 1.2f;
        this.transform.position = startPosition;
        this.rigidbody.velocity = Vector3.right * this.force;
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        // Explodes at the missile's own position whatever it struck.
        this.DoExplosionWithDamage(this.explosionRadius, this.explosionForce, this.explosionUpwardMult, this.gameObject.transform.position);
    }

    public override void DoExplosion(Vector3 iPosition)
    {
        // iPosition is ignored; the blast is centred on the missile.
        this.DoExplosionWithDamage(this.explosionRadius, this.explosionForce, this.explosionUpwardMult, this.gameObject.transform.position);
    }

    public virtual void DoExplosionWithDamage(float iRadius, float iPower, float iUpwardMult, Vector3 iPosition)
    {
        Vector3 effectPosition = iPosition;
        if (this.explosionPSInFrontOfBoss)
        {
            effectPosition.z = -0.54f;
        }

        // With no prefab for this level, there is no effect, sound, damage or push; only the
        // camera shake, smoke release and destruction happen.
        if (this.explosionPrefab[this.weaponLevelInInt] != null)
        {
            Object.Instantiate(this.explosionPrefab[this.weaponLevelInInt], effectPosition, Quaternion.identity);
            if (this.explosionSounds.Length > 0)
            {
                SoundManager.instance.PlaySound(this.explosionSounds, this.transform.position);
            }

            // This gate reads the explosionForce field, not iPower.
            if (this.explosionForce > 1f)
            {
                Collider[] hitColliders = Physics.OverlapSphere(iPosition, iRadius);
                foreach (Collider hitCollider in hitColliders)
                {
                    if (!hitCollider)
                    {
                        continue;
                    }

                    BodyPart bodyPart = hitCollider.gameObject.GetComponent<BodyPart>();
                    if (bodyPart != null)
                    {
                        // Only a head takes damage; other parts can only be severed, and only in
                        // rated-R mode.
                        if (bodyPart.bodyPartType == BodyPartType.Head)
                        {
                            this.SendBossDamage(bodyPart);
                        }
                        else if (GameModel.IsRatedR() && Random.value < this.chanceToSeverLimbsOnHit[this.weaponLevelInInt])
                        {
                            PlayScene.instance.GetBoss().SeverBossLimb(bodyPart.gameObject);
                        }
                    }

                    if (hitCollider.rigidbody)
                    {
                        hitCollider.rigidbody.AddExplosionForce(iPower, iPosition, iRadius, iUpwardMult);
                    }

                    if (this.canDetonateOtherObject)
                    {
                        this.DetonateObject(hitCollider.gameObject);
                    }
                }
            }
        }

        PlayScene.instance.mainCamera.GetComponent<CameraScript>().shakeCamera(0.115f, 0.007f);
        if (this.smokeRemainPS != null)
        {
            // Unparenting lets the smoke outlive DestroyWeapon; it fades out and is destroyed two
            // seconds later.
            this.smokeRemainPS.transform.parent = null;
            this.smokeRemainPS.particleSystem.enableEmission = false;
            this.smokeRemainPS.AddComponent<destroyThisTimed>().destroyTime = 2f;
        }

        this.DestroyWeapon();
    }
}
