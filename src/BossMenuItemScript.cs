/*
 * Shows one boss in a menu by putting textures onto a fixed set of LWFSprite parts, and reports
 * taps on it by index. InitScript and UpdateMenuBoss each start one coroutine per part group. Each
 * coroutine waits frame by frame until its sprite reports IsInitialized, then calls a Load method
 * that builds a Resources path from the enum value and sets the texture on the sprite's material.
 * The groups run as separate coroutines, so parts can appear on different frames. Only InitScript
 * stores the boss index and hooks up the tap handler.
 */
using UnityEngine;
using System.Collections;

public class BossMenuItemScript
	: MonoBehaviour
{
	/// <summary>
	/// Base body sprites, loaded in the order body, head, hands, feet by ShowAllBaseLWF. They take
	/// their textures from the Bodies folder of the boss base ID.
	/// </summary>
	public LWFSprite baseBodyLWFSprite;
	public LWFSprite baseHeadLWFSprite;
	public LWFSprite baseLeftFootLWFSprite;
	public LWFSprite baseLeftHandLWFSprite;
	public LWFSprite baseRightFootLWFSprite;
	public LWFSprite baseRightHandLWFSprite;
	
	/// <summary>
	/// Clothing layer for body, hands and feet. LoadClothing falls back to the per-part blank sheet
	/// when a clothing texture is missing.
	/// </summary>
	public LWFSprite clothesLWFSprite;
	public LWFSprite leftHandLWFSprite;
	public LWFSprite rightHandLWFSprite;
	public LWFSprite leftFootLWFSprite;
	public LWFSprite rightFootLWFSprite;
	
	public LWFSprite leftShoesLWFSprite;
	public LWFSprite rightShoesLWFSprite;
	
	/// <summary>
	/// Face and head layers. Each one is a single sprite whose whole sheet texture is swapped by
	/// its own Load method.
	/// </summary>
	public LWFSprite beardLWFSprite;
	public LWFSprite eyeLWFSprite;
	public LWFSprite eyeBrowLWFSprite;
	public LWFSprite mouthLWFSprite;
	public LWFSprite noseLWFSprite;
	public LWFSprite hairLWFSprite;
	public LWFSprite glassesLWFSprite;
	public LWFSprite hatLWFSprite;
	
	public SpriteText displayName;
	public UIButton clickArea;
	
	/// <summary>
	/// Set from bossIndex only in InitScript. UpdateMenuBoss leaves it as it is, so taps keep
	/// reporting the first index.
	/// </summary>
	private int menuIndex;

	public delegate void BossMenuItemClickedDelegate(int iBossIndex);
	/// <summary>
	/// InitScript adds to this with +=, so each further InitScript call adds another handler, and
	/// one tap then fires all of them.
	/// </summary>
	public BossMenuItemClickedDelegate bossMenuItemClickedDelegate = null;
	
	public void InitScript(BossCustomizationProfile iBCP, BossMenuItemClickedDelegate iBossMenuItemClickedDelegate)
	{
		// Each coroutine runs now up to its first yield. Because every Show coroutine yields at
		// least once before loading, no texture changes in this frame.
		StartCoroutine(ShowAllBaseLWF(iBCP.bossBaseID));
		StartCoroutine(ShowClothesLWF(iBCP.clothingID));
		StartCoroutine(ShowShoesLWF(iBCP.shoeID));
		
		StartCoroutine(ShowBeardLWF(iBCP.beardID));
		StartCoroutine(ShowEyeLWF(iBCP.eyeID));
		// The eyebrow sheet is chosen by the same eyeID value as the eyes.
		StartCoroutine(ShowEyeBrowLWF(iBCP.eyeID));
		StartCoroutine(ShowGlassesLWF(iBCP.glassesID));
		StartCoroutine(ShowHairLWF(iBCP.hairID));
		StartCoroutine(ShowHatLWF(iBCP.hatID));
		StartCoroutine(ShowMouthLWF(iBCP.mouthID));
		StartCoroutine(ShowNoseLWF(iBCP.noseID));
				
		// If displayName or bossName is null, the label keeps whatever text it already had.
		if(displayName != null && iBCP != null && iBCP.bossName != null)
			displayName.Text = iBCP.bossName;
		menuIndex = iBCP.bossIndex;
		
		bossMenuItemClickedDelegate += iBossMenuItemClickedDelegate;
		
		// Taps are wired only here, so UpdateMenuBoss works on an item that InitScript has already
		// set up.
		clickArea.AddInputDelegate(BossMenuItemHandler);
	}
	
	/// <summary>
	/// Starts a fresh set of part coroutines without stopping any that are still waiting from an
	/// earlier call. Unlike InitScript, it sets displayName with no null check.
	/// </summary>
	public void UpdateMenuBoss(BossCustomizationProfile iBCP)
	{
		StartCoroutine(ShowAllBaseLWF(iBCP.bossBaseID));
		StartCoroutine(ShowClothesLWF(iBCP.clothingID));
		StartCoroutine(ShowShoesLWF(iBCP.shoeID));
		
		StartCoroutine(ShowBeardLWF(iBCP.beardID));
		StartCoroutine(ShowEyeLWF(iBCP.eyeID));
		StartCoroutine(ShowEyeBrowLWF(iBCP.eyeID));
		StartCoroutine(ShowGlassesLWF(iBCP.glassesID));
		StartCoroutine(ShowHairLWF(iBCP.hairID));
		StartCoroutine(ShowHatLWF(iBCP.hatID));
		StartCoroutine(ShowMouthLWF(iBCP.mouthID));
		StartCoroutine(ShowNoseLWF(iBCP.noseID));
		
		displayName.Text = iBCP.bossName;
	}
	
	/// <summary>
	/// Any pointer event other than TAP is ignored. The handler passes the stored menuIndex, not a
	/// value read from the pointer.
	/// </summary>
	private void BossMenuItemHandler(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && bossMenuItemClickedDelegate != null)
		{
			bossMenuItemClickedDelegate(menuIndex);
		}
	}
	
	//Base Loading
	IEnumerator ShowAllBaseLWF(BossBaseID iBaseID)
	{
		// The do-while always waits at least one frame, even if the sprite is already initialized.
		// If a sprite never initializes, this coroutine waits forever and the parts after it are
		// never loaded.
		do
			yield return null;
		while(!baseBodyLWFSprite.IsInitialized());
		LoadBase(iBaseID, BodyPartType.Body, baseBodyLWFSprite);
		
		do
			yield return null;
		while(!baseHeadLWFSprite.IsInitialized());
		LoadBase(iBaseID, BodyPartType.Head, baseHeadLWFSprite);
		
		do
			yield return null;
		while(!baseLeftHandLWFSprite.IsInitialized());
		LoadBase(iBaseID, BodyPartType.LeftHand, baseLeftHandLWFSprite);
		
		do
			yield return null;
		while(!baseRightHandLWFSprite.IsInitialized());
		LoadBase(iBaseID, BodyPartType.RightHand, baseRightHandLWFSprite);
		
		do
			yield return null;
		while(!baseLeftFootLWFSprite.IsInitialized());
		LoadBase(iBaseID, BodyPartType.LeftFoot, baseLeftFootLWFSprite);
		
		do
			yield return null;
		while(!baseRightFootLWFSprite.IsInitialized());
		LoadBase(iBaseID, BodyPartType.RightFoot, baseRightFootLWFSprite);
		
	}
	
	void LoadBase(BossBaseID baseID, BodyPartType bodyPart, LWFSprite iSprite)
	{
		// The path uses the enum names, for example base B with BodyPartType.Head loads
		// "LWFSprites/Boss/Bodies/B/B_Head".
		Texture2D texture = Resources.Load("LWFSprites/Boss/Bodies/"+baseID+"/"+baseID+"_"+ bodyPart) as Texture2D;
		
		// A missing body texture leaves the sprite's current texture in place, so an update to a
		// base with no art keeps the old look.
		if(texture == null)
		{
			return;			
		}
		// Reading renderer.material gives this renderer its own material instance, so the change
		// does not affect other sprites that share the same material.
		iSprite.gameObject.renderer.material.mainTexture = texture;
	}
	
	//Clothing Loading
	IEnumerator ShowClothesLWF(ClothingID iClothes)
	{
		do
			yield return null;
		while(!clothesLWFSprite.IsInitialized());
		LoadClothing(iClothes, BodyPartType.Body, clothesLWFSprite);
		
		do
			yield return null;
		while(!leftHandLWFSprite.IsInitialized());
		LoadClothing(iClothes, BodyPartType.LeftHand, leftHandLWFSprite);
		
		do
			yield return null;
		while(!rightHandLWFSprite.IsInitialized());
		LoadClothing(iClothes, BodyPartType.RightHand, rightHandLWFSprite);
		
		do
			yield return null;
		while(!leftFootLWFSprite.IsInitialized());
		LoadClothing(iClothes, BodyPartType.LeftFoot, leftFootLWFSprite);
		
		do
			yield return null;
		while(!rightFootLWFSprite.IsInitialized());
		LoadClothing(iClothes, BodyPartType.RightFoot, rightFootLWFSprite);
	}
	
	void LoadClothing(ClothingID clothingID, BodyPartType bodyPart, LWFSprite iSprite)
	{
		// A sprite with no renderer is skipped and left unchanged.
		if(iSprite.gameObject.renderer == null)
			return;
		
		// Blank clothing uses the part's blank sheet, for example
		// "LWFSprites/Boss/BlankTextures/LeftHand/LeftHandLWF_sheet".
		if(clothingID == ClothingID.blank)
		{
			iSprite.gameObject.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+bodyPart.ToString()+"/"+bodyPart.ToString()+"LWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			// The clothing path ends in "_0". For example, clothing C on the right foot loads
			// "LWFSprites/Boss/Clothes/C/C_RightFoot_0".
			texture = Resources.Load("LWFSprites/Boss/Clothes/"+clothingID+"/"+clothingID+"_"+bodyPart+"_"+0) as Texture2D;
			// If the clothing texture is missing, the same blank sheet used for ClothingID.blank
			// is loaded instead.
			if(texture == null)
			{
				iSprite.gameObject.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+bodyPart.ToString()+"/"+bodyPart.ToString()+"LWF_sheet") as Texture2D;
				return;
			}
			iSprite.gameObject.renderer.material.mainTexture = texture;
		}
	}
	
	//Shoes Loading
	IEnumerator ShowShoesLWF(ShoeID iShoe)
	{
		do
			yield return null;
		while(!leftShoesLWFSprite.IsInitialized());
		LoadShoe(iShoe, BodyPartType.LeftFoot, leftShoesLWFSprite);
		
		do
			yield return null;
		while(!rightShoesLWFSprite.IsInitialized());
		LoadShoe(iShoe, BodyPartType.RightFoot, rightShoesLWFSprite);
	}
	
	void LoadShoe(ShoeID shoesID, BodyPartType bodyPart, LWFSprite iSprite)
	{
		if(iSprite.gameObject.renderer == null)
			return;
			
		if(shoesID == ShoeID.blank)
		{
			iSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+bodyPart.ToString()+"/"+bodyPart.ToString()+"LWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			// Shoe path example: shoe S on the left foot loads
			// "LWFSprites/Boss/Shoes/S/S_LeftFoot_0". Unlike LoadClothing, the result is assigned
			// with no null check or blank fallback.
			texture = Resources.Load("LWFSprites/Boss/Shoes/"+shoesID+"/"+shoesID+"_"+bodyPart+"_"+0) as Texture2D;
			iSprite.gameObject.renderer.material.mainTexture = texture;
		}
	}
	
	//Beard Loading
	IEnumerator ShowBeardLWF(BeardID iBeard)
	{
		do
			yield return null;
		while(!beardLWFSprite.IsInitialized());
		LoadBeard(iBeard);
	}
	
	/// <summary>
	/// Each face loader is public and does not wait for IsInitialized; only the Show coroutines
	/// wait. Blank loads "BlankTextures/Beard/BeardLWF_sheet". Any other value loads
	/// "Faces/Beard/&lt;id&gt;/BeardLWF_sheet", and if that is missing the current texture stays.
	/// The eye, eyebrow, hair, mouth, nose, hat and glasses loaders below follow the same pattern.
	/// </summary>
	public void LoadBeard(BeardID beardID)
	{
		if(beardID == BeardID.blank)
		{
			beardLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"Beard"+"/"+"BeardLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/Beard/"+beardID+"/BeardLWF_sheet") as Texture2D;
			if(texture != null)
			{
				beardLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
	//Eye Loading
	IEnumerator ShowEyeLWF(EyeID iEye)
	{
		do
			yield return null;
		while(!eyeLWFSprite.IsInitialized());
		LoadEye(iEye);
	}
	
	/// <summary>
	/// Same pattern as LoadBeard, using the Eye folders.
	/// </summary>
	public void LoadEye(EyeID eyeID)
	{
		if(eyeID == EyeID.blank)
		{
			eyeLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"Eye"+"/"+"EyeLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/Eye/"+eyeID+"/EyeLWF_sheet") as Texture2D;
			if(texture != null)
			{
				eyeLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
	//EyeBrow Loading	
	IEnumerator ShowEyeBrowLWF(EyeID iEyeBrow)
	{
		do
			yield return null;
		while(!eyeBrowLWFSprite.IsInitialized());
		LoadEyeBrow(iEyeBrow);
	}
	
	/// <summary>
	/// Takes an EyeID, so eyebrow folders under Faces/EyeBrow are named after eye values.
	/// </summary>
	public void LoadEyeBrow(EyeID eyeBrowID)
	{
		if(eyeBrowID == EyeID.blank)
		{
			eyeBrowLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"EyeBrow"+"/"+"EyeBrowLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/EyeBrow/"+eyeBrowID+"/EyeBrowLWF_sheet") as Texture2D;
			if(texture != null)
			{
				eyeBrowLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
	//Hair Loading
	IEnumerator ShowHairLWF(HairID iHair)
	{
		do
			yield return null;
		while(!hairLWFSprite.IsInitialized());
		LoadHair(iHair);
	}
	
	/// <summary>
	/// Same pattern as LoadBeard, using the Hair folders.
	/// </summary>
	public void LoadHair(HairID hairID)
	{
		if(hairID == HairID.blank)
		{
			hairLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"Hair"+"/"+"HairLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/Hair/"+hairID+"/HairLWF_sheet") as Texture2D;
			if(texture != null)
			{
				hairLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
	//Mouth Loading
	IEnumerator ShowMouthLWF(MouthID iMouth)
	{
		do
			yield return null;
		while(!mouthLWFSprite.IsInitialized());
		LoadMouth(iMouth);
	}
	
	public void LoadMouth(MouthID mouthID)
	{
		if(mouthID == MouthID.blank)
		{
			mouthLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"Mouth"+"/"+"MouthLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/Mouth/"+mouthID+"/MouthLWF_sheet") as Texture2D;
			if(texture != null)
			{
				mouthLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
	//Nose Loading
	IEnumerator ShowNoseLWF(NoseID iNose)
	{
		do
			yield return null;
		while(!noseLWFSprite.IsInitialized());
		LoadNose(iNose);
	}
	
	public void LoadNose(NoseID noseID)
	{
		if(noseID == NoseID.blank)
		{
			noseLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"Nose"+"/"+"NoseLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/Nose/"+noseID+"/NoseLWF_sheet") as Texture2D;
			if(texture != null)
			{
				noseLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
	//Hat Loading
	IEnumerator ShowHatLWF(HatID iHat)
	{
		do
			yield return null;
		while(!hatLWFSprite.IsInitialized());
		LoadHat(iHat);
	}
	
	/// <summary>
	/// Same pattern as LoadBeard, using the Hat folders.
	/// </summary>
	public void LoadHat(HatID hatID)
	{
		if(hatID == HatID.blank)
		{
			hatLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"Hat"+"/"+"HatLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/Hat/"+hatID+"/HatLWF_sheet") as Texture2D;
			if(texture != null)
			{
				hatLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
	//Glasses Loading
	IEnumerator ShowGlassesLWF(GlassesID iGlasses)
	{
		do
			yield return null;
		while(!glassesLWFSprite.IsInitialized());
		LoadGlasses(iGlasses);
	}
	
	/// <summary>
	/// Same pattern as LoadBeard, using the Glasses folders.
	/// </summary>
	public void LoadGlasses(GlassesID glassesID)
	{
		if(glassesID == GlassesID.blank)
		{
			glassesLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+"Glasses"+"/"+"GlassesLWF_sheet") as Texture2D;
		}
		else 
		{
			Texture2D texture;
			texture = Resources.Load("LWFSprites/Boss/Faces/Glasses/"+glassesID+"/GlassesLWF_sheet") as Texture2D;
			if(texture != null)
			{
				glassesLWFSprite.renderer.material.mainTexture = texture;
			
			}
		}
	}
	
}
