// Stand-in for the 2D Toolkit plug-in's namespace tk2dRuntime.TileMap, which BodyPartHead.cs imports
// and does not use: one internal placeholder type so the namespace exists.
namespace tk2dRuntime.TileMap
{
	internal static class NamespacePlaceholder
	{
	}
}
