using UnityEngine;

/// <summary>
/// Falling weapon that shatters into chunks once its bottom reaches the stage floor, then destroys
/// itself.
/// </summary>
public class MeteorWeaponScript : WeaponScript
{

    public GameObject[] MeteorChunkPrefab;

    // Explodes when it hits the ground
    private float explodeY;
    /// <summary>
    /// Stays true after the first explosion. The meteor remains below explodeY until it is
    /// destroyed, so this stops a repeat.
    /// </summary>
    private bool hasExploded = false;

    // Determine if we want to have screen shake
    public bool ScreenShake = true;

    protected override void Start()
    {
        base.Start();

        // Set the explode Y boundry
        explodeY = PlayScene.instance.getStageFloorY() + this.gameObject.GetComponent<SphereCollider>().radius;

        // Random spin about Z, up to 10 rad/s either way.
        rigidbody.angularVelocity = Vector3.back * Random.Range(-10.0f, 10.0f);
    }

    protected override void Update()
    {
        base.Update();

        // Do the explosion
        if (theTransform.position.y <= explodeY && !hasExploded)
        {
            SoundManager.instance.PlaySound(collideWallSounds, theTransform.position);
            DoExplosion(GetExplosionPrefabOnWall(), explosionForce, explosionTorque, explosionRadius,
                        explosionUpwardMult, theTransform.position);
            hasExploded = true;
        }
    }

    // Sets the meteor's scale
    public void SetScale(float scale)
    {
        // Set the scale

        this.transform.localScale *= scale;

        // Only indices 0 and 1 are scaled, so damage and coinsPerHit need at least two entries.
        for (int i = 0; i <= 1; ++i)
        {
            damage[i] *= scale;
            coinsPerHit[i] *= scale;
        }

        // Everything is multiplied, so repeated calls compound. Scale 0.5 halves damage, coins,
        // force, radius and particle size and lifetime.
        explosionTorque *= scale;
        explosionForce *= scale;
        explosionRadius *= scale;

        ParticleSystem[] allParticleSystems = this.gameObject.GetComponentsInChildren<ParticleSystem>();
        if (allParticleSystems != null)
        {
            foreach (ParticleSystem ps in allParticleSystems)
            {
                ps.startSize *= scale;
                ps.startLifetime *= scale;
            }
        }
    }

    // Shatters on impact
    protected override void DoExplosion(GameObject iExplosionPrefab, float iForce, float iTorque, float iRadius,
                                        float iUpwardMult, Vector3 iPosition)
    {
        // Reduce the number of meteors if we are dropping scaled-down version of it
        for (int i = 0; i < (transform.localScale.x == 1.0f ? 5 : 3); ++i)
        {

            // Offset the shards a bit
            Vector3 offset = new Vector3(Random.Range(-0.3f, 0.3f), Random.Range(0.0f, 0.2f), 0.0f);

            // Make the meteor chunks
            Quaternion rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
            // The index upper bound is exclusive, so any prefab can be picked. The array must not
            // be empty.
            GameObject chunk = Object.Instantiate(MeteorChunkPrefab[Random.Range(0, MeteorChunkPrefab.Length)],
                                                               iPosition + offset, rotation) as GameObject;

            // Figure out which skin this chunk is
            var chunkScript = chunk.GetComponent<MeteorChunkWeaponScript>();
            // A chunk takes the meteor's skin only when it has a chunk script and the meteor is
            // customizable.
            if (chunkScript != null && isCustomizable)
            {
                chunkScript.SetSkin(currentSkin);
            }
        }

        base.DoExplosion(iExplosionPrefab, iForce, iTorque, iRadius, iUpwardMult, iPosition);

        // Do Screen shake, if necessary
        if (ScreenShake)
        {
            PlayScene.instance.mainCameraScript.shakeCamera(0.2f, 0.025f);
        }
        DestroyWeapon();

    }


    /// <summary>
    /// This function starts the fade out process for this wepon.
    /// It does not actually terminate this object. 
    /// It calls DoDestroyWeapton() which actually destroys this object.
    /// 
    /// This class extends the implementation of this fuction in the super class in 
    /// that it detaches the particle systems before destroying the object.
    /// This is to solve the problem that the meteor fades out too quickly before the 
    /// particle systems can fade out too.
    /// </summary>
    public override void DestroyWeapon()
    {
        ParticleSystem[] particleSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem p in particleSystems)
        {
            p.transform.parent = null;
            // With emission off, the detached systems only play out particles already spawned.
            p.enableEmission = false;
        }

        base.DestroyWeapon();
    }
}
