/*
 * A mosquito weapon that flaps its wings in flight and faces its direction of travel. On its first
 * touch of a boss body part it damages the boss, attaches to the part and drops its rigidbody.
 * While stuck it pulses a ball, swells its body, fades in a red body and swaps its head sprite.
 * After numSuck pulses it destroys itself. The sucking flag set by SuckBlood stops both the
 * physics and mirroring in FixedUpdate and the wing flap chain.
 */
using UnityEngine;
using System.Collections;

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
    /// <summary>
    /// Start replaces this default with numSuck * ballMoveTime.
    /// </summary>
    protected float alphaTime = 2f;

    protected override void Start()
    {
        base.Start();
        // Wing flapping begins 0.1 seconds after Start and then chains itself through
        // DelayWingsDown and DelayWingsUp.
        this.StartCoroutine("DelayWingsDown", 0.1f);
        if (this.suckBall != null)
        {
            this.ballStartLoc = this.suckBall.transform.localPosition;
        }

        if (this.suckBallEnd != null)
        {
            this.ballEndLoc = this.suckBallEnd.localPosition;
        }

        // The red body fades in over the same span as the sucking; with the defaults that is 5 *
        // 0.15 = 0.75 seconds.
        this.alphaTime = this.numSuck * this.ballMoveTime;
    }

    protected override void FixedUpdate()
    {
        if (!this.sucking)
        {
            base.FixedUpdate();
            // Euler z is reported in 0 to 360, so a value between 180 and 360 mirrors the mosquito
            // on x. The flipped flag makes each mirror change happen once, not every step.
            float angle = this.theTransform.rotation.eulerAngles.z;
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
            // Alpha rises by 1 per alphaTime seconds, starting from startAlpha, and the code sets
            // no upper limit on it.
            float alphaStep = Time.deltaTime / this.alphaTime;
            this.currentAlpha += alphaStep;
            Color bodyColor = this.redBodySprite.color;
            bodyColor.a = this.currentAlpha;
            this.redBodySprite.color = bodyColor;
        }
    }

    protected virtual void OnTriggerEnter(Collider iCollider)
    {
        // Only the first body-part contact counts, and none while wandering. hasCollided blocks
        // every later trigger.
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
                // Removing the rigidbody after attaching leaves the mosquito carried by the body
                // part instead of moved by physics.
                Object.Destroy(this.rigidbody);
            }
        }
    }

    protected virtual IEnumerator SuckBlood()
    {
        // Setting this first halts FixedUpdate physics and makes DelayWingsUp end the flap chain.
        this.sucking = true;
        if (this.mosquitoBody != null)
        {
            this.mosquitoBody.SetActive(true);
            SoundManager.instance.PlaySound(this.collideBossSounds);
            // The body grows over the whole sucking span, and destroyPSPrefab is replaced with
            // explodeBloodPS.
            GHTool.ScaleTo(this.mosquitoBody, new Vector3(this.growScaleExplodeX, this.growScaleExplodeY, 1f), this.numSuck * this.ballMoveTime);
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
        // An id of 0 is taken as "not found", so in that case the head keeps its current sprite.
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
                // The sound plays on even pulses only; with numSuck 5 that is pulses 0, 2 and 4,
                // three sounds in all.
                if (i % 2 == 0)
                {
                    SoundManager.instance.PlaySound(this.collideBossSounds);
                }

                // Each pulse moves the ball from its start to its end position while it grows from
                // zero scale, both over one ballMoveTime.
                GHTool.Move(this.suckBall, this.ballStartLoc, this.ballEndLoc, this.ballMoveTime);
                GHTool.Scale(this.suckBall, this.ballStartScale, this.ballEndScale, this.ballMoveTime);
                yield return new WaitForSeconds(this.ballMoveTime);
                i++;
            }
        }
        else
        {
            // Without a ball, the mosquito still waits the same total time before it is destroyed.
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
            // Setting and then reading eulerAngles puts the angle into 0 to 360, so -60 becomes
            // 300.
            LocRot.eulerAngles = RightWingAngle;
            GHTool.RotateTo(this.wingRight, LocRot.eulerAngles, this.flapTime);
            LocRot.eulerAngles = LeftWingAngle;
            GHTool.RotateTo(this.wingLeft, LocRot.eulerAngles, this.flapTime);
            // Wings go down over flapTime; DelayWingsUp waits flapTime, raises them and restarts
            // this, so one flap cycle takes 2 * flapTime.
            this.StartCoroutine("DelayWingsUp", this.flapTime);
        }
    }

    private IEnumerator DelayWingsUp(float sleep)
    {
        // Because sucking is checked before the wait, an Up already waiting still runs once more
        // after sucking begins. The Down it starts then schedules an Up that ends the chain.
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
