/// <summary>
/// The boss's faces, in the order of BossBodyPartHeadLWF's Start/Loop clip pairs.
/// </summary>
public enum BossExpression
{
	Normal,
	Happy,
	Angry,
	Sad,
	Surprised,
	Taunt,
	Dizzy,
	Dead,
	Puke,
	Rage,
	Laugh,
	Dazzled,
	Hmm,
	Possessed,
	DumbDumb,
	Ehehe,
	Ouch,
	Chew
}
