/// <summary>
/// Picks the boss voice clips: Hurt, Laugh or Puke; None plays nothing.
/// </summary>
public enum BossSound
{
	None,
	Hurt,
	Laugh,
	Puke
}
