// Stand-in for the SomaSim library's namespace, which BodyPart.cs imports and does not use: one
// internal placeholder type so the namespace exists.
namespace SomaSim
{
	internal static class NamespacePlaceholder
	{
	}
}
