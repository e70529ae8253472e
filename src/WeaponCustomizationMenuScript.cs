using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The weapon customization menu that slides in beside the play area: the weapon in hand with its
/// name, and its skins in four tabs (one per SkinCategory). A tap on a skin puts it on the weapon,
/// which the weapon's manager picks up on its next action; a skin above the player's level shows
/// at which level it unlocks, and the narrator announces the skins a level-up unlocks. Below the
/// skins are the parts the weapon is built from, with the counts the player owns; a part or the
/// inventory button opens the parts inventory.
/// </summary>
public class WeaponCustomizationMenuScript : MonoBehaviour
{
	public tk2dSprite weaponIcon;
	public SpriteText weaponNameText;
	/// <summary>
	/// One button per SkinCategory, in the enum's order, each with a tk2dSprite named
	/// menuSkinCategory&lt;category&gt;On/Off.
	/// </summary>
	public tk2dButton[] skinCategoryButtons;
	public UIScrollList skinScrollList;
	public GameObject prefabSkinMenuItem;
	public tk2dButton closeButton;
	/// <summary>
	/// One slot per recipe part (a tk2dButton, a tk2dSprite and a "Count" SpriteText child); the
	/// slots beyond the current weapon's recipe are hidden.
	/// </summary>
	public EnumWeaponPart[] partSlots;
	public tk2dButton inventoryButton;

	private readonly Vector2 SKIN_TILE_SIZE = new Vector2(0.3f, 0.27f);

	private WeaponID currentWeaponID = WeaponID.None;
	private SkinCategory selectedSkinCategory = SkinCategory.Color;
	private bool areTilesBuilt = false;

	private Dictionary<tk2dButton, SkinInfo> skinTileInfos = new Dictionary<tk2dButton, SkinInfo>();
	private Dictionary<SkinCategory, List<GameObject>> skinTiles = new Dictionary<SkinCategory, List<GameObject>>();
	private SkinModel subscribedSkinModel;

	#region Unity messages
	void Start()
	{
		Camera lHUDCamera = HUD.instance.hudCamera;
		foreach (tk2dButton aButton in skinCategoryButtons)
		{
			aButton.viewCamera = lHUDCamera;
			aButton.ButtonPressedEvent += SkinCategoryButtonHandler;
		}
		closeButton.viewCamera = lHUDCamera;
		closeButton.ButtonPressedEvent += CloseButtonHandler;
		foreach (EnumWeaponPart aPartSlot in partSlots)
		{
			tk2dButton aButton = aPartSlot.GetComponent<tk2dButton>();
			aButton.viewCamera = lHUDCamera;
			aButton.ButtonPressedEvent += PartSlotButtonHandler;
		}
		inventoryButton.viewCamera = lHUDCamera;
		inventoryButton.ButtonPressedEvent += InventoryButtonHandler;

		BuildSkinTiles();
		SelectSkinCategory(selectedSkinCategory);
		RefreshPartSlots();

		subscribedSkinModel = GameModel.instance.skinModel;
		subscribedSkinModel.skinUnlockedDelegate += SkinUnlockedHandler;
		WeaponPartInfo.weaponPartCountChangedDelegate += WeaponPartCountChangedHandler;
	}

	void OnDestroy()
	{
		if (subscribedSkinModel != null)
		{
			subscribedSkinModel.skinUnlockedDelegate -= SkinUnlockedHandler;
		}
		WeaponPartInfo.weaponPartCountChangedDelegate -= WeaponPartCountChangedHandler;
	}
	#endregion

	/// <summary>
	/// Shows the weapon now in hand; HUD calls this each time the menu opens.
	/// </summary>
	public void SwitchWeaponIconTo(WeaponID iWeaponID)
	{
		currentWeaponID = iWeaponID;
		WeaponInfo lWeaponInfo = GameModel.instance.GetWeaponInfo(iWeaponID);

		GHTool.ChangeSprite(weaponIcon, "weaponIcon" + iWeaponID);
		weaponNameText.Text = lWeaponInfo != null ? Localization.GetLocalizedString(lWeaponInfo.GetWeaponEnglishName()) : string.Empty;
		RefreshSkinTiles();
		RefreshPartSlots();
	}

