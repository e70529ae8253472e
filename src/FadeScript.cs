/*
 * Fades the alpha of whichever tk2dBaseSprite, SpriteText and LWFSprite components sit on this
 * GameObject, stepping them together in Update. There are three modes. A loop swings alpha back
 * and forth between fadeOutAmount and fadeInAmount. The two-argument FadeObject fades to a target
 * and then removes this component. The longer overloads fade in, hold and fade back out. The
 * one-shot and hold modes run through the isFading and isHolding flags, sharing fadeTimer and
 * fadeTime, and nothing moves until delayStart seconds have passed.
 */
using UnityEngine;
using System.Collections;

public class FadeScript : MonoBehaviour
{
	/// <summary>
	/// When true, Start sets each target's alpha to fadeOutAmount and starts the loop on its rising
	/// half.
	/// </summary>
	public bool startFaded;
	public bool loopFade;
	/// <summary>
	/// Seconds per half-cycle of the loop; the direction flips each time fadeTimer reaches it.
	/// </summary>
	public float loopFadeDuration = 5f;
	public float fadeOutAmount;
	public float fadeInAmount = 1f;
	
	public float delayStart;
	
	protected float fadeTimer;
	protected tk2dBaseSprite baseSprite;
	protected SpriteText baseText;
	protected LWFSprite baseLWFSprite;
	
	protected bool isDelayed;
	protected bool isFadingIn;
	protected bool isFading;
	protected float fadeTime;
	protected float startOpacity;
	protected float endOpacity;
	/// <summary>
	/// When true, the end of a fade removes this component; the hold overloads clear it until their
	/// fade-out begins.
	/// </summary>
	public bool destroyInFadeObjectEnum = true;
	
	/// <summary>
	/// Hold and fade-out lengths saved by the longer FadeObject overloads and used once the fade-in
	/// ends.
	/// </summary>
	protected float holdTime;
	protected float fadeOutTime;
	protected bool isHolding;

	// Use this for initialization
	public void Start () 
	{
		// A nonzero delay keeps Update idle until DelayStart clears isDelayed.
		if(delayStart == 0)
		{
			//nothing
		}
		else
		{
			isDelayed = true;
			StartCoroutine(DelayStart(delayStart));
		}

		// Each of the three targets is optional; whichever ones exist are faded together.
		baseSprite = this.gameObject.GetComponent<tk2dBaseSprite>();
		if(baseSprite != null && startFaded)
		{
			Color newColor = baseSprite.color;
			newColor.a = fadeOutAmount;
			baseSprite.color = newColor;
			
			isFadingIn = true;
		}

		baseText = this.gameObject.GetComponent<SpriteText>();
		if(baseText != null && startFaded)
		{
			Color newColor = baseText.Color;
			newColor.a = fadeOutAmount;
			baseText.Color = newColor;
			isFadingIn = true;
		}
	
		baseLWFSprite = this.gameObject.GetComponent<LWFSprite>();
		if(baseLWFSprite != null && startFaded)
		{
			Color newColor = baseLWFSprite.renderer.material.color;
			newColor.a = fadeOutAmount;
			baseLWFSprite.renderer.material.color = newColor;
			isFadingIn = true;
		}
	}
	
	private IEnumerator DelayStart(float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		isDelayed = false;
	}
	
