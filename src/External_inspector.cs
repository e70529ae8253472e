using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissileWeaponScript : ArrowWeaponScript
{
    public float force;
    public GameObject smokeRemainPS;
    public GameObject[] explosionPrefab = new GameObject[2];
    public float[] chanceToSeverLimbsOnHit = new float[2];

    protected override void Start()
    {
        base.Start();
        this.transform.rotation = Quaternion.identity;
        // A 4:3 screen shows about a third more width than the unscaled value, so the spawn point
        // uses 1.3333334 on iPad to start just off the left edge.
        float screenScale = GameModel.IsIPad() ? 1.3333334f : 1f;
        float halfWidth = screenScale * PlayScene.instance.mainCamera.aspect;
        Vector3 startPosition = this.transform.position;
        // Starts at 1.2 times the half width to the left, so the missile enters from off screen
        // and then flies right at constant speed.
        startPosition.x = -halfWidth * 1.2f;
        this.transform.position = startPosition;
        this.rigidbody.velocity = Vector3.right * this.force;
    }

    protected override void OnCollisionEnter(Collision iCollision)
    {
        this.DoExplosionWithDamage(this.explosionRadius, this.explosionForce, this.explosionUpwardMult, this.gameObject.transform.position);
    }

    public override void DoExplosion(Vector3 iPosition)
    {
        this.DoExplosionWithDamage(this.explosionRadius, this.explosionForce, this.explosionUpwardMult, this.gameObject.transform.position);
    }

    public virtual void DoExplosionWithDamage(float iRadius, float iPower, float iUpwardMult, Vector3 iPosition)
    {
        Vector3 effectPosition = iPosition;
        if (this.explosionPSInFrontOfBoss)
        {
            effectPosition.z = -0.54f;
        }

        // The explosion prefab and the sever chances are indexed by weapon level and need an entry
        // for each level; when this level has no prefab, there is no blast damage or force, but
        // the shake and smoke cleanup still run.
        if (this.explosionPrefab[this.weaponLevelInInt] != null)
        {
            Object.Instantiate(this.explosionPrefab[this.weaponLevelInInt], effectPosition, Quaternion.identity);
            if (this.explosionSounds.Length > 0)
            {
                SoundManager.instance.PlaySound(this.explosionSounds, this.transform.position);
            }

            // Area effects apply only when explosionForce is above 1, so a low force gives a
            // visual-only explosion.
            if (this.explosionForce > 1f)
            {
                Collider[] hitColliders = Physics.OverlapSphere(iPosition, iRadius);
                foreach (Collider hitCollider in hitColliders)
                {
                    // Skips colliders that were destroyed earlier in this same loop, for example
                    // by a detonation.
                    if (!hitCollider)
                    {
                        continue;
                    }

                    BodyPart bodyPart = hitCollider.gameObject.GetComponent<BodyPart>();
                    if (bodyPart != null)
                    {
                        // Only the head takes damage; other body parts can be severed, and only
                        // when rated-R content is enabled.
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
            // The smoke is detached before the missile is destroyed so the existing particles can
            // fade out; emission stops and the object is removed after 2 seconds.
            this.smokeRemainPS.transform.parent = null;
            this.smokeRemainPS.particleSystem.enableEmission = false;
            this.smokeRemainPS.AddComponent<destroyThisTimed>().destroyTime = 2f;
        }

        this.DestroyWeapon();
    }
}

public class MissileWingScript : MonoBehaviour
{
    public string[] imageName;
    public float cycleTime = 1f;

    private void Start()
    {
        this.StartCoroutine(this.Animate());
    }

    public IEnumerator Animate()
    {
        tk2dSprite image = this.GetComponent<tk2dSprite>();
        // The loop ends if the sprite or the name list is missing; each frame gets an equal share
        // of cycleTime, so 4 names at 1 second gives 0.25 seconds per frame.
        while (image != null && this.imageName != null && this.imageName.Length > 0)
        {
            int i = 0;
            while (i < this.imageName.Length)
            {
                image.SetSprite(this.imageName[i]);
                yield return new WaitForSeconds(this.cycleTime / this.imageName.Length);
                i++;
            }
        }
    }
}

public class MolotovWeaponManager : WeaponManager
{
    public AudioClip loopingFire;
    protected bool fireSoundPlaying;
    public static int shardCount = 0;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();
        // The loop stops only once both thrown bombs and fire shards are gone; shardCount is
        // static, so it is shared by every instance, and it is reset to zero in case it went
        // negative.
        if (this.fireSoundPlaying && shardCount <= 0 && this.GetWeaponCount() <= 0)
        {
            this.GetComponent<AudioRepeatScript>().StopLoop();
            this.fireSoundPlaying = false;
            shardCount = 0;
        }
        else if (!this.fireSoundPlaying && this.GetWeaponCount() > 0)
        {
            this.GetComponent<AudioRepeatScript>().StartLoop();
            this.fireSoundPlaying = true;
        }
    }

    protected override void LaunchWeapon(WeaponScript iWeaponScript, Vector3 iLaunchVector, float iLaunchForce, bool iTapToAutoAim)
    {
        base.LaunchWeapon(iWeaponScript, iLaunchVector, iLaunchForce, iTapToAutoAim);
        // Spin is skipped for a near-zero launch vector, since its direction would be meaningless;
        // otherwise the bomb turns toward its throw side at 15 to 30 radians per second.
        if (iLaunchVector.sqrMagnitude >= 0.001f)
        {
            iWeaponScript.rigidbody.angularVelocity = (iLaunchVector.x < 0f ? Vector3.forward : Vector3.back) * Random.Range(15f, 30f);
        }
    }
}

public class MosquitoWeaponScript : VirusWeaponScript
{
    public GameObject wingLeft;
    public GameObject wingRight;
    public GameObject suckBall;
    public GameObject mosquitoBody;
    public GameObject mosquitoBodyRed;
    public GameObject explodeBloodPS;
    public Transform suckBallEnd;
    protected bool sucking;
    protected bool flipped;
    public float startAlpha;
    protected float currentAlpha;
    protected tk2dSprite redBodySprite;
    public int numSuck = 5;
    public float rotateAngle = 60f;
    public float flapTime = 0.1f;
    public float ballMoveTime = 0.15f;
    public float explodeChance = 0.1f;
    public float growScaleExplodeX = 2f;
    public float growScaleExplodeY = 2f;
    public string newHeadSprite = "MosquitoHeadSucking";
    protected Vector3 ballStartScale = Vector3.zero;
    protected Vector3 ballEndScale = new Vector3(1f, 1f, 1f);
    protected Vector3 ballStartLoc = Vector3.zero;
    protected Vector3 ballEndLoc = Vector3.zero;
    protected float maxAlpha = 1f;
    protected float alphaTime = 2f;

    protected override void Start()
    {
        base.Start();
        this.StartCoroutine("DelayWingsDown", 0.1f);
        if (this.suckBall != null)
        {
            this.ballStartLoc = this.suckBall.transform.localPosition;
        }

        if (this.suckBallEnd != null)
        {
            this.ballEndLoc = this.suckBallEnd.localPosition;
        }

        // The red body fades in over the same time the suck lasts, numSuck times ballMoveTime,
        // which is 0.75 seconds with the defaults.
        this.alphaTime = this.numSuck * this.ballMoveTime;
    }

    protected override void FixedUpdate()
    {
        if (!this.sucking)
        {
            base.FixedUpdate();
            float angle = this.theTransform.rotation.eulerAngles.z;
            // An angle between 180 and 360 degrees means the mosquito is heading the other way, so
            // the sprite is mirrored; the flag makes the scale change only once per side.
            if (angle > 180f && angle < 360f)
            {
                if (!this.flipped)
                {
                    GHTool.ScaleTo(this.gameObject, new Vector3(-1f, 1f, 1f), 0f);
                    this.flipped = true;
                }
            }
            else if (this.flipped)
            {
                GHTool.ScaleTo(this.gameObject, new Vector3(1f, 1f, 1f), 0f);
                this.flipped = false;
            }
        }
        else if (this.redBodySprite != null)
        {
            float alphaStep = Time.deltaTime / this.alphaTime;
            this.currentAlpha += alphaStep;
            Color bodyColor = this.redBodySprite.color;
            bodyColor.a = this.currentAlpha;
            this.redBodySprite.color = bodyColor;
        }
    }

    protected virtual void OnTriggerEnter(Collider iCollider)
    {
        // The hasCollided flag, set right after the coroutine starts, stops a second body-part
        // contact from starting another suck.
        if (iCollider.gameObject.tag == GHConst.TAG_BODY_PART && !this.hasCollided && !this.isWandering)
        {
            this.SendBossDamage(iCollider);
            this.StartCoroutine("SuckBlood");
            this.hasCollided = true;
            AudioRepeatScript audioRepeat = this.gameObject.GetComponent<AudioRepeatScript>();
            if (audioRepeat != null)
            {
                audioRepeat.StopLoop();
                audioRepeat.enabled = false;
            }

            if (this.boss != null)
            {
                this.boss.AttachToBoss(this.gameObject, iCollider.gameObject);
                // The rigidbody is removed after attaching, so physics no longer moves the
                // mosquito off the boss.
                Object.Destroy(this.rigidbody);
            }
        }
    }

    protected virtual IEnumerator SuckBlood()
    {
        this.sucking = true;
        if (this.mosquitoBody != null)
        {
            this.mosquitoBody.SetActive(true);
            SoundManager.instance.PlaySound(this.collideBossSounds);
            GHTool.ScaleTo(this.mosquitoBody, new Vector3(this.growScaleExplodeX, this.growScaleExplodeY, 1f), this.numSuck * this.ballMoveTime);
            // Switching destroyPSPrefab makes the later DestroyWeapon use the blood burst effect.
            this.destroyPSPrefab = this.explodeBloodPS;
        }

        if (this.mosquitoBodyRed != null)
        {
            this.mosquitoBodyRed.SetActive(true);
            this.redBodySprite = this.mosquitoBodyRed.GetComponent<tk2dSprite>();
            this.currentAlpha = this.startAlpha;
        }

        tk2dSprite mySprite = this.GetComponent<tk2dSprite>();
        int newSpriteID = mySprite.GetSpriteIdByName(this.newHeadSprite);
        // An ID of 0 is treated as not found, so the head sprite stays as it is.
        if (newSpriteID != 0)
        {
            mySprite.spriteId = newSpriteID;
        }

        if (this.suckBall != null)
        {
            this.suckBall.SetActive(true);
            int i = 0;
            while (i < this.numSuck)
            {
                if (i % 2 == 0)
                {
                    SoundManager.instance.PlaySound(this.collideBossSounds);
                }

                GHTool.Move(this.suckBall, this.ballStartLoc, this.ballEndLoc, this.ballMoveTime);
                GHTool.Scale(this.suckBall, this.ballStartScale, this.ballEndScale, this.ballMoveTime);
                yield return new WaitForSeconds(this.ballMoveTime);
                i++;
            }
        }
        else
        {
            yield return new WaitForSeconds(this.numSuck * this.ballMoveTime);
        }

        this.DestroyWeapon();
    }

    private IEnumerator DelayWingsDown(float sleep)
    {
        if (this.wingLeft != null && this.wingRight != null)
        {
            yield return new WaitForSeconds(sleep);
            Vector3 LeftWingAngle = new Vector3(0f, 0f, this.rotateAngle);
            Vector3 RightWingAngle = new Vector3(0f, 0f, -this.rotateAngle);
            Quaternion LocRot = Quaternion.identity;
            LocRot.eulerAngles = RightWingAngle;
            GHTool.RotateTo(this.wingRight, LocRot.eulerAngles, this.flapTime);
            LocRot.eulerAngles = LeftWingAngle;
            GHTool.RotateTo(this.wingLeft, LocRot.eulerAngles, this.flapTime);
            this.StartCoroutine("DelayWingsUp", this.flapTime);
        }
    }

    private IEnumerator DelayWingsUp(float sleep)
    {
        // Wing flapping ends once sucking starts, because the up phase stops chaining the next
        // down phase.
        if (this.wingLeft != null && this.wingRight != null && !this.sucking)
        {
            yield return new WaitForSeconds(sleep);
            Vector3 LeftWingAngle = new Vector3(0f, 0f, 0f);
            Vector3 RightWingAngle = new Vector3(0f, 0f, 0f);
            Quaternion LocRot = Quaternion.identity;
            LocRot.eulerAngles = RightWingAngle;
            GHTool.RotateTo(this.wingRight, LocRot.eulerAngles, this.flapTime);
            LocRot.eulerAngles = LeftWingAngle;
            GHTool.RotateTo(this.wingLeft, LocRot.eulerAngles, this.flapTime);
            this.StartCoroutine("DelayWingsDown", this.flapTime);
        }
    }
}

public class MultiPrefabWeaponManager : WeaponManager
{
    public GameObject[] weaponPrefabs;
    protected int currentIndex;
    public bool randomWeapon = true;

    protected override void Start()
    {
        base.Start();
    }

    protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
    {
        GameObject prefab = this.GetPrefab();
        WeaponScript weaponScript = null;
        int weaponLevel = this.GetWeaponLevel();
        bool canCreate = false;
        // Creation is allowed either below the level's cap or whenever the cap does not block
        // creation.
        if (this.currentWeaponCount < this.maximumCount[weaponLevel] || !this.maxCountPreventsCreation)
        {
            canCreate = true;
        }

        // When over the cap and the cap does not block, the oldest weapon of this ID is scheduled
        // for removal first, keeping the live count at the cap.
        if (canCreate && this.currentWeaponCount >= this.maximumCount[weaponLevel] && !this.maxCountPreventsCreation && prefab.GetComponent<WeaponScript>() != null)
        {
            WeaponManagerHandler.RemoveWeaponGO(this.weaponID, prefab.GetComponent<WeaponScript>().destroyTime);
            this.currentWeaponCount--;
        }

        if (canCreate)
        {
            GameObject weaponObject = WeaponManagerHandler.InstantiateWeapon(prefab);
            if (weaponObject != null)
            {
                weaponObject.name = prefab.name;
                weaponScript = weaponObject.GetComponent<WeaponScript>();
                // The destroy callback is attached before the count goes up, so every weapon
                // counted here is uncounted again by DestroyWeaponHandler.
                weaponScript.destroyWeaponDelegate += new WeaponScript.DestroyWeaponDelegate(this.DestroyWeaponHandler);
                this.currentWeaponCount++;
                Vector3 startPosition = iEndedPos;
                weaponScript.InitWeaponScript(startPosition, this.GetWeaponLevel());
                this.LaunchWeapon(weaponScript, iEndedPos - iBeganPos, iLaunchForce, this.tapToAutoAim);
            }
        }

        if (this.isCustomizable && weaponScript != null)
        {
            weaponScript.InitializeCustomization(this.cmb);
        }

        return weaponScript;
    }

    protected virtual GameObject GetPrefab()
    {
        GameObject prefab = null;
        if (this.randomWeapon)
        {
            prefab = this.weaponPrefabs[Random.Range(0, this.weaponPrefabs.Length)];
        }
        else
        {
            prefab = this.weaponPrefabs[this.currentIndex];
            this.currentIndex++;
            // Wraps the sequential index so prefabs repeat in order; an empty weaponPrefabs array
            // would fail on either branch.
            this.currentIndex %= this.weaponPrefabs.Length;
        }

        return prefab;
    }
}

public class NailGunWeaponManager : GunWeaponManager
{
    public tk2dSprite[] MagFrame;
    private int frame;

    protected override void Start()
    {
        base.Start();
        // Frame 1 is shown at start even though frame is 0, so the first shot hides frame 0 and
        // then shows frame 1 again.
        this.MagFrame[1].renderer.enabled = true;
    }

    protected override WeaponScript CreateWeapon(GameObject iTouchedGO, Vector3 iBeganPos, Vector3 iEndedPos, float iLaunchForce, TouchType iTouchType)
    {
        this.MagFrame[this.frame].renderer.enabled = false;
        // XOR with 1 toggles between the two magazine frames, 0 and 1, so MagFrame must hold at
        // least two sprites.
        this.frame = this.frame ^ 1;
        // The next frame is shown only while ammo remains; when the magazine is empty it stays
        // hidden until EnableMagFrame runs halfway through the reload.
        if (this.ammoRemain > 0)
        {
            this.MagFrame[this.frame].renderer.enabled = true;
        }

        NailGunWeaponScript nailScript = base.CreateWeapon(iTouchedGO, iBeganPos, iEndedPos, iLaunchForce, iTouchType) as NailGunWeaponScript;
        return nailScript;
    }

    protected override void ReloadGun()
    {
        base.ReloadGun();
        this.Invoke("EnableMagFrame", this.reloadTime[this.GetWeaponLevel()] / 2f);
    }

    private void EnableMagFrame()
    {
        this.MagFrame[this.frame].renderer.enabled = true;
    }
}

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
        // The first dash waits a full cooldown; the cooldown array is indexed by weapon level, so
        // it needs an entry for every level.
        this.AttackCDTimer = this.AttackCD[this.weaponLevelInInt];
        // The orthographic size is half the view height, so doubling it gives the full height; the
        // width follows from the aspect ratio.
        this.ySize = PlayScene.instance.mainCamera.orthographicSize * 2f;
        this.xSize = this.ySize * PlayScene.instance.mainCamera.aspect;
        // Shrinks the box by 0.4 units on each axis so the dash target lies slightly inside the
        // screen edge rather than on it.
        this.ySize -= 0.4f;
        this.xSize -= 0.4f;
        if (GameModel.IsIPad())
        {
            // On iPad the box is shifted down 0.15 units and made 0.3 units shorter, which keeps
            // the target clear of the top of the view.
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
            // Progress is measured from Time.time rather than accumulated frame time, so a slow
            // frame skips ahead instead of stretching the dash.
            float progress = (Time.time - this.startMoveTime) / this.totalMoveTime;
            if (progress >= 1f)
            {
                // Snaps to the exact end point on finishing, because Lerp with progress above 1
                // would be clamped but the flag still has to be cleared and the spin restored.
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
        Vector3 step = (headPosition - this.transform.position).normalized * 0.2f;
        Bounds screenBounds = new Bounds(PlayScene.instance.mainCamera.transform.position + this.iPadOffset, new Vector3(this.xSize, this.ySize, 2f));
        Vector3 target = headPosition;
        // Walks outward from the head in 0.2-unit steps until the point leaves the inset screen
        // box, so the star always flies through the boss and past it, ending just off the visible
        // area.
        while (screenBounds.Contains(target))
        {
            target += step;
        }

        // Pulls the end point back by up to a fifth of one step (at most 0.04 units), adding a
        // little variation to where each dash stops.
        target += step * -0.2f * Random.value;
        // Clears the collision flag so the star can deal damage again on each new dash.
        this.hasCollided = false;
        this.moveStart = this.transform.position;
        this.moveTowards = target;
        // Dash time is distance over moveSpeed, so at 7.5 units per second a 3-unit dash lasts 0.4
        // seconds; a zero-length dash would divide by zero here.
        this.totalMoveTime = (this.moveTowards - this.moveStart).magnitude / this.moveSpeed;
        this.startMoveTime = Time.time;
        this.isMoving = true;
    }
}
