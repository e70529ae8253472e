/*
 * Plays the level-up panel once it starts. It reads the new level, the old and new rank titles and
 * the level reward, fills the texts and credits the reward. It then starts coroutines: one slides
 * the panel in and cross-fades the old rank into the new one with a star trail, and another counts
 * the reward number up. When a PanelScript is present, a third keeps its close flag false for 1.5
 * seconds.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LevelUpPanelScript : MonoBehaviour {
public AudioClip levelUpSound;

	
	public GameObject RankText;
	public GameObject LevelText;

	public GameObject RewardText;
	public GameObject NewRankText;
	public GameObject StarTrail;

	
	
	public SpriteText congratulationText;
	public SpriteText bonusText;
	
	public GameObject panelObjects;
	public GameObject panelLocation;
	
	public GameObject psLeft;
	public GameObject psRight;
	
	
	private PanelScript levelUpPanelScript;
	
	
	void Start()
	{
		SetFont();
		
		bonusText.Text = Localization.GetLocalizedString("Bonus PROWL");
		congratulationText.Text = Localization.GetLocalizedString("Congratulations!");
		
		PlayerInfo playerInfo = GameModel.instance.playerModel.playerInfo;
		
		int newLevel = playerInfo.GetLevel();
		// The old rank is the title for the level just below the new one; for example, reaching
		// level 5 compares against the level-4 title.
		string oldRank = playerInfo.GetRankTitle(newLevel - 1);
		
		string newRank = playerInfo.GetRankTitle();
		int reward = playerInfo.GetLevelUpReward(newLevel);
		
		
		SetNewRank(newRank, oldRank);
		
		SetNewLevel(newLevel);
		
		SetNewReward(reward); 
		
		
		levelUpPanelScript = gameObject.GetComponent<PanelScript>();
		
		if (levelUpPanelScript != null)
		{
			// Kept false for the first 1.5 seconds. The coroutine then sets it back to true after
			// rechecking the reference, since the component may be gone by then.
			levelUpPanelScript.bigCloseButtonNeedToDestroyPanel = false;
			
			StartCoroutine(allowBigCloseButtonSoon());
		}	
	}
	
	IEnumerator allowBigCloseButtonSoon()
	{
		yield return new WaitForSeconds(1.5f);
			
		if (levelUpPanelScript != null)
		{
			levelUpPanelScript.bigCloseButtonNeedToDestroyPanel = true;
		}
	}
	
	private void SetFont()
	{
		FontModel fontModel = GameModel.instance.fontModel;
		fontModel.SetLevelUpPanelCongratulationFont(congratulationText);
		fontModel.SetLevelUpPanelBonusLabelFont(bonusText);
		
		
		fontModel.SetLevelUpPanelRankFont(RankText.GetComponent<SpriteText>());
		fontModel.SetLevelUpPanelRankFont(NewRankText.GetComponent<SpriteText>());
	}
	
	public void SetNewRank(string iRank,string iOldRank)
	{
		if(iOldRank != null)
		RankText.GetComponent<SpriteText>().Text = iOldRank.ToUpper();
		
		else
			RankText.GetComponent<SpriteText>().Text = string.Empty;
		
		StartCoroutine(AnimateRankChange(iRank,iOldRank));
	}
	
	
	IEnumerator AnimateRankChange(string iRank,string iOldRank)
	{
		
		// Timing: a 0.3 s pause, then the panel moves to the origin. After 1.5 s the new rank is
		// set and the star trail spawns at psLeft, and after two 0.1 s steps the rank texts start
		// moving and fading.
		yield return new WaitForSeconds(0.3f);
		
		GHTool.MoveTo(panelObjects, Vector3.zero, EZAnimation.EASING_TYPE.Spring, 1f, 0f);
		
		yield return new WaitForSeconds(1.5f);
		
		
		Vector3 origPos = RankText.gameObject.transform.localPosition;
			
		Vector3 oldRankEndPos = RankText.gameObject.transform.localPosition;
		
		oldRankEndPos.y -= 0.1f;
		
		
		
		float timeToChange = 1f;
		float timeIntervalToChange = 0.01f;	
		float colorChangeIntervals = timeToChange/timeIntervalToChange;

		Color orangeColor = RankText.GetComponent<SpriteText>().Color;
		
		float colorDiffr = 0f;
		float colorDiffg = 0f;
		float colorDiffb = 0f;
		// Only alpha changes, because the r, g and b steps are zero. The new rank gains 0.01 per
		// step, so it needs all 100 steps (1 / 0.01) to gain 1.0.
		float colorDiffa = 1f / colorChangeIntervals;
		
		NewRankText.GetComponent<SpriteText>().Text = iRank.ToUpper();
		
		GameObject instantPS = GameObject.Instantiate(StarTrail,psLeft.gameObject.transform.position, Quaternion.identity) as GameObject;
			
		
		instantPS.transform.parent = this.gameObject.transform;
		
		
		yield return new WaitForSeconds(0.1f);
		
		GHTool.MoveTo(instantPS.gameObject, psRight.gameObject.transform.localPosition, 0.1f, 0f, EZAnimation.EASING_TYPE.ExponentialOut);
		
		
		yield return new WaitForSeconds(0.1f);
		
		
		GHTool.MoveTo(RankText.gameObject, oldRankEndPos, 0.4f, 0f, EZAnimation.EASING_TYPE.ExponentialOut);
		
	
		GHTool.MoveTo(NewRankText.gameObject,
			 	origPos,
			 	0.6f,
			 	0f,
			 	EZAnimation.EASING_TYPE.ExponentialIn);
		
		for (int i = 0; i < colorChangeIntervals; i++)
		{
			NewRankText.GetComponent<SpriteText>().Color = PlayColorChangeAction(NewRankText.GetComponent<SpriteText>().color, colorDiffr, colorDiffb, colorDiffg, colorDiffa, true);
			// The old rank loses five times that step, 0.05, so its alpha drops by 1.0 within the
			// first 20 steps.
			RankText.GetComponent<SpriteText>().Color = PlayColorChangeAction(RankText.GetComponent<SpriteText>().color, colorDiffr, colorDiffb, colorDiffg, colorDiffa*5 ,false);
			
			yield return new WaitForSeconds(timeIntervalToChange);
		}
		
		
		
	}
	
	
	/// <summary>
	/// Adds or subtracts the given amounts on a copy of the color. Note that the parameter order is
	/// r, b, g, a.
	/// </summary>
	public Color PlayColorChangeAction(Color iColor, float colorDiffr, float colorDiffb, float colorDiffg, float colorDiffa, bool isAddValues)
	{
		if (isAddValues)
		{
			iColor.r += colorDiffr;
			iColor.b += colorDiffb;
			iColor.g += colorDiffg;
			iColor.a += colorDiffa;
		}
		else // subtract
		{
			iColor.r -= colorDiffr;
			iColor.b -= colorDiffb;
			iColor.g -= colorDiffg;
			iColor.a -= colorDiffa;
		}
		
		return iColor;
	}	
	
	public void SetNewLevel(int iLevel)
	{
		LevelText.GetComponent<SpriteText>().text =  string.Empty + iLevel;
	}
	
	
	public void SetNewReward(int iReward)
	{
		// The diamonds are credited here, when the panel starts, and the counting animation only
		// changes the displayed number.
		GameModel.instance.AddDiamonds(iReward, 10f, IncomeType.LevelUp);
		
		StartCoroutine(AnimateRewardNumber (iReward, 1f));
	}
	
	
	IEnumerator AnimateRewardNumber(int iReward, float iTime)
	{
		float timeIntervalToChange = 0.01f;	
		float changeIntervals = iTime/timeIntervalToChange;
		
		for (int i = 0; i < changeIntervals; i++)
		{
			// Shows floor(reward / 100 * i). For a reward of 250, step 40 shows 100 and the last
			// step, i = 99, shows 247.
			RewardText.GetComponent<SpriteText>().Text = string.Empty +  Mathf.FloorToInt((iReward/changeIntervals)*i);
			yield return new WaitForSeconds(timeIntervalToChange);
		}
		
		// Sets the exact reward, because the loop stops one step short of it.
		RewardText.GetComponent<SpriteText>().Text = string.Empty + iReward;
	}
}
