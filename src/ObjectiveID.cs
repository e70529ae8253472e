/// <summary>
/// The trivia objectives: weapon tricks that the weapon scripts report. Saves store objectives
/// under these names.
/// </summary>
public enum ObjectiveID
{
	ObjTrivia4,
	ObjTrivia6,
	ObjTrivia7,
	ObjTrivia11,
	ObjTrivia16,
	ObjTrivia17,
	ObjTrivia18,
	ObjTrivia25,
	ObjTrivia33
}
