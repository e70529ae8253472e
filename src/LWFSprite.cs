using UnityEngine;

/// <summary>
/// One animated sprite layer: a sprite sheet texture on the renderer's material and a frame clock
/// that plays a range of frames once or looped on the game clock. When a clip ends (and each time a
/// looped clip wraps) animationCompleteDelegate gets the first and last frame of the clip.
/// </summary>
[RequireComponent(typeof(MeshRenderer))]
public class LWFSprite : MonoBehaviour
{
	public delegate void AnimationCompleteDelegate(int iStartFrame, int iEndFrame);
	public AnimationCompleteDelegate animationCompleteDelegate;
	
	/// <summary>
	/// Folder of the sprite sheet, e.g. "LWFSprites/Stage/Russia/Russian1/". It is read when the
	/// sprite initializes, so it can be set until then.
	/// </summary>
	public string animationTextureFolder = string.Empty;
	public string animationTextureName = "LWF_sheet";
	public float frameRate = 30.0f;
	
	private bool isInitialized = false;
	private bool isPlaying = false;
	private bool isLooping = false;
	private int clipStartFrame = 0;
	private int clipFrameCount = 0;
	private float clipTime = 0.0f;
	
	public int currentFrame { get; private set; }
	
	protected virtual void Start()
	{
		Initialize();
	}
	
	protected virtual void Update()
	{
		if (!isPlaying)
			return;
		
		clipTime += Time.deltaTime;
		int framesPlayed = Mathf.FloorToInt(clipTime * frameRate);
		
		if (framesPlayed < clipFrameCount)
		{
			currentFrame = clipStartFrame + framesPlayed;
			return;
		}
		
		int startFrame = clipStartFrame;
		int endFrame = clipStartFrame + Mathf.Max(clipFrameCount - 1, 0);
		
		if (isLooping && clipFrameCount > 0)
		{
			// The time left over after the wrap is kept, so a looped clip keeps its pace.
			clipTime -= clipFrameCount / frameRate;
			currentFrame = clipStartFrame + Mathf.FloorToInt(clipTime * frameRate) % clipFrameCount;
		}
		else
		{
			// A clip played once holds its last frame.
			isPlaying = false;
			currentFrame = endFrame;
		}
		
		// Called last, because a handler may start the next clip.
		if (animationCompleteDelegate != null)
		{
			animationCompleteDelegate(startFrame, endFrame);
		}
	}
	
	#region Initialization
	
	public bool IsInitialized()
	{
		return isInitialized;
	}
	
	/// <summary>
	/// Loads the sheet from animationTextureFolder when one is set; sprites whose texture is set by
	/// their owner (the boss layers) keep what they were given.
	/// </summary>
	protected void Initialize()
	{
		if (isInitialized)
			return;
		
		if (!string.IsNullOrEmpty(animationTextureFolder))
		{
			Texture2D sheet = Resources.Load(animationTextureFolder + animationTextureName) as Texture2D;
			
			if (sheet != null)
			{
				renderer.material.mainTexture = sheet;
			}
			else
			{
				Debug.LogError("Can't load LWF sheet " + animationTextureFolder + animationTextureName);
			}
		}
		
		isInitialized = true;
	}
	
	#endregion
	
	#region Clips
	
	public void PlayClipOnce(int iStartFrame, int iFrameCount)
	{
		PlayClip(iStartFrame, iFrameCount, false);
	}
	
	public void PlayLoopedClip(int iStartFrame, int iFrameCount)
	{
		PlayClip(iStartFrame, iFrameCount, true);
	}
	
	private void PlayClip(int iStartFrame, int iFrameCount, bool iLoop)
	{
		clipStartFrame = iStartFrame;
		clipFrameCount = Mathf.Max(iFrameCount, 0);
		clipTime = 0.0f;
		isLooping = iLoop;
		isPlaying = true;
		currentFrame = iStartFrame;
	}
	
	#endregion
}
