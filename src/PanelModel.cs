using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puts pop-up panels on the HUD: any panel prefab, the alert and confirmation panels with their
/// yes and no delegates, the level-up panel, the locked customization panel and the funding
/// panel (not enough coins or diamonds). Each new panel goes 1 unit nearer to the HUD camera than
/// the panels still open, and in front of the loading overlay.
/// </summary>
public class PanelModel : MonoBehaviour
{
	public GameObject prefabAlertPanel;
	public GameObject prefabConfirmationPanel;
	public GameObject prefabLevelUpPanel;
	public GameObject prefabLockedCustomizationPanel;
	public GameObject prefabFundingPanel;
	public GameObject prefabIAPSalesPanel;
	public GameObject prefabInventoryPanel;

	/// <summary>
	/// The loading overlay sits at z -45, so the first panel at -50 is in front of it.
	/// </summary>
	private const float FIRST_PANEL_Z = -50f;
	private const float PANEL_Z_STEP = 1f;

	private List<GameObject> openPanels = new List<GameObject>();

	/// <summary>
	/// The inventory closes by hiding itself, so it is made once and shown again.
	/// </summary>
	private InventoryPanelScript inventoryPanel;
	private int lastLevelUpPanelLevel = 0;

	#region Panels
	public GameObject CreatePanel(GameObject iPanelPrefab)
	{
		if (iPanelPrefab == null)
		{
			Debug.LogError("PanelModel.CreatePanel: no panel prefab");
			return null;
		}

		// Panels that have been closed since are dropped, so the depth does not keep growing.
		openPanels.RemoveAll(aPanel => aPanel == null);

		GameObject lPanelGO = Instantiate(iPanelPrefab) as GameObject;
		lPanelGO.transform.parent = HUD.instance.transform;
		lPanelGO.transform.localPosition = new Vector3(0f, 0f, FIRST_PANEL_Z - PANEL_Z_STEP * openPanels.Count);
		openPanels.Add(lPanelGO);

		return lPanelGO;
	}

	public PanelScript CreateAlertPanel(string iTitle, string iDescription)
	{
		return CreateAlertPanel(null, null, iTitle, iDescription);
	}

	/// <summary>
	/// The alert has one text button (yes, "OK"); its no button is the close cross.
	/// </summary>
	public PanelScript CreateAlertPanel(PanelScript.PanelButtonDelegate iYesButtonDelegate, PanelScript.PanelButtonDelegate iNoButtonDelegate, string iTitle, string iDescription)
	{
		PanelScript lPanelScript = CreatePanelScript(prefabAlertPanel);
		lPanelScript.yesButtonDelegate += iYesButtonDelegate;
		lPanelScript.noButtonDelegate += iNoButtonDelegate;

		SetFonts(lPanelScript);
		lPanelScript.SetTitle(iTitle);
		lPanelScript.SetDescription(iDescription);
		lPanelScript.SetYesButtonText(Localization.GetLocalizedString(91));

		return lPanelScript;
	}

	/// <summary>
	/// A yes/no question. The third delegate is told when the player taps beside the panel.
	/// </summary>
	public PanelScript CreateConfirmationPanel(PanelScript.PanelButtonDelegate iYesButtonDelegate, PanelScript.PanelButtonDelegate iNoButtonDelegate, PanelScript.PanelButtonDelegate iBigCloseButtonDelegate, string iTitle, string iDescription)
	{
		PanelScript lPanelScript = CreatePanelScript(prefabConfirmationPanel);
		lPanelScript.yesButtonDelegate += iYesButtonDelegate;
		lPanelScript.noButtonDelegate += iNoButtonDelegate;
		lPanelScript.bigCloseButtonDelegate += iBigCloseButtonDelegate;

		SetFonts(lPanelScript);
		lPanelScript.SetTitle(iTitle);
		lPanelScript.SetDescription(iDescription);
		lPanelScript.SetYesButtonText(Localization.GetLocalizedString(55));
		lPanelScript.SetNoButtonText(Localization.GetLocalizedString(92));

		return lPanelScript;
	}

	/// <summary>
	/// The panel's own LevelUpPanelScript shows the new rank and level and grants the reward.
	/// </summary>
	public void CreateLevelUpPanel()
	{
		// The panel grants the reward of the level reached, so a level gets one panel, however
		// many listeners report the same level-up.
		int lLevel = GameModel.instance.playerModel.playerInfo.GetLevel();
		if (lLevel == lastLevelUpPanelLevel)
		{
			return;
		}
		lastLevelUpPanelLevel = lLevel;
		CreatePanel(prefabLevelUpPanel);
	}

