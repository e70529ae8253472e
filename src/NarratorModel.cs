/*
 * Keeps the set of played narrator hints and converts it to and from JSON. The JSON's
 * playedMessages key holds a list of enum names. Initialize replaces the set from saved text,
 * HasPlayedMessage and SetMessagePlayed query and extend it, and GetJSONString writes it back.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON2;

/// <summary>
/// Remembers which one-time narrator hints the player has heard. They are saved by name, so
/// NarratorMessageID can grow without breaking saves.
/// </summary>
public class NarratorModel : MonoBehaviour
{
	/// <summary>
	/// Being a set, marking the same hint twice stores it once.
	/// </summary>
	private HashSet<NarratorMessageID> playedMessages = new HashSet<NarratorMessageID>();

	public void Initialize(string iJSONString)
	{
		// The set is cleared first, so empty, malformed or keyless JSON leaves no hint played.
		this.playedMessages.Clear();
		if (string.IsNullOrEmpty(iJSONString))
		{
			return;
		}

		Dictionary<string, object> objMap = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		if (objMap == null || !objMap.ContainsKey("playedMessages"))
		{
			return;
		}
		List<object> playedList = objMap["playedMessages"] as List<object>;
		if (playedList == null)
		{
			return;
		}
		foreach (object played in playedList)
		{
			if (played == null)
			{
				continue;
			}
			// Null entries and entries for which GHTool.GetEnum returns null are skipped, and the
			// rest still load.
			object messageID = GHTool.GetEnum(typeof(NarratorMessageID), played.ToString());
			if (messageID != null)
			{
				this.playedMessages.Add((NarratorMessageID)messageID);
			}
		}
	}

	public string GetJSONString()
	{
		List<object> playedList = new List<object>();
		foreach (NarratorMessageID messageID in this.playedMessages)
		{
			playedList.Add(messageID.ToString());
		}

		Dictionary<string, object> saveDict = new Dictionary<string, object>();
		saveDict["playedMessages"] = playedList;
		return Json.Serialize(saveDict);
	}

	public bool HasPlayedMessage(NarratorMessageID iMessageID)
	{
		return this.playedMessages.Contains(iMessageID);
	}

	public void SetMessagePlayed(NarratorMessageID iMessageID)
	{
		this.playedMessages.Add(iMessageID);
	}
}
