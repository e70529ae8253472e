/*
 * Tests the drag component in a bare scene. Box resets the engine, adds an orthographic main
 * camera 10 units back and a 2 kg box, and steps once before any touch. Touches go straight to
 * touchBegan, touchMoved and touchEnded, with screen points from Screen, which turns world units
 * into pixels.
 */
using UnityEngine;
using Xunit;

public class DraggableObjectTests
{
	// A 960x640 screen through an orthographic camera of size 5 at the origin: 64 pixels a unit.
	static Vector3 Screen(float x, float y) { return new Vector3(480f + x * 64f, 320f + y * 64f, 0f); }

	static DraggableObject Box()
	{
		EngineHost.Reset();
		GameObject cam = new GameObject("Main Camera", typeof(Camera));
		cam.tag = "MainCamera";
		cam.camera.orthographic = true;
		cam.transform.position = new Vector3(0f, 0f, -10f);
		GameObject box = new GameObject("Box", typeof(Rigidbody), typeof(BoxCollider));
		box.rigidbody.mass = 2f;
		DraggableObject drag = box.AddComponent<DraggableObject>();
		EngineHost.Step();
		return drag;
	}

	[Fact]
	public void TouchesDragTheBodyThroughTheSpringAndReleaseIt()
	{
		DraggableObject drag = Box();
		bool? reported = null;
		drag.draggingObjectDelegate = b => reported = b;

		drag.touchBegan(Screen(0f, 0f));
		Assert.True(drag.isBeingDragged);
		Assert.True(reported);
		// A touch on the box reports true to draggingObjectDelegate and ties the box to a spring
		// of strength 6000.
		Assert.Equal(6000f, Object.FindObjectOfType<SpringJoint>().spring);

		drag.touchMoved(Screen(2f, 1f));
		EngineHost.Run(1f);
		Vector3 held = drag.transform.position;
		// Screen(2, 1) is pixel (608, 384); after a second the spring holds the box within 0.1
		// units of world (2, 1).
		Assert.InRange(held.x, 1.9f, 2.1f);
		Assert.InRange(held.y, 0.9f, 1.1f);

		drag.touchEnded(Screen(2f, 1f));
		EngineHost.Step();
		Assert.False(drag.isBeingDragged);
		Assert.False(reported);
		// Ending the touch reports false, and one step later the dragger object is gone.
		Assert.Null(GameObject.Find("Rigidbody dragger"));
		EngineHost.Run(0.5f);
		Assert.True(drag.transform.position.y < 0f, "released, the body falls");
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AQuickSwipeFlicksAndTheRightwardForceIsCapped()
	{
		DraggableObject drag = Box();
		drag.canFlick = true;
		drag.GetComponent<Rigidbody>().useGravity = false;

		drag.touchBegan(Screen(0f, 0f));
		drag.touchEnded(Screen(0f, 0f) + new Vector3(10f, -10f, 0f), true);
		// 30 x 10 pixels as an acceleration for one 0.02 s physics step.
		Assert.Equal(6f, drag.rigidbody.velocity.x, 3);
		Assert.Equal(-6f, drag.rigidbody.velocity.y, 3);

		drag.rigidbody.velocity = Vector3.zero;
		drag.touchBegan(Screen(0f, 0f));
		drag.touchEnded(Screen(0f, 0f) + new Vector3(100f, 0f, 0f), true);
		// The same sum for 100 pixels would give 60, but the velocity stops at 20.
		Assert.Equal(20f, drag.rigidbody.velocity.x, 3);
	}

	[Fact]
	public void ALongLeftwardAndDownwardFlickIsCappedToo()
	{
		DraggableObject drag = Box();
		drag.canFlick = true;
		drag.GetComponent<Rigidbody>().useGravity = false;

		drag.touchBegan(Screen(0f, 0f));
		drag.touchEnded(Screen(0f, 0f) + new Vector3(-100f, -100f, 0f), true);
		// The cap also holds in negative directions: -100 pixels on each axis gives -20, not -60.
		Assert.Equal(-20f, drag.rigidbody.velocity.x, 3);
		Assert.Equal(-20f, drag.rigidbody.velocity.y, 3);
	}

	[Fact]
	public void ASwipeThatEndsTooLateOrForcedDoesNotFlick()
	{
		DraggableObject drag = Box();
		drag.canFlick = true;
		drag.GetComponent<Rigidbody>().useGravity = false;

		drag.touchBegan(Screen(0f, 0f));
		EngineHost.Run(0.6f);
		Vector3 before = drag.rigidbody.velocity;
		drag.touchEnded(Screen(0f, 0f) + new Vector3(10f, 0f, 0f), true);
		// A swipe held for 0.6 s changes nothing, and neither does a quick one whose touchEnded
		// call leaves out the flick flag.
		Assert.Equal(before, drag.rigidbody.velocity);

		drag.touchBegan(Screen(0f, 0f));
		drag.touchEnded(Screen(0f, 0f) + new Vector3(10f, 0f, 0f));
		Assert.Equal(before, drag.rigidbody.velocity);
	}
}