	/// <summary>
	/// Announces the IAP sale; its yes button opens the Store tab.
	/// </summary>
	public IAPSalesPanelScript CreateIAPSalesPanel()
	{
		return CreatePanel(prefabIAPSalesPanel).GetComponent<IAPSalesPanelScript>();
	}

	/// <summary>
	/// Shows the parts inventory in front of the open panels with iWeaponPartID selected (NOT_USED
	/// selects the first part).
	/// </summary>
	public InventoryPanelScript CreateInventoryPanel(WeaponPartID iWeaponPartID)
	{
		if (inventoryPanel == null)
		{
			inventoryPanel = CreatePanel(prefabInventoryPanel).GetComponent<InventoryPanelScript>();
			inventoryPanel.InitInventoryPanelScript();
		}
		else
		{
			openPanels.RemoveAll(aPanel => aPanel == null || aPanel == inventoryPanel.gameObject || !aPanel.activeSelf);
			inventoryPanel.transform.localPosition = new Vector3(0f, 0f, FIRST_PANEL_Z - PANEL_Z_STEP * openPanels.Count);
			openPanels.Add(inventoryPanel.gameObject);
			inventoryPanel.gameObject.SetActive(true);
		}

		if (iWeaponPartID == WeaponPartID.NOT_USED)
		{
			iWeaponPartID = (WeaponPartID)1;
		}
		inventoryPanel.Highlight(iWeaponPartID);
		return inventoryPanel;
	}

	/// <summary>
	/// Tells the player at which level a customization unlocks and what it costs in diamonds to
	/// take it now. Its no button ("Don't show again") turns these notices off, which the game
	/// saves; while they are off nothing is shown and null is returned.
	/// </summary>
	public PanelScript CreateLockedCustomizationPanel(int iLevel, float iDiamondCost)
	{
		if (!GameModel.showLockedCustomizationPanel)
		{
			return null;
		}

		PanelScript lPanelScript = CreatePanelScript(prefabLockedCustomizationPanel);
		lPanelScript.parameter1 = iLevel;
		lPanelScript.parameter2 = iDiamondCost;
		lPanelScript.noButtonDelegate += DoNotShowLockedCustomizationPanelHandler;

		string lDescription = Localization.GetLocalizedString("Unlocks at level") + " " + iLevel + ".";
		if (iDiamondCost > 0)
		{
			lDescription += "\n" + Localization.GetLocalizedString("Unlock it now for") + " " + iDiamondCost + " " + Localization.GetDiamondString(iDiamondCost) + "!";
		}

		SetFonts(lPanelScript);
		lPanelScript.SetTitle(Localization.GetLocalizedString("Locked!"));
		lPanelScript.SetDescription(lDescription);
		lPanelScript.SetYesButtonText(Localization.GetLocalizedString(91));
		lPanelScript.SetNoButtonText(Localization.GetLocalizedString("Don't show again"));

		return lPanelScript;
	}

	/// <summary>
	/// Offers the player who is short of coins or diamonds a pack to buy; iAmountNeeded is the
	/// shortfall, and the convert type and note say what the purchase is then spent on.
	/// </summary>
	public FundingPanelScript CreateFundingPanel(bool iIsDiamond, float iAmountNeeded, IAPConvertType iIAPConvertType, string iIAPConvertNote)
	{
		FundingPanelScript lFundingPanelScript = CreatePanel(prefabFundingPanel).GetComponent<FundingPanelScript>();
		lFundingPanelScript.InitPanel(iIsDiamond, iAmountNeeded, iIAPConvertType, iIAPConvertNote);
		return lFundingPanelScript;
	}
	#endregion

	private PanelScript CreatePanelScript(GameObject iPanelPrefab)
	{
		return CreatePanel(iPanelPrefab).GetComponent<PanelScript>();
	}

	private void SetFonts(PanelScript iPanelScript)
	{
		FontModel lFontModel = GameModel.instance.fontModel;
		lFontModel.SetAlertPanelTitleFont(iPanelScript.title);
		lFontModel.SetAlertPanelDescriptionFont(iPanelScript.description);
		lFontModel.SetAlertPanelOkayFont(iPanelScript.yesButtonText);
		lFontModel.SetAlertPanelCancelFont(iPanelScript.noButtonText);
	}

	private void DoNotShowLockedCustomizationPanelHandler(PanelScript iPanelScript)
	{
		// GameModel's settings, this flag among them, are written with every save.
		GameModel.showLockedCustomizationPanel = false;
	}
}
