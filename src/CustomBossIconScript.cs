/*
 * Builds a boss portrait by swapping the main texture on the materials of a set of LWFSprite
 * renderers, grouped as base body pieces, clothing pieces, shoes and face or accessory features.
 * InitScript reads a BossCustomizationProfile and applies each category in turn, and each public
 * Show method can also be called alone to restyle one category. Every loader builds a Resources
 * path from enum names joined to fixed folder strings, so asset folders and file names must match
 * those enum names exactly. An ID meaning "none" loads a blank sheet for that part, and a missing
 * asset either keeps the current texture or falls back to blank, depending on the category.
 */
using UnityEngine;

public class CustomBossIconScript : MonoBehaviour
{
    /// <summary>
    /// Base body sprites, filled by LoadBase from the boss base ID; each receives the texture named
    /// after its matching BodyPartType.
    /// </summary>
    public LWFSprite baseBodyLWFSprite;
    public LWFSprite baseHeadLWFSprite;
    public LWFSprite baseLeftFootLWFSprite;
    public LWFSprite baseLeftHandLWFSprite;
    public LWFSprite baseRightFootLWFSprite;
    public LWFSprite baseRightHandLWFSprite;

    /// <summary>
    /// Clothing layer: clothesLWFSprite takes the Body piece and the four hand and foot sprites
    /// take the limb pieces, all from one ClothingID.
    /// </summary>
    public LWFSprite clothesLWFSprite;
    public LWFSprite leftHandLWFSprite;
    public LWFSprite rightHandLWFSprite;
    public LWFSprite leftFootLWFSprite;
    public LWFSprite rightFootLWFSprite;
    /// <summary>
    /// One shoe sprite per foot, both set from the same ShoeID.
    /// </summary>
    public LWFSprite leftShoesLWFSprite;
    public LWFSprite rightShoesLWFSprite;
    /// <summary>
    /// Face and accessory sprites each use a single sheet texture per ID rather than one texture
    /// per body part.
    /// </summary>
    public LWFSprite beardLWFSprite;
    public LWFSprite eyeLWFSprite;
    public LWFSprite eyeBrowLWFSprite;
    public LWFSprite mouthLWFSprite;
    public LWFSprite noseLWFSprite;
    public LWFSprite hairLWFSprite;
    public LWFSprite glassesLWFSprite;
    public LWFSprite hatLWFSprite;



    /// <summary>
    /// The calls write to separate sprite fields, so none of them depends on another having run
    /// first.
    /// </summary>
    public void InitScript(BossCustomizationProfile iBCP)
    {
        ShowAllBaseLWF(iBCP.bossBaseID);
        ShowClothesLWF(iBCP.clothingID);
        ShowShoesLWF(iBCP.shoeID);
        ShowBeardLWF(iBCP.beardID);
        ShowEyeLWF(iBCP.eyeID);
        ShowEyeBrowLWF(iBCP.eyeID);
        ShowGlassesLWF(iBCP.glassesID);
        ShowHairLWF(iBCP.hairID);
        ShowHatLWF(iBCP.hatID);
        ShowMouthLWF(iBCP.mouthID);
        ShowNoseLWF(iBCP.noseID);
    }

    /// <summary>
    /// Loads all six base pieces from one base ID, so body, head and limbs always come from the
    /// same base folder.
    /// </summary>
    public void ShowAllBaseLWF(BossBaseID iBaseID)
    {
        LoadBase(iBaseID, BodyPartType.Body, baseBodyLWFSprite);
        LoadBase(iBaseID, BodyPartType.Head, baseHeadLWFSprite);
        LoadBase(iBaseID, BodyPartType.LeftHand, baseLeftHandLWFSprite);
        LoadBase(iBaseID, BodyPartType.RightHand, baseRightHandLWFSprite);
        LoadBase(iBaseID, BodyPartType.LeftFoot, baseLeftFootLWFSprite);
        LoadBase(iBaseID, BodyPartType.RightFoot, baseRightFootLWFSprite);
    }

