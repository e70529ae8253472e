using UnityEngine;
using System.Collections;

/// <summary>
/// Base of the pop-up panels that PanelModel puts on the HUD: a title, a description, a yes and a
/// no button with their texts, and a full-screen close button behind them. Each button tells its
/// delegate and then removes the panel. The caller can carry two values on the panel for its
/// handlers in parameter1 and parameter2.
/// </summary>
public class PanelScript : MonoBehaviour
{
	public delegate void PanelButtonDelegate(PanelScript iPanelScript);

	public SpriteText title;
	public SpriteText description;
	public SpriteText yesButtonText;
	public SpriteText noButtonText;

	public tk2dButton yesButton;
	public tk2dButton noButton;
	public tk2dButton bigCloseButton;

	public PanelButtonDelegate yesButtonDelegate;
	public PanelButtonDelegate noButtonDelegate;
	public PanelButtonDelegate bigCloseButtonDelegate;

	public object parameter1;
	public object parameter2;

	/// <summary>
	/// While false, a tap on the full-screen close button leaves the panel up (the level-up panel
	/// clears it during its animation).
	/// </summary>
	public bool bigCloseButtonNeedToDestroyPanel = true;

	private bool isClosing = false;
	private bool isBigCloseButtonPressed = false;
	private bool isOtherButtonPressed = false;

	#region Unity messages
	protected virtual void Start()
	{
		Camera lHUDCamera = HUD.instance != null ? HUD.instance.hudCamera : null;

		if (yesButton != null)
		{
			yesButton.viewCamera = lHUDCamera;
			yesButton.ButtonPressedEvent += YesButtonHandler;
		}
		if (noButton != null)
		{
			noButton.viewCamera = lHUDCamera;
			noButton.ButtonPressedEvent += NoButtonHandler;
		}
		if (bigCloseButton != null)
		{
			bigCloseButton.viewCamera = lHUDCamera;
			bigCloseButton.ButtonPressedEvent += BigCloseButtonHandler;
		}
	}

	/// <summary>
	/// The full-screen close button lies behind the other buttons, so a tap on the yes or no
	/// button reaches it in the same frame. Its press is only acted on here, after every button
	/// has had its Update, and only when no other button of the panel took the tap.
	/// </summary>
	protected virtual void LateUpdate()
	{
		if (isBigCloseButtonPressed && !isOtherButtonPressed && !isClosing)
		{
			if (bigCloseButtonNeedToDestroyPanel)
			{
				SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
				if (bigCloseButtonDelegate != null)
				{
					bigCloseButtonDelegate(this);
				}
				ClosePanel();
			}
		}
		isBigCloseButtonPressed = false;
		isOtherButtonPressed = false;
	}
	#endregion

	#region Texts
	public void SetTitle(string iTitle)
	{
		if (title != null)
		{
			title.Text = iTitle;
		}
	}

	public void SetDescription(string iDescription)
	{
		if (description != null)
		{
			description.Text = iDescription;
		}
	}

	public void SetYesButtonText(string iText)
	{
		if (yesButtonText != null)
		{
			yesButtonText.Text = iText;
		}
	}

	public void SetNoButtonText(string iText)
	{
		if (noButtonText != null)
		{
			noButtonText.Text = iText;
		}
	}
	#endregion

	#region Button handlers
	protected virtual void YesButtonHandler(tk2dButton iButton)
	{
		isOtherButtonPressed = true;
		if (isClosing)
		{
			return;
		}
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		if (yesButtonDelegate != null)
		{
			yesButtonDelegate(this);
		}
		ClosePanel();
	}

	protected virtual void NoButtonHandler(tk2dButton iButton)
	{
		isOtherButtonPressed = true;
		if (isClosing)
		{
			return;
		}
		SoundManager.instance.PlaySound(SoundEnum.soundButtonClick);
		if (noButtonDelegate != null)
		{
			noButtonDelegate(this);
		}
		ClosePanel();
	}

	protected virtual void BigCloseButtonHandler(tk2dButton iButton)
	{
		isBigCloseButtonPressed = true;
	}
	#endregion

	/// <summary>
	/// Removes the panel once; later taps in the same frame are ignored.
	/// </summary>
	protected void ClosePanel()
	{
		if (isClosing)
		{
			return;
		}
		isClosing = true;
		Destroy(gameObject);
	}
}
