using UnityEngine;

/// <summary>
/// The two places, in its parent's space, between which GHTool.MoveIn and GHTool.MoveOut slide a
/// HUD widget. A prefab may set them (a widget that starts hidden sits at its out position and
/// names its in position). What is not set is found the first time GHTool asks: the in position
/// is where the widget is then, and the out position is the in position pushed one screen past
/// the nearest edge of the camera that sees it.
/// </summary>
public class GHBakedPosition : MonoBehaviour
{
	public bool hasInPosition;
	public Vector3 inPosition;
	public bool hasOutPosition;
	public Vector3 outPosition;

	/// <summary>
	/// Distance an out position is pushed when no camera sees the widget.
	/// </summary>
	private const float OUT_DISTANCE_WITHOUT_CAMERA = 3f;

	/// <summary>
	/// The widget's baked positions, recording its in position now if none is known yet.
	/// </summary>
	public static GHBakedPosition GetBakedPositionOf(GameObject iGameObject)
	{
		GHBakedPosition aBaked = iGameObject.GetComponent<GHBakedPosition>();
		if (aBaked == null)
		{
			aBaked = iGameObject.AddComponent<GHBakedPosition>();
		}
		if (!aBaked.hasInPosition)
		{
			aBaked.inPosition = iGameObject.transform.localPosition;
			aBaked.hasInPosition = true;
		}
		return aBaked;
	}

	/// <summary>
	/// The in or out position, in the parent's space.
	/// </summary>
	public Vector3 GetLocalPosition(bool iIsIn)
	{
		if (iIsIn)
		{
			return this.inPosition;
		}
		if (this.hasOutPosition)
		{
			return this.outPosition;
		}
		return this.FindOutPosition();
	}

	/// <summary>
	/// The in or out position in world space.
	/// </summary>
	public Vector3 GetWorldPosition(bool iIsIn)
	{
		return this.LocalToWorld(this.GetLocalPosition(iIsIn));
	}

	private Vector3 FindOutPosition()
	{
		Vector3 anInWorld = this.LocalToWorld(this.inPosition);
		Vector3 anOutWorld;
		Camera aCamera = this.FindViewingCamera(anInWorld);
		if (aCamera != null)
		{
			Vector3 aViewport = aCamera.WorldToViewportPoint(anInWorld);
			float toLeft = aViewport.x;
			float toRight = 1f - aViewport.x;
			float toBottom = aViewport.y;
			float toTop = 1f - aViewport.y;
			float nearest = Mathf.Min(Mathf.Min(toLeft, toRight), Mathf.Min(toBottom, toTop));
			if (nearest == toTop)
			{
				aViewport.y += 1f;
			}
			else if (nearest == toBottom)
			{
				aViewport.y -= 1f;
			}
			else if (nearest == toRight)
			{
				aViewport.x += 1f;
			}
			else
			{
				aViewport.x -= 1f;
			}
			anOutWorld = aCamera.ViewportToWorldPoint(aViewport);
		}
		else
		{
			// Away from the middle of the widget's root, up or down.
			Vector3 fromRoot = anInWorld - this.transform.root.position;
			anOutWorld = anInWorld + (fromRoot.y >= 0f ? Vector3.up : Vector3.down) * OUT_DISTANCE_WITHOUT_CAMERA;
		}

		Transform aParent = this.transform.parent;
		Vector3 anOutLocal = aParent != null ? aParent.InverseTransformPoint(anOutWorld) : anOutWorld;
		anOutLocal.z = this.inPosition.z;
		return anOutLocal;
	}

	/// <summary>
	/// The camera that draws the widget's layer and has the position in its view (the one drawn
	/// last if several do), else the main camera.
	/// </summary>
	private Camera FindViewingCamera(Vector3 iWorldPosition)
	{
		Camera aFound = null;
		int aLayerBit = 1 << this.gameObject.layer;
		foreach (Camera aCamera in Camera.allCameras)
		{
			if ((aCamera.cullingMask & aLayerBit) == 0)
			{
				continue;
			}
			Vector3 aViewport = aCamera.WorldToViewportPoint(iWorldPosition);
			bool isInView = aViewport.x >= 0f && aViewport.x <= 1f && aViewport.y >= 0f && aViewport.y <= 1f && aViewport.z >= 0f;
			if (isInView && (aFound == null || aCamera.depth >= aFound.depth))
			{
				aFound = aCamera;
			}
		}
		return aFound != null ? aFound : Camera.main;
	}

	private Vector3 LocalToWorld(Vector3 iLocalPosition)
	{
		Transform aParent = this.transform.parent;
		return aParent != null ? aParent.TransformPoint(iLocalPosition) : iLocalPosition;
	}
}
