/*
 * Draws the multiplier as a bar with a percentage label and a localized description. Start draws
 * the current value and then subscribes to multiplier and language changes, which OnDestroy
 * removes. Each update sets the back bar to full width and the front bar to the portion within the
 * current 100-point band. It also picks colors by band and can spawn an effect when the value went
 * up.
 */
using UnityEngine;

public class MultiplierBarScript:MonoBehaviour
{
	public tk2dSprite			backBar;
	public tk2dSprite			backBarLeft;
	public tk2dSprite			backBarRight;
	public tk2dSprite			frontBar;
	public tk2dSprite			frontBarLeft;
	public tk2dSprite			frontBarRight;
	public SpriteText			percentageText;
	public SpriteText			descriptionText;
	
	public GameObject increaseMultiplierPrefab;
	
	public Color bluegray = new Color(0f, 0f, 0f);
	public Color green = new Color(0f,1f,0f);
	public Color orange = new Color(1f,0.5f,0f);
	public Color red = new Color(1f,0f,0f);
	
	public float maxBarWidth = 100f;
	/// <summary>
	/// Start overwrites this through UpdateBar before subscribing, so the handler always compares
	/// against the last drawn value.
	/// </summary>
	protected int previousPercentage = 9001;
	
	void Start()
	{
		int percentage = GameModel.instance.playerModel.playerInfo.GetMultiplierAsInt();
		
		UpdateBar(percentage);
		
		PlayerInfo.updateMultiplierDelegate += UpdateMultiplierHandler;
		
		UpdateDescriptionText(GameModel.language);
		GameModel.changedLanguageDelegate += UpdateDescriptionText;
	}
	
	private void OnDestroy()
	{
		PlayerInfo.updateMultiplierDelegate -= UpdateMultiplierHandler;
		GameModel.changedLanguageDelegate -= UpdateDescriptionText;
	}

    private void UpdateMultiplierHandler(double newMultiplier, int percentage)
    {
        // The effect is requested only when the new percentage is higher than the last one drawn.
        UpdateBar(percentage, (percentage > previousPercentage));
    }
	
	protected void UpdateBar(int percentage)
	{
		UpdateBar(percentage, false);
	}
	
	protected void UpdateBar(int percentage, bool playEffect)
	{
		previousPercentage = percentage;
		
		Vector3 scale;
		
		
		//BackBar
		if(backBar!=null)
		{
			scale = backBar.scale;
			scale.x =maxBarWidth;
			backBar.scale= scale;
		}
		
		//FrontBar
		if(frontBar!=null)
		{
			
			scale = frontBar.scale; 
			// The width is the remainder within the band; for example, 150 gives 50 / 100 *
			// maxBarWidth. Exactly 100 is special-cased to full width.
			scale.x = (percentage==100?maxBarWidth:(percentage%100f)/100f*maxBarWidth);
			frontBar.scale = scale;
		}
		
		//PercentageText
		if(percentageText!=null)
		{
			percentageText.Text = string.Empty + percentage + "%";
		}		

		
		
		//First Color Change (Bluegray -> Green)
		
		if ((Mathf.FloorToInt(percentage/100) == 0)||(percentage == 100))
		{
			// percentage/100 is integer division, so 0–99 and exactly 100 land here with a
			// bluegray back and a green front. A value of 150 gives 1 and goes to the next branch.
			if(backBar!= null)
			{
				backBar.color =	bluegray;
			}
			if(backBarLeft!= null)
			{
				backBarLeft.color =	bluegray;
			}
			if(backBarRight!= null)
			{
				backBarRight.color =	bluegray;
			}
			if(frontBar!= null)
			{
				frontBar.color =	green;
			}
			if(frontBarLeft!= null)
			{
				frontBarLeft.color =	green;
			}
			if(frontBarRight!= null)
			{
				frontBarRight.color =	green;	
			}
			
		}
		//Second Color Change (Green -> Orange)
		else if ((Mathf.FloorToInt(percentage/100) == 1)||(percentage == 200))
		{
			if(backBar!= null)
			{
				backBar.color =	green;
			}
			if(backBarLeft!= null)
			{
				backBarLeft.color =	green;
			}
			if(backBarRight!= null)
			{
				backBarRight.color =	green;	
			}
			if(frontBar!= null)
			{
				frontBar.color =	orange;
			}
			if(frontBarLeft!= null)
			{
				frontBarLeft.color =	orange;
			}
			if(frontBarRight!= null)
			{
				frontBarRight.color = orange;	
			}
			
			
		}
		//Third Color Change (Orange -> Red)
		else if ((Mathf.FloorToInt(percentage/100) == 2)||(percentage == 300))
		{
			// Values above 300 match no branch, so the colors keep whatever the previous update
			// set.
			if(backBar!= null)
			{
				backBar.color =	orange;
			}
			if(backBarLeft!= null)
			{
				backBarLeft.color =	orange;
			}
			if(backBarRight!= null)
			{
				backBarRight.color =	orange;	
			}
			if(frontBar!= null)
			{
				frontBar.color =	red;
			}
			if(frontBarLeft!= null)
			{
				frontBarLeft.color =	red;
			}
			if(frontBarRight!= null)
			{
					frontBarRight.color = red;
			}
			
		}
	
		
		//Hide FrontBarRight unless the multiplier sits on a full step (100%, 200%, 300%)
		if ((percentage%100 != 0)|| (percentage == 0))
		{
			if(frontBarRight!=null)
			{
				// Vector4.zero converts to a color with zero alpha, so the right cap becomes fully
				// transparent.
				frontBarRight.color = Vector4.zero;
			}
		}

		if (playEffect)
        {
        	// The effect also needs a prefab and a player level of at least
        	// LEVEL_TO_BE_SHOWN_MULTIPLIER, and it is spawned at the bar's position.
        	if (increaseMultiplierPrefab != null && GameModel.instance.playerModel.playerInfo.GetLevel() >= GHConst.LEVEL_TO_BE_SHOWN_MULTIPLIER)
        	{
		PlayScene.instance.InstantiateManagedGO(increaseMultiplierPrefab, this.gameObject.transform.position, Quaternion.identity);
        	}
        }
	}
	
	private void UpdateDescriptionText(Language lang)
	{
		SetFont();
		
		if (descriptionText != null)
		{
			descriptionText.Text = "x " + Localization.GetLocalizedString("Multiplier");
		}
	}
	
	private void SetFont()
	{
		FontModel fontModel = GameModel.instance.fontModel;
		fontModel.SetHUDMultiplierDescriptionFont(descriptionText);
		
	}
	
}
