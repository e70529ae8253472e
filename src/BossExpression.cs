public enum BossExpression
{
	Normal,
	Hurt,
	Laugh,
	Puke,
	Dead
}
