public enum BodyPartType
{
	Head,
	Body,
	LeftHand,
	RightHand,
	LeftFoot,
	RightFoot,
	BOSS,
	Target,
	Boss = BOSS
}
