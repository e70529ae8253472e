using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The boss customization menu that slides in beside the main menu while a boss is edited: the
/// category buttons, a preview of the boss, its name and a buy button. The items of each category
/// are tiles in the main menu's boss edit lists. A tap on an item the player owns puts it on the
/// boss at once, in the preview and on the boss waiting aside in the play scene; any other item is
/// only tried on in the preview, and the buy button buys it (with coins, or diamonds for diamond
/// items and for items above the player's level).
/// </summary>
public class BossCustomizationMenuScript : MonoBehaviour
{
	public EnumBossCustomizationCategory[] categoryButtons;
	public CustomBossIconScript bossIcon;
	public SpriteText bossNameText;
	public tk2dButton buyButton;
	public SpriteText buyButtonText;
	public tk2dButton doneButton;

	private readonly Vector2 ITEM_TILE_SIZE = new Vector2(0.375f, 0.4f);

	private BossCustomizationProfile bossCustomizationProfile;
	private BossCustomizationCategory selectedCategory = BossCustomizationCategory.BossBase;
	private BossCustomizationInfo itemOnTrial;
	private bool areTilesBuilt = false;
	private Vector3 buyButtonInPosition;

	private Dictionary<tk2dButton, BossCustomizationInfo> itemTileInfos = new Dictionary<tk2dButton, BossCustomizationInfo>();

	#region Unity messages
	void Awake()
	{
		buyButtonInPosition = buyButton.transform.localPosition;
	}

	void Start()
	{
		Camera lHUDCamera = HUD.instance.hudCamera;
		foreach (EnumBossCustomizationCategory aCategoryButton in categoryButtons)
		{
			tk2dButton aButton = aCategoryButton.GetComponent<tk2dButton>();
			aButton.viewCamera = lHUDCamera;
			aButton.ButtonPressedEvent += CategoryButtonHandler;
		}
		buyButton.viewCamera = lHUDCamera;
		buyButton.ButtonPressedEvent += BuyButtonHandler;
		doneButton.viewCamera = lHUDCamera;
		doneButton.ButtonPressedEvent += DoneButtonHandler;
	}
	#endregion

	/// <summary>
	/// Edits the given profile: shows the main menu's boss edit lists, the profile's look and name,
	/// and the first category.
	/// </summary>
	public void InitWhenOpen(BossCustomizationProfile iBossCustomizationProfile)
	{
		bossCustomizationProfile = iBossCustomizationProfile;
		if (!areTilesBuilt)
		{
			BuildItemTiles();
		}

		HUD.instance.mainMenu.ShowBossEditPanel();
		bossNameText.Text = bossCustomizationProfile.bossName;
		SelectCategory(BossCustomizationCategory.BossBase);
	}

	#region Item tiles
	/// <summary>
	/// One tile per item, in the main menu list of its category. Rated-R items are only offered
	/// in the rated-R build.
	/// </summary>
	private void BuildItemTiles()
	{
		MainMenuScript lMainMenu = HUD.instance.mainMenu;
		Camera lHUDCamera = HUD.instance.hudCamera;
		foreach (BossCustomizationCategory aCategory in System.Enum.GetValues(typeof(BossCustomizationCategory)))
		{
			if ((int)aCategory >= lMainMenu.customizeBossScrollList.Length)
			{
				continue;
			}
			UIScrollList aScrollList = lMainMenu.customizeBossScrollList[(int)aCategory];
			Vector2 aArea = aScrollList.viewableArea;
			int aColumns = Mathf.Max(1, Mathf.FloorToInt(aArea.x / ITEM_TILE_SIZE.x + 0.001f));
			int aRows = Mathf.Max(1, Mathf.FloorToInt(aArea.y / ITEM_TILE_SIZE.y + 0.001f));
			int aCount = 0;
			foreach (BossCustomizationInfo aInfo in GameModel.instance.bossModel.GetBossCustomizationList(aCategory))
			{
				if (aInfo.isRatedR && !GameModel.IsRatedR())
				{
					continue;
				}
				GameObject aTile = Instantiate(HUD.instance.prefabBossCustomizationMenuItem) as GameObject;
				aTile.name = "BossCustomizationMenuItem" + aCategory + aCount;
				aTile.transform.parent = aScrollList.transform;
				int aColumn = aCount % aColumns;
				int aRow = aCount / aColumns;
				aTile.transform.localPosition = new Vector3(
					-aArea.x * 0.5f + ITEM_TILE_SIZE.x * (aColumn + 0.5f),
					aArea.y * 0.5f - ITEM_TILE_SIZE.y * (aRow + 0.5f),
					-0.05f);
				aTile.SetActive(aRow < aRows);

				tk2dButton aButton = aTile.GetComponent<tk2dButton>();
				aButton.viewCamera = lHUDCamera;
				aButton.ButtonPressedEvent += ItemTileButtonHandler;
				itemTileInfos[aButton] = aInfo;
				aCount++;
			}
		}
		areTilesBuilt = true;
	}

