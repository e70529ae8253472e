/*
 * Runs the Russia stage's background life. Awake gives two NPCs different random textures, and
 * Start sets up the bear, the small bear, a snow timer and a random Joe face. Update counts snow
 * down and sometimes sends the small bear across the scene. On a non-dramatic boss death the large
 * bear may walk by with looping music, and snow may restart. On low-end devices Update skips all
 * of this and both NPCs are turned off.
 */
using System.Collections;
   
using UnityEngine;

public class StageRussiaScript : StageScript
{
	public AudioClip bearTetrisSound;
	private AudioSource bearAudioSource;
	
	public StageObjectLWFScript lwfBear = null;
	/// <summary>
	/// Local positions the large bear moves between; only x changes during its walks.
	/// </summary>
	private Vector3 BEAR_LEFT_POS = new Vector3(-3.0f, 0.0f, -0.3f);
	private Vector3 BEAR_RIGHT_POS = new Vector3(1.8f, 0.0f, -0.3f);
	private Vector3 BEAR_GATE_POS = new Vector3(-2.252f, 0.0f, -0.3f);
	private bool isBearAnimating = false;
	
	/// <summary>
	/// Assigned in Start. The tiny z value keeps the small bear nearly flat.
	/// </summary>
	private Vector3 SMALL_BEAR_SCALE;
	private Vector3 SMALL_BEAR_LEFT_POS = new Vector3(-0.9463f, -0.0694f, 0.4322f);
	private Vector3 SMALL_BEAR_RIGHT_POS = new Vector3(0.0131f, -0.0694f, 0.4322f);
	/// <summary>
	/// Subtracted from both ends when the small bear walks right to left; x is negative, so the
	/// positions shift right by 0.6545.
	/// </summary>
	private Vector3 SMALL_BEAR_RIGHT_DELTA = new Vector3(-0.6545f, 0.0f, 0.0f);
	public StageObjectLWFScript lwfSmallBear = null;
	private bool isSmallBearAnimating = false;
	private bool isSmallBearLeft = false;
	/// <summary>
	/// Seconds between chances to start a small-bear walk.
	/// </summary>
	private float SMALL_BEAR_TIME = 12.0f;
	private float smallBearTimer;
	
	public ParticleSystem snowPS = null;
	/// <summary>
	/// SNOW_AMOUNT is the emission rate restored on a boss death. SNOW_ON_TIME is the length of the
	/// snow window in seconds.
	/// </summary>
	private float SNOW_AMOUNT = 50.0f;
	private float SNOW_ON_TIME = 120.0f;
	private float snowOnTimer;
	private bool snowOn;
	
	public tk2dSprite joeFaceSprite;

    //Random Russian NPCs
    public BackgroundNPCLWFScript[] NPCs;

	
	
	protected override void Awake()
	{
		base.Awake();
				
		// Randomized the background Russian NPC
		int randomOne, randomTwo;
		// The integer Random.Range excludes its upper bound, so each value is 1 to 4.
		randomOne = Random.Range(1,5);
		randomTwo = Random.Range(1,5);
		
		// Runs at most once, because each branch sets randomTwo to a different value, for example
		// randomOne 3 gives randomTwo 4.
		while ( randomOne == randomTwo ) //Will need to be changed if the number of Russians changes.
		{
			if ( randomOne == 1 ) { randomTwo = 3; }
			if ( randomOne == 2 ) { randomTwo = 1; }
			if ( randomOne == 3 ) { randomTwo = 4; }
			if ( randomOne == 4 ) { randomTwo = 2; }
		}
		
        // NPCs must hold at least two entries. The low-end branch indexes them without null
        // checks.
        if (GameModel.IsLowEndDevice())
        {
            NPCs[0].gameObject.SetActive(false);
            NPCs[1].gameObject.SetActive(false);
        }
        else
        {
            if (NPCs[0] != null)
            {
                // Builds a texture folder such as "LWFSprites/Stage/Russia/Russian2/".
                NPCs[0].lwfSprite.animationTextureFolder = "LWFSprites/Stage/Russia/Russian" + randomOne + "/";
            }

            if (NPCs[1] != null)
            {
                NPCs[1].lwfSprite.animationTextureFolder = "LWFSprites/Stage/Russia/Russian" + randomTwo + "/";
            }
        }
	}
	
