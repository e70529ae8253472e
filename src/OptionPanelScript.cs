using UnityEngine;

/// <summary>
/// The options pop-up (HUD/OptionPanel): one button per setting of GameModel, labelled with the
/// setting's current value and switching it when tapped, and one button per language, tagged with
/// EnumLanguage, that changes the game's language. The close cross and the full-screen close
/// button behind them remove the panel (PanelScript).
/// </summary>
public class OptionPanelScript : PanelScript
{
	public tk2dButton soundButton;
	public tk2dButton bossVoiceButton;
	public tk2dButton bossTalkBubbleButton;
	public tk2dButton notificationButton;
	public tk2dButton everyplayButton;

	#region Unity messages
	protected override void Start()
	{
		base.Start();

		foreach (tk2dButton aButton in GetComponentsInChildren<tk2dButton>())
		{
			if (aButton != noButton && aButton != bigCloseButton)
			{
				aButton.viewCamera = HUD.instance.hudCamera;
				aButton.ButtonPressedEvent += OptionButtonHandler;
			}
		}
		GameModel.changedLanguageDelegate += UpdateTexts;
		UpdateTexts(GameModel.language);
	}

	private void OnDestroy()
	{
		GameModel.changedLanguageDelegate -= UpdateTexts;
	}
	#endregion

	private void OptionButtonHandler(tk2dButton iButton)
	{
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		EnumLanguage aLanguage = iButton.GetComponent<EnumLanguage>();
		if (aLanguage != null)
		{
			// The game's listeners, this panel among them, relabel themselves.
			GameModel.instance.ChangeLanguage(aLanguage.language);
			return;
		}

		if (iButton == soundButton)
		{
			GameModel.SetGameMuted(!GameModel.gameMuted);
		}
		else if (iButton == bossVoiceButton)
		{
			// Off, or on at the loudest that GameModel allows.
			GameModel.SetBossVoiceVolume(GameModel.bossVoiceVolume > 0f ? 0f : 1f);
		}
		else if (iButton == bossTalkBubbleButton)
		{
			GameModel.SetBossTalkBubble(!GameModel.bossTalkBubbleIsOn);
		}
		else if (iButton == notificationButton)
		{
			GameModel.SetAllowNotifications(!GameModel.allowNotification);
		}
		else if (iButton == everyplayButton)
		{
			GameModel.SetAllowEveryPlay(!GameModel.allowEveryPlay);
		}
		UpdateTexts(GameModel.language);
	}

	/// <summary>
	/// The labels in the current language; the selected language's option is highlighted.
	/// </summary>
	private void UpdateTexts(Language iLanguage)
	{
		GameModel.instance.fontModel.SetAlertPanelTitleFont(title);
		SetTitle(Localization.GetLocalizedString("Options"));
		SetLabel(soundButton, "Sound", !GameModel.gameMuted);
		SetLabel(bossVoiceButton, "Boss Voice", GameModel.bossVoiceVolume > 0f);
		SetLabel(bossTalkBubbleButton, "Talk Bubble", GameModel.bossTalkBubbleIsOn);
		SetLabel(notificationButton, "Notifications", GameModel.allowNotification);
		SetLabel(everyplayButton, "Record Video", GameModel.allowEveryPlay);
		foreach (EnumLanguage aLanguage in GetComponentsInChildren<EnumLanguage>())
		{
			aLanguage.GetComponentInChildren<SpriteText>().Color = aLanguage.language == iLanguage ? Color.yellow : Color.white;
		}
	}

	private void SetLabel(tk2dButton iButton, string iKey, bool iIsOn)
	{
		SpriteText aLabel = iButton.GetComponentInChildren<SpriteText>();
		GameModel.instance.fontModel.SetDefaultMyraidFont(aLabel);
		aLabel.Text = Localization.GetLocalizedString(iKey) + ": " + Localization.GetLocalizedString(iIsOn ? "On" : "Off");
	}
}
