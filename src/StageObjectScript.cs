using UnityEngine;

/// <summary>
/// Marks a stage prop that the player can touch. The flags say which touches the prop keeps for
/// itself; a prop that takes none of them leaves the touch to the current weapon.
/// </summary>
public class StageObjectScript : MonoBehaviour
{
	public bool canClick = false;
	public bool canSwipe = false;
	public bool canApplyStageObject = false;
}
