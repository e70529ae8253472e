// Engine stand-in: plain physics, no solver. Bodies keep velocity and forces change it as their
// ForceMode says; each fixed step moves the non-kinematic bodies, stops them at static colliders,
// pulls spring joints, holds fixed joints, and sends collision and trigger messages when two
// colliders' bounds begin to overlap, stay or part.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public float maxAngularVelocity = 7f;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// interpolation and collisionDetectionMode are only stored here and change nothing in the
		/// step; in Unity they smooth rendering and keep fast bodies from passing through
		/// colliders.
		/// </summary>
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;
		/// <summary>
		/// Zero unless set in this stub; Unity works the centre of mass out from the body's
		/// colliders.
		/// </summary>
		public Vector3 centerOfMass;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }

		static Vector3 Change(Vector3 v, float mass, ForceMode mode)
		{
			switch(mode)
			{
				case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { if(!isKinematic) velocity += Change(force, mass, mode); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.TransformDirection(force), mode); }
		public void AddRelativeForce(float x, float y, float z) { AddRelativeForce(new Vector3(x, y, z)); }
		public void AddRelativeForce(float x, float y, float z, ForceMode mode) { AddRelativeForce(new Vector3(x, y, z), mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		/// <summary>
		/// Torque here is scaled by mass, as force is; Unity divides it by the body's inertia
		/// tensor instead.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if(!isKinematic) angularVelocity += Change(torque, mass, mode); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque) { AddRelativeTorque(torque, ForceMode.Force); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { AddTorque(transform.TransformDirection(torque), mode); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { AddForceAtPosition(force, position, ForceMode.Force); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
		{
			AddForce(force, mode);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force), mode);
		}
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, 0f, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier) { AddExplosionForce(explosionForce, explosionPosition, explosionRadius, upwardsModifier, ForceMode.Force); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 to = position - from;
			float distance = (position - explosionPosition).magnitude;
			if(explosionRadius > 0f && distance > explosionRadius) return;
			float scale = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			Vector3 dir = to.sqrMagnitude > 0f ? to.normalized : Vector3.up;
			AddForce(dir * (explosionForce * scale), mode);
		}
		/// <summary>
		/// The transform moves at once here; Unity applies the move during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { }
		/// <summary>
		/// Bodies never sleep in this stub, so WakeUp has nothing to do; Unity lets a body at rest
		/// fall asleep and reports that here.
		/// </summary>
		public bool IsSleeping() { return false; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; internal set; }
		public Rigidbody rigidbody { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public ContactPoint[] contacts { get; internal set; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		static HashSet<(int, int)> ignoredPairs = new HashSet<(int, int)>();
		static HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
		static Dictionary<(int, int), (Collider first, Collider second, bool trigger)> touching = new Dictionary<(int, int), (Collider first, Collider second, bool trigger)>();

		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			ignoredPairs.Clear(); ignoredLayers.Clear(); touching.Clear();
		}

		static (int, int) Key(Object a, Object b) { int x = a.GetInstanceID(), y = b.GetInstanceID(); return x < y ? (x, y) : (y, x); }
		static (int, int) LayerKey(int a, int b) { return a < b ? (a, b) : (b, a); }

		public static void IgnoreCollision(Collider collider1, Collider collider2) { IgnoreCollision(collider1, collider2, true); }
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
			if(ignore) ignoredPairs.Add(Key(collider1, collider2)); else ignoredPairs.Remove(Key(collider1, collider2));
		}
		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if(ignore) ignoredLayers.Add(LayerKey(layer1, layer2)); else ignoredLayers.Remove(LayerKey(layer1, layer2));
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers.Contains(LayerKey(layer1, layer2)); }

		internal static void Forget(Component c)
		{
			if(c is Collider)
			{
				foreach(var k in touching.Keys.Where(k => k.Item1 == c.GetInstanceID() || k.Item2 == c.GetInstanceID()).ToList()) touching.Remove(k);
			}
		}

		static bool Live(Collider c) { return !c.destroyed && c.enabled && c.gameObject.activeInHierarchy; }
		static List<Collider> LiveColliders(int layerMask)
		{
			return Engine.SceneObjects().Where(g => g.activeInHierarchy && ((1 << g.layer) & layerMask) != 0)
				.SelectMany(g => g.components.OfType<Collider>()).Where(Live).ToList();
		}

		#region Queries
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			// Each collider is tested by its axis-aligned bounds, so a sphere or a rotated box is
			// found wherever its box reaches; Unity tests the real shape.
			return LiveColliders(layerMask).Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach(Collider c in LiveColliders(layerMask))
				if(c.Raycast(ray, out RaycastHit hit, distance)) hits.Add(hit);
			// Hits come back nearest first here; Unity's RaycastAll gives them in no set order.
			return hits.OrderBy(h => h.distance).ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) { return RaycastAll(new Ray(origin, direction)); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(new Ray(origin, direction), distance); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return RaycastAll(new Ray(origin, direction), distance, layerMask); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
			return hits.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray) { return Raycast(ray, out RaycastHit _); }
		public static bool Raycast(Ray ray, float distance) { return Raycast(ray, out RaycastHit _, distance); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { return Raycast(ray, out RaycastHit _, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction)); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(new Ray(origin, direction), distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Raycast(new Ray(origin, direction), distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Linecast(Vector3 start, Vector3 end) { return Raycast(start, end - start, (end - start).magnitude); }
		#endregion

		#region Step
		/// <summary>A live collider as this step sees it: its bounds and its body, worked out once.</summary>
		class Shape
		{
			public Collider collider;
			public Bounds bounds;
			public Rigidbody body;
		}

		internal static void Step(float dt)
		{
			List<GameObject> scene = Engine.SceneObjects().Where(g => g.activeInHierarchy).ToList();
			List<Rigidbody> bodies = scene.SelectMany(g => g.components.OfType<Rigidbody>()).Where(b => !b.destroyed).ToList();
			List<Joint> joints = scene.SelectMany(g => g.components.OfType<Joint>()).Where(j => !j.destroyed).ToList();

			foreach(SpringJoint s in joints.OfType<SpringJoint>()) s.Pull(dt);
			foreach(Rigidbody b in bodies.Where(b => !b.isKinematic)) Integrate(b, dt);
			foreach(Joint j in joints) j.Hold(dt);

			Dictionary<Rigidbody, Vector3> before = bodies.ToDictionary(b => b, b => b.velocity);
			List<Shape> shapes = scene.SelectMany(g => g.components.OfType<Collider>()).Where(Live)
				.Select(c => new Shape { collider = c, bounds = c.bounds, body = c.attachedRigidbody }).ToList();
			List<Shape> statics = shapes.Where(x => x.body == null && !x.collider.isTrigger).ToList();
			// Only a moving body against a solid collider with no body is pushed apart; two bodies
			// pass through each other, unlike Unity, though their overlap still sends collision
			// messages from Contacts.
			foreach(Shape x in shapes.Where(x => x.body != null && !x.body.isKinematic && !x.collider.isTrigger))
				foreach(Shape s in statics)
					if(Collides(x, s)) { PushOut(x, s); x.bounds = x.collider.bounds; }

			Contacts(shapes, before);
		}

		static void Integrate(Rigidbody b, float dt)
		{
			if(b.useGravity) b.velocity += gravity * dt;
			b.velocity *= Mathf.Clamp01(1f - b.drag * dt);
			b.angularVelocity *= Mathf.Clamp01(1f - b.angularDrag * dt);
			if(b.angularVelocity.magnitude > b.maxAngularVelocity) b.angularVelocity = b.angularVelocity.normalized * b.maxAngularVelocity;
			RigidbodyConstraints k = b.constraints;
			Vector3 v = b.velocity, w = b.angularVelocity;
			if((k & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
			if((k & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
			if((k & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
			if((k & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
			if((k & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
			if((k & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
			b.velocity = v; b.angularVelocity = w;
			b.transform.position += v * dt;
			if(w.sqrMagnitude > 0f) b.transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * b.transform.rotation;
		}

		static bool Collides(Shape a, Shape b)
		{
			if(a.body != null && a.body == b.body) return false;
			if(ignoredPairs.Contains(Key(a.collider, b.collider)) || ignoredLayers.Contains(LayerKey(a.collider.gameObject.layer, b.collider.gameObject.layer))) return false;
			// Overlap of bounds boxes stands for contact here, unlike Unity, which tests the
			// colliders' real shapes.
			return a.bounds.Intersects(b.bounds);
		}

		/// <summary>Moves a body out of a static collider along the shallowest axis and stops it there.</summary>
		static void PushOut(Shape c, Shape s)
		{
			Vector3 normal = Normal(c.bounds, s.bounds, out float depth);
			Rigidbody body = c.body;
			body.transform.position += normal * depth;
			float into = Vector3.Dot(body.velocity, normal);
			if(into < 0f) body.velocity -= normal * into;
		}

		/// <summary>The axis along which a must move out of b, and how far.</summary>
		static Vector3 Normal(Bounds a, Bounds b, out float depth)
		{
			Vector3 d = a.center - b.center;
			Vector3 overlap = a.extents + b.extents - new Vector3(Mathf.Abs(d.x), Mathf.Abs(d.y), Mathf.Abs(d.z));
			if(overlap.x <= overlap.y && overlap.x <= overlap.z) { depth = overlap.x; return new Vector3(d.x >= 0f ? 1f : -1f, 0f, 0f); }
			if(overlap.y <= overlap.z) { depth = overlap.y; return new Vector3(0f, d.y >= 0f ? 1f : -1f, 0f); }
			depth = overlap.z; return new Vector3(0f, 0f, d.z >= 0f ? 1f : -1f);
		}

		static void Contacts(List<Shape> shapes, Dictionary<Rigidbody, Vector3> before)
		{
			Dictionary<(int, int), (Collider first, Collider second, bool trigger)> now = new Dictionary<(int, int), (Collider first, Collider second, bool trigger)>();
			for(int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				if(a.body == null) continue;
				for(int j = 0; j < shapes.Count; j++)
				{
					Shape b = shapes[j];
					if(i == j || b.body != null && j < i) continue;
					bool trigger = a.collider.isTrigger || b.collider.isTrigger;
					if(!trigger && a.body.isKinematic && (b.body == null || b.body.isKinematic)) continue;
					if(!Collides(a, b) && !Touching(a, b)) continue;
					now[Key(a.collider, b.collider)] = (a.collider, b.collider, trigger);
				}
			}
			List<(Collider first, Collider second, bool trigger, string phase)> events = new List<(Collider first, Collider second, bool trigger, string phase)>();
			foreach(var kv in now) events.Add((kv.Value.first, kv.Value.second, kv.Value.trigger, touching.ContainsKey(kv.Key) ? "Stay" : "Enter"));
			foreach(var kv in touching)
				if(!now.ContainsKey(kv.Key) && Live(kv.Value.first) && Live(kv.Value.second)) events.Add((kv.Value.first, kv.Value.second, kv.Value.trigger, "Exit"));
			touching = now;
			foreach(var e in events)
			{
				// A collider switched off or removed by an earlier message of this step gets no more.
				if(!Live(e.first) || !Live(e.second)) continue;
				if(e.trigger)
				{
					Send(e.first, "OnTrigger" + e.phase, e.second);
					Send(e.second, "OnTrigger" + e.phase, e.first);
				}
				else
				{
					Send(e.first, "OnCollision" + e.phase, MakeCollision(e.first, e.second, before));
					Send(e.second, "OnCollision" + e.phase, MakeCollision(e.second, e.first, before));
				}
			}
		}

		/// <summary>Bodies resting on a static collider were pushed just out of it; they still touch it.</summary>
		static bool Touching(Shape a, Shape b)
		{
			if(!touching.ContainsKey(Key(a.collider, b.collider))) return false;
			Bounds x = a.bounds;
			x.Expand(0.01f);
			return x.Intersects(b.bounds);
		}

		static Collision MakeCollision(Collider self, Collider other, Dictionary<Rigidbody, Vector3> before)
		{
			Vector3 Velocity(Collider c) { Rigidbody r = c.attachedRigidbody; return r == null ? Vector3.zero : before.TryGetValue(r, out Vector3 v) ? v : r.velocity; }
			Bounds a = self.bounds, b = other.bounds;
			Vector3 normal = Normal(a, b, out float depth);
			// One contact point at the middle of the overlapping boxes, with its normal along the
			// shallowest axis; Unity reports the contact points of the real shapes.
			Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
			return new Collision
			{
				collider = other,
				rigidbody = other.attachedRigidbody,
				relativeVelocity = Velocity(self) - Velocity(other),
				contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = self, otherCollider = other } }
			};
		}

		static void Send(Collider c, string message, object arg)
		{
			if(c.destroyed) return;
			GameObject go = c.gameObject;
			Engine.SendMessage(go, message, arg, true);
			Rigidbody r = c.attachedRigidbody;
			if(r != null && r.gameObject != go && !r.destroyed) Engine.SendMessage(r.gameObject, message, arg, true);
		}
		#endregion
	}
}