	/// <summary>
	/// Only the category's list stays active under the boss edit canvas. An item on trial is put
	/// away.
	/// </summary>
	private void SelectCategory(BossCustomizationCategory iCategory)
	{
		selectedCategory = iCategory;
		itemOnTrial = null;
		bossIcon.InitScript(bossCustomizationProfile);
		foreach (EnumBossCustomizationCategory aCategoryButton in categoryButtons)
		{
			aCategoryButton.TurnButtonTo(aCategoryButton.category == iCategory);
		}
		UIScrollList[] lScrollLists = HUD.instance.mainMenu.customizeBossScrollList;
		for (int i = 0; i < lScrollLists.Length; i++)
		{
			lScrollLists[i].gameObject.SetActive(i == (int)iCategory);
		}
		RefreshItemTiles();
	}

	/// <summary>
	/// Each tile shows its price unless owned, a lock above the player's level, a "new" badge for
	/// items not seen yet, and a mark on the item the boss wears or is trying on.
	/// </summary>
	private void RefreshItemTiles()
	{
		foreach (KeyValuePair<tk2dButton, BossCustomizationInfo> aPair in itemTileInfos)
		{
			BossCustomizationInfo aInfo = aPair.Value;
			if (aInfo.bossCustomizationCategory != selectedCategory)
			{
				continue;
			}
			Transform aTileTransform = aPair.Key.transform;
			GHTool.ChangeSprite(aTileTransform.Find("Icon").GetComponent<tk2dSprite>(), "bossItem" + aInfo.bossCustomizationCategory + GetItemName(aInfo));
			aTileTransform.Find("Price").GetComponent<SpriteText>().Text = aInfo.isBought ? string.Empty : GetPriceString(aInfo);
			aTileTransform.Find("Lock").gameObject.SetActive(!aInfo.isUnlocked);
			aTileTransform.Find("New").gameObject.SetActive(aInfo.isNew);
			aTileTransform.Find("Selected").gameObject.SetActive(aInfo == itemOnTrial || (itemOnTrial == null && IsWorn(aInfo)));
		}
		RefreshBuyButton();
	}

	private void ItemTileButtonHandler(tk2dButton iButton)
	{
		BossCustomizationInfo lInfo = itemTileInfos[iButton];
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		if (lInfo.isNew)
		{
			lInfo.IsNew(false);
			GameModel.instance.saveModel.SetNeedToSaveBossModel();
		}

		// The preview first shows the boss as saved, then the item on top of it.
		bossIcon.InitScript(bossCustomizationProfile);
		if (lInfo.isBought || IsFree(lInfo))
		{
			itemOnTrial = null;
			WearItem(lInfo);
		}
		else
		{
			itemOnTrial = lInfo;
			ShowOnIcon(lInfo);
			if (!lInfo.isUnlocked)
			{
				HUD.instance.OpenLockedCustomizationPanel(lInfo.levelToUnlock, lInfo.GetInstantDiamondBuyCost());
			}
		}
		RefreshItemTiles();
	}
	#endregion

	#region Buying
	private void RefreshBuyButton()
	{
		if (itemOnTrial == null)
		{
			buyButton.transform.localPosition = new Vector3(GHConst.POS_OFF_SCREEN.x, GHConst.POS_OFF_SCREEN.y, buyButton.transform.localPosition.z);
			return;
		}
		buyButton.transform.localPosition = buyButtonInPosition;
		buyButtonText.Text = Localization.GetLocalizedString("Buy") + " " + GetPriceString(itemOnTrial);
	}

