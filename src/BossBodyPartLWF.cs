/*
 * Drives one boss body part built from stacked LWF sprite layers: the bare body, two wound slots
 * and clothing. Start moves every layer onto the body object's position, then gives each layer its
 * own small local depth. Textures are swapped by loading Resources paths built from the enum
 * values' names. SetClothing remembers the clothing ID and part, so later wound-level updates can
 * reload the matching clothing sheet. Wounds share two WoundScript slots: new wound types take the
 * slots in turn, and the lookups match a slot by its woundID.
 */
using UnityEngine;

public class BossBodyPartLWF : MonoBehaviour
{
 	public LWFSprite bodyPartLWFSprite;	
	public LWFSprite wound1LWFSprite;	
	public LWFSprite wound2LWFSprite;	
    public LWFSprite clothesLWFSprite;
	
	public GameObject body;
	public WoundScript wound1Script;
	public WoundScript wound2Script;
	
	protected ClothingID currentClothingID;
	protected BodyPartType bodyPartType;
	
	protected bool useWound1 = true;
	
	protected virtual void Start()
	{
		// extra_z carries each sprite's current world z, so only x and y are copied from the body
		// before local z is set below.
		Vector3 extra_z = Vector3.zero;
		extra_z.z = bodyPartLWFSprite.transform.position.z;
		bodyPartLWFSprite.transform.position = body.transform.position + extra_z;
		wound1LWFSprite.transform.position = body.transform.position + extra_z;
		wound2LWFSprite.transform.position = body.transform.position + extra_z;
		clothesLWFSprite.transform.position = body.transform.position + extra_z;
		
		// Local z per layer: body 0, clothes -0.0001, wound2 -0.00015, wound1 -0.0002.
		bodyPartLWFSprite.transform.localPosition = new Vector3(bodyPartLWFSprite.transform.localPosition.x, 
														bodyPartLWFSprite.transform.localPosition.y, 
														0);
		
		wound1LWFSprite.transform.localPosition = new Vector3(wound1LWFSprite.transform.localPosition.x, 
														wound1LWFSprite.transform.localPosition.y, 
														-0.0002f);
		
		wound2LWFSprite.transform.localPosition = new Vector3(wound2LWFSprite.transform.localPosition.x, 
														wound2LWFSprite.transform.localPosition.y, 
														-0.00015f);
		
		clothesLWFSprite.transform.localPosition = new Vector3(clothesLWFSprite.transform.localPosition.x, 
														clothesLWFSprite.transform.localPosition.y, 
														-0.0001f);
	}

 	public void SetBase(BossBaseID baseID, BodyPartType bodyPart)
	{
		// For example, base X and part Y load "LWFSprites/Boss/Bodies/X/X_Y". If the texture is
		// not found, the current texture is kept.
		Texture2D texture2D = Resources.Load("LWFSprites/Boss/Bodies/"+baseID+"/"+baseID+"_"+bodyPart) as Texture2D;
		
		if (texture2D == null)
			return;

		bodyPartLWFSprite.gameObject.renderer.material.mainTexture = texture2D;
	}
	
	public void SetClothing(ClothingID clothingID, BodyPartType bodyPart)
	{
		// These are stored so UpdateWoundSequence can reload the same clothing at a new level.
		// Clothing always starts at level 0.
		currentClothingID = clothingID;
		bodyPartType = bodyPart;
		
		LoadClothing(clothingID, bodyPartType, 0);
	}
	
	public void UpdateWoundSequence(int level)
	{	
		// Relies on SetClothing having run first. Otherwise the fields still hold their default
		// values.
		LoadClothing(currentClothingID, bodyPartType, level);
	}
	
	protected void LoadClothing(ClothingID clothingID, BodyPartType bodyPart, int level)
	{
		// Parts with no renderer on the clothes sprite skip all clothing changes.
		if (clothesLWFSprite.gameObject.renderer == null)
			return;
		
 		if (clothingID == ClothingID.NONE)
		{
			// With no clothing, the part's blank sheet is shown and level is ignored.
			clothesLWFSprite.gameObject.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+bodyPart+"/"+bodyPart+"LWF_sheet") as Texture2D;
			return;
		}
		
