// Stand-in for the Kiip rewards plug-in: there is no Kiip service (and no session) here, so by
// default saveMoment answers with onSaveMomentFailedEvent and no reward is ever given. Only a test
// can make a moment give a reward, by setting testContentQuantity. Events are raised synchronously.
using System;

public static class Kiip
{
	/// <summary>
	/// A reward the player redeemed: its quantity of the game's currency.
	/// </summary>
	public class Content
	{
		public int quantity;
	}

	/// <summary>
	/// Host side: only tests set this. 0 or less (the default): saveMoment fails. More than 0:
	/// saveMoment saves the moment (onSaveMomentFinishedEvent) and the player redeems a reward of
	/// this quantity (onContentEvent).
	/// </summary>
	public static int testContentQuantity;

	public static event Action<string> sessionFailedToStartEvent;
	public static event Action sessionStartedEvent;
	public static event Action<string> onSaveMomentFailedEvent;
	public static event Action onSaveMomentFinishedEvent;
	public static event Action<Content> onContentEvent;
	public static event Action onShowNotificationEvent;
	public static event Action onClickNotificationEvent;
	public static event Action onDismissNotificationEvent;
	public static event Action onShowModalEvent;
	public static event Action onDismissModalEvent;
	public static event Action onShowPoptartEvent;
	public static event Action onDismissPoptartEvent;

	public static void saveMoment(string momentId, int value)
	{
		int aQuantity = testContentQuantity;
		if (aQuantity <= 0)
		{
			if (onSaveMomentFailedEvent != null)
				onSaveMomentFailedEvent("no Kiip session: moment " + momentId + " not saved");
			return;
		}

		if (onSaveMomentFinishedEvent != null)
			onSaveMomentFinishedEvent();
		if (onContentEvent != null)
		{
			Content aContent = new Content();
			aContent.quantity = aQuantity;
			onContentEvent(aContent);
		}
	}
}
