/*
 * Extends BodyPart for the head, passing expression and face customization calls through to
 * BossBodyPartHeadLWF. It replaces the base wound-sequence step: instead, it switches the hair and
 * head-accessory tk2d sprites to the frame for that sequence, falling back to the nearest
 * lower-numbered frame that exists.
 */
using UnityEngine;
using tk2dRuntime.TileMap;

public class BodyPartHead : BodyPart
{
	public GameObject hairGO;
	public GameObject faceAccessoryGO;
	
	/// <summary>
	/// Must be assigned in the Inspector, because the expression and customization methods use it
	/// without a check and BodyPart.Start does not look it up.
	/// </summary>
	public BossBodyPartHeadLWF bossBodyPartHeadLWF;
	
	public bool SetExpression(BossExpression iExpression, int iExpressionLevel)
	{
		// Returns false when the head already shows that expression.
		return bossBodyPartHeadLWF.SetExpression(iExpression,iExpressionLevel);
	}
	
	
	private string GetExpressionByLevel(BossExpression iExpression, int iExpressionLevel)
	{
		return "Expression_" + iExpression.ToString() + "_" + iExpressionLevel;
	}
	
	/// <summary>
	/// Does not call the base, so the wound sequence on bossBodyPartLWF is not updated for the
	/// head.
	/// </summary>
	public override void SetWoundSequence (int iSequence)
	{
		SetAccessorySequence(hairGO, "Hair", iSequence);
		SetAccessorySequence(faceAccessoryGO, "HeadAccessory", iSequence);
	}

	public void SetBeardCustomization(BeardID beardID)
	{
		bossBodyPartHeadLWF.SetBeardCustomization(beardID);
	}

	public void SetEyeCustomization(EyeID eyeID)
	{
		bossBodyPartHeadLWF.SetEyeCustomization(eyeID);
	}

	public void SetEyeBrowCustomization(EyeID eyeBrowID)
	{
		bossBodyPartHeadLWF.SetEyeBrowCustomization(eyeBrowID);
	}

	public void SetHairCustomization(HairID hairID)
	{
		bossBodyPartHeadLWF.SetHairCustomization(hairID);
	}

	public void SetMouthCustomization(MouthID mouthID)
	{
		bossBodyPartHeadLWF.SetMouthCustomization(mouthID);
	}

	public void SetNoseCustomization(NoseID noseID)
	{
		bossBodyPartHeadLWF.SetNoseCustomization(noseID);
	}

	public void SetHatCustomization(HatID hatID)
	{
		bossBodyPartHeadLWF.SetHatCustomization(hatID);
	}

	public void SetGlassesCustomization(GlassesID glassesID)
	{
		bossBodyPartHeadLWF.SetGlassesCustomization(glassesID);
	}


	protected virtual void SetAccessorySequence(GameObject iAccessoryGO, string iSpriteName, int iSequence)
	{
		if (iAccessoryGO != null)
		{
			tk2dSprite accessorySprite = iAccessoryGO.GetComponent<tk2dSprite>();

			if (accessorySprite != null)
			{
				// A sprite id of 0 counts as not found. For example, sequence 3 with Hair3 absent
				// tries Hair2, Hair1 and Hair0 in turn and uses the first that exists. If none
				// exists, the current sprite stays.
				int spriteId = accessorySprite.GetSpriteIdByName(iSpriteName + iSequence);

				if(spriteId != 0)
				{
					accessorySprite.spriteId = spriteId;
				}
				else
				{
					for(int i = iSequence - 1; i >= 0; i--)
					{
						spriteId = accessorySprite.GetSpriteIdByName(iSpriteName + i);

						if(spriteId != 0)
						{
							accessorySprite.spriteId = spriteId;
							break;
						}
					}
				}
			}
		}
	
	}
}
