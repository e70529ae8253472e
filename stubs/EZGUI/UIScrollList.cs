// Stand-in for the EZ GUI plug-in's UIScrollList: keeps the size of its viewable area. No scrolling,
// no clipping, no rendering.
using UnityEngine;

public class UIScrollList : MonoBehaviour
{
	public Vector2 viewableArea;
}
