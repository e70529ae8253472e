/// <summary>
/// Each value's position plus one selects its column in the Localization table, so the order must
/// match.
/// </summary>
public enum Language
{
	English,
	French,
	German,
	Italian,
	Spanish,
	Japanese,
	Korean,
	ChineseSimp,
	Russian,
	Dutch,
	Danish,
	Norwegian,
	Swedish,
	Turkish
}