    void LoadBase(BossBaseID baseID, BodyPartType bodyPart, LWFSprite iSprite)
    {
        
        // Enums concatenate by name, so a base named X with Head loads
        // "LWFSprites/Boss/Bodies/X/X_Head"; the "as" cast gives null when the asset is missing or
        // is not a Texture2D.
        Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Bodies/" + baseID + "/" + baseID + "_" + bodyPart + "") as Texture2D;


        // A missing base texture leaves the sprite's current texture in place instead of clearing
        // it.
        if (myLWFTexture == null){ return; }
        // Reading renderer.material gives this renderer its own material instance, so the change
        // does not spread to other objects sharing the material.
        iSprite.gameObject.renderer.material.mainTexture = myLWFTexture;
    }

    public void ShowClothesLWF(ClothingID iClothes)
    {
        LoadClothing(iClothes, BodyPartType.Body,	   clothesLWFSprite);
        LoadClothing(iClothes, BodyPartType.LeftHand,  leftHandLWFSprite);
        LoadClothing(iClothes, BodyPartType.RightHand, rightHandLWFSprite);
        LoadClothing(iClothes, BodyPartType.LeftFoot,  leftFootLWFSprite );
        LoadClothing(iClothes, BodyPartType.RightFoot, rightFootLWFSprite);
    }
    void LoadClothing(ClothingID clothingID, BodyPartType bodyPart, LWFSprite iSprite)
    {
        // A sprite object without a renderer is skipped, leaving that slot untouched.
        if(iSprite.gameObject.renderer == null){ return; }

        
        // NoClothes shows the per-part blank sheet, for example
        // "LWFSprites/Boss/BlankTextures/LeftHand/LeftHandLWF_sheet" for the left hand.
        if(clothingID == ClothingID.NoClothes)
        {
            iSprite.gameObject.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/" + bodyPart + "/" + bodyPart + "LWF_sheet") as Texture2D;
            return;
        }

        // Clothing textures carry a fixed "_0" suffix, so clothing X on RightFoot loads
        // "LWFSprites/Boss/Clothes/X/X_RightFoot_0".
        Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Clothes/" + clothingID + "/" + clothingID + "_" + bodyPart + "_" + 0 + "") as Texture2D;
        // Unlike the base, a missing clothing texture falls back to the blank sheet, so a piece
        // from an earlier outfit does not linger.
        if (myLWFTexture == null){
            iSprite.gameObject.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/" + bodyPart + "/" + bodyPart + "LWF_sheet") as Texture2D;
            return;
        }
        iSprite.gameObject.renderer.material.mainTexture = myLWFTexture;
    }

    public void ShowShoesLWF(ShoeID iShoe)
    {
        LoadShoe(iShoe, BodyPartType.LeftFoot, leftShoesLWFSprite);
        LoadShoe(iShoe, BodyPartType.RightFoot, rightShoesLWFSprite);
    }
    void LoadShoe(ShoeID shoesID, BodyPartType bodyPart, LWFSprite iSprite)
    {
        if(iSprite.gameObject.renderer == null){ return; }

        // NoShoes puts the LeftFoot or RightFoot blank sheet on the shoe sprite for that foot.
        if(shoesID == ShoeID.NoShoes)
        {
            iSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/" + bodyPart + "/" + bodyPart + "LWF_sheet") as Texture2D;
        } else {
            // Shoes follow the clothing naming under a Shoes folder, for example
            // "LWFSprites/Boss/Shoes/X/X_LeftFoot_0".
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Shoes/" + shoesID + "/" + shoesID + "_" + bodyPart + "_" + 0 + "") as Texture2D;

            iSprite.gameObject.renderer.material.mainTexture = myLWFTexture;
        }
    }