	#region Skin tiles
	/// <summary>
	/// Skins for players of 17 and over are only offered in the rated-R build.
	/// </summary>
	private void BuildSkinTiles()
	{
		Camera lHUDCamera = HUD.instance.hudCamera;
		foreach (SkinCategory aSkinCategory in System.Enum.GetValues(typeof(SkinCategory)))
		{
			List<GameObject> aTiles = new List<GameObject>();
			foreach (SkinInfo aSkinInfo in GameModel.instance.skinModel.GetSkinList(aSkinCategory))
			{
				if (aSkinInfo.isSeventeenPlus && !GameModel.IsRatedR())
				{
					continue;
				}
				GameObject aTile = Instantiate(prefabSkinMenuItem) as GameObject;
				aTile.name = "SkinMenuItem" + aSkinInfo.skinID;
				aTile.transform.parent = skinScrollList.transform;
				tk2dButton aButton = aTile.GetComponent<tk2dButton>();
				aButton.viewCamera = lHUDCamera;
				aButton.ButtonPressedEvent += SkinTileButtonHandler;
				skinTileInfos[aButton] = aSkinInfo;
				aTiles.Add(aTile);
			}
			skinTiles[aSkinCategory] = aTiles;
		}
		areTilesBuilt = true;
		RefreshSkinTiles();
	}

	private void SelectSkinCategory(SkinCategory iSkinCategory)
	{
		selectedSkinCategory = iSkinCategory;
		for (int i = 0; i < skinCategoryButtons.Length; i++)
		{
			tk2dSprite aSprite = skinCategoryButtons[i].GetComponent<tk2dSprite>();
			if (aSprite != null)
			{
				GHTool.ChangeSprite(aSprite, "menuSkinCategory" + (SkinCategory)i + (i == (int)iSkinCategory ? "On" : "Off"));
			}
		}

		// The tiles of the other tabs are hidden; the tab's tiles fill the list in rows and those
		// that do not fit in the viewable area stay hidden.
		Vector2 lArea = skinScrollList.viewableArea;
		int lColumns = Mathf.Max(1, Mathf.FloorToInt(lArea.x / SKIN_TILE_SIZE.x + 0.001f));
		int lRows = Mathf.Max(1, Mathf.FloorToInt(lArea.y / SKIN_TILE_SIZE.y + 0.001f));
		foreach (KeyValuePair<SkinCategory, List<GameObject>> aPair in skinTiles)
		{
			for (int i = 0; i < aPair.Value.Count; i++)
			{
				GameObject aTile = aPair.Value[i];
				if (aPair.Key != iSkinCategory)
				{
					aTile.SetActive(false);
					continue;
				}
				int aColumn = i % lColumns;
				int aRow = i / lColumns;
				aTile.transform.localPosition = new Vector3(
					-lArea.x * 0.5f + SKIN_TILE_SIZE.x * (aColumn + 0.5f),
					lArea.y * 0.5f - SKIN_TILE_SIZE.y * (aRow + 0.5f),
					-0.05f);
				aTile.SetActive(aRow < lRows);
			}
		}
	}

	/// <summary>
	/// Each tile shows the skin's name, a lock while the player's level is too low, and a mark on
	/// the skin the weapon wears.
	/// </summary>
	private void RefreshSkinTiles()
	{
		if (!areTilesBuilt)
		{
			return;
		}
		WeaponInfo lWeaponInfo = currentWeaponID != WeaponID.None ? GameModel.instance.GetWeaponInfo(currentWeaponID) : null;
		foreach (KeyValuePair<tk2dButton, SkinInfo> aPair in skinTileInfos)
		{
			Transform aTileTransform = aPair.Key.transform;
			SkinInfo aSkinInfo = aPair.Value;
			aTileTransform.Find("Name").GetComponent<SpriteText>().Text = Localization.GetLocalizedString(aSkinInfo.skinName);
			GHTool.ChangeSprite(aTileTransform.Find("Icon").GetComponent<tk2dSprite>(), "skinIcon" + aSkinInfo.skinID);
			aTileTransform.Find("Lock").gameObject.SetActive(aSkinInfo.IsSkinLocked());
			aTileTransform.Find("Selected").gameObject.SetActive(lWeaponInfo != null && lWeaponInfo.skinID == aSkinInfo.skinID);
		}
	}

