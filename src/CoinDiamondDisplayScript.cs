using UnityEngine;
using System.Collections;

/// <summary>
/// Shows coins, diamonds and revives, and counts the shown number toward the model value whenever
/// GameModel reports a change.
/// </summary>
public class CoinDiamondDisplayScript : MonoBehaviour 
{
	public SpriteText coinText,diamondText,reviveText;
	private float currentCoinDisplay;
	private float currentDiamondDisplay;
	private float currentReviveDisplay;
	
	// the minimum number of coins to animate
	private static float MIN_COIN_ANIMATION = 4;
	
	// the amount of time to take to animate the total number changing
	private static float TOTAL_ANIMATION_TIME = 0.2f;
	
	// the amount of delay per increment
	private static float DELAY_PER_INCREMENT = 0.02f;
	
	// how many increments we have
	private static float TOTAL_INCREMENTS = TOTAL_ANIMATION_TIME / DELAY_PER_INCREMENT;
	
	// Use this for initialization
	void Start () 
	{
		currentCoinDisplay = GameModel.instance.playerModel.playerInfo.GetCoins();
		currentDiamondDisplay = GameModel.instance.playerModel.playerInfo.GetDiamonds();
		currentReviveDisplay = GameModel.instance.playerModel.playerInfo.GetRevives();
		SetCoinText((int)GameModel.instance.playerModel.playerInfo.GetCoins());
		SetDiamondText((int)GameModel.instance.playerModel.playerInfo.GetDiamonds());
		SetReviveText(GameModel.instance.playerModel.playerInfo.GetRevives());
		
		// These static delegates outlive this object; OnDestroy removes the same handlers.
		GameModel.updateCoinsDelegate += UpdateCoinsHandler;
		GameModel.updateDiamondsDelegate += UpdateDiamondsHandler;
		GameModel.updateHeartsDelegate += UpdateHeartsHandler;
		
	}
	
	void SetCoinText(int iAmount) 
	{	
		if(coinText != null)
		{
			coinText.Text = iAmount.ToString();
		}
	}
	
	void SetDiamondText(int iAmount)
	{
		if(diamondText != null)
		{
			diamondText.Text = iAmount.ToString();
		}
	}
	
	void SetReviveText(int iAmount)
	{
		if(reviveText != null)
		{
			reviveText.Text = iAmount.ToString();
		}
	}
	
	private void OnDestroy()
	{
		GameModel.updateCoinsDelegate -= UpdateCoinsHandler;
		GameModel.updateDiamondsDelegate -= UpdateDiamondsHandler;
		GameModel.updateHeartsDelegate -= UpdateHeartsHandler;
	}
	
	protected void UpdateCoinsHandler(float iCoins)
	{
		// StartCoroutine fails on an inactive object. Changes made while hidden are skipped, and
		// the old display value stays until the next change.
		if(gameObject.activeInHierarchy) 
		{
			// StopCoroutine by string only stops coroutines started by string, so this must stay
			// paired with the string StartCoroutine below. A new change restarts the count from
			// the current partial value.
			StopCoroutine("WaitAndUpdateCoins");
			StartCoroutine("WaitAndUpdateCoins", iCoins);
		}
	}
	
	/// <summary>
	/// iCoins is taken as the size of the change, used only to choose between animating and
	/// jumping. The target is read from the model. Example: display 100, model 150, so there are 10
	/// steps of +5.
	/// </summary>
	IEnumerator WaitAndUpdateCoins(float iCoins)
	{
		// how many coins the user has at the end of the animation
		// we get this at the beginning of the animation in case the amount of coins
		// change while the animation is playing
		float endCoinAmount = GameModel.instance.playerModel.playerInfo.GetCoins();
		
		// how much the number should increment by per screen update delay
		float incrementPerDelay = (endCoinAmount - currentCoinDisplay) / TOTAL_INCREMENTS;
		
		// if the amount changed by at least MIN_COIN_ANIMATION coins, animate it
		if( Mathf.Abs(iCoins) >= MIN_COIN_ANIMATION) {
			
			// since we already know how many coins the user has at the end and
			// how much the coins should increment per screen update delay,
			// we can just increment the currentCounter by the same amount until we
			// reach the ending coin amount
			for(int i = 0; i < TOTAL_INCREMENTS; i++) {
				
				// add the incremental amount
				currentCoinDisplay += incrementPerDelay;

				// get its int value
				int newInt = (int)currentCoinDisplay;
				
				// update the text
				SetCoinText(newInt);
				
				// wait for the delay until the next screen update
				yield return new WaitForSeconds(DELAY_PER_INCREMENT);
			}
		}
		
		// set the coin amount to the actual amount in case we ended at the wrong number
		SetCoinText((int)endCoinAmount);
		// Snapping to the exact value removes float drift from the repeated additions and the int
		// truncation.
		currentCoinDisplay = endCoinAmount;
	}
	
	
	protected void UpdateDiamondsHandler(float iDiamonds)
	{
		if(gameObject.activeInHierarchy) 
		{
			StopCoroutine("WaitAndUpdateDiamonds");
			StartCoroutine("WaitAndUpdateDiamonds", iDiamonds);
		}
	}
	
