// Engine stand-in: colliders (bounds from their transform and size) and joints (settings and
// connected body; a spring joint pulls its body, a fixed or locked joint holds it at its offset).
using System;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for(Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
					if(r != null) return r;
				}
				return null;
			}
		}

		internal virtual Vector3 HalfSize { get { return Vector3.zero; } }
		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }

		/// <summary>The world axis-aligned box around the collider, turned with its transform.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 h = Vector3.Scale(HalfSize, transform.lossyScale);
				h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
				// A sphere's box does not grow as it turns.
				Quaternion q = this is SphereCollider ? Quaternion.identity : transform.rotation;
				// For a turned capsule this gives the box around its turned box, which is wider
				// than Unity's bounds, which fit the rounded ends.
				Vector3 ax = q * Vector3.right, ay = q * Vector3.up, az = q * Vector3.forward;
				Vector3 e = new Vector3(
					Mathf.Abs(ax.x) * h.x + Mathf.Abs(ay.x) * h.y + Mathf.Abs(az.x) * h.z,
					Mathf.Abs(ax.y) * h.x + Mathf.Abs(ay.y) * h.y + Mathf.Abs(az.y) * h.z,
					Mathf.Abs(ax.z) * h.x + Mathf.Abs(ay.z) * h.y + Mathf.Abs(az.z) * h.z);
				return new Bounds(transform.TransformPoint(LocalCenter), e * 2f);
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			Bounds b = bounds;
			// The ray is tested against the axis-aligned bounds rather than the sphere, capsule or
			// turned box, so it can hit corners that Unity's Collider.Raycast misses.
			if(!b.IntersectRay(ray, out float d)) return false;
			// A ray that starts inside the box hits it at distance 0, whereas Unity does not
			// report a collider that the ray starts inside.
			d = Mathf.Max(d, 0f);
			if(d > distance) return false;
			Vector3 point = ray.GetPoint(d);
			Vector3 local = point - b.center;
			Vector3 n = new Vector3(local.x / Mathf.Max(b.extents.x, 1e-6f), local.y / Mathf.Max(b.extents.y, 1e-6f), local.z / Mathf.Max(b.extents.z, 1e-6f));
			Vector3 normal = Mathf.Abs(n.x) >= Mathf.Abs(n.y) && Mathf.Abs(n.x) >= Mathf.Abs(n.z) ? new Vector3(Mathf.Sign(n.x), 0, 0)
				: Mathf.Abs(n.y) >= Mathf.Abs(n.z) ? new Vector3(0, Mathf.Sign(n.y), 0) : new Vector3(0, 0, Mathf.Sign(n.z));
			hitInfo = new RaycastHit { point = point, normal = normal, distance = d, collider = this };
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 HalfSize { get { return size * 0.5f; } }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 HalfSize { get { return Vector3.one * radius; } }
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;
		internal override Vector3 HalfSize
		{
			get
			{
				Vector3 h = Vector3.one * radius;
				h[direction] = Mathf.Max(height * 0.5f, radius);
				return h;
			}
		}
		internal override Vector3 LocalCenter { get { return center; } }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 connectedAnchor;
		public Vector3 axis = Vector3.right;
		public float breakForce = Mathf.Infinity;
		public float breakTorque = Mathf.Infinity;
		[NonSerialized] bool holding;
		[NonSerialized] Vector3 heldOffset;
		[NonSerialized] Quaternion heldRotation;

		internal virtual bool HoldsPosition { get { return false; } }
		internal virtual bool HoldsRotation { get { return false; } }

		/// <summary>Keeps this body at the offset from its connected body (or the world) that it had when the joint first held it.</summary>
		internal void Hold(float dt)
		{
			Rigidbody body = rigidbody;
			if(body == null || body.isKinematic || !HoldsPosition && !HoldsRotation) return;
			bool connected = connectedBody != null && !connectedBody.destroyed;
			if(!holding)
			{
				holding = true;
				heldOffset = connected ? connectedBody.transform.InverseTransformPoint(body.position) : body.position;
				heldRotation = connected ? Quaternion.Inverse(connectedBody.rotation) * body.rotation : body.rotation;
			}
			if(HoldsPosition)
			{
				Vector3 target = connected ? connectedBody.transform.TransformPoint(heldOffset) : heldOffset;
				float force = body.mass * (target - body.position).magnitude / (dt * dt);
				if(force > breakForce)
				{
					Engine.SendMessage(gameObject, "OnJointBreak", force, true);
					Engine.DestroyNow(this);
					return;
				}
				// The body is set straight to its held place and speed, and the connected body is
				// never moved, unlike Unity's solver, which acts on both bodies.
				body.position = target;
				body.velocity = connected ? connectedBody.velocity : Vector3.zero;
			}
			if(HoldsRotation)
			{
				body.rotation = connected ? connectedBody.rotation * heldRotation : heldRotation;
				body.angularVelocity = connected ? connectedBody.angularVelocity : Vector3.zero;
			}
		}
	}

	public class FixedJoint : Joint
	{
		internal override bool HoldsPosition { get { return true; } }
		internal override bool HoldsRotation { get { return true; } }
	}

	public class SpringJoint : Joint
	{
		public float spring = 2f;
		public float damper = 0.2f;
		public float minDistance;
		public float maxDistance;

		/// <summary>
		/// Pulls the connected body toward this joint's anchor until their distance lies between
		/// minDistance and maxDistance; a pull stronger than breakForce breaks the joint. The pull is stepped implicitly, as a solver does, so a stiff
		/// spring settles instead of swinging for ever.
		/// </summary>
		internal void Pull(float dt)
		{
			// Unlike Unity, which pulls toward a fixed point in the world, this spring does
			// nothing when there is no connected body.
			if(connectedBody == null || connectedBody.isKinematic) return;
			Vector3 a = transform.TransformPoint(anchor);
			Vector3 b = connectedBody.transform.TransformPoint(connectedAnchor);
			Vector3 d = a - b;
			float dist = d.magnitude;
			float stretch = dist > maxDistance ? dist - maxDistance : dist < minDistance ? dist - minDistance : 0f;
			if(stretch == 0f || dist == 0f) return;
			if(spring * Mathf.Abs(stretch) > breakForce)
			{
				Engine.SendMessage(gameObject, "OnJointBreak", spring * Mathf.Abs(stretch), true);
				Engine.DestroyNow(this);
				return;
			}
			float k = spring / connectedBody.mass, c = damper / connectedBody.mass;
			Rigidbody own = rigidbody;
			Vector3 relative = connectedBody.velocity - (own != null ? own.velocity : Vector3.zero);
			Vector3 after = (relative + d / dist * (stretch * k * dt)) / (1f + c * dt + k * dt * dt);
			Vector3 change = after - relative;
			connectedBody.velocity += change;
			if(own != null && !own.isKinematic) own.velocity -= change * (connectedBody.mass / own.mass);
		}
	}

	public enum ConfigurableJointMotion { Locked, Limited, Free }

	public class ConfigurableJoint : Joint
	{
		public ConfigurableJointMotion xMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion yMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion zMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularXMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularYMotion = ConfigurableJointMotion.Free;
		public ConfigurableJointMotion angularZMotion = ConfigurableJointMotion.Free;
		/// <summary>
		/// This joint holds only when all three axes are Locked. Limited axes or a mix give no
		/// constraint here, unlike Unity.
		/// </summary>
		internal override bool HoldsPosition { get { return xMotion == ConfigurableJointMotion.Locked && yMotion == ConfigurableJointMotion.Locked && zMotion == ConfigurableJointMotion.Locked; } }
		internal override bool HoldsRotation { get { return angularXMotion == ConfigurableJointMotion.Locked && angularYMotion == ConfigurableJointMotion.Locked && angularZMotion == ConfigurableJointMotion.Locked; } }
	}
}
