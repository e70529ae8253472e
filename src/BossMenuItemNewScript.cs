/*
 * Translates a boss-menu button's label, forwards taps to a callback the caller supplies, and,
 * after SetNewBossButton is called, resets the label's font and text when the language changes.
 */
using UnityEngine;

public class BossMenuItemNewScript : MonoBehaviour 
{
	bool isNewBossButton;
	public SpriteText displayName;
	public UIButton clickArea;
	public BossMenuItemNewClickedDelegate bossMenuItemNewClickedDelegate;
	
	public delegate  void BossMenuItemNewClickedDelegate();
	
	public void InitScript (BossMenuItemNewClickedDelegate iBossMenuNewItemClickedDelegate)
	{
		// The label's current text is used as the localization key and is then replaced by its
		// translation.
		string localizationKey = displayName.Text;
		
		string localizedText = Localization.GetLocalizedString(localizationKey);
		
		displayName.Text = localizedText;
		
		// The delegate is added rather than assigned, so each InitScript call makes one tap invoke
		// the callback once more.
		bossMenuItemNewClickedDelegate += iBossMenuNewItemClickedDelegate;
		clickArea.AddInputDelegate(BossMenuItemNewHandler);
		
		GameModel.changedLanguageDelegate += UpdateLanguage;
	}

	public void SetNewBossButton()
	{
		isNewBossButton = true;
	}
	
	void BossMenuItemNewHandler (ref POINTER_INFO ptr)
	{
		// Taps are the only pointer event that reaches the callback.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) 
		{
			if (bossMenuItemNewClickedDelegate != null)
			{
				bossMenuItemNewClickedDelegate();
			}
		}
	}
	
	protected void OnDestroy()
	{
		// Undoes the subscription made in InitScript so this object stops receiving language
		// changes once it is destroyed.
		GameModel.changedLanguageDelegate -= UpdateLanguage;
	}
	
	public void UpdateLanguage(Language iLanguage)
	{
		// Buttons never marked through SetNewBossButton keep their label unchanged when the
		// language changes.
		if(isNewBossButton)
		{
			displayName.Text = string.Empty;
			FontModel fontModel = GameModel.instance.fontModel;
			fontModel.SetHUDBossIconFont(displayName);
			displayName.Text = Localization.GetLocalizedString(163);
		}
	}
}
