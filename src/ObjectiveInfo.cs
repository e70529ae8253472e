using UnityEngine;

/// <summary>
/// One objective (Documents/ObjectiveInfo) and the player's progress on it. Reaching the target
/// count completes it once, which pays its reward and is announced through
/// completeObjectiveDelegate.
/// </summary>
public class ObjectiveInfo
{
	public delegate void CompleteObjectiveDelegate(ObjectiveID iObjectiveID);
	public static CompleteObjectiveDelegate completeObjectiveDelegate;

	public ObjectiveID objectiveID { get; private set; }
	public int targetCount { get; private set; }
	public float rewardCoins { get; private set; }
	public float rewardDiamonds { get; private set; }
	public int count { get; private set; }
	public bool isCompleted { get; private set; }

	private string description;

	public ObjectiveInfo(ObjectiveID iObjectiveID, string iDescription, int iTargetCount, float iRewardCoins, float iRewardDiamonds, int iCount, bool iIsCompleted)
	{
		this.objectiveID = iObjectiveID;
		this.description = iDescription;
		this.targetCount = Mathf.Max(1, iTargetCount);
		this.rewardCoins = iRewardCoins;
		this.rewardDiamonds = iRewardDiamonds;
		this.count = Mathf.Clamp(iCount, 0, this.targetCount);
		this.isCompleted = iIsCompleted || this.count >= this.targetCount;
	}

	/// <summary>
	/// The objective's text in the current language; the English text is the string table key.
	/// </summary>
	public string GetDescription()
	{
		return Localization.GetLocalizedString(this.description);
	}

	/// <summary>
	/// Counts iAmount toward the target. Returns true when this call completed the objective.
	/// </summary>
	public bool AddToCount(int iAmount)
	{
		if (this.isCompleted || iAmount <= 0)
		{
			return false;
		}

		this.count = Mathf.Min(this.targetCount, this.count + iAmount);
		if (this.count < this.targetCount)
		{
			return false;
		}

		this.isCompleted = true;
		if (this.rewardCoins > 0)
		{
			GameModel.instance.playerModel.AddCoins(this.rewardCoins, IncomeType.None);
		}
		if (this.rewardDiamonds > 0)
		{
			GameModel.instance.playerModel.AddDiamonds(this.rewardDiamonds, IncomeType.None);
		}
		if (completeObjectiveDelegate != null)
		{
			completeObjectiveDelegate(this.objectiveID);
		}
		return true;
	}
}
