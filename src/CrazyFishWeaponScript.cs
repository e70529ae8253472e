/*
 * Makes a thrown fish latch onto the boss body part it first hits and bite it several times before
 * dropping off. OnCollisionEnter starts the attack: it sets hasBit, which stops the inherited
 * FixedUpdate, removes the Rigidbody, turns off the collider, deals the first hit and starts
 * BiteBoss. BiteBoss then alternates open and closed mouth sprites through SwitchSprite, damaging
 * attachedBodyPart on each bite. At the end it adds a new Rigidbody and flings the fish away.
 */
using System.Collections;
using UnityEngine;

public class CrazyFishWeaponScript : SpikyGloveWeaponScript
{
    public float[] InitialBiteWait = { 1.0f, 0.5f };
    public float[] BetweenBiteWait = { 0.5f, 0.3f };
    /// <summary>
    /// Number of bites after the opening hit. The last bite skips its open-mouth half so the mouth
    /// stays shut.
    /// </summary>
    int BiteCount = 3;
    public float FallOffLaunchForce = 175f;
    public string OpenMouthImage = "CrazyFish";
    public string ClosedMouthImage = "CrazyFishClosed";

    private bool hasBit = false;
    private BodyPart attachedBodyPart;
    tk2dSprite[] sprites;

    /// <summary>
    /// Once the fish has bitten it is parented to the boss and has no Rigidbody, so the inherited
    /// physics step is skipped.
    /// </summary>
    protected override void FixedUpdate()
    {
        if (!hasBit)
            base.FixedUpdate();
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        if (iCollision.gameObject.tag == GHConst.TAG_BODY_PART)
        {
            hasBit = true;
            // Removing the Rigidbody and disabling the collider pins the fish where it hit and
            // stops any further OnCollisionEnter calls, so BiteBoss starts only once.
            Destroy(gameObject.rigidbody);
            gameObject.collider.enabled = false;

            BossScript boss = PlayScene.instance.GetBoss();
            if (boss != null)
            {
                boss.AttachToBoss(gameObject, iCollision.gameObject);
            }
            SoundManager.instance.PlaySound(collideBossSounds, theTransform.position);

            attachedBodyPart = iCollision.gameObject.GetComponent<BodyPart>();
            SendBossDamage(attachedBodyPart);
            DoExplosion(GetExplosionPrefabOnBoss(), explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);

            StartCoroutine(BiteBoss());
        }
    }

    /// <summary>
    /// Timeline at level 0 with the defaults: closed 0.5 s, open 0.5 s, then three bites. Each bite
    /// is closed for 0.25 s and open for 0.25 s, except the last, which stays closed. A further 1.0
    /// s passes before the fish drops, for a total of 3.25 s.
    /// </summary>
    IEnumerator BiteBoss()
    {
        // The sprites are fetched here, so SwitchSprite must not run before this coroutine starts.
        sprites = gameObject.GetComponentsInChildren<tk2dSprite>();
        SwitchSprite(ClosedMouthImage);
        yield return new WaitForSeconds(InitialBiteWait[weaponLevelInInt] / 2);

        SwitchSprite(OpenMouthImage);
        yield return new WaitForSeconds(InitialBiteWait[weaponLevelInInt] / 2);
        for (int i = 0; i < BiteCount; i++)
        {
            SwitchSprite(ClosedMouthImage);
            SoundManager.instance.PlaySound(collideBossSounds, theTransform.position);
            SendBossDamage(attachedBodyPart);
            // Repeat bites use half the explosion force and torque of the first hit.
            DoExplosion(GetExplosionPrefabOnBoss(), explosionForce / 2, explosionTorque / 2, explosionRadius, explosionUpwardMult, theTransform.position);
            yield return new WaitForSeconds(BetweenBiteWait[weaponLevelInInt] / 2);
            if (i < BiteCount - 1)
            {
                SwitchSprite(OpenMouthImage);
                yield return new WaitForSeconds(BetweenBiteWait[weaponLevelInInt] / 2);
            }
        }

        yield return new WaitForSeconds(InitialBiteWait[weaponLevelInInt]);
        Rigidbody fish = gameObject.AddComponent<Rigidbody>();
        // If AddComponent gives null, the Rigidbody already on the object is used instead.
        if (fish == null)
        {
            fish = gameObject.GetComponent<Rigidbody>();
        }
        fish.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY;
        // Rotates Vector3.right by a random 30 to 150 degrees around z, so the push always points
        // upward, either left or right. For example, 60 degrees gives an x of about 87.5 at the
        // default force of 175.
        Vector3 fallOffForce = Quaternion.Euler(0f, 0f, Random.Range(30f, 150f)) * Vector3.right * FallOffLaunchForce;
        fish.AddForce(fallOffForce, ForceMode.Acceleration);
        // The fish spins clockwise (-400) when it flies right and counter-clockwise when it flies
        // left.
        fish.AddTorque(0f, 0f, fallOffForce.x > 0 ? -400 : 400, ForceMode.Acceleration);
    }

    /// <summary>
    /// The first child sprite shows the body. A customizable fish also uses the second child for a
    /// tint layer named "&lt;name&gt;_gradient", and the skin is applied again after each switch.
    /// </summary>
    void SwitchSprite(string name)
    {
        sprites[0].SetSprite(name);
        if (isCustomizable)
        {
            sprites[1].SetSprite(name + "_gradient");
            weaponCustomizationSprites[0].SetSkin(currentSkin);
        }
    }
}
