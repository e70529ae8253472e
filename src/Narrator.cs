using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The HUD narrator: shows hint and tutorial messages one after another in a speech bubble, and
/// highlights the new boss, weapon customization and scratch card icons until the player has
/// looked at them. A hint given by NarratorMessageID plays only once per game (NarratorModel
/// keeps which ones have played); a plain text message always plays.
/// </summary>
public class Narrator : MonoBehaviour
{
	public GameObject bubbleGO;
	public SpriteText messageText;

	public GameObject newBossIconHighlight;
	public GameObject weaponCustomizationIconHighlight;
	public GameObject scratchCardIconHighlight;

	/// <summary>
	/// A message stays up for its length times this, and at least the minimum.
	/// </summary>
	private const float SECONDS_PER_CHARACTER = 0.06f;
	private const float MIN_MESSAGE_DURATION = 3f;
	private const float PAUSE_BETWEEN_MESSAGES = 0.3f;

	private Queue<string> messageQueue = new Queue<string>();
	private bool isPlayingMessages = false;

	#region Unity messages
	void Awake()
	{
		bubbleGO.SetActive(false);
		newBossIconHighlight.SetActive(false);
		weaponCustomizationIconHighlight.SetActive(false);
		scratchCardIconHighlight.SetActive(false);
	}

	void Start()
	{
		WeaponManagerHandler.weaponSelectedDelegate += WeaponSelectedHandler;
		BossScript.bossDeathDelegate += BossDeathHandler;
		AdsModel.newDailyFreebiesUpdatedDelegate += NewDailyFreebiesUpdatedHandler;
	}

	void OnDestroy()
	{
		WeaponManagerHandler.weaponSelectedDelegate -= WeaponSelectedHandler;
		BossScript.bossDeathDelegate -= BossDeathHandler;
		AdsModel.newDailyFreebiesUpdatedDelegate -= NewDailyFreebiesUpdatedHandler;
	}
	#endregion

	#region Messages
	/// <summary>
	/// Plays the hint unless it has played before in this game.
	/// </summary>
	public void PlayMessage(NarratorMessageID iMessageID)
	{
		NarratorModel lNarratorModel = GameModel.instance.narratorModel;
		if (lNarratorModel.HasPlayedMessage(iMessageID))
		{
			return;
		}
		lNarratorModel.SetMessagePlayed(iMessageID);
		PlayMessage(GetMessageText(iMessageID));
	}

	/// <summary>
	/// Queues the text; it shows after the messages already waiting.
	/// </summary>
	public void PlayMessage(string iMessage)
	{
		messageQueue.Enqueue(iMessage);
		if (!isPlayingMessages)
		{
			isPlayingMessages = true;
			StartCoroutine(PlayMessagesAction());
		}
	}

	private IEnumerator PlayMessagesAction()
	{
		while (messageQueue.Count > 0)
		{
			string lMessage = messageQueue.Dequeue();
			messageText.Text = lMessage;
			bubbleGO.SetActive(true);
			yield return new WaitForSeconds(Mathf.Max(MIN_MESSAGE_DURATION, lMessage.Length * SECONDS_PER_CHARACTER));

			bubbleGO.SetActive(false);
			messageText.Text = string.Empty;
			yield return new WaitForSeconds(PAUSE_BETWEEN_MESSAGES);
		}
		isPlayingMessages = false;
	}

