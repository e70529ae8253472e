/// <summary>
/// Whether the game is still loading its play scene or running it.
/// </summary>
public enum GameState
{
	Loading,
	Playing
}
