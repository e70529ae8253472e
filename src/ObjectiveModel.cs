/*
 * Builds the objective list from the rows of a data file, merged with saved progress read from a
 * JSON string keyed by objective name. The same ObjectiveInfo objects sit in a dictionary for
 * lookup by id and in a list that keeps file order for display and saving.
 * InitializeObjectiveModel has to run before AddToObjective or GetJSONObjectives; until then both
 * collections are empty, so reports are ignored and the save holds empty maps. GetJSONObjectives
 * writes the two maps that InitializeObjectiveModel reads back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON2;

/// <summary>
/// The objectives of Documents/ObjectiveInfo with the player's saved progress. The weapon scripts
/// report tricks through ObjectiveModel.instance.AddToObjective.
/// </summary>
public class ObjectiveModel : MonoBehaviour
{
	private const string OBJECTIVE_INFO_FILE = "Documents/ObjectiveInfo";

	/// <summary>
	/// Null until Awake or InitializeObjectiveModel has run.
	/// </summary>
	public static ObjectiveModel instance { get { return sharedInstance; } }
	private static ObjectiveModel sharedInstance;

	private Dictionary<ObjectiveID, ObjectiveInfo> allObjectiveInfo = new Dictionary<ObjectiveID, ObjectiveInfo>();
	private List<ObjectiveInfo> objectiveList = new List<ObjectiveInfo>();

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

	#region Save / Load
	/// <summary>
	/// GameModel calls this from its Awake, which may come before this component's own Awake.
	/// </summary>
	public void InitializeObjectiveModel(string iJSONString)
	{
		// Set here too so that instance already works when this is called before Awake.
		sharedInstance = this;

		Dictionary<string, object> objMap = null;
		if (!string.IsNullOrEmpty(iJSONString))
		{
			// If the result is not a dictionary, objMap stays null and every objective starts at
			// zero.
			objMap = Json.Deserialize(iJSONString) as Dictionary<string, object>;
		}
		Dictionary<string, object> savedCounts = null;
		Dictionary<string, object> savedCompleted = null;
		if (objMap != null)
		{
			if (objMap.ContainsKey("objectiveCounts"))
			{
				savedCounts = objMap["objectiveCounts"] as Dictionary<string, object>;
			}
			if (objMap.ContainsKey("objectiveCompleted"))
			{
				savedCompleted = objMap["objectiveCompleted"] as Dictionary<string, object>;
			}
		}

		// A missing map is passed as null, which loads count 0 and not completed.
		this.LoadAllObjectiveInfo(savedCounts, savedCompleted);
	}

	/// <summary>
	/// Progress is saved under the objective names.
	/// </summary>
	public string GetJSONObjectives()
	{
		Dictionary<string, object> counts = new Dictionary<string, object>();
		Dictionary<string, object> completed = new Dictionary<string, object>();
		foreach (ObjectiveInfo objectiveInfo in this.objectiveList)
		{
			// Only objectives listed in the file are written, so saved progress for a row that was
			// removed is dropped at the next save.
			counts[objectiveInfo.objectiveID.ToString()] = objectiveInfo.count;
			completed[objectiveInfo.objectiveID.ToString()] = objectiveInfo.isCompleted;
		}

		Dictionary<string, object> saveDict = new Dictionary<string, object>();
		saveDict["objectiveCounts"] = counts;
		saveDict["objectiveCompleted"] = completed;
		return Json.Serialize(saveDict);
	}

	// Columns: ObjectiveID, English description, target count, reward coins, reward diamonds.
	private void LoadAllObjectiveInfo(Dictionary<string, object> iSavedCounts, Dictionary<string, object> iSavedCompleted)
	{
		// Clearing first makes a second initialization replace the objectives rather than append
		// to them.
		this.allObjectiveInfo.Clear();
		this.objectiveList.Clear();

		foreach (string[] cols in GHTool.ReadDataRows(OBJECTIVE_INFO_FILE, "ObjectiveID", 5))
		{
			object o = GHTool.GetEnum(typeof(ObjectiveID), cols[0].Trim());
			if (o == null)
			{
				Debug.LogWarning(cols[0].Trim() + " is not an ObjectiveID");
				continue;
			}
			ObjectiveID objectiveID = (ObjectiveID)o;
			// When an id appears twice, the first row is kept.
			if (this.allObjectiveInfo.ContainsKey(objectiveID))
			{
				Debug.LogWarning("Objective " + objectiveID + " is listed twice in ObjectiveInfo.txt");
				continue;
			}

			string key = objectiveID.ToString();
			int count = 0;
			if (iSavedCounts != null && iSavedCounts.ContainsKey(key))
			{
				// ObjectiveInfo clamps this to 0..target, so a saved 12 with a target of 10 loads
				// as 10 and completed.
				count = GHTool.GetIntFromDict(key, iSavedCounts);
			}
			bool isCompleted = false;
			if (iSavedCompleted != null && iSavedCompleted.ContainsKey(key))
			{
				isCompleted = GHTool.GetBoolFromDict(key, iSavedCompleted);
			}

			// The cast truncates, so a target of "3.7" becomes 3; ObjectiveInfo raises a target of
			// 0 or less to 1.
			ObjectiveInfo objectiveInfo = new ObjectiveInfo(objectiveID, cols[1].Trim(), (int)ParseFloat(cols[2]),
				ParseFloat(cols[3]), ParseFloat(cols[4]), count, isCompleted);
			this.allObjectiveInfo.Add(objectiveID, objectiveInfo);
			this.objectiveList.Add(objectiveInfo);
		}
	}

	private static float ParseFloat(string iValue)
	{
		float value = 0;
		// The invariant culture reads "2.5" the same on every device locale; unparseable or blank
		// text leaves 0.
		float.TryParse(iValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		return value;
	}
	#endregion

	#region Objectives
	public List<ObjectiveInfo> GetObjectiveList()
	{
		// The live list is returned, not a copy.
		return this.objectiveList;
	}

	/// <summary>
	/// Counts iAmount toward an objective; completing it pays its reward and announces it.
	/// </summary>
	public void AddToObjective(ObjectiveID iObjectiveID, int iAmount)
	{
		ObjectiveInfo objectiveInfo;
		// Unknown and completed objectives return here without marking a save.
		if (!this.allObjectiveInfo.TryGetValue(iObjectiveID, out objectiveInfo) || objectiveInfo.isCompleted)
		{
			return;
		}

		objectiveInfo.AddToCount(iAmount);
		// Partial progress changes the count too, so a save is marked even when the objective is
		// not completed yet.
		GameModel.instance.saveModel.SetNeedToSaveObjectiveModel();
	}
	#endregion
}