    public void ShowBeardLWF(BeardID iBeard)
    {
        LoadBeard(iBeard);
    }
    /// <summary>
    /// NoBeard shows the blank beard sheet; any other ID loads
    /// "Faces/Beard/&lt;ID&gt;/BeardLWF_sheet", and if that asset is missing the sprite keeps
    /// whatever texture it had.
    /// </summary>
    void LoadBeard(BeardID beardID)
    {
        if(beardID == BeardID.NoBeard){
            beardLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Beard/BeardLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/Beard/" + beardID + "/BeardLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	beardLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }

    }

    public void ShowEyeLWF(EyeID iEye)
    {
        LoadEye(iEye);
    }
    /// <summary>
    /// Same pattern as LoadBeard, using the Eye folders and eyeLWFSprite.
    /// </summary>
    void LoadEye(EyeID eyeID)
    {
        if(eyeID == EyeID.NoEye){
            eyeLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Eye/EyeLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/Eye/" + eyeID + "/EyeLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	eyeLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }
    }

    public void ShowEyeBrowLWF(EyeID iEyeBrow)
    {
        LoadEyeBrow(iEyeBrow);
    }
    /// <summary>
    /// Takes an EyeID, so EyeID.NoEye is the value that selects the blank eyebrow sheet; other IDs
    /// are looked up under Faces/EyeBrow by that EyeID's name.
    /// </summary>
    void LoadEyeBrow(EyeID eyeBrowID)
    {
        if(eyeBrowID == EyeID.NoEye){
            eyeBrowLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/EyeBrow/EyeBrowLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/EyeBrow/" + eyeBrowID + "/EyeBrowLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	eyeBrowLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }
    }

    public void ShowHairLWF(HairID iHair)
    {
        LoadHair(iHair);
    }
    /// <summary>
    /// Same pattern as LoadBeard for hair; a missing hair asset keeps the previous hair texture.
    /// </summary>
    void LoadHair(HairID hairID)
    {
        if(hairID == HairID.NoHair){
            hairLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Hair/HairLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/Hair/" + hairID + "/HairLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	hairLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }
    }

    public void ShowMouthLWF(MouthID iMouth)
    {
        LoadMouth(iMouth);
    }
    /// <summary>
    /// Same pattern as LoadBeard for the mouth sprite.
    /// </summary>
    void LoadMouth(MouthID mouthID)
    {
        if(mouthID == MouthID.NoMouth){
            mouthLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Mouth/MouthLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/Mouth/" + mouthID + "/MouthLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	mouthLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }
    }

    public void ShowNoseLWF(NoseID iNose)
    {
        LoadNose(iNose);
    }
    /// <summary>
    /// Same pattern as LoadBeard for the nose sprite.
    /// </summary>
    void LoadNose(NoseID noseID)
    {
        if(noseID == NoseID.NoNose){
            noseLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Nose/NoseLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/Nose/" + noseID + "/NoseLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	noseLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }
    }

    public void ShowHatLWF(HatID iHat)
    {
        LoadHat(iHat);
    }

    /// <summary>
    /// Same pattern as LoadBeard for the hat sprite.
    /// </summary>
    void LoadHat(HatID hatID)
    {
        if(hatID == HatID.NoHat){
            hatLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Hat/HatLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/Hat/" + hatID + "/HatLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	hatLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }
    }

    public void ShowGlassesLWF(GlassesID iGlasses)
    {
        LoadGlasses(iGlasses);
    }
    /// <summary>
    /// Same pattern as LoadBeard for the glasses sprite.
    /// </summary>
    void LoadGlasses(GlassesID glassesID)
    {
        if(glassesID == GlassesID.NoGlasses){
            glassesLWFSprite.renderer.material.mainTexture = Resources.Load("LWFSprites/Boss/BlankTextures/Glasses/GlassesLWF_sheet") as Texture2D;
        } else {
            Texture2D myLWFTexture = Resources.Load("LWFSprites/Boss/Faces/Glasses/" + glassesID + "/GlassesLWF_sheet") as Texture2D;
            if(myLWFTexture != null){
            	glassesLWFSprite.renderer.material.mainTexture = myLWFTexture;
            }
        }
    }
}