	/// <summary>
	/// Buys the item on trial and puts it on the boss. The IAP model offers more coins or diamonds
	/// when the player is short.
	/// </summary>
	private void BuyButtonHandler(tk2dButton iButton)
	{
		if (itemOnTrial == null)
		{
			return;
		}
		BossCustomizationInfo lInfo = itemOnTrial;
		bool lIsDiamond = IsDiamondPrice(lInfo);
		float lCost = GetPrice(lInfo);

		if (!IAPModel.instance.CheckIfHaveEnoughToSpend(lIsDiamond, lCost, IAPConvertType.None, lInfo.bossCustomizationCategory.ToString()))
		{
			SoundManager.instance.PlaySound(SoundEnum.soundFail);
			return;
		}
		if (lIsDiamond)
		{
			GameModel.instance.SpendDiamonds(lCost);
		}
		else
		{
			GameModel.instance.SpendCoins(lCost);
		}
		SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
		lInfo.UnlockCustomization();
		lInfo.BuyCustomization();
		lInfo.IsNew(false);
		GameModel.instance.saveModel.SetNeedToSaveBossModel();

		itemOnTrial = null;
		WearItem(lInfo);
		RefreshItemTiles();
	}

	private bool IsFree(BossCustomizationInfo iInfo)
	{
		return iInfo.isUnlocked && iInfo.costCoin <= 0 && iInfo.costDiamond <= 0;
	}

	/// <summary>
	/// An item above the player's level can only be had now for diamonds.
	/// </summary>
	private bool IsDiamondPrice(BossCustomizationInfo iInfo)
	{
		return !iInfo.isUnlocked || iInfo.IsCostDiamonds();
	}

	private float GetPrice(BossCustomizationInfo iInfo)
	{
		if (!iInfo.isUnlocked)
		{
			return iInfo.GetInstantDiamondBuyCost();
		}
		return iInfo.IsCostDiamonds() ? iInfo.costDiamond : iInfo.costCoin;
	}

	private string GetPriceString(BossCustomizationInfo iInfo)
	{
		if (IsFree(iInfo))
		{
			return Localization.GetLocalizedString("FREE");
		}
		float lPrice = GetPrice(iInfo);
		return lPrice + " " + (IsDiamondPrice(iInfo) ? Localization.GetDiamondString(lPrice) : Localization.GetCoinString(lPrice));
	}
	#endregion

	#region Profile
	/// <summary>
	/// Puts the item on the profile being edited and shows it in the preview.
	/// </summary>
	private void WearItem(BossCustomizationInfo iInfo)
	{
		switch (iInfo.bossCustomizationCategory)
		{
		case BossCustomizationCategory.BossVoice:
			bossCustomizationProfile.UpdateVoice(iInfo.GetBossVoiceID());
			break;
		case BossCustomizationCategory.BossBase:
			bossCustomizationProfile.UpdateBossBase(iInfo.GetBossBaseID());
			break;
		case BossCustomizationCategory.Clothing:
			bossCustomizationProfile.UpdateClothing(iInfo.GetClothingID());
			break;
		case BossCustomizationCategory.Shoe:
			bossCustomizationProfile.UpdateShoes(iInfo.GetShoeID());
			break;
		case BossCustomizationCategory.Hair:
			bossCustomizationProfile.UpdateHair(iInfo.GetHairID());
			break;
		case BossCustomizationCategory.Beard:
			bossCustomizationProfile.UpdateBeard(iInfo.GetBeardID());
			break;
		case BossCustomizationCategory.Eye:
			bossCustomizationProfile.UpdateEye(iInfo.GetEyeID());
			break;
		case BossCustomizationCategory.Nose:
			bossCustomizationProfile.UpdateNose(iInfo.GetNoseID());
			break;
		case BossCustomizationCategory.Mouth:
			bossCustomizationProfile.UpdateMouth(iInfo.GetMouthID());
			break;
		case BossCustomizationCategory.Hat:
			bossCustomizationProfile.UpdateHat(iInfo.GetHatID());
			break;
		case BossCustomizationCategory.Glasses:
			bossCustomizationProfile.UpdateGlasses(iInfo.GetGlassesID());
			break;
		}
		GameModel.instance.saveModel.SetNeedToSaveBossModel();
		bossIcon.InitScript(bossCustomizationProfile);

		// The boss waiting aside in the play scene wears it too.
		BossScript lBoss = PlayScene.instance.GetCurrentBoss();
		if (lBoss != null)
		{
			lBoss.SetBossCustomization(bossCustomizationProfile);
		}
	}

