/*
 * Builds the stage table from a text resource merged with saved states and start times, serializes
 * those back to JSON, and drives construction timers. Initialize must run before use: it parses
 * the saved JSON, and LoadAllStageInfo then creates a StageInfo for each catalog row and queues
 * any stage still Constructing in the arriving list. A coroutine started in Start checks that list
 * every second. It unlocks and removes finished stages and sends the remaining time of the others
 * to the HUD. BuyStage and SpeedUpStage wrap the StageInfo methods and keep the arriving list in
 * step with each stage's state.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// Class that manages the stages and their construction
public class StageModel : MonoBehaviour
{
    public delegate void DoneArrivingStageDelegate(StageInfo iStageInfo);
    public DoneArrivingStageDelegate doneArrivingStageDelegate;
    public delegate void UpdateStageArrivalTimerDelegate(StageInfo iStageInfo, string iTimer);
    public UpdateStageArrivalTimerDelegate updateStageArrivalTimerDelegate;

	private Dictionary<StageID, StageInfo> allStageInfo = new Dictionary<StageID, StageInfo>();
    /// <summary>
    /// Stages currently under construction. The timer loop and SpeedUpStage remove them once they
    /// are unlocked.
    /// </summary>
    private List<StageInfo> allArrivingStages = new List<StageInfo>();
	// Use this for initialization

    public void Start()
    {
        StartCoroutine(CheckStageArrivingTimer());
    }

    public string GetJSONString()
    {
        Dictionary<string, object> stageStates = new Dictionary<string, object>();
        Dictionary<string, object> startConstructionTimes = new Dictionary<string, object>();
        foreach (StageID stageID in allStageInfo.Keys)
        {
            // Keys are the enum names, because concatenating with an empty string calls ToString.
            // LoadAllStageInfo looks them up the same way.
            stageStates[stageID + string.Empty] = (int)allStageInfo[stageID].stageState;
            startConstructionTimes[stageID + string.Empty] = allStageInfo[stageID].constructionStartTime;
        }
        Dictionary<string, object> saveDict = new Dictionary<string, object>();
        saveDict["allStageState"] = stageStates;
        saveDict["allStageConstructionStartTime"] = startConstructionTimes;
        return MiniJSON2.Json.Serialize(saveDict);
    }

    public void Initialize(string iJSONString)
    {
        // If the result is not a dictionary, or a key is missing, the matching dictionary stays
        // empty and every stage gets default values.
        Dictionary<string, object> objMap = MiniJSON2.Json.Deserialize(iJSONString) as Dictionary<string, object>;
        Dictionary<string, int> stageStates = new Dictionary<string, int>();
        if (objMap != null && objMap.ContainsKey("allStageState"))
        {
            stageStates = GHTool.ConvertToIntDictionary(objMap["allStageState"] as Dictionary<string, object>);
        }
        Dictionary<string, DateTime> constructionStartTimes = new Dictionary<string, DateTime>();
        if (objMap != null && objMap.ContainsKey("allStageConstructionStartTime"))
        {
            constructionStartTimes = GHTool.ConvertToTimeDictionary(objMap["allStageConstructionStartTime"] as Dictionary<string, object>);
        }

        LoadAllStageInfo(stageStates, constructionStartTimes);
    }

    // Parse string data and fill map of stage info with the parsed data
    private void LoadAllStageInfo(Dictionary<string, int> iSavedStageStates, Dictionary<string, DateTime> iSavedStageConstructionStartTimes)
    {
        TextAsset txt = Resources.Load("Documents/StageInfo", typeof(TextAsset)) as TextAsset;
        if (txt == null)
        {
            Debug.LogError("Can't load StageInfo.txt");
        }
        string[] rows = txt.text.Split('\n');
        string row;
        // Row 0 is skipped, and any row whose first column is StageID is also treated as a header.
        for (int i = 1; i < rows.Length; i++)
        {
            row = rows[i];
            if (row.Trim() == string.Empty)
            {
                continue;
            }
            string[] cols = GHTool.ParseRow(row);
            if (cols[0].Trim() == "StageID" || cols[0].Trim() == string.Empty)
            {
                continue;
            }
            string stageIDStr = cols[0].Trim();
            object o = GHTool.GetEnum(typeof(StageID), stageIDStr);
            if (o == null)
            {
                Debug.LogWarning(stageIDStr + " is not found in GHConst.StageID");
                continue;
            }
            StageID stageID = (StageID)o;
            float costCoins = (float)System.Convert.ToDouble(cols[2]);
            float costSpeedupDiamonds = (float)System.Convert.ToDouble(cols[3]);            
            double constructionDurationMinutes = System.Convert.ToDouble(cols[4]);
            TimeSpan constructionDuration = TimeSpan.FromMinutes(constructionDurationMinutes);
            string[] displayTitle = new string[GHConst.LANGUAGE_COUNT];
            // Title columns: column 1 holds the first language and the others start at column 5,
            // so language j is read from column j + 4. For example, language 1 comes from column
            // 5.
            int colOffset = 5;
            displayTitle[0] = cols[1].Trim();
            for (int j = 1; j < GHConst.LANGUAGE_COUNT; j++)
            {
                displayTitle[j] = cols[j + colOffset - 1].Trim();
            }

            // Stages with no saved state start as Locked, and stages with no saved time get a
            // start time of zero.
            StageState stageState = StageState.Locked; // default setting
            if (iSavedStageStates.ContainsKey(stageID + string.Empty))
            {
                stageState = (StageState)iSavedStageStates[stageID + string.Empty];
            }
            DateTime constructionStartTime = new DateTime(0);
            if (iSavedStageConstructionStartTimes.ContainsKey(stageID + string.Empty))
            {
                constructionStartTime = iSavedStageConstructionStartTimes[stageID + string.Empty];
            }

            // HACK: Force first stage to be unlocked
            if (stageID == StageID.Stage_0)
            {
                // Stage_0 is always set to Unlocked, whatever the save says.
                stageState = StageState.Unlocked;
            }

            StageInfo stageInfo = new StageInfo(stageID, stageState, costCoins, costSpeedupDiamonds, 
                constructionStartTime, constructionDuration, displayTitle);
            // Dictionary.Add throws if a stage ID appears twice.
            allStageInfo.Add(stageInfo.stageID, stageInfo);
            if (stageInfo.stageState == StageState.Constructing)
            {
                // Requeueing on load lets construction that was under way at save time keep
                // counting down from its saved start time.
                AddToArrivingStages(stageInfo);
            }
        }
    }

    public void AddToArrivingStages(StageInfo stageInfo)
    {
        allArrivingStages.Add(stageInfo);
    }

    // This function will search for a stage matching the passed id
    // and return the found data
    public StageInfo GetStageInfo(StageID iStageID)
    {
        // Returns null for None with a warning, and null for an unknown ID with an error.
        if (allStageInfo.ContainsKey(iStageID))
        {
            return allStageInfo[iStageID];
        }
        else if (iStageID == StageID.None)
        {
            Debug.LogWarning("GameMode.GetStageInfo: StageID is NONE");
            return null;
        }
        else
        {           
                Debug.LogError("Cannot find stage:" + iStageID + " in allStageInfo.");
                return null;            
        }
    }

    public StageInfo[] GetStageList()
    {
        StageInfo[] returnList = new StageInfo[allStageInfo.Count];
        allStageInfo.Values.CopyTo(returnList, 0);
        return returnList;
    }

    public bool BuyStage(StageID iStageID)
    {
        StageInfo stage = GetStageInfo(iStageID);
        bool hasBeenPurchased = stage.BuyStage();
        if (hasBeenPurchased)
        {
            // The stage is queued only after a successful purchase, so the timer loop starts
            // tracking it then.
            AddToArrivingStages(stage);
        }
        return hasBeenPurchased;
    }

    public bool SpeedUpStage(StageID iStageID)
    {
        StageInfo stage = GetStageInfo(iStageID);
        bool speedupSucess = stage.UnlockStageWithSpeedUp();
        if (speedupSucess && stage.stageState == StageState.Unlocked)
        {
            // The stage is removed and announced here directly, so the timer loop does not see it
            // again.
            allArrivingStages.Remove(stage);
            if (doneArrivingStageDelegate != null)
                doneArrivingStageDelegate(stage);
        }
        return speedupSucess;
    }

    private IEnumerator CheckStageArrivingTimer()
    {
        while (true)
        {
            CheckArrivalStatus();
            // Checks once immediately on start, then once per second of scaled time.
            yield return new WaitForSeconds(1);
        }
    }

    private void CheckArrivalStatus()
    {
        // The count is taken once, and the bound check below stops the loop if removals shrink the
        // list. After a removal, the next stage shifts into index i and is skipped until the next
        // tick.
        int arrivingCount = allArrivingStages.Count;
        for (int i = 0; i < arrivingCount; i++)
        {
            if (i >= allArrivingStages.Count)
            {
                break;
            }
            StageInfo stage = allArrivingStages[i];
            // A stage already unlocked is removed here too.
            if (stage.IsDoneArriving() || stage.stageState == StageState.Unlocked)
            {
                // Unlocks a finished stage that is still Constructing; a stage that is already
                // Unlocked keeps its state.
                stage.UnlockAfterConstruction();
                allArrivingStages.Remove(stage);
                if (doneArrivingStageDelegate != null)
                    doneArrivingStageDelegate(stage);
            }
            else
            {
                // Stages not yet finished have their remaining time pushed to the main menu icon
                // on each tick.
                string timer = GHTool.ShowTimeSpan(stage.GetArrivingTimeLeft());
                HUD.instance.mainMenu.UpdateStageMenuIconTimer(stage.stageID, timer);
            }
        }
    }
}
