/// <summary>
/// Body part slots; BOSS and Boss both alias Body (1).
/// </summary>
public enum BodyPartType
{
	Head,
	Body,
	LeftHand,
	RightHand,
	LeftFoot,
	RightFoot,
	Target,
	BOSS = Body,
	Boss = Body
}
