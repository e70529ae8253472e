/*
 * Holds one stage's state, cost, construction timing and per-language titles, and moves the stage
 * through its states. MakeStageAvailable moves a stage from Unavailable to Locked, and BuyStage
 * moves it from Locked to Constructing by spending coins. It becomes Unlocked either once the
 * construction time has elapsed or when diamonds are paid to speed it up. Each move into
 * Constructing or Unlocked marks the stage model for saving and notifies
 * stageStateChangedDelegate.
 */
using System;
using UnityEngine;

//------------------------
// a nicier way to represent a stage for storage and displaying
//-------------------------
public class StageInfo
{    
	// public properties
	public StageID stageID { get; private set; }
    public StageState stageState { get; private set; }
	public float costCoins { get; private set;}
    public DateTime constructionStartTime { get; private set; }
    public TimeSpan constructionDuration { get; private set; }
    public delegate void StageStateChangedDelegate(StageID iStageID, StageState iStageState);
    public StageStateChangedDelegate stageStateChangedDelegate;
	public string[] title { get; private set; }
	public string[] description { get; private set; }

    public StageInfo(StageID iStageID, StageState iStageState, float iCostCoins, float iCostSpeedUp, DateTime iConstructionStartTime, TimeSpan iConstructionDuration, string[] iTitle)
	{
        stageID = iStageID;
        stageState = iStageState;
		costCoins = iCostCoins;
        constructionStartTime = iConstructionStartTime;
        constructionDuration = iConstructionDuration;
		title = iTitle;
		// Descriptions get one slot per language but are left empty here.
		description = new string[GHConst.LANGUAGE_COUNT];
	}

    public void MakeStageAvailable()
    {
        if (stageState == StageState.Unavailable)
        {
            stageState = StageState.Locked;
        }
        else
        {
            Debug.LogWarning("Stage:" + stageID + " is not unavailable");
        }
    }

    public bool BuyStage()
    {
        bool hasBeenPurchased = false;
        // The state and affordability checks come first. Coins are spent only if both pass;
        // otherwise nothing changes and the method returns false.
        if (stageState == StageState.Locked && IAPModel.instance.CheckIfHaveEnoughToSpend(false, costCoins, IAPConvertType.StageCoinBuy, stageID.ToString()))
        {
            GameModel.instance.saveModel.SetNeedToSaveStageModel();
            GameModel.instance.playerModel.SpendCoins(costCoins);
            stageState = StageState.Constructing;
            // Construction timing starts at the moment of purchase, in UTC.
            constructionStartTime = GameModel.instance.GetCurrentUTCDateTime();
            hasBeenPurchased = true;
            if (stageStateChangedDelegate != null)
                stageStateChangedDelegate(stageID, StageState.Constructing);
        }
        return hasBeenPurchased;
    }

    // Get cost of speeding up the remaining construction time
    public float GetCostToSpeedUp()
    {
        // Minutes are truncated, so 40.9 minutes left is priced as 40.
        int timeLeft = (int)GetArrivingTimeLeft().TotalMinutes;
        return IAPModel.instance.GetSpeedUpDiamondCost(timeLeft);
    }

    public bool UnlockStageWithSpeedUp()
    {
        bool unlockSuccess = false;
        if (stageState == StageState.Constructing && IAPModel.instance.CheckIfHaveEnoughToSpend(true, GetCostToSpeedUp(), IAPConvertType.StageSpeedUp, stageID.ToString()))
        {
            GameModel.instance.playerModel.SpendDiamonds(GetCostToSpeedUp());
            unlockSuccess = true;
            // UnlockStage does not remove the stage from StageModel's arriving list;
            // StageModel.SpeedUpStage does that.
            UnlockStage();
        }
        return unlockSuccess;
    }

    public void UnlockAfterConstruction()
    {
        if (stageState == StageState.Constructing && IsDoneArriving() )
        {
            UnlockStage();
        }
        else if (GameModel.isTestMode)
        {
            Debug.LogWarning("Stage:" + stageID + " cannot be purchased with diamonds");
        }
    }

    private void UnlockStage()
    {
        // Both unlock paths, waiting out construction and speeding up, go through this method, so
        // the save flag, the delegate and the unlock count apply either way.
        GameModel.instance.saveModel.SetNeedToSaveStageModel();
        stageState = StageState.Unlocked;
        if (stageStateChangedDelegate != null)
            stageStateChangedDelegate(stageID, StageState.Unlocked);
        // Increment stage unlock count
        GameModel.instance.playerModel.playerInfo.IncrementStageUnlockCount();
    }

    #region Get Name

    public string GetStageName()
    {
        // The title array is indexed by the language's integer value and must have an entry for
        // it.
        return title[(int)GameModel.language];
    }

    #endregion Get Name

    #region Arriving Status

    public TimeSpan GetArrivingTimeLeft()
    {
        // Remaining time is the duration minus the time since the start, clamped to between zero
        // and the duration. For example, a 60-minute build started 20 minutes ago has 40 minutes
        // left. A start time in the future gives 60 minutes, and one 90 minutes ago gives 0.
        TimeSpan timeLeft = constructionDuration - (GameModel.instance.GetCurrentUTCDateTime() - constructionStartTime);
        if (timeLeft < TimeSpan.FromSeconds(0))
            timeLeft = TimeSpan.FromSeconds(0);
        else if (timeLeft > constructionDuration)
            timeLeft = constructionDuration;
        return timeLeft;
    }

    //------------------------
    // Check if stage construction has finished or not
    //-------------------------
    public bool IsDoneArriving()
    {
        bool returnValue = false;
        // Becomes true once the clamped remaining time reaches zero, which also holds for a stage
        // whose start time is the default zero date.
        if (GetArrivingTimeLeft().TotalSeconds <= 0)
            returnValue = true;
        return returnValue;
    }

    #endregion Arriving Status
}
