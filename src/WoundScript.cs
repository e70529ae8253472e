/*
 * Shows a wound texture on a boss body part and blanks it after a delay. Textures are loaded from
 * Resources by wound ID, body part and level, then kept in a static cache shared by every
 * instance. SetWoundImage picks the texture and starts the removal timer, which fades the object
 * out and then calls RemoveWound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WoundScript : MonoBehaviour {

	public static bool dictionaryInitialized = false;
	public int woundLevel = 0;
	public BodyPartType bodyPart;
	public WoundID woundID;
	public float woundLastTime = 5f;
	public float fadeOutTime = 0.5f;
	
	public static Dictionary<WoundTextureKey, Texture2D> woundTextures = null;
	
	// Use this for initialization
	protected virtual void Start () {
		// The static flag means only the first instance to start creates the cache. Until then
		// woundTextures is null, so SetWoundImage and CheckIfWoundHasMoreLevel need some Start to
		// have run.
		if(dictionaryInitialized == false){
			woundTextures = 
				new Dictionary<WoundTextureKey, Texture2D>();
			dictionaryInitialized = true;
		}
	}
	
	// Update is called once per frame
	protected virtual void Update () {
	
	}
	
	private IEnumerator DestroyWound(float iDur){
		yield return new WaitForSeconds(iDur);
		GHTool.FadeTo(this.gameObject,0f,fadeOutTime);
		
		yield return new WaitForSeconds(fadeOutTime + 0.5f);
		
		RemoveWound();
	}
	
	/// <summary>
	/// Callers must run this through StartCoroutine; it fades over iFadeTime and waits another 0.5
	/// s before RemoveWound.
	/// </summary>
	public IEnumerator DestroyWoundNow(float iFadeTime){
		GHTool.FadeTo(this.gameObject,0f,iFadeTime);
		yield return new WaitForSeconds(iFadeTime + 0.5f);
		RemoveWound();
	}
	
	public struct WoundTextureKey{
    	public int level;
		public BodyPartType bodyPart;
		public WoundID woundID;
		public WoundTextureKey(int level, BodyPartType bodyPart, WoundID woundID){
			this.level = level;
			this.bodyPart = bodyPart;
			this.woundID = woundID;
		}
	}
	
	public virtual void SetWoundImage(WoundID iWoundID,int iWoundLevel,float iDur){
		woundID = iWoundID;
		woundLevel = iWoundLevel;
		
		WoundTextureKey key = new WoundTextureKey(iWoundLevel, bodyPart, iWoundID);
				
		if(woundTextures.ContainsKey(key) == true){
			Texture2D t;
			woundTextures.TryGetValue(key, out t);
			this.gameObject.renderer.material.SetTexture("_MainTex",t);		
			this.gameObject.renderer.material.color = Color.white;
		}
		else{
			// The path is built from the enum names; for example, wound X on body part Y at level
			// 2 loads LWFSprites/Boss/Wounds/X/X_Y_2.
			Texture2D t = Resources.Load("LWFSprites/Boss/Wounds/" + 
				iWoundID + "/" + iWoundID 
					+ "_" + bodyPart + "_" + iWoundLevel +"") as Texture2D;
			
			// A missing texture leaves the current image and timer untouched.
			if(t == null){
				return;
			}
			
			this.gameObject.renderer.material.SetTexture("_MainTex",t);		
			this.gameObject.renderer.material.color = Color.white;
			woundTextures.Add(key,t);
		}
		
		SetWoundDestroyTime(iDur);
		
	}
	
	public virtual void SetWoundImage(WoundID iWoundID,int iWoundLevel){
		SetWoundImage(iWoundID,iWoundLevel,-1f);
	}
	
	public virtual void ResetWoundDestroyTimer(){
		this.StopAllCoroutines();
		StartCoroutine(DestroyWound(woundLastTime));
	}
	
	public virtual bool CheckIfWoundHasMoreLevel(){
		WoundTextureKey key = new WoundTextureKey((woundLevel + 1), bodyPart, woundID);
		if(woundTextures.ContainsKey(key) == true){
			return true;
		}
		
		// A texture found here is not added to the cache, so SetWoundImage loads it again.
		Object t = Resources.Load("LWFSprites/Boss/Wounds/" + woundID 
							+ "/" + woundID + "_" + bodyPart + "_" + (woundLevel + 1) + "");

		if(t == null){
			return false;
		}
		
		return true;
	}

							
	public virtual void SetWoundDestroyTime(float iDur){
		this.StopAllCoroutines();
		
		// A zero or negative duration, as passed by the two-argument SetWoundImage, keeps the
		// previous woundLastTime, which starts at 5 seconds.
		if(iDur > 0f){
			woundLastTime = iDur;
		}
		
		StartCoroutine(DestroyWound(woundLastTime));
	}
	
	public void RemoveWound() {
		// A zero colour hides the material with alpha 0 instead of destroying the object, and
		// SetWoundImage sets it back to white.
		this.gameObject.renderer.material.color = Vector4.zero;
		woundID = WoundID.None;
		woundLevel = -1;
	}
	
	

}
