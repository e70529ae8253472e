/*
 * Adds a shoe layer to the body part. The shoe layer is placed like the other layers, sits deepest
 * at local z -0.00025, and follows the clothes colour. Shoe sheets load only for foot parts, using
 * the same path scheme as clothing.
 */
using UnityEngine;

public class BossBodyPartLegLWF : BossBodyPartLWF
{
	public LWFSprite shoesLWFSprite;
	
	protected override void Start()
	{
		base.Start();
		
		Vector3 extra_z = Vector3.zero;
		extra_z.z = shoesLWFSprite.transform.position.z;
		shoesLWFSprite.transform.position = body.transform.position + extra_z;
		
		shoesLWFSprite.transform.localPosition = new Vector3(shoesLWFSprite.transform.localPosition.x, 
														shoesLWFSprite.transform.localPosition.y, 
														-0.00025f);
	}
	
 	public override void SetClothesColour(Color color)
	{
		base.SetClothesColour(color);
		shoesLWFSprite.renderer.material.color = color;
	}
	
	public void LoadShoes(ShoeID shoesID, BodyPartType bodyPart, int level)
	{	
		// Non-foot parts leave the shoes unchanged.
		if (bodyPart != BodyPartType.LeftFoot && bodyPart != BodyPartType.RightFoot)
			return;
		
		if (shoesID == ShoeID.NONE)
		{
			shoesLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/"+bodyPart+"/"+bodyPart+"LWF_sheet") as Texture2D;
			return;
		}
		
		Texture2D texture2D = Resources.Load("LWFSprites/Boss/Shoes/"+shoesID+"/"+shoesID+"_"+bodyPart+"_"+level) as Texture2D;
	
		// The load result is assigned even when no sheet is found.
		shoesLWFSprite.gameObject.renderer.material.mainTexture = texture2D;
	}
}