	public void Update()
	{
		if(isDelayed)
		{
			//do nothing
		}
		else
		{
			if(loopFade)
			{
				fadeTimer += Time.deltaTime;
				// On the frame the timer reaches the duration, only the direction flips; alpha is
				// written again from the next frame.
				if(fadeTimer >= loopFadeDuration)
				{
					isFadingIn = !isFadingIn;
					fadeTimer = 0f;
				}
				else
				{
					
					if(baseSprite != null)
					{
						Color newColor = baseSprite.color;
						if(isFadingIn)
						{
							// Linear between the two amounts; with 0 and 1 over 5 seconds, 2
							// seconds in gives 0.4 when rising and 0.6 when falling.
							newColor.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * (fadeTimer/loopFadeDuration));
						}
						else
						{
							newColor.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * 
								((loopFadeDuration-fadeTimer)/loopFadeDuration));
						}
						
						baseSprite.color = newColor;
					}
					if(baseText != null)
					{
						Color newColor = baseText.Color;
						if(isFadingIn)
						{
							newColor.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * (fadeTimer/loopFadeDuration));
						}
						else
						{
							newColor.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * 
								((loopFadeDuration-fadeTimer)/loopFadeDuration));
						}
						
						baseText.Color = newColor;
					}
					if(baseLWFSprite != null)
					{
						Color newColor = baseLWFSprite.renderer.material.color;
						if(isFadingIn)
						{
							newColor.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * (fadeTimer/loopFadeDuration));
						}
						else
						{
							newColor.a = fadeOutAmount + ((fadeInAmount - fadeOutAmount) * 
								((loopFadeDuration-fadeTimer)/loopFadeDuration));
						}
						baseLWFSprite.renderer.material.color = newColor;
					}
				}
			}
			
			// Fade phase of the one-shot or in/hold/out sequence; it shares fadeTimer with the
			// loop and the hold, and fadeTimer is reset to zero at each phase change.
			if(isFading)
			{
				fadeTimer += Time.deltaTime;
				// Past the duration, alpha snaps to endOpacity so the last frame lands exactly on
				// the target.
				if(fadeTimer > fadeTime)
				{
					isFading = false;
					fadeTimer = 0f;
					if(baseSprite != null)
					{
						Color newColor = baseSprite.color;
						newColor.a = endOpacity;
						baseSprite.color = newColor;
					}
					if(baseText != null)
					{
						Color newColor = baseText.Color;
						newColor.a = endOpacity;
						baseText.Color = newColor;
					}
					if(baseLWFSprite != null)
					{
						Color newColor = baseLWFSprite.renderer.material.color;
						newColor.a = endOpacity;
						baseLWFSprite.renderer.material.color = newColor;
					}
					
					if(destroyInFadeObjectEnum)
					{
						// Removes only this component; the GameObject keeps its faded alpha.
						Destroy(this);
					}
					else
					{
						isHolding = true;
						// Reuses fadeTime as the hold length.
						fadeTime = holdTime;
					}
					
				}
				else
				{
					
					if(baseSprite != null)
					{
						Color newColor = baseSprite.color;
						// Linear from startOpacity to endOpacity; starting at 1 toward 0.2 over 2
						// seconds, 0.5 seconds in gives 0.8.
						newColor.a = startOpacity + ((endOpacity - startOpacity) * (fadeTimer/fadeTime));
						baseSprite.color = newColor;
					}
					if(baseText != null)
					{
						Color newColor = baseText.Color;
						newColor.a = startOpacity + ((endOpacity - startOpacity) * (fadeTimer/fadeTime));
						baseText.Color = newColor;
					}
					if(baseLWFSprite != null)
					{
						Color newColor = baseLWFSprite.renderer.material.color;
						newColor.a = startOpacity + ((endOpacity - startOpacity) * (fadeTimer/fadeTime));
						baseLWFSprite.renderer.material.color = newColor;
					}
					
				}
			}
			
			if(isHolding)
			{
				// After the hold, start and end opacities swap and a fade back runs for
				// fadeOutTime; because destroyInFadeObjectEnum is set again, that fade ends by
				// removing this component.
				fadeTimer += Time.deltaTime;
				if(fadeTimer >= fadeTime)
				{
					isHolding = false;
					fadeTimer = 0f;
					fadeTime = fadeOutTime;
					destroyInFadeObjectEnum = true;
					float temp = startOpacity;
					startOpacity = endOpacity;
					endOpacity = temp;
					isFading = true;
				}
			}
		}
	}
	
	/// <summary>
	/// Fades from the current alpha to iOpacity over iDuration, then removes this component while
	/// destroyInFadeObjectEnum is still true. When several targets exist, the start alpha comes
	/// from the last one checked, LWFSprite over SpriteText over tk2dBaseSprite.
	/// </summary>
	public void FadeObject(float iOpacity, float iDuration)
	{
		fadeTime = iDuration;
		fadeTimer = 0f;
		
		// Targets are fetched here if still null, so a call made before Start still finds them.
		if(baseSprite == null)
		{
			baseSprite = this.gameObject.GetComponent<tk2dBaseSprite>();
		}
		if(baseSprite != null)
		{
			startOpacity = baseSprite.color.a;
		}
		if(baseText == null)
		{
			baseText = this.gameObject.GetComponent<SpriteText>();
		}
		if(baseText != null)
		{
			startOpacity = baseText.Color.a;
		}
		if(baseLWFSprite == null)
		{
			baseLWFSprite = this.gameObject.GetComponent<LWFSprite>();
		}
		if(baseLWFSprite != null)
		{
			startOpacity = baseLWFSprite.renderer.material.color.a;
		}
		
		
		
		endOpacity = iOpacity;
		
		isFading = true;
	}
	
	/// <summary>
	/// Fades from a given start to iOpacity, holds, then fades back; for example (0, 1, 0.5, 2,
	/// 0.5) rises for 0.5 s, stays for 2 s, falls for 0.5 s and then removes this component.
	/// </summary>
	public void FadeObject(float iOriginalOpacity, float iOpacity, float iInDuration, float iStayDuration, float iOutDuration)
	{		
		destroyInFadeObjectEnum = false;
		fadeTime = iInDuration;
		fadeTimer = 0f;
		holdTime = iStayDuration;
		fadeOutTime = iOutDuration;
		
		startOpacity = iOriginalOpacity;
		endOpacity = iOpacity;
		
		if(baseSprite == null)
		{
			baseSprite = this.gameObject.GetComponent<tk2dBaseSprite>();
		}
		
		if(baseText == null)
		{
			baseText = this.gameObject.GetComponent<SpriteText>();
		}
		if(baseLWFSprite == null)
		{
			baseLWFSprite = this.gameObject.GetComponent<LWFSprite>();
		}
		
		isFading = true;
	}
	
	/// <summary>
	/// Same sequence, starting from full transparency.
	/// </summary>
	public void FadeObject(float iOpacity, float iInDuration, float iStayDuration, float iOutDuration)
	{
		FadeObject(0f, iOpacity, iInDuration, iStayDuration, iOutDuration);
	}
	
	
	/// <summary>
	/// Each overload assigns only when its target is not null; the text-mesh one calls Commit after
	/// setting the color.
	/// </summary>
	private void SetNewColor(tk2dBaseSprite iBaseSprite, Color iColor)
	{
		if(iBaseSprite != null)
		{
			iBaseSprite.color = iColor;
		}
	}
	private void SetNewColor(tk2dTextMesh iBaseText, Color iColor)
	{
		if(iBaseText != null)
		{
			iBaseText.color = iColor;
			iBaseText.Commit();
		}
	}
	private void SetNewColor(LWFSprite iBaseLWFSprite, Color iColor)
	{
		if(iBaseLWFSprite != null)
		{
			iBaseLWFSprite.renderer.material.color = iColor;
		}
	}
}
