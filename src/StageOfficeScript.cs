/*
 * Drives the office stage's animated workers and its one-time intro scene. Awake registers a
 * completion handler on each worker, zeroes that worker's repeat count and starts an idle
 * coroutine for it. On a boss death every worker plays a random reaction, and completion callbacks
 * bring it back to looping Anim0, which the code treats as idle. On a new game, Start shows a
 * tap-to-start button. Tapping it spawns two intro characters whose animation completions step
 * them from Anim0 through Anim5 before the boss is released and the narrator tutorial begins.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class StageOfficeScript : StageScript
{
	public StageObjectLWFScript[] workers;
	public StageObjectLWFScript planeSender;
	public StageObjectLWFScript planeReceiver;
	
	public GameObject introJoePrefab;
	public GameObject introWorkerPrefab;
	public GameObject tapToStartButtonPrefab;
	public AudioClip[] introSoundClips;
	/// <summary>
	/// Holds the button instance so the tap handler can hide it and destroy it.
	/// </summary>
	private GameObject tapToStartButtonGO;
	
	public StageObjectLWFScript paperThrower;
	public AudioClip glassHitSound;
	public float glassDelayTime = 3.0f;
	
	// The number of times we want to repeat an animation
	protected Dictionary<StageObjectLWFScript, int> repeatAnimationCount;
	
	/// <summary>
	/// Set only by PlayIntroScene. IntroAnimationCompleteHandler dereferences both without null
	/// checks.
	/// </summary>
	protected StageObjectLWFScript introJoe;
	protected StageObjectLWFScript introWorker;
	
	protected override void Awake()
	{
		base.Awake();
		BossScript.bossDeathDelegate += BossDeathHandler;
		repeatAnimationCount = new Dictionary<StageObjectLWFScript, int>();
		// The dictionary needs an entry for every worker before AnimationCompleteHandler
		// decrements it. The idle coroutine is started by name, which lets BossDeathHandler stop
		// and restart it.
		foreach (StageObjectLWFScript worker in workers)
		{
			worker.RegisterAnimationCompleteDelegate(AnimationCompleteHandler);
			repeatAnimationCount[worker] = 0;
			StartCoroutine("PlayIdleAction", worker);
		}
	}
	
	protected override void Start()
	{
		base.Start();
		
		// The intro runs only on a new game, only if it hasn't played yet, and never on low-end
		// devices or in test mode.
		if(GameModel.instance.isNewGame && !BossScript.alreadyPlayedIntro && !GameModel.IsLowEndDevice() && !GameModel.isTestMode)
		{
			tapToStartButtonGO = Instantiate( tapToStartButtonPrefab ) as GameObject;
			tapToStartButtonGO.transform.parent = HUD.instance.transform;
			tapToStartButtonGO.transform.localPosition = new Vector3(0.0f, 0.0f, - 50.0f);
			tk2dButton button = tapToStartButtonGO.GetComponent<tk2dButton>();
			button.viewCamera = HUD.instance.hudCamera;
			button.ButtonPressedEvent += TapToStartButtonHandler;
			SpriteText tapToStartText = tapToStartButtonGO.GetComponent<SpriteText>();
			if(tapToStartText != null)
			{
				// Clears the text before the intro font is applied, then sets the localized
				// string.
				tapToStartText.Text = string.Empty;
				GameModel.instance.fontModel.SetIntroFont(tapToStartText);
				tapToStartText.Text = Localization.GetLocalizedString (197);
			}
			// Keeps the boss kinematic and moved away until the final intro step moves it beside
			// Joe and turns physics back on.
			PlayScene.instance.GetBoss().body.rigidbody.isKinematic = true;
			PlayScene.instance.GetBoss().MoveBossTo(Vector3.forward * 10.0f + Vector3.up * 5.0f);
		}
	}
	
	private void TapToStartButtonHandler(tk2dButton iButton)
	{
		// Moves the button off-screen at once, because Unity's Destroy only takes effect at the
		// end of the frame.
		tapToStartButtonGO.transform.localPosition = new Vector3(1000.0f, 1000.0f, 1000.0f);
		Destroy(tapToStartButtonGO);
		StartCoroutine(PlayIntroScene());
	}
	
	protected IEnumerator PlayIntroScene()
	{
		if (introJoePrefab == null || introWorkerPrefab == null)
			yield break;
		
		// Spawns the two characters 0.2 above the top edge of bottomWall (its centre y plus half
		// its height), 0.3 to either side of centre.
		Vector3 spawnPosition = Vector3.up * (bottomWall.transform.position.y + bottomWall.collider.bounds.extents.y + 0.2f);
		spawnPosition.z = -0.5f;
		
		GameObject joeGO = Instantiate(introJoePrefab, spawnPosition + (Vector3.left * 0.3f), Quaternion.identity) as GameObject;
		GameObject workerGo = Instantiate(introWorkerPrefab, spawnPosition + (Vector3.right * 0.3f), Quaternion.identity) as GameObject;
		
		if(joeGO != null && workerGo != null)
		{
			introJoe = joeGO.GetComponent<StageObjectLWFScript>();
			introWorker = workerGo.GetComponent<StageObjectLWFScript>();
		}
		
		// The completion handler is attached only when both prefabs carry a StageObjectLWFScript.
		if(introJoe != null && introWorker != null)
		{
			introJoe.RegisterAnimationCompleteDelegate(IntroAnimationCompleteHandler);
			introWorker.RegisterAnimationCompleteDelegate(IntroAnimationCompleteHandler);
		}
		
		HUD.instance.HideMainMenuButton();
		if(GameModel.IsIPad())
			HUD.instance.openMenuButton.transform.localPosition = GHConst.POS_OFF_SCREEN;
		
		PlayScene.instance.whiteLightController.SetPositionFront();
		// Shows the white overlay fully opaque in front, then calls the fade overload with zero
		// alpha and 4.0.
		PlayScene.instance.whiteLightController.SetAlpha(1.0f, Color.white);
		PlayScene.instance.whiteLightController.SetAlpha(0.0f, 4.0f, Color.white);
		
		yield return new WaitForSeconds(2.0f);
		// introSoundClips must hold at least six clips, because indexes 0 through 5 are played
		// across the intro.
		SoundManager.instance.PlaySound(introSoundClips[0], Vector3.zero);
	}
	
	protected void IntroAnimationCompleteHandler(GameObject iGameObject, StageObjectLWFSprite.Animations currentAnimation)
	{
		// Each completion moves the character that finished one step forward, for example Anim2 to
		// Anim3. An animation outside Anim0 to Anim5 leaves showAnimation at None.
		StageObjectLWFSprite.Animations showAnimation = StageObjectLWFSprite.Animations.None;
		if(currentAnimation == StageObjectLWFSprite.Animations.Anim0)
			showAnimation = StageObjectLWFSprite.Animations.Anim1;
		else if(currentAnimation == StageObjectLWFSprite.Animations.Anim1)
			showAnimation = StageObjectLWFSprite.Animations.Anim2;
		else if(currentAnimation == StageObjectLWFSprite.Animations.Anim2)
			showAnimation = StageObjectLWFSprite.Animations.Anim3;
		else if(currentAnimation == StageObjectLWFSprite.Animations.Anim3)
			showAnimation = StageObjectLWFSprite.Animations.Anim4;
		else if(currentAnimation == StageObjectLWFSprite.Animations.Anim4)
			showAnimation = StageObjectLWFSprite.Animations.Anim5;
		else if(currentAnimation == StageObjectLWFSprite.Animations.Anim5)
		{
			// The first character to finish Anim5 ends the intro. Both characters are destroyed
			// and alreadyPlayedIntro blocks any later run.
			PlayScene.instance.GetBoss().MoveBossTo(introJoe.transform.position + Vector3.right * 0.35f);
			PlayScene.instance.GetBoss().body.rigidbody.isKinematic = false;
			PlayScene.instance.GetBoss().PlayLaughLongAction();
			Destroy(introJoe.gameObject);
			Destroy(introWorker.gameObject);
			HUD.instance.narrator.DoIntroTutorialSequence();
			BossScript.alreadyPlayedIntro = true;
			return;
		}
		
		if(iGameObject == introJoe.gameObject)
		{
			// Only Joe's steps play sounds: a punch plus the clip whose index matches the new
			// step, for example Anim3 plays clip 3.
			introJoe.PlayAnimation(showAnimation, false);
			SoundManager.instance.PlaySound(SoundEnum.soundPunch1);
			if(showAnimation == StageObjectLWFSprite.Animations.Anim1)
				SoundManager.instance.PlaySound(introSoundClips[1], Vector3.zero);
			if(showAnimation == StageObjectLWFSprite.Animations.Anim2)
				SoundManager.instance.PlaySound(introSoundClips[2], Vector3.zero);
			if(showAnimation == StageObjectLWFSprite.Animations.Anim3)
				SoundManager.instance.PlaySound(introSoundClips[3], Vector3.zero);
			if(showAnimation == StageObjectLWFSprite.Animations.Anim4)
				SoundManager.instance.PlaySound(introSoundClips[4], Vector3.zero);
			if(showAnimation == StageObjectLWFSprite.Animations.Anim5)
				SoundManager.instance.PlaySound(introSoundClips[5], Vector3.zero);
		}
		else
			introWorker.PlayAnimation(showAnimation, false);
	}
	
	protected void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		// StopAllCoroutines stops every coroutine on this component, including all idle loops. The
		// loop below restarts them, so each worker's 20 to 60 second idle wait starts over.
		StopAllCoroutines();
		foreach (StageObjectLWFScript worker in workers)
		{
			PlayBossDeathReaction(worker, StageObjectLWFSprite.Animations.Anim0);
			StartCoroutine("PlayIdleAction", worker);	// Restart the idle action coroutine
		}
	}
	
	protected void AnimationCompleteHandler(GameObject iGameObject, StageObjectLWFSprite.Animations currentAnimation)
	{
		// Matches the finished GameObject against the workers. Completions from anything else,
		// such as planeReceiver, are ignored.
		StageObjectLWFScript foundWorker = null;
		foreach (StageObjectLWFScript worker in workers)
		{
			if (iGameObject == worker.gameObject)
			{
				foundWorker = worker;
				break;
			}
		}
		
		if (foundWorker != null)
		{
			// Animation complete, so decrement the repeat count
			repeatAnimationCount[foundWorker]--;
			
			// Repeat the previous reaction
			if (repeatAnimationCount[foundWorker] > 0)
				PlayBossDeathReaction(foundWorker, currentAnimation);
			// If the current animation is Anim6 (which is throw paper plane), trigger the person on the other side to receive the plane
			else if (currentAnimation == StageObjectLWFSprite.Animations.Anim6 && planeReceiver != null)
			{
				planeReceiver.PlayAnimation(StageObjectLWFSprite.Animations.Anim7, false);
				// After the sender's plane throw, the receiver plays Anim7 once and the sender
				// goes back to looping idle.
				foundWorker.PlayAnimation(StageObjectLWFSprite.Animations.Anim0, true);
			}
			else if (currentAnimation != StageObjectLWFSprite.Animations.Anim0)
				foundWorker.PlayAnimation(StageObjectLWFSprite.Animations.Anim0, true);
		}
	}
	
	protected void PlayBossDeathReaction(StageObjectLWFScript worker, StageObjectLWFSprite.Animations reactionAnimation)
	{
		if (worker == null)
			return;
		
		// Passing Anim0 asks for a random reaction and sets the repeat count to 1, for example a
		// value of 0.5 gives Anim2. Any other animation replays unchanged and leaves the count
		// alone, which is how repeats are played.
		StageObjectLWFSprite.Animations showAnimation = reactionAnimation;
		if (reactionAnimation == StageObjectLWFSprite.Animations.Anim0)
		{
			float randomValue = Random.value;
			if (randomValue < 0.33f)
			{
				showAnimation = StageObjectLWFSprite.Animations.Anim1;
				repeatAnimationCount[worker] = 1;
			}
			else if (randomValue < 0.66f)
			{
				showAnimation = StageObjectLWFSprite.Animations.Anim2;
				repeatAnimationCount[worker] = 1;
			}
			else
			{
				showAnimation = StageObjectLWFSprite.Animations.Anim3;
				repeatAnimationCount[worker] = 1;
			}
		}
		
		worker.PlayAnimation(showAnimation, false);
	}
	
	protected IEnumerator PlayIdleAction(StageObjectLWFScript worker)
	{
		while(gameObject.activeSelf)
		{
			// Waits a random 20 to 60 seconds, then acts only if the worker is still idle in
			// Anim0.
			yield return new WaitForSeconds(Random.Range(20.0f, 60.0f));
			if(worker.currentAnimation == StageObjectLWFSprite.Animations.Anim0)
			{
				float randomValue = Random.value;
				StageObjectLWFSprite.Animations showAnimation;
				// The worker plays Anim4 or Anim5 with even odds. For planeSender, a 20% roll
				// replaces the choice with the Anim6 plane throw, which AnimationCompleteHandler
				// chains to the receiver.
				if (randomValue < 0.5f)
				{
					showAnimation = StageObjectLWFSprite.Animations.Anim4;
					repeatAnimationCount[worker] = 1;
				}
				else
				{
					showAnimation = StageObjectLWFSprite.Animations.Anim5;
					repeatAnimationCount[worker] = 1;
				}
				
				if (worker == planeSender && Random.value < 0.2f)
					showAnimation = StageObjectLWFSprite.Animations.Anim6;
				
				worker.PlayAnimation(showAnimation, false);
			}
		}
	}
	
	protected virtual IEnumerator PlayGlassHitSound(float delayTime)
	{
		// Plays glassHitSound once after a delay of delayTime seconds.
		yield return new WaitForSeconds(delayTime);
		SoundManager.instance.PlaySound(glassHitSound);
	}
	
	protected void OnDestroy()
	{
		// Unsubscribes from the static delegate that Awake subscribed to.
		BossScript.bossDeathDelegate -= BossDeathHandler;
	}
}
