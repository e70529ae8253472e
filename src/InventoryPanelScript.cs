/*
 * Builds and runs a grid of weapon-part tiles with a detail area for buying and selling the
 * selected part. InitInventoryPanelScript clones a tile template for each part ID from 1 up, lays
 * the tiles out five to a row and wires their buttons. Start wires the close, buy and sell buttons
 * and language updates. Selecting a tile stores its ID in currentSelectedWeaponPartID, which buy,
 * sell and UpdateLanguage then act on. Count-change notifications keep the tile and detail counts
 * current.
 */
using UnityEngine;

public class InventoryPanelScript:PanelScript
{
	public SpriteText 							titleText;
	public tk2dButton							closeButton;
	public tk2dButton							darkScreenButton;
	public tk2dSprite							highlighterSprite;
	
	
	public GameObject							inventoryWeaponPartGO;
		
		
	public tk2dSprite							currentPartSprite;
	public SpriteText							currentPartNameText;
	public SpriteText							currentPartOwnCountText;
	public tk2dButton							buyButton;
	public SpriteText							buyDiamondPriceText;
	public SpriteText							buyLabel;
	
	public tk2dButton							sellButton;
	public SpriteText							sellCoinPriceText;
	public SpriteText							sellLabel;

	
	
	/// <summary>
	/// Indexed by weapon part ID. Slot 0 is never filled because the build loop starts at 1, and a
	/// slot stays null when its part info is missing.
	/// </summary>
	private InventoryWeaponPart[]				inventoryWeaponParts;
	/// <summary>
	/// Set by HighlightHelper; buy, sell and UpdateLanguage all act on whichever tile was last
	/// selected.
	/// </summary>
	private WeaponPartID						currentSelectedWeaponPartID;
	
	
	/// <summary>
	/// Each call clones a full tile set and adds another count-change subscription, so it needs to
	/// run once per panel.
	/// </summary>
	public void InitInventoryPanelScript()
	{
		inventoryWeaponParts = new InventoryWeaponPart[GHConst.WEAPON_PART_ID_COUNT];
		
		Camera hudCamera = HUD.instance.hudCamera;
		
		float basePartPosX = -0.956f;
		float basePartPosY = 0.415f;
		
		float offsetX = 0.35f;
		float offsetY = 0.33f;
		
		float partPosX = basePartPosX;
		float partPosY = basePartPosY;
		
		for (int i = 1; i < GHConst.WEAPON_PART_ID_COUNT; i++)
		{
			
			GameObject partGO = Instantiate(inventoryWeaponPartGO) as GameObject;
			
			InventoryWeaponPart inventoryWeaponPartComp = partGO.GetComponent<InventoryWeaponPart>();
			
			
			partGO.transform.parent = transform;
			
			// The grid is five tiles wide. For example, i = 7 gives tileIndex 6, which is row 1,
			// column 1: x = -0.956 + 0.35 = -0.606, and y stays at row 1's 0.085.
			int tileIndex = i - 1;
			
			if (tileIndex % 5 == 0)
			{
				partPosX = basePartPosX;
				// A new row starts every fifth tile. tileIndex / 5 is always a whole number here,
				// so each row drops by exactly offsetY.
				partPosY = basePartPosY - offsetY * (tileIndex / 5f);
			}
			else
			{
				// Within a row, x steps by offsetX per column, while y keeps the value set when
				// the row began.
				partPosX = basePartPosX + offsetX * (tileIndex % 5);
			}
			
			inventoryWeaponPartComp.transform.localPosition = new Vector3(partPosX, partPosY, -0.2f);
			
			// The tile buttons are clones, so each one is given the HUD camera and the shared
			// press handler here.
			inventoryWeaponPartComp.partButton.viewCamera = hudCamera;
			
			inventoryWeaponPartComp.partButton.ButtonPressedEvent += PartButtonHandler;
			
			
			WeaponPartInfo info = GameModel.instance.weaponModel.GetWeaponPartInfo((WeaponPartID)i);
			
			
			// A missing part still leaves a visible tile, but its ID is never set and it is not
			// stored in the array.
			if (info == null)
			{
				Debug.LogError("Weapon Part:" + i + " is missing!");
			}
			else
			{
				inventoryWeaponPartComp.weaponPartID = info.weaponPartID;
				inventoryWeaponPartComp.partCountText.Text = info.count + string.Empty;
				GHTool.ChangeSprite(inventoryWeaponPartComp.partSprite,"inventory"+info.weaponPartID);
				
				// Stored under the ID from the info rather than under i, and every later lookup by
				// ID depends on this.
				inventoryWeaponParts[(int)info.weaponPartID] = inventoryWeaponPartComp;
			}
			
		}
		
		// The template is hidden only after all clones are made, so every clone is copied from an
		// active object.
		inventoryWeaponPartGO.SetActive(false);
		
		// This static delegate outlives the panel; OnDestroy removes the same handler.
		WeaponPartInfo.weaponPartCountChangedDelegate += WeaponPartCountChangedHandler;	
		
	}
	
