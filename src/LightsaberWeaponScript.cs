/*
 * Drives a draggable melee blade: when the drag helper reports a grab, the blade grows from zero
 * length in many small delayed steps, picks a random colour, starts a pulsing glow and an electric
 * effect, and locks rotation; on release it collapses, unlocks Z rotation and tips over with
 * torque. Update tilts the weapon in proportion to its horizontal speed, then compares its own
 * drag flag with the helper's to fire begin, move or end once per change. Collisions at the
 * glowing tip deal boss damage, spawn an explosion and burst, and start short coroutines that
 * clear the hit, burst and sound gates.
 */
using System.Collections;
using UnityEngine;

public class LightsaberWeaponScript : MeleeWeaponScript
{
    // Prefabs
    public tk2dSprite afterGlowSprite;
    /// <summary>
    /// This script's drag state as of the last Update; comparing it with dragScript.isBeingDragged
    /// finds the frame a drag starts or stops.
    /// </summary>
    protected bool IsBeingDragged;

    public GameObject BladeScale;
    public GameObject BladeAfterGlow;
    public GameObject ElecEffect;
    public GameObject ElecSwordExp;

    /// <summary>
    /// Indexed by Random.Range(0, 4) on pickup, so it needs at least four entries.
    /// </summary>
    public Color[] Colours;
    public Color[] GlowColor;
    public bool coloursRestrictByLevel = false;     // If this flag is true then the player in lower levels will not be able to use all the colors.
    protected int colourToSelect;


    public AudioClip[] LigtSaberSwing;
    public AudioClip[] LigtSaberOnPick;
    public AudioClip[] ExpLode;

    // Member Variables
    public float grapplRevTime = 1.0f;

    protected bool doingSpinAttack = false;
    protected float spinAttackChargeTimer = 0;      // In seconds
    protected float GlowCounter = 0.0f;
    /// <summary>
    /// Set on pickup and cleared on release; pending blade-growth coroutines read it before
    /// applying their step.
    /// </summary>
    protected bool isHolding = false;

    /// <summary>
    /// Bound on the per-frame tilt in degrees, applied in both directions.
    /// </summary>
    protected Vector3 lastPos = GHConst.POS_OFF_SCREEN;
    public float colourRestrictPercentage = 0.7f;
    protected Color myColor = Color.green;

    public float[] spinAttackChargeTime = new float[] { 1.5f, 1.3f };  // How long it takes to charge it up
    public float maxMoveToCharge = 0.2f;                // How much can you be moving and still charge it up

    public float maxOpacity = 1f;
    public float minOpacity = 0.95f;
    public float duration = 0.5f;

    protected float lastX;
    protected float velocity;

    protected bool canPlayExplodeSound = true;

    // Rotation
    protected float neutralAngle = 360.0f;  // A rotation th at is neurtal ie. there is no torque on the weapon
    protected float MAX_ANGLE = 50.0f;      // Max rotation angle that the weapon can rotate and remain stable (ie. no torque or rotations)
    public float MIN_VELOCITY_TO_FLIP = 4.0f;  // The velocity that the weapon has to be faster than to be flip with a rotation

    public bool useRotationAction = true;

    //------------------------------------
    // STARTUP
    // Use this for initialization
    protected override void Start()
    {
        // The blade and glow start at zero height and stay hidden until OnDragBegin grows them.
        base.Start();

        ElecEffect.particleSystem.enableEmission = false;

        // Set up the sizes
        Vector3 tempScale = BladeScale.transform.localScale;
        tempScale.y = 0.0f;
        BladeScale.transform.localScale = tempScale;

        Vector3 glowScale = BladeAfterGlow.transform.localScale;
        glowScale.y = 0.0f;
        BladeAfterGlow.transform.localScale = glowScale;
    }

IEnumerator StartGlowing()
{
        // Snaps the glow to full opacity, then alternates fading down to minOpacity and back up,
        // one fade per duration.
        yield return new WaitForSeconds(0.001f);
        GHTool.FadeTo(BladeAfterGlow, maxOpacity, 0.0001f);
        yield return new WaitForSeconds(0.01f);
        bool glowToMin = true;
    while (true)
    {
        if (glowToMin)
            GHTool.FadeTo(BladeAfterGlow, minOpacity, duration);

        else
            GHTool.FadeTo(BladeAfterGlow, maxOpacity, duration);

        glowToMin = !glowToMin;

        // The extra 0.0001 seconds lets each fade finish before the next one starts.
        yield return new WaitForSeconds(duration + 0.0001f);
    }


    
}

