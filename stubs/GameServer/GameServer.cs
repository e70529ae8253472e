// Stand-in for the game's own server, the one WebModel (and through it NotificationModel and
// PlayerModel) talks to: a small HTTP server on this machine's loopback address and a free port,
// speaking the protocol documented at the top of src/WebModel.cs. It answers the server time from
// the machine's clock, records every request, hands out the daily rewards and freebies within their
// daily limits (status 403 when none is left), keeps each player's record and the unread
// notifications, handing each out once. It reaches no other address. Only the start and the tests
// start it (Start returns its address, which they give to WebModel.serverAddress); Stop ends it and
// puts every host-side setting back to its default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MiniJSON2;

public static class GameServer
{
	/// <summary>One request the server received: its path and its JSON body (null for a GET).</summary>
	public class Request
	{
		public string path;
		public Dictionary<string, object> body;
	}

	/// <summary>How many rewards of each type a player may have each (server) day.</summary>
	static readonly Dictionary<string, int> defaultDailyLimits = new Dictionary<string, int>
	{
		{ "check_out_games", 3 }, { "free_scratch_card", 1 }, { "instant_battle", 1 }
	};

	static readonly object gate = new object();
	static HttpListener listener;
	static readonly List<Request> requests = new List<Request>();
	static readonly Dictionary<string, int> rewardsGiven = new Dictionary<string, int>();
	static readonly Dictionary<string, Dictionary<string, object>> players = new Dictionary<string, Dictionary<string, object>>();
	static readonly List<KeyValuePair<string, Dictionary<string, object>>> unread = new List<KeyValuePair<string, Dictionary<string, object>>>();
	static int notificationCount;
	static string slowPath;
	static int slowAnswers;
	static TimeSpan slowAnswerDelay;
	static Dictionary<string, int> dailyLimits = new Dictionary<string, int>(defaultDailyLimits);
	static Dictionary<string, object> serverVars = new Dictionary<string, object>();

	#region Host side
	/// <summary>The address while it runs ("http://127.0.0.1:PORT/"), null while stopped.</summary>
	public static string address { get; private set; }

	/// <summary>Host side: the server clock's lead over this machine's clock.</summary>
	public static TimeSpan clockOffset;

	/// <summary>Starts the server on a free loopback port (once) and returns its address.</summary>
	public static string Start()
	{
		lock (gate)
		{
			for (int attempt = 0; address == null; attempt++)
			{
				HttpListener aListener = new HttpListener();
				string aAddress = "http://127.0.0.1:" + FreePort() + "/";
				aListener.Prefixes.Add(aAddress);
				try
				{
					aListener.Start();
				}
				catch (HttpListenerException)
				{
					aListener.Close();
					if (attempt >= 10)
						throw;
					continue;
				}
				listener = aListener;
				address = aAddress;
				Thread aThread = new Thread(() => Listen(aListener)) { IsBackground = true, Name = "GameServer" };
				aThread.Start();
			}
			return address;
		}
	}