	private void Start()
	{
		Camera hudCamera = HUD.instance.hudCamera;

		closeButton.viewCamera = hudCamera;
		darkScreenButton.viewCamera = hudCamera;
		buyButton.viewCamera  = hudCamera;
		sellButton.viewCamera = hudCamera;
		
		closeButton.ButtonPressedEvent += CloseButtonHandler;
		
		darkScreenButton.ButtonPressedEvent += CloseButtonHandler;
		
		buyButton.ButtonPressedEvent += BuyButtonHandler;
		
		sellButton.ButtonPressedEvent += SellButtonHandler;
		
		GameModel.changedLanguageDelegate += UpdateLanguage;

		UpdateLanguage(GameModel.language);
	}
	
		
	public void Highlight(WeaponPartID iWeaponPartID)
	{
		HighlightHelper(GameModel.instance.weaponModel.GetWeaponPartInfo(iWeaponPartID));
	}
	
	
	private void HighlightHelper(WeaponPartInfo iWeaponPartInfo)
	{
		// The ID is recorded before the range check, so an out-of-range ID still becomes the
		// selection even though nothing else updates.
		currentSelectedWeaponPartID = iWeaponPartInfo.weaponPartID;
		
		if ((int)iWeaponPartInfo.weaponPartID >= inventoryWeaponParts.Length)
		{
			return;
		}
		
		Vector3 partButtonPos = inventoryWeaponParts[(int)iWeaponPartInfo.weaponPartID].partButton.transform.position;
		
		partButtonPos.x += 0.006f;
		
		highlighterSprite.transform.position = partButtonPos;
		
		
		currentPartNameText.Text = iWeaponPartInfo.GetDisplayName();
		
		currentPartOwnCountText.Text = iWeaponPartInfo.count+ string.Empty;
		
		GHTool.ChangeSprite(currentPartSprite,"inventory"+iWeaponPartInfo.weaponPartID);
		
		buyDiamondPriceText.Text = iWeaponPartInfo.GetWeaponPartDiamondCost() + string.Empty;
		
		sellCoinPriceText.Text = iWeaponPartInfo.sellPrice + string.Empty;
		
	}
	
	
	
	private void OnDestroy()
	{
		GameModel.changedLanguageDelegate -= UpdateLanguage;
		WeaponPartInfo.weaponPartCountChangedDelegate -= WeaponPartCountChangedHandler;
	}
	
	
	
	private void PartButtonHandler(tk2dButton iButton)
	{
		WeaponPartID weaponPartID = iButton.GetComponent<InventoryWeaponPart>().weaponPartID;
		
		WeaponPartInfo info = GameModel.instance.weaponModel.GetWeaponPartInfo(weaponPartID);
		
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		
		HighlightHelper(info);
	}
	

	private void BuyButtonHandler(tk2dButton iButton)
	{
		// The model decides whether the purchase goes through, and on failure nothing on screen
		// changes. On success the tile count is reread from the model rather than incremented
		// here.
		bool success = GameModel.instance.weaponModel.BuyWeaponPart(currentSelectedWeaponPartID);
		
		if(success)
		{
			SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
			
			inventoryWeaponParts[(int)currentSelectedWeaponPartID].partCountText.Text =
				GameModel.instance.weaponModel.GetWeaponPartCount(currentSelectedWeaponPartID) + string.Empty;
		}
		else
		{
		}
	}
	
	private void SellButtonHandler(tk2dButton iButton)
	{	
		
		WeaponPartInfo info = GameModel.instance.weaponModel.GetWeaponPartInfo(currentSelectedWeaponPartID);
		
		// Selling is skipped when none are owned. The sound plays before the sale, and the tile
		// count is then reread from the model.
		if (info.count > 0)
		{
			SoundManager.instance.PlaySound(SoundEnum.soundPurchase);
			
			GameModel.instance.weaponModel.SellWeaponPart(currentSelectedWeaponPartID);
			
			inventoryWeaponParts[(int)currentSelectedWeaponPartID].partCountText.Text =
				GameModel.instance.weaponModel.GetWeaponPartCount(currentSelectedWeaponPartID) + string.Empty;
		}
		else
		{
		} 
	}
	
	
	private void CloseButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		// Both the close button and the dark backdrop only deactivate the panel, so its
		// subscriptions stay in place until the object is destroyed.
		gameObject.SetActive(false);
	}
	
	
	
	
	private void WeaponPartCountChangedHandler(WeaponPartID iWeaponPartID, int iCount)
	{
		// Counts pushed from WeaponPartInfo update the tile, and they update the detail count only
		// when that part is selected.
		inventoryWeaponParts[(int)iWeaponPartID].partCountText.Text = iCount + string.Empty;
		if (iWeaponPartID == currentSelectedWeaponPartID)
		{
			currentPartOwnCountText.Text = iCount + string.Empty;
		}
	}
	
	
	
	public void UpdateLanguage(Language iLanguage)
	{
		// Labels are blanked, their fonts are switched, and then they are refilled with localized
		// text. The part name is refilled only for a real selection and otherwise stays empty.
		titleText.Text = string.Empty;	
		
		buyLabel.Text = string.Empty;
		sellLabel.Text = string.Empty;
		
		currentPartNameText.Text = string.Empty;
		
		FontModel fontModel = GameModel.instance.fontModel;
		
		fontModel.SetInventoryPanelTitleFont(titleText);
		fontModel.SetInventoryPanelBuySellFont(buyLabel);
		fontModel.SetInventoryPanelBuySellFont(sellLabel);
		fontModel.SetInventoryPanelTitleFont(currentPartNameText);
		
		titleText.Text = Localization.GetLocalizedString("Inventory");
		
		buyLabel.Text = Localization.GetLocalizedString("Buy");
		sellLabel.Text = Localization.GetLocalizedString("Sell");
		
		WeaponPartInfo info = GameModel.instance.weaponModel.GetWeaponPartInfo(currentSelectedWeaponPartID);
		
		if (info != null && info.weaponPartID != WeaponPartID.NOT_USED)
		{
			currentPartNameText.Text = info.GetDisplayName();	
		}
	}
}