    //------------------------------------
    // UPDATE
    protected override void OnCollisionEnter(Collision iCollision)
    {
      
        float speedSquare = gameObject.rigidbody.velocity.sqrMagnitude;

        bool hitTip = false;
        // A hit only counts when some contact involves this weapon's collider named "Glow", the
        // blade tip.
        foreach (ContactPoint contact in iCollision.contacts)
        {
            if (contact.thisCollider.name == "Glow")
                hitTip = true;
        }

        // We hit a boss body part
        GameObject explosionPrefab = null;
        // hasCollidedBoss allows one boss hit until RunHitCoolDown clears it.
        if (!hasCollidedBoss && (iCollision.gameObject.tag == GHConst.TAG_BODY_PART) 
            && speedSquare >= 0 && hitTip)
        {
            // Play the hit boss sound
            if (GameModel.IsRatedR())
                explosionPrefab = explosionPSRROnBossPrefab[weaponLevelInInt];
            else
                explosionPrefab = explosionPSOnBossPrefab[weaponLevelInInt];

            // Damage also depends on whether the weapon is being dragged at impact.
            SendBossMeleeDamage(iCollision, dragScript.isBeingDragged);
            hasCollidedBoss = true;

            ElecSwordExp.particleSystem.enableEmission = true;
            // The spark burst is switched off again by ExpCoolDown after 0.2 seconds.
            StartCoroutine("ExpCoolDown");
            
            StartCoroutine("RunHitCoolDown");
            GameObject hitPart = iCollision.gameObject;
            // Keeps the hit part's own horizontal velocity but sets its upward speed to 6,
            // knocking it up; kinematic parts are skipped.
            Vector3 velocity = iCollision.rigidbody.velocity;
            velocity.y = 6.0f;
                
            if (!hitPart.rigidbody.isKinematic)
                hitPart.rigidbody.velocity = velocity;

            DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
            
            if (canPlayExplodeSound)
            {
                canPlayExplodeSound = false;
                // The boss-hit sound plays at most once per 0.5 seconds, reopened by
                // soundCoolDownTimer.
                if (collideBossSounds != null)
                    SoundManager.instance.PlaySound(collideBossSounds, transform.position);
                StartCoroutine(this.soundCoolDownTimer());
            }

        }
        else if (speedSquare >= hitWallVelocitySquare && iCollision.gameObject.tag == GHConst.TAG_WALL)
        {
            // Wall explosions need at least hitWallVelocitySquare of squared speed and make no
            // sound or damage here.
            explosionPrefab = explosionPSOnWallPrefab[weaponLevelInInt];
            DoExplosion(explosionPrefab, explosionForce, explosionTorque, explosionRadius, explosionUpwardMult, theTransform.position);
        }
    }

    protected void OnCollisionStay(Collision iCollision)
    {
        // Runs the hit logic on every physics step of contact, so a blade resting on a boss hits
        // again each time hasCollidedBoss is cleared.
        this.OnCollisionEnter(iCollision);
    }

    //------------------------------------
    protected IEnumerator RunHitCoolDown()
    {
        yield return new WaitForSeconds(0.000f);
        // A zero wait still resumes on a later frame, so the boss can be hit again almost at once.
        hasCollidedBoss = false;
    }

    protected IEnumerator ExpCoolDown()
    {

        yield return new WaitForSeconds(0.2f);
        ElecSwordExp.particleSystem.enableEmission = false;
    }


    protected override void Update()
    {
        // Horizontal distance moved since lastX, divided by this frame's time only, so slow drift
        // builds up against lastX until it passes the threshold. Example: lastX 1.0, x 0.9,
        // deltaTime 0.02 gives 5, above the default 4, so the weapon turns 5 degrees and lastX
        // becomes 0.9.
        float velocityToFlip = (lastX - transform.position.x) / Time.deltaTime;

        // The angle limit
        velocity = velocityToFlip;

        // The speed becomes the tilt angle in degrees; a speed of 100 turns only 50 degrees.
        if (velocity > MAX_ANGLE)
            velocity = MAX_ANGLE;
        else if (velocity < -MAX_ANGLE)
            velocity = -MAX_ANGLE;

        if (Mathf.Abs(velocityToFlip) > MIN_VELOCITY_TO_FLIP)
        {
            lastX = transform.position.x;
            transform.Rotate(new Vector3(0, 0, 1), velocity);
        }

        base.Update();
        if (dragger == null)
            print("The Dragger is Null");

        if (dragScript == null)
            print("The DragScript is Null");

        // Drag edges: begin when the helper starts dragging, move on every frame while both agree,
        // end on the first frame the helper stops.
        if (IsBeingDragged)
        {
            if (dragScript.isBeingDragged)
            {
                OnDragMoved();
            }
            else
            {
                OnDragEnd();
            }
        }
        else if (dragScript.isBeingDragged)
        {
            OnDragBegin();
        }
    }