	/// <summary>Stops the server, forgets what it recorded and resets every host-side setting.</summary>
	public static void Stop()
	{
		lock (gate)
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
			address = null;
			requests.Clear();
			rewardsGiven.Clear();
			players.Clear();
			unread.Clear();
			slowAnswers = 0;
			clockOffset = TimeSpan.Zero;
			dailyLimits = new Dictionary<string, int>(defaultDailyLimits);
			serverVars = new Dictionary<string, object>();
		}
	}

	/// <summary>Host side: how many rewards of the type a player may have each day.</summary>
	public static void SetDailyLimit(string iRewardType, int iPerDay)
	{
		lock (gate)
			dailyLimits[iRewardType] = iPerDay;
	}

	/// <summary>Host side: a tuned value (a ServerVars key) that the server sends with each player sync.</summary>
	public static void SetServerVar(string iKey, object iValue)
	{
		lock (gate)
			serverVars[iKey] = iValue;
	}

	/// <summary>The requests received so far on a path (e.g. "server_time", "reward").</summary>
	public static List<Request> Requests(string iPath)
	{
		lock (gate)
			return requests.FindAll(r => r.path == iPath);
	}

	/// <summary>The next iCount answers on the path wait iDelay before they go out (a slow server).</summary>
	public static void SlowDownNextAnswers(string iPath, int iCount, TimeSpan iDelay)
	{
		lock (gate)
		{
			slowPath = iPath;
			slowAnswers = iCount;
			slowAnswerDelay = iDelay;
		}
	}

	/// <summary>
	/// Queues a notification for a player (null: for the next player who asks), as the server does
	/// when an ad network or offer wall reports a reward; it is handed out once.
	/// </summary>
	public static void QueueNotification(string iDeviceID, string iRewardType, int iCoins, int iDiamonds, string iTitle, string iMessage)
	{
		lock (gate)
		{
			notificationCount++;
			Dictionary<string, object> aNotification = new Dictionary<string, object>
			{
				{ "id", "n" + notificationCount }, { "reward_type", iRewardType }, { "coins", iCoins },
				{ "diamonds", iDiamonds }, { "title", iTitle }, { "message", iMessage }
			};
			unread.Add(new KeyValuePair<string, Dictionary<string, object>>(iDeviceID, aNotification));
		}
	}
	#endregion

	#region Serving
	/// <summary>The server's own time: this machine's clock (UTC) plus clockOffset.</summary>
	static DateTime Now { get { return DateTime.UtcNow + clockOffset; } }

	static int FreePort()
	{
		TcpListener aProbe = new TcpListener(IPAddress.Loopback, 0);
		aProbe.Start();
		int aPort = ((IPEndPoint)aProbe.LocalEndpoint).Port;
		aProbe.Stop();
		return aPort;
	}

	static void Listen(HttpListener iListener)
	{
		while (iListener.IsListening)
		{
			HttpListenerContext aContext;
			try
			{
				aContext = iListener.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			Task.Run(() => Serve(iListener, aContext));
		}
	}

	static void Serve(HttpListener iListener, HttpListenerContext iContext)
	{
		try
		{
			string aPath = iContext.Request.Url.AbsolutePath.Trim('/');
			Dictionary<string, object> aBody = null;
			if (iContext.Request.HasEntityBody)
			{
				using (StreamReader aReader = new StreamReader(iContext.Request.InputStream, Encoding.UTF8))
					aBody = Json.Deserialize(aReader.ReadToEnd()) as Dictionary<string, object>;
			}

			int aStatus;
			Dictionary<string, object> aAnswer;
			TimeSpan aDelay = TimeSpan.Zero;
			lock (gate)
			{
				if (listener != iListener)
					return;
				requests.Add(new Request { path = aPath, body = aBody });
				aAnswer = Answer(iContext.Request.HttpMethod, aPath, aBody ?? new Dictionary<string, object>(), out aStatus);
				if (slowAnswers > 0 && aPath == slowPath)
				{
					slowAnswers--;
					aDelay = slowAnswerDelay;
				}
			}
			if (aDelay > TimeSpan.Zero)
				Thread.Sleep(aDelay);

			byte[] aBytes = Encoding.UTF8.GetBytes(Json.Serialize(aAnswer));
			iContext.Response.StatusCode = aStatus;
			iContext.Response.ContentType = "application/json";
			iContext.Response.ContentLength64 = aBytes.Length;
			iContext.Response.OutputStream.Write(aBytes, 0, aBytes.Length);
			iContext.Response.Close();
		}
		catch (Exception)
		{
			// The listener closed or the game went away: nobody waits for this answer.
		}
	}

	static Dictionary<string, object> Answer(string iMethod, string iPath, Dictionary<string, object> iBody, out int oStatus)
	{
		oStatus = 200;
		string aDeviceID = iBody.ContainsKey("device_id") && iBody["device_id"] != null ? iBody["device_id"].ToString() : string.Empty;

		if (iPath == "server_time" && iMethod == "GET")
			return new Dictionary<string, object> { { "server_time", Now.ToString("o", CultureInfo.InvariantCulture) } };

		if (iMethod != "POST")
		{
			oStatus = 405;
			return Error("use POST for " + iPath);
		}

		switch (iPath)
		{
			case "reward":
			{
				string aType = iBody.ContainsKey("reward_type") && iBody["reward_type"] != null ? iBody["reward_type"].ToString() : string.Empty;
				int aRemaining = Remaining(aDeviceID, aType);
				if (aRemaining <= 0)
				{
					oStatus = 403;
					Dictionary<string, object> aError = Error("no " + aType + " reward left today");
					aError["remaining"] = 0;
					return aError;
				}
				string aKey = RewardKey(aDeviceID, aType);
				rewardsGiven[aKey] = (rewardsGiven.ContainsKey(aKey) ? rewardsGiven[aKey] : 0) + 1;
				return new Dictionary<string, object> { { "remaining", aRemaining - 1 } };
			}
			case "daily_freebies":
			{
				Dictionary<string, object> aCounts = new Dictionary<string, object>();
				foreach (string aType in dailyLimits.Keys)
					aCounts[aType] = Remaining(aDeviceID, aType);
				return aCounts;
			}
			case "player/sync":
			{
				Dictionary<string, object> aRecord;
				if (!players.TryGetValue(aDeviceID, out aRecord))
					players[aDeviceID] = aRecord = new Dictionary<string, object>();
				foreach (KeyValuePair<string, object> aPair in iBody)
					aRecord[aPair.Key] = aPair.Value;
				aRecord["synced_at"] = Now.ToString("o", CultureInfo.InvariantCulture);
				Dictionary<string, object> aAnswer = new Dictionary<string, object>(aRecord);
				aAnswer["server_vars"] = new Dictionary<string, object>(serverVars);
				return aAnswer;
			}
			case "notifications/unread":
			{
				List<object> aNotifications = new List<object>();
				unread.RemoveAll(n =>
				{
					if (n.Key != null && n.Key != aDeviceID)
						return false;
					aNotifications.Add(n.Value);
					return true;
				});
				return new Dictionary<string, object> { { "notifications", aNotifications } };
			}
		}
		oStatus = 404;
		return Error("no such request: " + iPath);
	}

	static string RewardKey(string iDeviceID, string iType)
	{
		return iDeviceID + "|" + iType + "|" + Now.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
	}

	static int Remaining(string iDeviceID, string iType)
	{
		int aLimit;
		if (!dailyLimits.TryGetValue(iType, out aLimit))
			return 0;
		int aGiven;
		rewardsGiven.TryGetValue(RewardKey(iDeviceID, iType), out aGiven);
		return Math.Max(0, aLimit - aGiven);
	}

	static Dictionary<string, object> Error(string iMessage)
	{
		return new Dictionary<string, object> { { "error", iMessage } };
	}
	#endregion
}