	private void SkinTileButtonHandler(tk2dButton iButton)
	{
		SkinInfo lSkinInfo = skinTileInfos[iButton];
		if (lSkinInfo.IsSkinLocked())
		{
			SoundManager.instance.PlaySound(SoundEnum.soundFail);
			HUD.instance.OpenLockedCustomizationPanel(lSkinInfo.levelToUnlock, 0f);
			return;
		}

		WeaponInfo lWeaponInfo = GameModel.instance.GetWeaponInfo(currentWeaponID);
		if (lWeaponInfo == null)
		{
			return;
		}
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		lWeaponInfo.SetSkinID(lSkinInfo.skinID);
		GameModel.instance.saveModel.SetNeedToSaveWeaponModel();
		RefreshSkinTiles();
	}

	/// <summary>
	/// A level-up reached the level of these skins: the narrator names them and their tiles unlock.
	/// </summary>
	private void SkinUnlockedHandler(SkinID iSkinID)
	{
		// A skin model left over from an earlier world (not destroyed) still hears the level-ups.
		if (subscribedSkinModel != GameModel.instance.skinModel)
		{
			return;
		}
		SkinInfo lSkinInfo = subscribedSkinModel.GetSkinInfo(iSkinID);
		if (lSkinInfo.isSeventeenPlus && !GameModel.IsRatedR())
		{
			return;
		}
		HUD.instance.narrator.PlayMessage(Localization.GetLocalizedString("New skin unlocked:") + " " + Localization.GetLocalizedString(lSkinInfo.skinName) + "!");
		RefreshSkinTiles();
	}
	#endregion

	#region Parts
	private void RefreshPartSlots()
	{
		for (int i = 0; i < partSlots.Length; i++)
		{
			WeaponPartID aWeaponPartID = currentWeaponID != WeaponID.None ? GameModel.instance.GetWeaponPartID(currentWeaponID, i) : WeaponPartID.NOT_USED;
			EnumWeaponPart aPartSlot = partSlots[i];
			aPartSlot.gameObject.SetActive(aWeaponPartID != WeaponPartID.NOT_USED);
			if (aWeaponPartID == WeaponPartID.NOT_USED)
			{
				continue;
			}
			aPartSlot.weaponPartID = aWeaponPartID;
			GHTool.ChangeSprite(aPartSlot.GetComponent<tk2dSprite>(), "inventory" + aWeaponPartID);
			aPartSlot.transform.Find("Count").GetComponent<SpriteText>().Text = GameModel.instance.weaponModel.GetWeaponPartCount(aWeaponPartID) + string.Empty;
		}
	}

	private void WeaponPartCountChangedHandler(WeaponPartID iWeaponPartID, int iCount)
	{
		RefreshPartSlots();
	}

	private void PartSlotButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		HUD.instance.panelModel.CreateInventoryPanel(iButton.GetComponent<EnumWeaponPart>().weaponPartID);
	}

	private void InventoryButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		HUD.instance.panelModel.CreateInventoryPanel(WeaponPartID.NOT_USED);
	}
	#endregion

	#region Buttons
	private void SkinCategoryButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		SelectSkinCategory((SkinCategory)System.Array.IndexOf(skinCategoryButtons, iButton));
	}

	private void CloseButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		HUD.instance.CloseWeaponCustomizationMenu();
	}
	#endregion
}
