/*
 * Holds one rank's level, diamond reward, level-up diamond cost and XP threshold, and picks its
 * long or short title from per-language arrays using the current game language.
 */
using UnityEngine;

public class RankInfo
{
	public int level { get; private set; }
	public int rewardDiamonds { get; private set; }
	public float levelUpCostDiamonds { get; private set; }
	public float xpToLevelUp { get; private set; }
	/// <summary>
	/// Returns the full rank title
	/// </summary>
	public string GetFullRankTitle() 
	{
		// The integer value of GameModel.language indexes the array, so each title array needs one
		// entry for every language value.
		return fullRankTitle[(int)GameModel.language];
    }
	/// <summary>
	/// Returns the rank title
	/// </summary>
	public string GetRankTitle() 
	{
		return rankTitle[(int)GameModel.language];
    }

	public RankInfo(int iLevel, string[] iFullRankTitle, string[] iRankTitle, int iRewardDiamonds, 
		float iLevelUpCostDiamonds, float iXpToLevelUp)
	{
		level = iLevel;
		fullRankTitle = iFullRankTitle;
		rankTitle = iRankTitle;
		rewardDiamonds = iRewardDiamonds;
		levelUpCostDiamonds = iLevelUpCostDiamonds;
		xpToLevelUp = iXpToLevelUp;
    }
	
	private string[] fullRankTitle;
	private string[] rankTitle;
}