	/// <summary>
	/// Works like WaitAndUpdateCoins, but for diamonds; it reuses the coin threshold of 4.
	/// </summary>
	IEnumerator WaitAndUpdateDiamonds(float iDiamonds)
	{
		// how many diamonds the user has at the end of the animation
		// we get this at the beginning of the animation in case the amount of diamonds
		// change while the animation is playing
		float endDiamondAmount = GameModel.instance.playerModel.playerInfo.GetDiamonds();
		
		// how much the number should increment by per screen update delay
		float incrementPerDelay = (endDiamondAmount - currentDiamondDisplay) / TOTAL_INCREMENTS;
		
		// if the amount changed by at least MIN_COIN_ANIMATION diamonds, animate it
		if( Mathf.Abs(iDiamonds) >= MIN_COIN_ANIMATION) 
		{
			// since we already know how many diamonds the user has at the end and
			// how much the diamonds should increment per screen update delay,
			// we can just increment the currentCounter by the same amount until we
			// reach the ending diamond amount
			for(int i = 0; i < TOTAL_INCREMENTS; i++) 
			{
				// add the incremental amount
				currentDiamondDisplay += incrementPerDelay;

				// get its int value
				int newInt = (int)currentDiamondDisplay;
				
				// update the text
				SetDiamondText(newInt);
				
				// wait for the delay until the next screen update
				yield return new WaitForSeconds(DELAY_PER_INCREMENT);
			}
		}
		
		// set the diamond amount to the actual amount in case we ended at the wrong number
		SetDiamondText((int)endDiamondAmount);
		currentDiamondDisplay = endDiamondAmount;
	}
	
	/// <summary>
	/// The int count is cast to float because the coroutine is started by name with a float
	/// parameter.
	/// </summary>
	protected void UpdateHeartsHandler(int iRevives)
	{
		if(gameObject.activeInHierarchy) 
		{
			StopCoroutine("WaitAndUpdateHearts");
			StartCoroutine("WaitAndUpdateHearts", (float)iRevives);
		}
	}
	
	/// <summary>
	/// Same stepping as coins. Revive counts change by 4 or more only rarely, so most changes jump
	/// straight to the new value.
	/// </summary>
	IEnumerator WaitAndUpdateHearts(float iRevives)
	{
		float endReviveAmount = GameModel.instance.playerModel.playerInfo.GetRevives();
		
		// how much the number should increment by per screen update delay
		float incrementPerDelay = (endReviveAmount - currentReviveDisplay) / TOTAL_INCREMENTS;
		
		// if the amount changed by at least MIN_COIN_ANIMATION revives, animate it
		if( Mathf.Abs(iRevives) >= MIN_COIN_ANIMATION) 
		{
			// since we already know how many revives the user has at the end and
			// how much the revives should increment per screen update delay,
			// we can just increment the currentCounter by the same amount until we
			// reach the ending revive amount
			for(int i = 0; i < TOTAL_INCREMENTS; i++) 
			{
				// add the incremental amount
				currentReviveDisplay += incrementPerDelay;

				// get its int value
				int newInt = (int)currentReviveDisplay;
				
				// update the text
				SetReviveText(newInt);
				
				// wait for the delay until the next screen update
				yield return new WaitForSeconds(DELAY_PER_INCREMENT);
			}
		}
		
		SetReviveText((int)endReviveAmount);
		currentReviveDisplay = endReviveAmount;
	}
}
