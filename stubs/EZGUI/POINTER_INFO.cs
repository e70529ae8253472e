// Stand-in for the EZ GUI plug-in's POINTER_INFO: what an input delegate is told about a pointer
// event (its kind and the control it hit); here only UIButton raises it, with TAP.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT
	{
		NO_CHANGE,
		PRESS,
		RELEASE,
		TAP,
		MOVE,
		DRAG
	}

	public INPUT_EVENT evt;
	public Component targetObj;
}
