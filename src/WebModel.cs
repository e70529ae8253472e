using UnityEngine;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MiniJSON2;

/// <summary>
/// Client of the game's server. Every request is sent asynchronously; its answer is queued and
/// handed to the success or the failure callback from Update, on the game's main loop, so nothing
/// waits for the server.
/// The server is at serverAddress. Requests (paths relative to it) and the answers the callers read:
///   GET  server_time           {"server_time": the UTC date and time as ISO 8601 text}
///   POST reward                {"device_id", "reward_type"} -> {"remaining": rewards left today},
///                              status 403 when none is left
///   POST daily_freebies        {"device_id"} -> {"check_out_games", "free_scratch_card", "instant_battle"}
///   POST player/sync           the player's stats (with "device_id") -> the server's record, with
///                              "server_vars": the values it tunes (ServerVars keys)
///   POST notifications/unread  {"device_id"} -> {"notifications": [{"id", "reward_type", "coins",
///                              "diamonds", "title", "message"}]}, each handed out once
/// Every POST body also carries "app_version". An answer with a status other than 2xx ends in the
/// failure callback with the status code as the error code and the answer's dictionary (if any);
/// no answer (no connection, refused, or none within REQUEST_TIMEOUT seconds) ends in it with
/// NO_ANSWER_ERROR_CODE and a null dictionary.
/// </summary>
public class WebModel : MonoBehaviour
{
	#region Properties
	public delegate void RequestSuccessfulDelegate(Dictionary<string, object> iResult, object iSenderID);
	public delegate void RequestFailedDelegate(string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID);

	/// <summary>
	/// The game server's address (a setting; the stand-in server listens on this machine).
	/// </summary>
	public static string serverAddress = "http://127.0.0.1:8765/";

	public static WebModel instance
	{
		get
		{
			// GameModel and AdsModel may call in before this model's Awake ran.
			if (sharedInstance == null)
			{
				sharedInstance = FindObjectOfType(typeof(WebModel)) as WebModel;
			}
			return sharedInstance;
		}
	}

	private static WebModel sharedInstance;

	private const string NO_ANSWER_ERROR_CODE = "-1";
	private const float REQUEST_TIMEOUT = 5f;

