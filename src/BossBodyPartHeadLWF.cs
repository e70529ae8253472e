/*
 * Draws a boss head as stacked LWF sprite layers and drives its facial expressions. Start places
 * every layer on the body and gives each a fixed local depth, and the customization methods swap
 * one layer's texture from Resources. Expression frame ranges come from a text table loaded once
 * into a static dictionary shared by all heads. SetExpression plays an expression's start clip
 * once on the eyebrows, eyes, mouth and nose; when the mouth clip completes,
 * PlayLoopExpressionAfterStart switches all four to the looping clip. Awake must load that table
 * before any expression is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BossBodyPartHeadLWF : BossBodyPartLWF
{
	#region private variables
	
	/// <summary>
	/// Frame range of one expression clip: the first frame and how many frames to play, as read
	/// from the flags file.
	/// </summary>
	private struct LWFAnimationInfo
	{
		public ExpressionAnimation animation;
		public int startFrame;
		public int frameCount;
		
		public LWFAnimationInfo(ExpressionAnimation iAnimation, int iStartFrame, int iFrameCount)
		{
			animation = iAnimation;
			startFrame = iStartFrame;
			frameCount = iFrameCount;
		}
	}

	/// <summary>
	/// Values come in Start/Loop pairs, so clip 2n starts expression n and clip 2n+1 loops it; none
	/// = -1 makes NormalStart equal 0. GetExpressionAnimationFromExpression relies on this pair
	/// order, so any new entries must keep it.
	/// </summary>
	private enum ExpressionAnimation
	{
		none = -1,
		NormalStart,
		NormalLoop,
		HappyStart,
		HappyLoop,
		AngryStart,
		AngryLoop,
		SadStart,
		SadLoop,
		SurprisedStart,
		SurprisedLoop,
		TauntStart,
		TauntLoop,
		DizzyStart,
		DizzyLoop,
		DeadStart,
		DeadLoop,
		PukeStart,
		PukeLoop,
		RageStart,
		RageLoop,
		LaughStart,
		LaughLoop,
		DazzledStart,
		DazzledLoop,
		HmmStart,
		HmmLoop,
		PossessedStart,
		PossessedLoop,
		DumbDumbStart,
		DumbDumbLoop,
		EheheStart,
		EheheLoop,
		OuchStart,
		OuchLoop,
		ChewStart,
		ChewLoop
	}

	public LWFSprite beardLWFSprite;
	public LWFSprite eyeBrowLWFSprite;
	public LWFSprite eyeLWFSprite;
	public LWFSprite hairLWFSprite;
	public LWFSprite hatLWFSprite;
	public LWFSprite mouthLWFSprite;
	public LWFSprite noseLWFSprite;
	public LWFSprite glassesLWFSprite;
	/// <summary>
	/// SetExpression compares against this to ignore repeats, and it is read again when the start
	/// clip finishes to choose the loop.
	/// </summary>
	public BossExpression currentExpression;
	
	ExpressionAnimation currentAnimation;
	
	
	/// <summary>
	/// Static, so the table is parsed once for all head instances.
	/// </summary>
	protected static bool infoInitialized = false;
	
	private static Dictionary<ExpressionAnimation, LWFAnimationInfo> animations;
	
	/// <summary>
	/// Resources path of the text table. Each line holds a clip name, a start frame and a frame
	/// count.
	/// </summary>
	private static string expressionFlagsFile = "LWFSprites/Boss/Documents/ExpressionFlags";

	
	#endregion
	
	#region Unity Methods
	

	
	private void Awake()
	{
		// Only the first head to wake loads the table; later heads reuse the static data.
		if (!infoInitialized)
		{
			InitializeExpressionAnimationInfo();
		}
	}

	protected override void Start()
	{
		Vector3 depthOffset = Vector3.zero;
		// Every layer is first moved onto the body's position, using the beard layer's world z for
		// all of them, and then its local z is overwritten below.
		depthOffset.z = beardLWFSprite.transform.position.z;

		bodyPartLWFSprite.transform.position = body.transform.position + depthOffset;
		hairLWFSprite.transform.position = body.transform.position + depthOffset;
		beardLWFSprite.transform.position = body.transform.position + depthOffset;
		eyeLWFSprite.transform.position = body.transform.position + depthOffset;
		mouthLWFSprite.transform.position = body.transform.position + depthOffset;
		eyeBrowLWFSprite.transform.position = body.transform.position + depthOffset;
		noseLWFSprite.transform.position = body.transform.position + depthOffset;
		hatLWFSprite.transform.position = body.transform.position + depthOffset;
		glassesLWFSprite.transform.position = body.transform.position + depthOffset;
		wound1LWFSprite.transform.position = body.transform.position + depthOffset;
		wound2LWFSprite.transform.position = body.transform.position + depthOffset;

		// Local z is 0.09 minus a small step per layer. From largest to smallest z: body part
		// 0.09, hair 0.08985, wound1 0.0898, wound2 0.08975, mouth 0.0897, eye 0.08965, beard and
		// nose 0.0896, eyebrow 0.08955, hat 0.08945, glasses 0.0894. Beard and nose share the same
		// depth.
		float offset = 0.09f;

		bodyPartLWFSprite.transform.localPosition = new Vector3(
			bodyPartLWFSprite.transform.localPosition.x,
			bodyPartLWFSprite.transform.localPosition.y,
			0.0000f + offset
			);
		hairLWFSprite.transform.localPosition = new Vector3(
			hairLWFSprite.transform.localPosition.x,
			hairLWFSprite.transform.localPosition.y,
			-0.00015f + offset
			);
		beardLWFSprite.transform.localPosition = new Vector3(
			beardLWFSprite.transform.localPosition.x,
			beardLWFSprite.transform.localPosition.y,
			-0.00040f + offset
		);
		eyeLWFSprite.transform.localPosition = new Vector3(
			eyeLWFSprite.transform.localPosition.x,
			eyeLWFSprite.transform.localPosition.y,
			-0.00035f + offset
			);
		mouthLWFSprite.transform.localPosition = new Vector3(
			mouthLWFSprite.transform.localPosition.x,
			mouthLWFSprite.transform.localPosition.y,
			-0.00030f + offset
			);
		eyeBrowLWFSprite.transform.localPosition = new Vector3(
			eyeBrowLWFSprite.transform.localPosition.x,
			eyeBrowLWFSprite.transform.localPosition.y,
			-0.00045f + offset
			);
		noseLWFSprite.transform.localPosition = new Vector3(
			noseLWFSprite.transform.localPosition.x,
			noseLWFSprite.transform.localPosition.y,
			-0.00040f + offset
			);
		hatLWFSprite.transform.localPosition = new Vector3(
			hatLWFSprite.transform.localPosition.x,
			hatLWFSprite.transform.localPosition.y,
			-0.00055f + offset
			);
		glassesLWFSprite.transform.localPosition = new Vector3(
			glassesLWFSprite.transform.localPosition.x,
			glassesLWFSprite.transform.localPosition.y,
			-0.00060f + offset
			);
		wound1LWFSprite.transform.localPosition = new Vector3(
			wound1LWFSprite.transform.localPosition.x,
			wound1LWFSprite.transform.localPosition.y,
			-0.00020f + offset
			);
		wound2LWFSprite.transform.localPosition = new Vector3(
			wound2LWFSprite.transform.localPosition.x,
			wound2LWFSprite.transform.localPosition.y,
			-0.00025f + offset
			);
	}

	#endregion

	#region Customizations

	public void SetBeardCustomization(BeardID beardID)
	{
		// None loads the sheet under BlankTextures. Any other id builds a path from its enum name;
		// for example, a beard id named X loads Faces/Beard/X/BeardLWF_sheet. A texture that fails
		// to load leaves the current one in place. The customization methods below follow the same
		// pattern.
		if (beardID == BeardID.None)
		{
			beardLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Beard/BeardLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/Beard/" + beardID + "/BeardLWF_sheet") as Texture2D;	

			if (tex != null)
			{
				beardLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}

	public void SetEyeCustomization(EyeID eyeID)
	{
		if (eyeID == EyeID.None)
		{
			eyeLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Eye/EyeLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/Eye/" + eyeID + "/EyeLWF_sheet") as Texture2D;	
			
			if (tex != null)
			{
				eyeLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}

	public void SetEyeBrowCustomization(EyeID eyeBrowID)
	{
		if (eyeBrowID == EyeID.None)
		{
			eyeBrowLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/EyeBrow/EyeBrowLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/EyeBrow/" + eyeBrowID + "/EyeBrowLWF_sheet") as Texture2D;	
			
			if (tex != null)
			{
				eyeBrowLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}

	public void SetHairCustomization(HairID hairID)
	{
		if (hairID == HairID.None)
		{
			hairLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Hair/HairLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/Hair/" + hairID + "/HairLWF_sheet") as Texture2D;	
			
			if (tex != null)
			{
				hairLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}

	public void SetMouthCustomization(MouthID mouthID)
	{
		if (mouthID == MouthID.None)
		{
			mouthLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Mouth/MouthLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/Mouth/" + mouthID + "/MouthLWF_sheet") as Texture2D;	
			
			if (tex != null)
			{
				mouthLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}

	public void SetNoseCustomization(NoseID noseID)
	{
		if (noseID == NoseID.None)
		{
			noseLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Nose/NoseLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/Nose/" + noseID + "/NoseLWF_sheet") as Texture2D;	
			
			if (tex != null)
			{
				noseLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}

	public void SetHatCustomization(HatID hatID)
	{
		if (hatID == HatID.None)
		{
			hatLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Hat/HatLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/Hat/" + hatID + "/HatLWF_sheet") as Texture2D;	
			
			if (tex != null)
			{
				hatLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}

	public void SetGlassesCustomization(GlassesID glassesID)
	{
		if (glassesID == GlassesID.None)
		{
			glassesLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Glasses/GlassesLWF_sheet") as Texture2D;
		}
		else
		{
			Texture2D tex = Resources.Load("LWFSprites/Boss/Faces/Glasses/" + glassesID + "/GlassesLWF_sheet") as Texture2D;	
			
			if (tex != null)
			{
				glassesLWFSprite.renderer.material.mainTexture = tex;
			}
		}
	}


	#endregion

	#region Expression Methods
	

	public bool SetExpression(BossExpression iExpression, int iExpressionLevel)
	{
		// Setting the expression that is already shown returns false and leaves the playing clip
		// alone.
		if (currentExpression == iExpression) 
			return false;
		
		currentExpression = iExpression;
		ExpressionAnimation animation = GetExpressionAnimationFromExpression(iExpression, true);
		PlayExpressionClipOnce(animation);
		currentAnimation = animation;
		// Only the mouth sprite signals the end of the start clip, and that signal switches all
		// four layers to the loop.
		mouthLWFSprite.animationCompleteDelegate += PlayLoopExpressionAfterStart;

		return true;
	}
	
	public void PlayLoopExpressionAfterStart(int startFrame, int endFrame)
	{
		// Unsubscribes first so that completions of the looping clip do not call this again. The
		// loop is chosen from currentExpression at this moment, so a newer expression set in the
		// meantime wins.
		mouthLWFSprite.animationCompleteDelegate -= PlayLoopExpressionAfterStart;
		ExpressionAnimation animation = GetExpressionAnimationFromExpression(currentExpression, false);
		PlayExpressionClipLooped(animation);
		currentAnimation = animation;
	}
	
	private ExpressionAnimation GetExpressionAnimationFromExpression(BossExpression expression, bool isStart)
	{
		// For example, an expression with integer value 2 gives index 4 (AngryStart) for the start
		// clip and 5 (AngryLoop) for the loop. BossExpression values must therefore line up with
		// the pairs in ExpressionAnimation.
		int animationIndex = (int)expression;
		animationIndex *= 2;
		if(!isStart)
			animationIndex++;
		
		return (ExpressionAnimation)animationIndex;
	}

	private void PlayExpressionClipOnce(ExpressionAnimation anim)
	{
		LWFAnimationInfo info = GetLWFAnimationInfo(anim);
		
		// Each of the four animated layers is skipped if it is unassigned; hair, beard, hat and
		// glasses are not played here.
		if(eyeBrowLWFSprite != null)
			eyeBrowLWFSprite.PlayClipOnce(info.startFrame, info.frameCount);
		if(eyeLWFSprite != null)
			eyeLWFSprite.PlayClipOnce(info.startFrame, info.frameCount);
		if(mouthLWFSprite != null)
			mouthLWFSprite.PlayClipOnce(info.startFrame, info.frameCount);
		if(noseLWFSprite != null)
			noseLWFSprite.PlayClipOnce(info.startFrame, info.frameCount);
	}
	
	private void PlayExpressionClipLooped(ExpressionAnimation anim)
	{
		LWFAnimationInfo info = GetLWFAnimationInfo(anim);
		
		if(eyeBrowLWFSprite != null)
			eyeBrowLWFSprite.PlayLoopedClip(info.startFrame, info.frameCount);
		if(eyeLWFSprite != null)
			eyeLWFSprite.PlayLoopedClip(info.startFrame, info.frameCount);
		if(mouthLWFSprite != null)
			mouthLWFSprite.PlayLoopedClip(info.startFrame, info.frameCount);
		if(noseLWFSprite != null)
			noseLWFSprite.PlayLoopedClip(info.startFrame, info.frameCount);
	}
	
	
	
	private LWFAnimationInfo GetLWFAnimationInfo(ExpressionAnimation anim)
	{
		LWFAnimationInfo info;
		
		// A clip missing from the table yields the default struct, so a start frame of 0 and a
		// frame count of 0 are passed on.
		animations.TryGetValue(anim, out info);
		
		return info;
	}
	
	public static void InitializeExpressionAnimationInfo()
	{
		// Replaces any previous table, so calling this again reloads it.
		animations = new Dictionary<ExpressionAnimation, LWFAnimationInfo>();
		
		TextAsset animationFlags = (TextAsset)Resources.Load(expressionFlagsFile, typeof(TextAsset));
		
		if (animationFlags == null)
		{
			Debug.LogError("Can't load Animation Flag File");
		}
		
		string data = animationFlags.text;
		
		string[] lines = data.Split('\n');
		
		foreach(string line in lines)
		{
			// Skips lines that are blank after trimming, including a lone '\r'.
			if(line.Trim() == string.Empty)
				continue;
			
			string[] csvArray = GHTool.ParseRow(line);
			
			string animationName = csvArray[0].Trim();
			
			// Names must match an ExpressionAnimation member exactly. Unknown names are skipped,
			// with a warning only in test mode.
			object animationValue = GetEnum(typeof(ExpressionAnimation), animationName);
			
			if (animationValue == null)
			{
				if (GameModel.isTestMode) Debug.LogWarning(animationName + " is not found in CharacterAnimations");
				continue;
			}
			ExpressionAnimation anim = (ExpressionAnimation)animationValue;
			// Column 1 is the start frame and column 2 is the frame count; for example,
			// HappyStart,120,15 plays HappyStart from frame 120 for 15 frames. Non-numeric text
			// makes Convert.ToInt32 throw.
			int start = Convert.ToInt32(csvArray[1]);
			int count = Convert.ToInt32(csvArray[2]);
			LWFAnimationInfo animInfo = new LWFAnimationInfo(anim, start, count);
			
			// When a name appears twice, the first line wins.
			if(!animations.ContainsKey(anim))
				animations.Add(anim, animInfo);
		}
		
		// Set only after parsing finishes, so Awake tries again if an exception stopped the load.
		infoInitialized = true;
	}
	
	public static object GetEnum(Type enumType, string iName)
	{
		// Enum.IsDefined is case-sensitive, so only exact member names parse. Returns the boxed
		// value, or null when the name is not found.
		if (Enum.IsDefined(enumType, iName))
			return Enum.Parse(enumType, iName);
		else
			return null;
	}
	#endregion
}