		// Level becomes the suffix, so level 2 loads "..._part_2". A missing sheet leaves the
		// previous texture in place.
		Texture2D texture2D = Resources.Load("LWFSprites/Boss/Clothes/"+clothingID+"/"+clothingID+"_"+bodyPart+"_"+level) as Texture2D;
		
		if (texture2D == null)
			return;
				
		clothesLWFSprite.gameObject.renderer.material.mainTexture = texture2D;
	}
	
	public void SetBodyPartColour(Color color)
	{
		bodyPartLWFSprite.renderer.material.color = color;
	}
	
	public void SetWoundsColour(Color color)
	{
		wound1LWFSprite.renderer.material.color = color;
		wound2LWFSprite.renderer.material.color = color;
	}
	
	public virtual void SetClothesColour(Color color)
	{
		clothesLWFSprite.renderer.material.color = color;
	}	
	
	public Color GetBodyPartColour()
	{
		return bodyPartLWFSprite.renderer.material.color;
	}
	
	public Color GetWoundsColour()
	{
		// Reads wound1 only. SetWoundsColour keeps both slots equal.
		return wound1LWFSprite.renderer.material.color;
	}
	
	public Color GetClothesColour()
	{
		return clothesLWFSprite.renderer.material.color;
	}
	
	public void RemoveAllWounds()
	{
		wound1Script.RemoveWound();
		wound2Script.RemoveWound();
	}
	
	public void ApplyWound(WoundID iWoundID, float iDur)
	{
		// GetWoundLevelByType returns -1 when neither slot holds this ID, so a newLevel of 0 means
		// the wound is new.
		int newLevel = GetWoundLevelByType(iWoundID)+1;
		if (newLevel == 0) // Not applied yet
		{
			WoundScript scriptToUse;
			// Slots alternate, so a third distinct wound type takes the slot used two new wounds
			// earlier.
			if (useWound1)
			{
				scriptToUse = wound1Script;
				useWound1 = false;
			}
			else
			{
				scriptToUse = wound2Script;
				useWound1 = true;
			}
		
			scriptToUse.SetWoundImage(iWoundID, newLevel, iDur);
		}
		else
		{
			// An existing wound moves up one level if its script allows it. Otherwise its destroy
			// timer restarts.
			if (CheckIfWoundHasMoreLevel(iWoundID))
				GetWoundScriptByType(iWoundID).SetWoundImage(iWoundID, newLevel, iDur);
			else
				ResetWoundDestroyTimer(iWoundID);
		}
	}
	
	public WoundScript GetWoundScriptByType(WoundID iWoundID)
	{
		WoundScript woundScript;
		
		// Wound1 is checked first, so it wins if both slots hold the same ID. Returns null if
		// neither slot does.
		if (wound1Script.woundID == iWoundID)
			woundScript = wound1Script;
		else if (wound2Script.woundID == iWoundID)
			woundScript = wound2Script;
		else
			return null;
		
		return woundScript;
	}
	
	public int GetWoundLevelByType(WoundID iWoundID)
	{
		WoundScript woundScript;
		
		if (wound1Script.woundID == iWoundID)
			woundScript = wound1Script;
		else if (wound2Script.woundID == iWoundID)
			woundScript = wound2Script;
		else
			return -1;
		
		int level = -1;
		level = woundScript.woundLevel;
		
		return level;
	}
	
	public bool CheckIfWoundHasMoreLevel(WoundID iWoundID)
	{
		WoundScript woundScript;
		
		if (wound1Script.woundID == iWoundID)
			woundScript = wound1Script;
		else if (wound2Script.woundID == iWoundID)
			woundScript = wound2Script;
		else
			return false;
		
		bool hasMoreLevel = false;
		hasMoreLevel = woundScript.CheckIfWoundHasMoreLevel();
		
		return hasMoreLevel;
	}
	
	public void ResetWoundDestroyTimer(WoundID iWoundID)
	{
		WoundScript woundScript;
		
		if (wound1Script.woundID == iWoundID)
			woundScript = wound1Script;
		else if (wound2Script.woundID == iWoundID)
			woundScript = wound2Script;
		else
			return;
		
		woundScript.ResetWoundDestroyTimer();
	}
}
