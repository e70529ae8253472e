// Stand-in for the Prime31 P31RestKit library's namespace, which GameModel.cs imports and does not
// use: one internal placeholder type so the namespace exists.
namespace P31RestKit
{
	internal static class NamespacePlaceholder
	{
	}
}
