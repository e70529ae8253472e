/*
 * Drives a boss speech bubble. SetText shows a line and makes the bubble trail the boss head for a
 * limited time. FadeInText and FadeOutText tween the alpha of the sprite and text, and a tap or
 * click on the bubble fades it out. The font is applied at Start and again whenever the language
 * changes. Each fade flag blocks a second fade in the same direction until a delayed coroutine
 * clears it and switches the collider.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class BubbleScript : MonoBehaviour {
	
	private float Y_OFFSET = 0.6f;
	public SpriteText bubbleText;
	private bool followBoss = false;
	public Transform bossTransform;
	private float X_OFFSET = 0f;
	private bool isFadingOut = false;
	private bool isFadingIn = false;
	
	// Use this for initialization
	void Start () {
		GameModel.changedLanguageDelegate += ChangedLanguageHandler;
		SetFont();
	}
	
	void ChangedLanguageHandler(Language iLanguage){
		SetFont();
	}
	
	void SetFont(){
		FontModel fontModel = GameModel.instance.fontModel;
		fontModel.SetBossTalkBubbleFont(bubbleText);
	}
	
	public void SetBossTransform(Transform iBossTransform){
		bossTransform = iBossTransform;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(followBoss == true){
			
			
			// Without a transform from SetBossTransform, the current boss head is looked up each
			// frame until one exists, and following starts on the frame after that.
			if(bossTransform == null){
				if(PlayScene.instance.GetCurrentBoss() != null ){
					bossTransform = PlayScene.instance.GetCurrentBoss().head.transform;
				}			
			}
			else{
				float delta = 2f;
				Vector3 destination = new Vector3( bossTransform.position.x + X_OFFSET, 
				bossTransform.position.y + Y_OFFSET, -2f);
				
				// Slerp with t = deltaTime * 2 (about 0.033 at 60 fps) covers only part of the gap
				// each frame, so the bubble eases after the head; z is held at -2.
				this.transform.position = Vector3.Slerp( this.transform.position,destination, Time.deltaTime * delta);
			}
			
			
			
		}
		
		CheckForTouches();
		
	}	
	
	void CheckForTouches() {
		
		bool isInputed = false;
		Vector3 touchPos = Vector3.zero;
		
		// The last touch that began this frame sets the position, and a left mouse press overrides
		// it.
		for( int i = 0; i < Input.touches.Length; ++i ) {
			Touch touch = Input.GetTouch(i);
			if( touch.phase == TouchPhase.Began ) {
				isInputed = true;
				touchPos = GHTool.GetWorldPos(touch.position);
			}
		}
		
		if( Input.GetMouseButtonDown(0) ) {
			isInputed = true;
			touchPos = GHTool.GetWorldPos( Input.mousePosition );
		}
		
		if(isInputed == true){
			float touchWidth = 0.4f;
			float touchHeight = 0.25f;
			
			// The hit box is 0.8 wide by 0.5 tall, centred on the bubble's position.
			if( Mathf.Abs( this.transform.position.x - touchPos.x) < touchWidth){
				if(Mathf.Abs( this.transform.position.y - touchPos.y) < touchHeight){
					FadeOutText();
				}
			}
			
		}
	}
	
	public void SetText(string iText){
		bubbleText.Text = iText;
		followBoss = true;
		
		// Stopping by name first restarts the timer, so each new line gets the full
		// DEFAULT_EXPRESSION_DUR + 2 seconds of following.
		StopCoroutine("StopFollowingBoss");
		StartCoroutine("StopFollowingBoss");
	}
	
	
	
	IEnumerator StopFollowingBoss() {
			
		yield return new WaitForSeconds(BossScript.DEFAULT_EXPRESSION_DUR + 2f);
		followBoss = false;
		
		
	
   		
		
	}
	
	
	public void FadeInText(){
		FadeInText(0.3f);
	}
	
	public void FadeInText(float iDur){
		
		if(isFadingIn == true){
			return;
		}
		
		// With fading disabled, alpha is set to 1 at once on the text and the sprite; the flag and
		// the collider are left unchanged.
		if(!GameModel.canDoFading){
			float a = 1f;
			{
				Color c = bubbleText.Color;
				c.a = a;
				bubbleText.Color = c;
			}
			
			tk2dSprite cachedSprite = this.gameObject.GetComponent<tk2dSprite>();
			
			{
			
				Color c = cachedSprite.color;
				c.a = a;
				cachedSprite.color = c;
			}
			
			return;
		}
		
		isFadingIn = true;
		GHTool.FadeTo(this.gameObject,1f,iDur);
		if(bubbleText != null){
			GHTool.FadeText(bubbleText,1f,iDur);
			
			// The coroutine that clears isFadingIn and enables the collider is started only when
			// bubbleText is set.
			StartCoroutine( DoneFadeInText(iDur));
		}
	}
	IEnumerator DoneFadeInText(float iDur) {
		yield return new WaitForSeconds(iDur + 0.001f);
		isFadingIn = false;
		this.collider.enabled = true;
	}
	
	
	
	
	public void FadeOutText(){
		FadeOutText(0.3f);
	}
	
	public void FadeOutText(float iDur){
		if(isFadingOut == true){
			return;
		}
			
		if(!GameModel.canDoFading){
			float a = 0f;
			{
				Color c = bubbleText.Color;
				c.a = a;
				bubbleText.Color = c;
			}
			
			tk2dSprite cachedSprite = this.gameObject.GetComponent<tk2dSprite>();
			
			{
			
				Color c = cachedSprite.color;
				c.a = a;
				cachedSprite.color = c;
			}
			
			return;
		}
		
		GHTool.FadeTo(this.gameObject,0f,iDur);
		if(bubbleText != null){			
			GHTool.FadeText(bubbleText,0f,iDur);
			// isFadingOut is raised only when there is text to fade, so a missing bubbleText never
			// blocks later calls.
			isFadingOut = true;

			StartCoroutine(DoneFadeOutText(iDur));
		}
	}
	
	
	IEnumerator DoneFadeOutText(float iDur) {
		yield return new WaitForSeconds(iDur + 0.001f);
		// The collider stays off after a fade-out until DoneFadeInText turns it back on.
		this.collider.enabled = false;
		isFadingOut = false;
   	}
	
}