	// The game server is reached directly, never through a proxy.
	private static readonly HttpClient httpClient = new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = Timeout.InfiniteTimeSpan };

	// Answers wait here, filled from the network threads, until Update hands them to their callbacks.
	private ConcurrentQueue<Action> answeredRequests = new ConcurrentQueue<Action>();
	#endregion

	#region MonoBehaviour
	private void Awake()
	{
		sharedInstance = this;
	}

	private void Update()
	{
		Action answer;
		while (answeredRequests.TryDequeue(out answer))
		{
			answer();
		}
	}

	private void OnDestroy()
	{
		if (sharedInstance == this)
		{
			sharedInstance = null;
		}
	}
	#endregion

	#region Requests
	public void GetServerTime(RequestSuccessfulDelegate iSuccessfulDelegate, RequestFailedDelegate iFailedDelegate)
	{
		SendRequest(HttpMethod.Get, "server_time", null, iSuccessfulDelegate, iFailedDelegate, null);
	}

	/// <summary>
	/// Asks the server to hand out one daily reward of the type (e.g. "check_out_games").
	/// </summary>
	public void RequestReward(string iRewardType, RequestSuccessfulDelegate iSuccessfulDelegate, RequestFailedDelegate iFailedDelegate, object iSenderID)
	{
		Dictionary<string, object> body = GetRequestBody();
		body["reward_type"] = iRewardType;
		SendRequest(HttpMethod.Post, "reward", body, iSuccessfulDelegate, iFailedDelegate, iSenderID);
	}

	/// <summary>
	/// Asks the server how many of each daily freebie the player has left today.
	/// </summary>
	public void UpdateDailyFreebieCounts(RequestSuccessfulDelegate iSuccessfulDelegate, RequestFailedDelegate iFailedDelegate, object iSenderID)
	{
		SendRequest(HttpMethod.Post, "daily_freebies", GetRequestBody(), iSuccessfulDelegate, iFailedDelegate, iSenderID);
	}

	/// <summary>
	/// Sends the player's stats to the server, which answers with its record of the player.
	/// </summary>
	public void SyncPlayer(Dictionary<string, object> iPlayerInfo, RequestSuccessfulDelegate iSuccessfulDelegate, RequestFailedDelegate iFailedDelegate)
	{
		Dictionary<string, object> body = GetRequestBody();
		if (iPlayerInfo != null)
		{
			foreach (KeyValuePair<string, object> pair in iPlayerInfo)
			{
				body[pair.Key] = pair.Value;
			}
		}
		SendRequest(HttpMethod.Post, "player/sync", body, iSuccessfulDelegate, iFailedDelegate, null);
	}

	/// <summary>
	/// Asks the server for the notifications the player has not received yet.
	/// </summary>
	public void GetUnreadNotifications(RequestSuccessfulDelegate iSuccessfulDelegate, RequestFailedDelegate iFailedDelegate, object iSenderID)
	{
		SendRequest(HttpMethod.Post, "notifications/unread", GetRequestBody(), iSuccessfulDelegate, iFailedDelegate, iSenderID);
	}

	private Dictionary<string, object> GetRequestBody()
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		if (GameModel.instance != null && GameModel.instance.playerModel != null && GameModel.instance.playerModel.playerInfo != null)
		{
			body["device_id"] = GameModel.instance.playerModel.playerInfo.deviceID;
		}
		body["app_version"] = GameModel.appVersion;
		return body;
	}

	/// <summary>
	/// Sends one request on a worker thread and queues its outcome for Update. Never waits and never
	/// throws: every way a request can end is turned into a call of one of its callbacks.
	/// </summary>
	private void SendRequest(HttpMethod iMethod, string iPath, Dictionary<string, object> iBody, RequestSuccessfulDelegate iSuccessfulDelegate, RequestFailedDelegate iFailedDelegate, object iSenderID)
	{
		ConcurrentQueue<Action> answers = answeredRequests;

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			answers.Enqueue(() => Fail(iFailedDelegate, NO_ANSWER_ERROR_CODE, "No internet connection", null, iSenderID));
			return;
		}

		HttpRequestMessage request;
		try
		{
			request = new HttpRequestMessage(iMethod, new Uri(new Uri(serverAddress), iPath));
			if (iBody != null)
			{
				request.Content = new StringContent(Json.Serialize(iBody), Encoding.UTF8, "application/json");
			}
		}
		catch (Exception e)
		{
			answers.Enqueue(() => Fail(iFailedDelegate, NO_ANSWER_ERROR_CODE, "Bad server address " + serverAddress + ": " + e.Message, null, iSenderID));
			return;
		}

		Task.Run(async () =>
		{
			Action answer;
			using (CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(REQUEST_TIMEOUT)))
			{
				try
				{
					using (request)
					using (HttpResponseMessage response = await httpClient.SendAsync(request, timeout.Token))
					{
						string text = await response.Content.ReadAsStringAsync(timeout.Token);
						Dictionary<string, object> result = Json.Deserialize(text) as Dictionary<string, object>;
						if (!response.IsSuccessStatusCode)
						{
							string errorCode = ((int)response.StatusCode).ToString();
							string errorMessage = GetErrorMessage(result, response.ReasonPhrase);
							answer = () => Fail(iFailedDelegate, errorCode, errorMessage, result, iSenderID);
						}
						else if (result == null && text.Trim().Length > 0)
						{
							string errorCode = ((int)response.StatusCode).ToString();
							answer = () => Fail(iFailedDelegate, errorCode, "The answer is not a JSON object", null, iSenderID);
						}
						else
						{
							Dictionary<string, object> answerResult = result ?? new Dictionary<string, object>();
							answer = () => Succeed(iSuccessfulDelegate, answerResult, iSenderID);
						}
					}
				}
				catch (OperationCanceledException)
				{
					answer = () => Fail(iFailedDelegate, NO_ANSWER_ERROR_CODE, "No answer from the server within " + REQUEST_TIMEOUT + " s", null, iSenderID);
				}
				catch (Exception e)
				{
					string errorMessage = e.Message;
					answer = () => Fail(iFailedDelegate, NO_ANSWER_ERROR_CODE, errorMessage, null, iSenderID);
				}
			}
			answers.Enqueue(answer);
		});
	}

	private static string GetErrorMessage(Dictionary<string, object> iResult, string iDefaultMessage)
	{
		object message;
		if (iResult != null && iResult.TryGetValue("error", out message) && message != null)
		{
			return message.ToString();
		}
		return iDefaultMessage;
	}

	private static void Succeed(RequestSuccessfulDelegate iSuccessfulDelegate, Dictionary<string, object> iResult, object iSenderID)
	{
		if (iSuccessfulDelegate != null)
		{
			iSuccessfulDelegate(iResult, iSenderID);
		}
	}

	private static void Fail(RequestFailedDelegate iFailedDelegate, string iErrorCode, string iErrorMessage, Dictionary<string, object> iResult, object iSenderID)
	{
		if (iFailedDelegate != null)
		{
			iFailedDelegate(iErrorCode, iErrorMessage, iResult, iSenderID);
		}
	}
	#endregion
}