	/// <summary>
	/// Shows the item on the preview only; the voice has nothing to show.
	/// </summary>
	private void ShowOnIcon(BossCustomizationInfo iInfo)
	{
		switch (iInfo.bossCustomizationCategory)
		{
		case BossCustomizationCategory.BossBase:
			bossIcon.ShowAllBaseLWF(iInfo.GetBossBaseID());
			break;
		case BossCustomizationCategory.Clothing:
			bossIcon.ShowClothesLWF(iInfo.GetClothingID());
			break;
		case BossCustomizationCategory.Shoe:
			bossIcon.ShowShoesLWF(iInfo.GetShoeID());
			break;
		case BossCustomizationCategory.Hair:
			bossIcon.ShowHairLWF(iInfo.GetHairID());
			break;
		case BossCustomizationCategory.Beard:
			bossIcon.ShowBeardLWF(iInfo.GetBeardID());
			break;
		case BossCustomizationCategory.Eye:
			bossIcon.ShowEyeLWF(iInfo.GetEyeID());
			bossIcon.ShowEyeBrowLWF(iInfo.GetEyeID());
			break;
		case BossCustomizationCategory.Nose:
			bossIcon.ShowNoseLWF(iInfo.GetNoseID());
			break;
		case BossCustomizationCategory.Mouth:
			bossIcon.ShowMouthLWF(iInfo.GetMouthID());
			break;
		case BossCustomizationCategory.Hat:
			bossIcon.ShowHatLWF(iInfo.GetHatID());
			break;
		case BossCustomizationCategory.Glasses:
			bossIcon.ShowGlassesLWF(iInfo.GetGlassesID());
			break;
		}
	}

	private bool IsWorn(BossCustomizationInfo iInfo)
	{
		switch (iInfo.bossCustomizationCategory)
		{
		case BossCustomizationCategory.BossVoice:
			return bossCustomizationProfile.bossVoiceID == iInfo.GetBossVoiceID();
		case BossCustomizationCategory.BossBase:
			return bossCustomizationProfile.bossBaseID == iInfo.GetBossBaseID();
		case BossCustomizationCategory.Clothing:
			return bossCustomizationProfile.clothingID == iInfo.GetClothingID();
		case BossCustomizationCategory.Shoe:
			return bossCustomizationProfile.shoeID == iInfo.GetShoeID();
		case BossCustomizationCategory.Hair:
			return bossCustomizationProfile.hairID == iInfo.GetHairID();
		case BossCustomizationCategory.Beard:
			return bossCustomizationProfile.beardID == iInfo.GetBeardID();
		case BossCustomizationCategory.Eye:
			return bossCustomizationProfile.eyeID == iInfo.GetEyeID();
		case BossCustomizationCategory.Nose:
			return bossCustomizationProfile.noseID == iInfo.GetNoseID();
		case BossCustomizationCategory.Mouth:
			return bossCustomizationProfile.mouthID == iInfo.GetMouthID();
		case BossCustomizationCategory.Hat:
			return bossCustomizationProfile.hatID == iInfo.GetHatID();
		case BossCustomizationCategory.Glasses:
			return bossCustomizationProfile.glassesID == iInfo.GetGlassesID();
		}
		return false;
	}

	private string GetItemName(BossCustomizationInfo iInfo)
	{
		switch (iInfo.bossCustomizationCategory)
		{
		case BossCustomizationCategory.BossVoice:
			return iInfo.GetBossVoiceID().ToString();
		case BossCustomizationCategory.BossBase:
			return iInfo.GetBossBaseID().ToString();
		case BossCustomizationCategory.Clothing:
			return iInfo.GetClothingID().ToString();
		case BossCustomizationCategory.Shoe:
			return iInfo.GetShoeID().ToString();
		case BossCustomizationCategory.Hair:
			return iInfo.GetHairID().ToString();
		case BossCustomizationCategory.Beard:
			return iInfo.GetBeardID().ToString();
		case BossCustomizationCategory.Eye:
			return iInfo.GetEyeID().ToString();
		case BossCustomizationCategory.Nose:
			return iInfo.GetNoseID().ToString();
		case BossCustomizationCategory.Mouth:
			return iInfo.GetMouthID().ToString();
		case BossCustomizationCategory.Hat:
			return iInfo.GetHatID().ToString();
		case BossCustomizationCategory.Glasses:
			return iInfo.GetGlassesID().ToString();
		}
		return string.Empty;
	}
	#endregion

	#region Buttons
	private void CategoryButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		SelectCategory(iButton.GetComponent<EnumBossCustomizationCategory>().category);
	}

	private void DoneButtonHandler(tk2dButton iButton)
	{
		HUD.instance.CloseBossCustomizationMenu();
	}
	#endregion
}
