/// <summary>
/// The four skin tabs of the weapon customization menu; SkinModel keeps one list per value.
/// </summary>
public enum SkinCategory
{
	Color,
	Camo,
	Pattern,
	Special
}
