/*
 * Shows a sales prompt on the shared panel base. Start runs the base setup, then fills the
 * localized title, description and Shop button text; the yes button opens the main menu's Store
 * tab before running the base handler.
 */
using UnityEngine;

public class IAPSalesPanelScript : PanelScript 
{
	protected override void Start()
	{	
		base.Start();
		
		SetLocalization();
	}

	
	
	protected void SetLocalization()
	{
		SetTitle(Localization.GetLocalizedString("Special Sales! Amazing Pets!"));
		SetDescription(GHConst.EZ_TEXT_WHITE + GHTool.ReplaceStringInString(Localization.GetLocalizedString("Get Off the pets for 50% Off!"), "[50%]", "50%"));
		
		FontModel fontModel = GameModel.instance.fontModel;
		fontModel.SetAlertPanelOkayFont(yesButtonText);
		
		SetYesButtonText(Localization.GetLocalizedString("  Shop!  "));

	}
	
	protected override void YesButtonHandler(tk2dButton iButton)
	{	
		HUD.instance.OpenMainMenuToTab(HUDTab.Store);
			


		base.YesButtonHandler(iButton);
	}
	


	
}