    /// <summary>
    /// Each step records a blade height i and applies it after i * grapplRevTime / 3 seconds, so
    /// larger heights land later and the blade appears to grow. With grapplRevTime 1, height 0.3
    /// lands at 0.1 seconds and 1.79 at about 0.6 seconds.
    /// </summary>
    IEnumerator revUpGrappleEnum(float i)
    {
        Vector3 scaleBlade = BladeScale.transform.localScale;
        scaleBlade.y = i;

        Vector3 afterGlow = BladeAfterGlow.transform.localScale;
        afterGlow.y = i;
        yield return new WaitForSeconds((i * grapplRevTime) / 3);
        // If the weapon is released mid-growth, each pending step is dropped, so no late step
        // extends the collapsed blade.
        if (!isHolding)
            yield break;
        BladeScale.transform.localScale = scaleBlade;

        BladeAfterGlow.transform.localScale = afterGlow;
    }

    IEnumerator makeItGlow()
    {
        Color col = afterGlowSprite.color;

        // Raises the glow sprite's alpha from 0 towards 1 in 0.01 steps, each waiting longer than
        // the one before; with grapplRevTime 1 the first wait is a third of a second.
        for (float i = 0; i <= 1; i+= 0.01f)
        {
            col.a = i;

            yield return new WaitForSeconds(((i * grapplRevTime) + grapplRevTime) / 3);
            afterGlowSprite.color = col;
        }
    }




    //------------------------------------
    protected virtual void OnDragBegin()
    {
        isHolding = true;
        ElecEffect.particleSystem.enableEmission = true;
        // The integer overload returns 0 to 3; the upper bound is excluded.
        colourToSelect = Random.Range(0, 4);

        // Change blade color
        BladeAfterGlow.GetComponent<tk2dSprite>().color = Colours[colourToSelect];

        if (LigtSaberOnPick != null)
            SoundManager.instance.PlaySound(LigtSaberOnPick, transform.position);

        BladeScale.collider.enabled = true;

        IsBeingDragged = true;

        // Reveals the sword's blade
        for (float i = 0.3f; i < 1.8f;i += 0.01f)
        {
            // Starts one growth coroutine per 0.01 of height between 0.3 and 1.8, each holding its
            // own target.
            StartCoroutine(revUpGrappleEnum(i));
        }
        // Restarted, so each pickup keeps a single glow loop.
        StopCoroutine("StartGlowing");
        StartCoroutine("StartGlowing");
        GetComponent<AudioRepeatScript>().StartLoop();

        // While held, every rotation axis and Z position are frozen, so only the Update tilt and
        // the RotateTo below turn the weapon.
        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ |
                            RigidbodyConstraints.FreezeRotationX |
                            RigidbodyConstraints.FreezeRotationY |
                            RigidbodyConstraints.FreezeRotationZ;

        // Rotate the weapon to the holding position
        GHTool.RotateTo(gameObject, Vector3.down, 0.5f);
    }




    protected virtual void OnDragMoved()
    {
    }

    //------------------------------------
    protected virtual void OnDragEnd()
    {
        // Cleared first so any pending growth steps drop out instead of stretching the collapsed
        // blade.
        isHolding = false;
        GetComponent<AudioRepeatScript>().StopLoop();
        // Hide the Ligt Saber Glow
        ElecEffect.particleSystem.enableEmission = false;
        BladeScale.collider.enabled = false;

        Vector3 tempScale = BladeScale.transform.localScale;
        
        IsBeingDragged = false;

        // Z rotation is unfrozen so the torque below can tip the weapon.
        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ |
                            RigidbodyConstraints.FreezeRotationX |
                            RigidbodyConstraints.FreezeRotationY;

        tempScale.y = 0.0f;

        BladeScale.transform.localScale = tempScale;

        Vector3 glowScale = BladeAfterGlow.transform.localScale;
        glowScale.y = 0.0f;
        BladeAfterGlow.transform.localScale = glowScale;

        rigidbody.constraints = RigidbodyConstraints.FreezePositionZ |
                            RigidbodyConstraints.FreezeRotationX |
                            RigidbodyConstraints.FreezeRotationY;

        // Put the sword into a tipped state

        // It tips the way it leans from the neutral angle.
        if (Mathf.DeltaAngle(neutralAngle, theTransform.rotation.eulerAngles.z) >= 0)
            rigidbody.AddTorque(Vector3.forward * 10);
        else
            rigidbody.AddTorque(Vector3.back * 10);
    }

    private IEnumerator soundCoolDownTimer()
    {
        yield return new WaitForSeconds(0.5f);
        // Reopens the boss-hit sound gate closed in OnCollisionEnter.
        canPlayExplodeSound = true;
    }
}