	protected override void Start()
	{
		base.Start();
		BossScript.bossDeathDelegate += BossDeathHandler;
		
		// Setup bear
		lwfBear.RegisterAnimationCompleteDelegate(BearAnimationCompleteHandler);
		// Both bear walks start from BEAR_LEFT_POS.
		lwfBear.transform.localPosition = BEAR_LEFT_POS;
		
		// Setup small bear
		lwfSmallBear.RegisterAnimationCompleteDelegate(SmallBearAnimationCompleteHandler);
		lwfSmallBear.transform.localPosition = SMALL_BEAR_LEFT_POS;
		// Sets the first small-bear walk to go left to right.
		isSmallBearLeft = true;
		SMALL_BEAR_SCALE = new Vector3(0.0006f, 0.0006f, 0.00001f);
		smallBearTimer = SMALL_BEAR_TIME;
		
		// Setup snow
		snowOnTimer = SNOW_ON_TIME;
		snowOn = true;
		
		// Setup Joe face
		float randomValue = Random.value;
		// Joe's face is joeFace1 20% of the time, joeFace2 20% and "_DefaultNone" otherwise.
		string animationName = "_DefaultNone";
		if(randomValue < 0.2f)
			animationName = "joeFace1";
		else if(randomValue < 0.4f)
			animationName = "joeFace2";
		GHTool.ChangeSprite(joeFaceSprite, animationName);
	}
	
	protected override void Update ()
	{
		base.Update();
		// Low-end devices return here, so the snow timer and small-bear walks never run on them.
		if(GameModel.IsLowEndDevice())
			return;
		
        if (snowOnTimer > 0)
        {
            snowOnTimer -= Time.deltaTime;
        }
		else
		{
            snowOn = false;
			// Once the timer reaches zero, emission stays at zero until a boss death restores it.
			snowPS.emissionRate = 0;
		}
		
		if(smallBearTimer > 0)
		{
			smallBearTimer -= Time.deltaTime;
		}
		else
		{
			// Every 12 seconds there is a 20% chance of a walk lasting 7.1 to 12 seconds, as long
			// as none is already running.
			smallBearTimer = SMALL_BEAR_TIME;
			if(Random.value < 0.2f && !isSmallBearAnimating)
			{
				StopCoroutine("MoveSmallBear");
				StartCoroutine("MoveSmallBear", Random.Range(7.1f, 12.0f));
			}
		}
	}
	
	protected void BearAnimationCompleteHandler(GameObject iGameObject, StageObjectLWFSprite.Animations currentAnimation)
	{
	}
	
	protected void SmallBearAnimationCompleteHandler(GameObject iGameObject, StageObjectLWFSprite.Animations currentAnimation)
	{
	}
	
