using UnityEngine;

/// <summary>
/// A background extra that loops its idle clip for as long as the stage is shown. Its look comes
/// from the sheet folder of lwfSprite, which the stage may change before the sprite initializes.
/// </summary>
public class BackgroundNPCLWFScript : MonoBehaviour
{
	public LWFSprite lwfSprite;
	public int idleStartFrame = 0;
	public int idleFrameCount = 0;
	
	private void Awake()
	{
		if (lwfSprite == null)
		{
			lwfSprite = GetComponentInChildren<LWFSprite>();
		}
	}
	
	private void Start()
	{
		lwfSprite.PlayLoopedClip(idleStartFrame, idleFrameCount);
	}
}