	private string GetMessageText(NarratorMessageID iMessageID)
	{
		string lEnglishText = string.Empty;
		switch (iMessageID)
		{
		case NarratorMessageID.IntroAimWeapon:
			lEnglishText = "Tap where you want it to fly. Aim for the boss!";
			break;
		case NarratorMessageID.IntroGuns:
			lEnglishText = "Tap to shoot the boss. Hold your finger down to keep firing!";
			break;
		case NarratorMessageID.IntroPlates:
			lEnglishText = "Tap to throw it at the boss and watch it smash!";
			break;
		case NarratorMessageID.IntroGrenade:
			lEnglishText = "Tap to throw it next to the boss, then wait for the boom!";
			break;
		case NarratorMessageID.IntroExactoKnife:
			lEnglishText = "Swipe across the boss to cut him!";
			break;
		case NarratorMessageID.IntroSilverBlade:
			lEnglishText = "Swipe across the boss to swing at him!";
			break;
		case NarratorMessageID.IntroFPSWeapon:
			lEnglishText = "Swipe towards the boss to throw!";
			break;
		case NarratorMessageID.IntroSlashWeapon:
			lEnglishText = "Swipe across the screen to use it on the boss!";
			break;
		case NarratorMessageID.IntroMeleeWeapon:
			lEnglishText = "Swipe at the boss to hit him with it!";
			break;
		case NarratorMessageID.IntroTapAndHold:
			lEnglishText = "Tap and hold to power it up, then let go!";
			break;
		case NarratorMessageID.IntroTapToCreate:
			lEnglishText = "Tap the screen to bring it in, then watch it go after the boss!";
			break;
		case NarratorMessageID.IntroWelcome:
			lEnglishText = "This is your boss. Time to show him who is really in charge!";
			break;
		case NarratorMessageID.IntroHitBoss:
			lEnglishText = "Tap the boss to hit him, or drag him and throw him around!";
			break;
		case NarratorMessageID.IntroOpenMenu:
			lEnglishText = "Hitting the boss earns coins. Open the menu to get new weapons!";
			break;
		case NarratorMessageID.IntroWeaponCustomization:
			lEnglishText = "This weapon can be customized. Tap the wrench to change its look!";
			break;
		case NarratorMessageID.IntroNewBoss:
			lEnglishText = "You beat him! Open the menu to make a boss of your own.";
			break;
		case NarratorMessageID.IntroScratchCard:
			lEnglishText = "You have a free scratch card today. Open the menu to play it!";
			break;
		}
		return Localization.GetLocalizedString(lEnglishText);
	}
	#endregion

	#region Tutorial
	/// <summary>
	/// Runs after the intro cutscene: the welcome hints, then the main menu button comes back
	/// (the cutscene hid it) with the hint to open the menu.
	/// </summary>
	public void DoIntroTutorialSequence()
	{
		StartCoroutine(IntroTutorialAction());
	}

	private IEnumerator IntroTutorialAction()
	{
		PlayMessage(NarratorMessageID.IntroWelcome);
		PlayMessage(NarratorMessageID.IntroHitBoss);
		while (isPlayingMessages)
		{
			yield return null;
		}
		HUD.instance.ShowMainMenuButton();
		PlayMessage(NarratorMessageID.IntroOpenMenu);
	}
	#endregion

	#region Highlights
	private void HighlightNewBossIcon()
	{
		newBossIconHighlight.SetActive(true);
	}

	public void UnHighlightNewBossIcon()
	{
		newBossIconHighlight.SetActive(false);
	}

	private void HighlightWeaponCustomizationIcon()
	{
		weaponCustomizationIconHighlight.SetActive(true);
	}

	public void UnHighlightWeaponCustomizationIcon()
	{
		weaponCustomizationIconHighlight.SetActive(false);
	}

	private void HighlightScratchCardIcon()
	{
		scratchCardIconHighlight.SetActive(true);
	}

	public void UnHighlightScratchCardIcon()
	{
		scratchCardIconHighlight.SetActive(false);
	}

	/// <summary>
	/// A customizable weapon points at the customization button until the player has edited a
	/// weapon once.
	/// </summary>
	private void WeaponSelectedHandler(WeaponID iWeaponID)
	{
		WeaponInfo lWeaponInfo = GameModel.instance.GetWeaponInfo(iWeaponID);
		if (lWeaponInfo != null && lWeaponInfo.isCustomizable && !GameModel.instance.playerModel.playerInfo.hasEditedWeapon)
		{
			HighlightWeaponCustomizationIcon();
			PlayMessage(NarratorMessageID.IntroWeaponCustomization);
		}
	}

	/// <summary>
	/// The first kill of the game points the player at making a boss of their own.
	/// </summary>
	private void BossDeathHandler(bool iIsDramaticKill, WeaponID iWeaponID, BodyPart iBodyPart, bool iHadCrown)
	{
		if (!GameModel.instance.narratorModel.HasPlayedMessage(NarratorMessageID.IntroNewBoss))
		{
			HighlightNewBossIcon();
			PlayMessage(NarratorMessageID.IntroNewBoss);
		}
	}

	private void NewDailyFreebiesUpdatedHandler()
	{
		if (AdsModel.instance != null && AdsModel.instance.HasFreeScratchCard())
		{
			HighlightScratchCardIcon();
			PlayMessage(NarratorMessageID.IntroScratchCard);
		}
	}
	#endregion
}