	protected void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		if(!GameModel.IsLowEndDevice())
		{
			// Bear walks need a non-dramatic kill and no walk already running. 15% start
			// MoveBear1, 15% start MoveBear2 and 70% start nothing.
			if(!isBearAnimating && !iIsDramaticKill)
			{
				StopCoroutine("MoveBear1");
				StopCoroutine("MoveBear2");
				float randomValue = Random.value;
				if (randomValue < 0.15f)
				{
					StartCoroutine("MoveBear1");
				}
				else if (randomValue < 0.3f)
				{
					StartCoroutine("MoveBear2");
				}
			}

			if (Random.value < 0.7f)
			{
				// 70% of boss deaths restart snow for 120 to 140 seconds.
				snowPS.emissionRate = SNOW_AMOUNT;
	            snowOnTimer = Random.Range(SNOW_ON_TIME, SNOW_ON_TIME + 20);
	        }
		}
	}
	
	protected IEnumerator MoveBear1()
	{
		if(gameObject.activeSelf)
		{
			isBearAnimating = true;
			// Keeps the returned looping source so FadeSound and OnDestroy can stop it.
			bearAudioSource = SoundManager.instance.PlayMusic(bearTetrisSound, MusicChannel.None, 1.0f, true, null);
			
			float MOVE_DUR = 6.0f;
			float WAIT_DUR = 1.4f;
			lwfBear.transform.localPosition = BEAR_LEFT_POS;
			// Walks to x = -0.8 over 6 s, pauses 1.4 s, then walks to BEAR_RIGHT_POS over 6 s,
			// 13.4 s in total.
			GHTool.MoveTo(lwfBear.gameObject, new Vector3(-0.8f, BEAR_LEFT_POS.y, BEAR_LEFT_POS.z), MOVE_DUR);
			yield return new WaitForSeconds(MOVE_DUR + WAIT_DUR);
			GHTool.MoveTo(lwfBear.gameObject, BEAR_RIGHT_POS, MOVE_DUR);
			yield return new WaitForSeconds(MOVE_DUR);
			
			// The fade runs as its own coroutine, so the flag clears at once while the music still
			// fades over about a second.
			StartCoroutine(FadeSound(bearAudioSource));
			
			isBearAnimating = false;
		}
	}
	
	protected IEnumerator MoveBear2()
	{
		if(gameObject.activeSelf)
		{
			isBearAnimating = true;
			bearAudioSource = SoundManager.instance.PlayMusic(bearTetrisSound, MusicChannel.None, 1.0f, true, null);
			float MOVE_DUR1 = 2.0f;
			float WAIT_DUR1 = 1.0f;
			float MOVE_DUR2 = 4.0f;
			float WAIT_DUR2 = 2.0f;
			float MOVE_DUR3 = 8.0f;
			
			Vector3 SCALE = lwfBear.transform.localScale;
			
			// Walks to the gate in 2 s and waits 1 s. It then walks from the gate to x = -1.252
			// over 4 s and waits 2 s.
			lwfBear.transform.localPosition = BEAR_LEFT_POS;
			GHTool.MoveTo(lwfBear.gameObject, BEAR_GATE_POS, MOVE_DUR1);
			yield return new WaitForSeconds(MOVE_DUR1 + WAIT_DUR1);
			lwfBear.transform.localPosition = BEAR_GATE_POS;
			Vector3 GATE2 = BEAR_GATE_POS;
			GATE2.x += 1.0f;
			GHTool.MoveTo(lwfBear.gameObject, GATE2, MOVE_DUR2);
			yield return new WaitForSeconds(MOVE_DUR2 + WAIT_DUR2);
			// Mirrors the bear by negating the x scale and shifts it 1.375 right, then walks it
			// back to BEAR_LEFT_POS over 8 s.
			lwfBear.transform.localScale = new Vector3(-SCALE.x, SCALE.y, SCALE.z);
			lwfBear.transform.localPosition += new Vector3(1.375f, 0.0f, 0.0f);
			GHTool.MoveTo(lwfBear.gameObject, BEAR_LEFT_POS, MOVE_DUR3);
			yield return new WaitForSeconds(MOVE_DUR3/2.0f);
			
			// Starts the music fade halfway through the 8-second return walk.
			StartCoroutine(FadeSound(bearAudioSource));
			
			yield return new WaitForSeconds(MOVE_DUR3/2.0f);
			// Restores the original facing so the next walk starts unmirrored.
			lwfBear.transform.localScale = new Vector3(SCALE.x, SCALE.y, SCALE.z);
			isBearAnimating = false;
		}
	}
	
	protected IEnumerator MoveSmallBear(float iDuration)
	{
		isSmallBearAnimating = true;
		
		Vector3 startPos = SMALL_BEAR_LEFT_POS;
		Vector3 endPos = SMALL_BEAR_RIGHT_POS;
		Vector3 SCALE = new Vector3(SMALL_BEAR_SCALE.x, SMALL_BEAR_SCALE.y, SMALL_BEAR_SCALE.z);
		
		// Walks alternate direction. A right-to-left walk goes from x = 0.6676 to x = -0.2918 with
		// the x scale mirrored, and it sets the flag so the next walk goes left to right.
		if(!isSmallBearLeft)
		{
			startPos = SMALL_BEAR_RIGHT_POS - SMALL_BEAR_RIGHT_DELTA;
			endPos = SMALL_BEAR_LEFT_POS - SMALL_BEAR_RIGHT_DELTA;
			SCALE = new Vector3(-SCALE.x, SCALE.y, SCALE.z);
			isSmallBearLeft = true;
		}
		else
			isSmallBearLeft = false;
		
		float MOVE_DUR = iDuration;
		lwfSmallBear.transform.localScale = SCALE;
		lwfSmallBear.transform.localPosition = startPos;
		GHTool.MoveTo(lwfSmallBear.gameObject, endPos, MOVE_DUR);
		// Waits an extra 0.05 s past the move before clearing the flag.
		yield return new WaitForSeconds(MOVE_DUR + 0.05f);
		
		isSmallBearAnimating = false;
	}
	
	private IEnumerator FadeSound(AudioSource iAudioSource)
	{
		int i = 0;
		// Ten steps of 0.1 s each multiply the volume by 0.8, leaving about 0.107 of the start
		// before the source stops. A null source skips the waits.
		while(i < 10)
		{
			if(iAudioSource != null)
			{
				iAudioSource.volume *= 0.8f;
				yield return new WaitForSeconds(0.1f);
			}
			i++;
		}
		
        if (iAudioSource != null)
            iAudioSource.Stop();
	}
	
	protected void OnDestroy()
	{
		// Stops bear music that may still be looping when the stage is destroyed.
		if (bearAudioSource != null)
			bearAudioSource.Stop();
		
		BossScript.bossDeathDelegate -= BossDeathHandler;
	}
}
