using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's notifications. The server keeps the notifications meant for the player (rewards it
/// hands out, e.g. for a watched video or a completed offer, and messages); GetUnreadNotifications
/// fetches those not received yet, credits their rewards through the player model and shows their
/// messages. A failed fetch leaves everything as it is.
/// </summary>
public class NotificationModel : MonoBehaviour
{
	#region Properties
	public static NotificationModel instance
	{
		get
		{
			// GameModel.Awake already calls in, so the model is found even before its own Awake ran.
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(NotificationModel)) as NotificationModel;
			}
			return sharedInstance;
		}
	}

	private static NotificationModel sharedInstance;

	private bool isGettingUnreadNotifications;

	// Ids of the notifications already acted on this session, so one the server hands out twice is
	// credited once.
	private HashSet<string> receivedNotificationIDs = new HashSet<string>();
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		sharedInstance = this;
	}

	private void OnDestroy()
	{
		if (sharedInstance == this)
		{
			sharedInstance = null;
		}
	}
	#endregion

	/// <summary>
	/// Called when the game starts: the player is back, so the local reminders set when the game
	/// went to the background are cleared (test mode keeps them while
	/// disableClearNotificationInTestMode is set).
	/// </summary>
	public void Initialize()
	{
		isGettingUnreadNotifications = false;
		receivedNotificationIDs.Clear();

		if (!GameModel.isTestMode || !GameModel.instance.disableClearNotificationInTestMode)
		{
			GHTool.CancelAllLocalNotifications();
		}
	}

	/// <summary>
	/// Asks the server for the notifications not received yet. One request at a time.
	/// </summary>
	public void GetUnreadNotifications()
	{
		if (isGettingUnreadNotifications)
		{
			return;
		}

		isGettingUnreadNotifications = true;
		WebModel.instance.GetUnreadNotifications(GetUnreadNotificationsSuccessfulHandler, GetUnreadNotificationsFailedHandler, null);
	}

	#region call back handlers
	private void GetUnreadNotificationsSuccessfulHandler(Dictionary<string, object> iResult, object iSenderID)
	{
		isGettingUnreadNotifications = false;

		object notificationsObject;
		if (!iResult.TryGetValue("notifications", out notificationsObject))
		{
			return;
		}

		List<object> notifications = notificationsObject as List<object>;
		if (notifications == null)
		{
			return;
		}

		foreach (object notificationObject in notifications)
		{
			Dictionary<string, object> notification = notificationObject as Dictionary<string, object>;
			if (notification != null)
			{
				ReceiveNotification(notification);
			}
		}
	}

	private void GetUnreadNotificationsFailedHandler(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		isGettingUnreadNotifications = false;
		Debug.Log("GH: GetUnreadNotificationsFailedHandler(" + iErrorCode + ")" + iErrorMessage);
	}
	#endregion

	/// <summary>
	/// A reward is credited through AdsModel.RewardPlayer, which adds the coins and diamonds through
	/// the player model and tells the player; a notification without a reward shows its message.
	/// </summary>
	private void ReceiveNotification(Dictionary<string, object> iNotification)
	{
		string notificationID = GHTool.GetStringFromDict("id", iNotification);
		if (!string.IsNullOrEmpty(notificationID))
		{
			if (receivedNotificationIDs.Contains(notificationID))
			{
				return;
			}
			receivedNotificationIDs.Add(notificationID);
		}

		string rewardType = GHTool.GetStringFromDict("reward_type", iNotification);
		float coins = GHTool.GetFloatFromDict("coins", iNotification);
		float diamonds = GHTool.GetFloatFromDict("diamonds", iNotification);

		if (coins > 0 || diamonds > 0)
		{
			AdsModel.instance.RewardPlayer(rewardType, coins, diamonds);
		}
		else
		{
			string message = GHTool.GetStringFromDict("message", iNotification);
			if (!string.IsNullOrEmpty(message))
			{
				HUD.instance.panelModel.CreateAlertPanel(GHTool.GetStringFromDict("title", iNotification), message);
			}
		}
	}
}
