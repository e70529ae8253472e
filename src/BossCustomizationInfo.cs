/*
 * Holds shop data for boss customization items and the saved look of boss profiles. Each
 * BossCustomizationInfo describes one item of exactly one category. A category-specific
 * constructor records the item's ID, costs, unlock level and flags, then derives isUnlocked from
 * the player's current level through GameModel. Typed getters return the item's ID only when asked
 * for its own category, and IsNew copies the new flag into the matching per-category store on
 * GameModel's boss model. BossCustomizationProfile holds one ID per category plus a name and an
 * index, and GetSaveDictionary and the dictionary constructor convert it to and from values under
 * the same string keys.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class to organize the buy cost of a customization and also store whether or not 
/// the user has it bought. This makes it clear what all is contained for each customization,
/// doing away with confusing parallel arrays.
/// </summary>
public class BossCustomizationInfo
{
	/// <summary>
	/// Only the ID field that matches bossCustomizationCategory is assigned by a constructor. The
	/// other ten keep their enum default (value zero) and are hidden behind the typed getters
	/// below.
	/// </summary>
	private BossVoiceID bossVoiceID;
	
	private BossBaseID bossBaseID;
	
	private ClothingID clothingID;
	
	private ShoeID shoeID;
	
	private HatID hatID;
	
	private BeardID beardID;
	
	private EyeID eyeID;
	
	private HairID hairID;
	
	private MouthID mouthID;
	
	private NoseID noseID;
	
	private GlassesID glassesID;
	
	/// <summary>
	/// Voice item constructor. Every constructor assigns levelToUnlock and isBought before calling
	/// SetLockedState, because that method reads both; calling it earlier would make it see 0 and
	/// false. isRatedR and isNew are assigned after the call, which is harmless because
	/// SetLockedState does not read them.
	/// </summary>
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			BossVoiceID bossVoiceID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.BossVoice;
		
		this.bossVoiceID = bossVoiceID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		// isUnlocked is computed once, from the player's level at construction time. A later
		// level-up does not change it unless UnlockCustomization is called.
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			BossBaseID bossBaseID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory =BossCustomizationCategory.BossBase;
		
		this.bossBaseID = bossBaseID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	/// <summary>
	/// The constructors differ only in the type of their sixth argument, so overload resolution on
	/// that enum type alone decides the item's category.
	/// </summary>
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			ClothingID clothingID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Clothing;
		
		this.clothingID = clothingID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			ShoeID shoeID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Shoe;
		
		this.shoeID = shoeID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			HatID hatID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Hat;
		
		this.hatID = hatID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			BeardID beardID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Beard;
		
		this.beardID = beardID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			EyeID eyeID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Eye;
		
		this.eyeID = eyeID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			HairID hairID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Hair;
		
		this.hairID = hairID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			MouthID mouthID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Mouth;
		
		this.mouthID = mouthID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			NoseID noseID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Nose;
		
		this.noseID = noseID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	public BossCustomizationInfo(float costCoin, 
			float costDiamond, 
			bool iIsBought, 
			int levelToUnlock, 
			bool iIsRatedR,
			GlassesID glassesID,
			bool iIsNew)
	{
		this.costCoin = costCoin;
		
		this.costDiamond = costDiamond;
		
		this.bossCustomizationCategory = BossCustomizationCategory.Glasses;
		
		this.glassesID = glassesID;
		
		this.levelToUnlock = levelToUnlock;
		
		this.isBought = iIsBought;
		
		this.isUnlocked = SetLockedState();
		
		this.isRatedR = iIsRatedR;
		
		this.isNew = iIsNew;
	}
	
	/// <summary>
	/// Set only by the constructors and fixed afterwards. It decides which ID field is meaningful
	/// and which boss model store IsNew writes to.
	/// </summary>
	public BossCustomizationCategory bossCustomizationCategory { get; 
        private set; }

    public float costCoin { get; private set; }

    public float costDiamond { get; private set; }
	
	public int levelToUnlock { get; private set; }

    /// <summary>
    /// True when the item was bought, or when the player's level had reached levelToUnlock at
    /// construction, or after UnlockCustomization has been called.
    /// </summary>
    public bool isUnlocked { get; private set; }

    public bool isBought { get; private set; }

    public bool isRatedR { get; private set; }

    /// <summary>
    /// Changed by IsNew, which also copies it into the boss model, and cleared by BuyCustomization,
    /// which does not copy it.
    /// </summary>
    public bool isNew { get; private set; } //the player does not know this item exists. It has never flashed on his screen in this "new" color

    //called initially when creating the instance to establish initial status as to whether or not the item is unlocked.
	//this prevents us from always having to check level vs unlocked
    private bool SetLockedState()
	{
		//if we have already bought it, or if we have surpassed the level to unlock it, we have it unlocked
		if(isBought || levelToUnlock <= GameModel.instance.playerModel.playerInfo.GetLevel() ) return true;

		//else we are locked and cannot buy it until our level passes the minimum level to unlock
		return false;
	}

	/// <summary>
	/// Returns the stored voice only for a voice item. Any other item yields BossVoiceID.Default,
	/// while the other getters fall back to None.
	/// </summary>
	public BossVoiceID GetBossVoiceID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.BossVoice)
		{
			return this.bossVoiceID;
		}
		
		return BossVoiceID.Default;
	}
	
	/// <summary>
	/// Every getter through GetGlassesID follows the same match-or-fallback pattern. A base item
	/// stored with BossBaseID.None is therefore indistinguishable here from an item of another
	/// category unless the caller also checks bossCustomizationCategory.
	/// </summary>
	public BossBaseID GetBossBaseID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.BossBase)
		{
			return this.bossBaseID;
		}
		
		return BossBaseID.None;
	}
	
	public ClothingID GetClothingID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Clothing)
		{
			return this.clothingID;
		}
		
		return ClothingID.None;
	}
	
	public ShoeID GetShoeID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Shoe)
		{
			return this.shoeID;
		}
		
		return ShoeID.None;
	}
	
	public HatID GetHatID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Hat)
		{
			return this.hatID;
		}
		
		return HatID.None;
	}
	
	public BeardID GetBeardID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Beard)
		{
			return this.beardID;
		}
		
		return BeardID.None;
	}
	
	public EyeID GetEyeID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Eye)
		{
			return this.eyeID;
		}
		
		return EyeID.None;
	}
	
	public HairID GetHairID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Hair)
		{
			return this.hairID;
		}
		
		return HairID.None;
	}
	
	public MouthID GetMouthID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Mouth)
		{
			return this.mouthID;
		}
		
		return MouthID.None;
	}
	
	public NoseID GetNoseID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Nose)
		{
			return this.noseID;
		}
		
		return NoseID.None;
	}
	
	public GlassesID GetGlassesID() {
		if(this.bossCustomizationCategory == BossCustomizationCategory.Glasses)
		{
			return this.glassesID;
		}
		
		return GlassesID.None;
	}
	
	/// <summary>
	/// A diamond cost of zero or less counts as not diamond-priced. An item with a positive coin
	/// cost and a positive diamond cost still reports true.
	/// </summary>
	public bool IsCostDiamonds() {
		return this.costDiamond > 0;
	}

    /// <summary>
    /// Only sets the flag. It does not check level or purchase, and nothing in this class sets the
    /// flag back to false.
    /// </summary>
    public void UnlockCustomization()
    {
        this.isUnlocked = true;
    }
    /// <summary>
    /// Sets the local flag, then copies it into the boss model's new-state store for this category,
    /// keyed by this item's own ID.
    /// </summary>
    public void IsNew(bool iIsNew)
    {
        this.isNew = iIsNew;

        // There is no BossVoice case, so for voice items the default branch runs and only the
        // local flag changes.
        switch (this.bossCustomizationCategory)
        {
            case BossCustomizationCategory.Beard:
                GameModel.instance.bossModel.beardNewStates[this.beardID] = this.isNew;
                break;
            case BossCustomizationCategory.BossBase:
                GameModel.instance.bossModel.bossBaseNewStates[this.bossBaseID] = this.isNew;
                break;
            case BossCustomizationCategory.Clothing:
                GameModel.instance.bossModel.clothingNewStates[this.clothingID] = this.isNew;
                break;
            case BossCustomizationCategory.Eye:
                GameModel.instance.bossModel.eyeNewStates[this.eyeID] = this.isNew;
                break;
            case BossCustomizationCategory.Glasses:
                GameModel.instance.bossModel.glassesNewStates[this.glassesID] = this.isNew;
                break;
            case BossCustomizationCategory.Hair:
                GameModel.instance.bossModel.hairNewStates[this.hairID] = this.isNew;
                break;
            case BossCustomizationCategory.Hat:
                GameModel.instance.bossModel.hatNewStates[this.hatID] = this.isNew;
                break;
            case BossCustomizationCategory.Mouth:
                GameModel.instance.bossModel.mouthNewStates[this.mouthID] = this.isNew;
                break;
            case BossCustomizationCategory.Nose:
                GameModel.instance.bossModel.noseNewStates[this.noseID] = this.isNew;
                break;
            case BossCustomizationCategory.Shoe:
                GameModel.instance.bossModel.shoeNewStates[this.shoeID] = this.isNew;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Marks the item as owned and no longer new on this instance only. isUnlocked and the boss
    /// model's new-state stores are left as they were.
    /// </summary>
    public void BuyCustomization()
    {
        this.isBought = true;
        this.isNew = false;
    }
    public float GetInstantDiamondBuyCost()
    {
        // Converts the coin price at 20 coins per diamond using float division with no rounding,
        // so 100 coins gives 5 and 30 coins gives 1.5. costDiamond plays no part in the result.
        return costCoin / 20F;
    }
}

/// <summary>
/// One boss's chosen look: one ID per customization category, plus a display name and an index.
/// </summary>
public class BossCustomizationProfile
{
	/// <summary>
	/// Rebuilds a profile from the dictionary produced by GetSaveDictionary, so each key here must
	/// match the key written there. The integer casts do not check that a value is a defined enum
	/// member.
	/// </summary>
	public BossCustomizationProfile(Dictionary<string, object> iSavedDictionary)
	{
		this.bossBaseID = (BossBaseID) (GHTool.GetIntFromDict("bossBaseID", iSavedDictionary));
		this.bossVoiceID = (BossVoiceID) (GHTool.GetIntFromDict("bossVoiceID", iSavedDictionary));
		this.clothingID = (ClothingID) GHTool.GetIntFromDict("clothingID", iSavedDictionary);
		this.shoeID = (ShoeID) GHTool.GetIntFromDict("shoeID", iSavedDictionary);
		this.beardID = (BeardID) GHTool.GetIntFromDict("beardID", iSavedDictionary);
		this.eyeID = (EyeID) GHTool.GetIntFromDict("eyeID", iSavedDictionary);
		this.hairID = (HairID) GHTool.GetIntFromDict("hairID", iSavedDictionary);
		this.mouthID = (MouthID) GHTool.GetIntFromDict("mouthID", iSavedDictionary);
		this.noseID = (NoseID) GHTool.GetIntFromDict("noseID", iSavedDictionary);
		this.hatID = (HatID) GHTool.GetIntFromDict("hatID", iSavedDictionary);
		this.glassesID = (GlassesID) GHTool.GetIntFromDict("glassesID", iSavedDictionary);
		// Unlike the other fields, this one indexes the dictionary directly. A missing bossName
		// key throws KeyNotFoundException, and a null value throws when ToString is called on it.
		this.bossName = iSavedDictionary["bossName"].ToString();
		this.bossIndex = GHTool.GetIntFromDict("bossIndex", iSavedDictionary);
	}
	
	/// <summary>
	/// Builds one of two built-in profiles: true gives Joe and false gives Jr. Both start at index
	/// 0 with the default voice, the JoeBase base, JoeShoes, JoeMouth and no hat, glasses or nose.
	/// They differ in clothing, eyes, hair, beard and name.
	/// </summary>
	public BossCustomizationProfile(bool iJoe)
	{
		this.bossVoiceID = BossVoiceID.Default; //all profiles use the same voice
		
		this.bossIndex = 0;
		
		if(iJoe)
		{
			this.bossBaseID = BossBaseID.JoeBase;
			
			this.hatID = HatID.None;
			
			this.glassesID = GlassesID.None;
			
			this.clothingID = ClothingID.JoeSuit;
			
			this.shoeID = ShoeID.JoeShoes;
			
			this.eyeID = EyeID.JoeEye;
			
			this.mouthID = MouthID.JoeMouth;
			
			this.noseID = NoseID.None; //Joe has no nose, highly unusual
			
			this.hairID = HairID.JoeHair;
			
			this.beardID = BeardID.JoeBeard;
			
			this.bossName = "Joe"; //special name for non editable default profile
		}
		
		else 
		{
			this.bossBaseID = BossBaseID.JoeBase;
			
			this.hatID = HatID.None;
			
			this.glassesID = GlassesID.None;
			
			this.clothingID = ClothingID.BlackSuit; //else Joe's son Jr will be mistaken for Joe
			
			this.shoeID = ShoeID.JoeShoes;
			
			this.eyeID = EyeID.Eye2; //something other than default
			
			this.noseID = NoseID.None; //all bosses have no nose, highly unusual
			
			this.mouthID = MouthID.JoeMouth;
			
			this.hairID = HairID.JoesDad;
			
			this.beardID = BeardID.None;
			
			// The Jr name is looked up through Localization each time this constructor runs, so it
			// follows whatever language is active at that moment. The Joe name, by contrast, is a
			// fixed literal.
			this.bossName = Localization.GetLocalizedString(161); //localized "Joe Jr"
		}
	}
	
	/// <summary>
	/// Takes every field directly and checks none of them.
	/// </summary>
	public BossCustomizationProfile(BossBaseID bossBaseID, 
			BossVoiceID bossVoiceID, 
			ClothingID clothingID,
			ShoeID shoeID,
			BeardID beardID,
			EyeID eyeID,
			HairID hairID,
			MouthID mouthID,
			NoseID noseID,
			HatID hatID,
			GlassesID glassesID,
			string bossName,
			int iBossIndex)
	{
		this.bossBaseID = bossBaseID;
		this.bossVoiceID = bossVoiceID;
		this.clothingID = clothingID;
		this.shoeID = shoeID;
		this.beardID = beardID;
		this.eyeID = eyeID;
		this.hairID = hairID;
		this.mouthID = mouthID;
		this.noseID = noseID;
		this.hatID = hatID;
		this.glassesID = glassesID;
		this.bossName = bossName;
		this.bossIndex = iBossIndex;
	}

    /// <summary>
    /// The ID properties have public setters, so they can be changed directly as well as through
    /// the Update methods below. bossName and bossIndex can change after construction only through
    /// UpdateName and UpdateIndex.
    /// </summary>
    public BossBaseID bossBaseID { get; set; }

    public BossVoiceID bossVoiceID { get; set; }

    public ClothingID clothingID { get; set; }

    public ShoeID shoeID { get; set; }

    public BeardID beardID { get; set; }

    public EyeID eyeID { get; set; }

    public HairID hairID { get; set; }

    public MouthID mouthID { get; set; }

    public NoseID noseID { get; set; }

    public HatID hatID { get; set; }

    public GlassesID glassesID { get; set; }

    public string bossName { get; private set; } //updated by Custom Screen panel, or set from localized string

    public int bossIndex { get; private set; } //updated by Boss profile selection screen
	
	/// <summary>
	/// Writes every field under the key that the dictionary constructor reads. Enum IDs are stored
	/// as ints, and a new dictionary is built on each call, so changing the returned dictionary
	/// does not affect the profile.
	/// </summary>
	public Dictionary<string, object> GetSaveDictionary()
	{
		Dictionary<string, object> saveDictionary = new Dictionary<string, object>();
		
		saveDictionary["bossBaseID"] = (int) this.bossBaseID;
		
		saveDictionary["bossVoiceID"] = (int) this.bossVoiceID;
		
		saveDictionary["clothingID"] = (int) this.clothingID;
		
		saveDictionary["shoeID"] = (int) this.shoeID;
		
		saveDictionary["beardID"] = (int) this.beardID;
		
		saveDictionary["eyeID"] = (int) this.eyeID;
		
		saveDictionary["hairID"] = (int) this.hairID;
		
		saveDictionary["mouthID"] = (int) this.mouthID;
		
		saveDictionary["noseID"] = (int) this.noseID;
		
		saveDictionary["hatID"] = (int) this.hatID;
		
		saveDictionary["glassesID"] = (int) this.glassesID;
		
		// A null bossName is stored as null, which the dictionary constructor would later fail to
		// read because it calls ToString on the value.
		saveDictionary["bossName"] = this.bossName;
		
		saveDictionary["bossIndex"] = this.bossIndex;
		
		return saveDictionary;
	}
	
	//called when creating or modifying profile
	public void UpdateIndex(int index)
	{
		// No range check is made on the index.
		this.bossIndex = index;
	}
	
	//called when creating or modifying profile
	public void UpdateName(string iName)
	{
		// Accepts any string, including null or empty.
		this.bossName = iName;
	}
	
	//called when creating or modifying profile
	public void UpdateVoice(BossVoiceID iVoice)
	{
		// Equivalent to assigning bossVoiceID directly, because that property has a public setter.
		this.bossVoiceID = iVoice;
	}
	
	//called when creating or modifying profile
	public void UpdateBossBase(BossBaseID iBossBase)
	{
		this.bossBaseID = iBossBase;
	}
	
	//called when creating or modifying profile
	public void UpdateClothing(ClothingID iClothing)
	{
		this.clothingID = iClothing;
	}
	
	//called when creating or modifying profile
	public void UpdateShoes(ShoeID iShoes)
	{
		this.shoeID = iShoes;
	}
	
	//called when creating or modifying profile
	public void UpdateBeard(BeardID iBeard)
	{
		this.beardID = iBeard;
	}
	
	//called when creating or modifying profile
	public void UpdateEye(EyeID iEye)
	{
		this.eyeID = iEye;
	}
	
	//called when creating or modifying profile
	public void UpdateHair(HairID iHair)
	{
		this.hairID = iHair;
	}
	
	//called when creating or modifying profile
	public void UpdateMouth(MouthID iMouth)
	{
		this.mouthID = iMouth;
	}
	
	//called when creating or modifying profile
	public void UpdateNose(NoseID iNose)
	{
		this.noseID = iNose;
	}
	
	//called when creating or modifying profile
	public void UpdateHat(HatID iHat)
	{
		this.hatID = iHat;
	}
	
	//called when creating or modifying profile
	public void UpdateGlasses(GlassesID iGlasses)
	{
		// Like the other ID Update methods, this only stores the value. Nothing here checks
		// whether the item is bought or unlocked.
		this.glassesID = iGlasses;
	}
}
