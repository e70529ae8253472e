using UnityEngine;
using System;

/// <summary>
/// Constants shared by the game's scripts: tags, the parking position, enum sizes and the player
/// levels at which parts of the HUD appear.
/// </summary>
public class GHConst
{
	#region Tags
	public const string TAG_BODY_PART = "BodyPart";
	public const string TAG_WALL = "Wall";
	#endregion

	#region Positions
	/// <summary>
	/// Where objects are parked while unused, far outside every camera's view. Used both as a
	/// world position (weapons) and as a local position (HUD widgets).
	/// </summary>
	public static readonly Vector3 POS_OFF_SCREEN = new Vector3(-1000f, -1000f, 0f);
	#endregion

	#region Text
	/// <summary>
	/// EZ GUI inline colour tag that turns the text after it white.
	/// </summary>
	public const string EZ_TEXT_WHITE = "[#FFFFFF]";
	#endregion

	#region Enum counts
	// The ID arrays are sized by these and filled with Enum.GetValues, so they count every value
	// the enums define, aliases included.
	public static readonly int LANGUAGE_COUNT = Enum.GetValues(typeof(Language)).Length;
	public static readonly int WEAPON_ID_COUNT = Enum.GetValues(typeof(WeaponID)).Length;
	public static readonly int WEAPON_PART_ID_COUNT = Enum.GetValues(typeof(WeaponPartID)).Length;
	public static readonly int STAGE_ID_COUNT = Enum.GetValues(typeof(StageID)).Length;
	public static readonly int WOUND_ID_COUNT = Enum.GetValues(typeof(WoundID)).Length;
	#endregion

	#region Level gates
	// Player levels from which parts of the HUD are shown.
	public const int LEVEL_TO_UNLOCK_OBJECTIVES = 2;
	public const int LEVEL_TO_SHOW_LEVEL_UP_PANEL = 2;
	public const int LEVEL_TO_BE_SHOWN_MULTIPLIER = 3;
	public const int LEVEL_TO_BE_SHOWN_EVERYPLAY = 5;
	#endregion
}
