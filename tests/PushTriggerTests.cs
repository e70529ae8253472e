using UnityEngine;
using Xunit;

public class PushTriggerTests
{
	[Fact]
	public void ABodyStayingInTheTriggerIsPushedDownAndOneOutsideIsNot()
	{
		EngineHost.Reset();
		GameObject zone = new GameObject("Wind", typeof(BoxCollider), typeof(PushTrigger));
		zone.GetComponent<BoxCollider>().isTrigger = true;
		zone.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 100f);
		GameObject inside = new GameObject("Inside", typeof(Rigidbody), typeof(SphereCollider));
		GameObject outside = new GameObject("Outside", typeof(Rigidbody), typeof(SphereCollider));
		outside.transform.position = new Vector3(0f, 0f, 200f);
		inside.rigidbody.useGravity = outside.rigidbody.useGravity = false;

		EngineHost.Run(1f);

		// 500 x 0.02 s as an acceleration for 0.02 s: 0.2 a physics step, 50 steps a second
		// (the first step only finds the overlap).
		Assert.InRange(inside.rigidbody.velocity.y, -10.01f, -9.6f);
		Assert.Equal(0f, inside.rigidbody.velocity.x);
		Assert.Equal(Vector3.zero, outside.rigidbody.velocity);
	}
}
