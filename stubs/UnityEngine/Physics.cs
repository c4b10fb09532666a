// Stand-in for the Unity engine, not the engine: plain physics (sphere and box colliders, rays, triggers,
// gravity onto the ground), the character controller and the navigation agent that walks in straight lines.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;

		/// <summary>The world-space sphere that holds the collider.</summary>
		internal virtual float WorldRadius { get { return 0f; } }

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		/// <summary>The point of the collider nearest to p.</summary>
		internal virtual Vector3 ClosestPoint(Vector3 p)
		{
			Vector3 c = WorldCenter;
			Vector3 d = p - c;
			float r = WorldRadius;
			return d.magnitude <= r ? p : c + d.normalized * r;
		}

		/// <summary>Distance along the ray to the collider, or -1. As in Unity, a ray that starts inside a collider does not
		/// see it (one that starts on its surface does).</summary>
		internal virtual float Intersect(Vector3 origin, Vector3 direction)
		{
			Vector3 oc = origin - WorldCenter;
			float r = WorldRadius;
			float b = Vector3.Dot(oc, direction);
			float c = Vector3.Dot(oc, oc) - r * r;
			if (c <= 0f) return c < -0.001f * r ? -1f : 0f;
			float disc = b * b - c;
			if (disc < 0f || b > 0f) return -1f;
			return -b - Mathf.Sqrt(disc);
		}

		internal bool Overlaps(Collider other)
		{
			Vector3 p = other.ClosestPoint(WorldCenter);
			// When this collider is a box, the second test counts any point within the box's
			// enclosing sphere, so it can report an overlap outside the box. Unity tests the exact
			// shapes.
			return (ClosestPoint(p) - p).magnitude <= 0.0001f || (p - WorldCenter).magnitude <= WorldRadius;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class CapsuleCollider : SphereCollider
	{
		/// <summary>
		/// No code here reads height, so a capsule collides as a sphere of radius. Unity's capsule
		/// stretches along its axis to that height.
		/// </summary>
		public float height = 2f;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);

		private Vector3 Half { get { return Vector3.Scale(size, transform.lossyScale) * 0.5f; } }

		internal override float WorldRadius { get { return Half.magnitude; } }

		internal override Vector3 ClosestPoint(Vector3 p)
		{
			Quaternion r = transform.rotation;
			Vector3 local = Quaternion.Inverse(r) * (p - WorldCenter);
			Vector3 h = Half;
			local = new Vector3(Mathf.Clamp(local.x, -Mathf.Abs(h.x), Mathf.Abs(h.x)), Mathf.Clamp(local.y, -Mathf.Abs(h.y), Mathf.Abs(h.y)),
				Mathf.Clamp(local.z, -Mathf.Abs(h.z), Mathf.Abs(h.z)));
			return WorldCenter + r * local;
		}

		internal override float Intersect(Vector3 origin, Vector3 direction)
		{
			Quaternion inverse = Quaternion.Inverse(transform.rotation);
			Vector3 o = inverse * (origin - WorldCenter);
			Vector3 d = inverse * direction;
			Vector3 h = Half;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				float extent = Mathf.Abs(h[i]);
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (Mathf.Abs(o[i]) > extent) return -1f;
					continue;
				}
				float t1 = (-extent - o[i]) / d[i], t2 = (extent - o[i]) / d[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || far < 0f) return -1f;
			return near < -0.001f ? -1f : Mathf.Max(near, 0f);
		}
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		private bool grounded;

		public bool isGrounded { get { return grounded; } }

		/// <summary>
		/// In this stub the controller is a sphere of the larger of radius and half the height.
		/// Unity uses an upright capsule.
		/// </summary>
		internal override float WorldRadius { get { return Mathf.Max(radius, height / 2f); } }

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 p = transform.position + motion;
			Vector3 offset = WorldCenter - transform.position;
			p = Physics.KeepOut(p + offset, radius, height / 2f, gameObject) - offset;
			grounded = false;
			float ground;
			if (Physics.GroundBelow(p + new Vector3(0f, height, 0f), height * 2f, gameObject, out ground) && p.y <= ground + 0.01f)
			{
				p.y = ground;
				grounded = true;
			}
			transform.position = p;
			// This stub returns only Below or None. Unity also reports Sides and Above.
			return grounded ? CollisionFlags.Below : CollisionFlags.None;
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1f;
		public float drag;
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
		private bool sleeping;

		public bool IsSleeping() { return sleeping; }
		public void Sleep() { sleeping = true; velocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }

		public void AddForce(Vector3 force, ForceMode mode)
		{
			// Every mode but Impulse acts as ForceMode.Force here. Unity's Acceleration and
			// VelocityChange ignore mass, and VelocityChange also ignores the time step.
			velocity = velocity + (mode == ForceMode.Impulse ? force / mass : force * Time.fixedDeltaTime / mass);
			sleeping = false;
		}

		internal void Simulate(float dt)
		{
			if (isKinematic || sleeping || dt <= 0f) return;
			if (useGravity) velocity = velocity + Physics.gravity * dt;
			velocity = velocity * Mathf.Clamp01(1f - drag * dt);
			Vector3 p = transform.position + velocity * dt;
			float ground;
			if (Physics.GroundBelow(transform.position + new Vector3(0f, 1f, 0f), 1f + Mathf.Max(0f, -velocity.y * dt) + 0.01f, gameObject, out ground) && p.y <= ground)
			{
				p.y = ground;
				// In this stub only the ground below stops a body, so it passes through walls and
				// other colliders, which Unity resolves.
				velocity = new Vector3(velocity.x * 0.5f, 0f, velocity.z * 0.5f);
				if (velocity.magnitude < 0.1f) Sleep();
			}
			transform.position = p;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		private static readonly int ignoreRaycast = 1 << 2;
		private static readonly Dictionary<Collider, HashSet<Collider>> touching = new Dictionary<Collider, HashSet<Collider>>();

		private static List<Collider> All()
		{
			return new List<Collider>(Engine.ActiveComponents<Collider>());
		}

		private static bool InMask(Collider c, int layerMask)
		{
			return ((1 << c.gameObject.layer) & layerMask) != 0;
		}

		/// <summary>The top of the ground (non-trigger colliders on the Default or Scenario layer) below a point.</summary>
		internal static bool GroundBelow(Vector3 from, float distance, GameObject self, out float height)
		{
			height = 0f;
			int mask = 1 | (1 << LayerMask.NameToLayer("Scenario"));
			RaycastHit hit;
			if (!Cast(from, Vector3.down, out hit, distance, mask, self)) return false;
			height = hit.point.y;
			return true;
		}

		/// <summary>A standing body's centre moved sideways out of the solid colliders it would enter, as Unity keeps a
		/// character controller out of them: not triggers, its own, or what it can step on (up to 0.3 above its feet).</summary>
		internal static Vector3 KeepOut(Vector3 centre, float radius, float halfHeight, GameObject self)
		{
			foreach (Collider c in All())
			{
				if (c.isTrigger || c.transform.root == self.transform.root) continue;
				Vector3 q = c.ClosestPoint(centre);
				if (q.y < centre.y - halfHeight + 0.3f || q.y > centre.y + halfHeight) continue;
				Vector3 away = new Vector3(centre.x - q.x, 0f, centre.z - q.z);
				float depth = radius - away.magnitude;
				if (away.sqrMagnitude < 1e-8f)
				{
					away = new Vector3(centre.x - c.WorldCenter.x, 0f, centre.z - c.WorldCenter.z);
					depth = radius + c.WorldRadius - away.magnitude;
				}
				if (depth > 0f) centre = centre + away.normalized * depth;
			}
			return centre;
		}

		private static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask, GameObject self)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Collider c in All())
			{
				if (!InMask(c, layerMask) || (self != null && (c.isTrigger || c.transform.root == self.transform.root))) continue;
				float t = c.Intersect(origin, d);
				if (t < 0f || t > best) continue;
				best = t;
				found = true;
				Vector3 point = origin + d * t;
				Vector3 normal = (point - c.ClosestPoint(point - d * 0.01f)).normalized;
				// A box hit here reports the reverse of the ray as its normal. Unity gives the
				// normal of the face that was struck.
				if (c is BoxCollider) normal = -d;
				hitInfo = new RaycastHit { collider = c, point = point, distance = t, normal = normal == Vector3.zero ? -d : normal };
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			return Raycast(origin, direction, out hitInfo, Mathf.Infinity, ~ignoreRaycast);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, ~ignoreRaycast);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return Cast(origin, direction, out hitInfo, distance, layerMask, null);
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layermask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (Collider c in All())
			{
				if (!InMask(c, layermask)) continue;
				float t = c.Intersect(origin, d);
				if (t >= 0f && t <= distance) hits.Add(new RaycastHit { collider = c, point = origin + d * t, distance = t, normal = -d });
			}
			return hits.ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in All())
				if (InMask(c, layerMask) && (c.ClosestPoint(position) - position).magnitude <= radius) found.Add(c);
			return found.ToArray();
		}

		private static bool HasBody(Collider c)
		{
			if (c is CharacterController) return true;
			for (Transform t = c.transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() != null) return true;
			return false;
		}

		/// <summary>Moves the rigid bodies, then sends OnTriggerEnter on the first frame two colliders overlap (one a
		/// trigger, one with a body) and OnTriggerStay on the frames after.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Rigidbody body in new List<Rigidbody>(Engine.ActiveComponents<Rigidbody>())) body.Simulate(dt);
			List<Collider> all = All();
			Dictionary<Collider, HashSet<Collider>> now = new Dictionary<Collider, HashSet<Collider>>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (!HasBody(a) && !HasBody(b)) continue;
					if (a.transform.root == b.transform.root || !a.Overlaps(b)) continue;
					if (!now.ContainsKey(a)) now[a] = new HashSet<Collider>();
					now[a].Add(b);
				}
			foreach (KeyValuePair<Collider, HashSet<Collider>> pair in now)
				foreach (Collider other in pair.Value)
				{
					bool stay = touching.TryGetValue(pair.Key, out HashSet<Collider> before) && before.Contains(other);
					string message = stay ? "OnTriggerStay" : "OnTriggerEnter";
					if (Object.IsAlive(pair.Key) && Object.IsAlive(other)) pair.Key.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
					if (Object.IsAlive(pair.Key) && Object.IsAlive(other)) other.gameObject.SendMessage(message, pair.Key, SendMessageOptions.DontRequireReceiver);
				}
			// When a pair stops overlapping, this stub just drops it and sends nothing. Unity
			// sends OnTriggerExit to both.
			touching.Clear();
			foreach (KeyValuePair<Collider, HashSet<Collider>> pair in now) touching[pair.Key] = pair.Value;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		/// <summary>
		/// This stub never reads acceleration: the agent goes at full speed from its first tick and
		/// stops at once. Unity's agent speeds up and brakes using it.
		/// </summary>
		public float acceleration = 8f;
		public float stoppingDistance;
		public bool updateRotation = true;
		public bool updatePosition = true;
		public Vector3 velocity;
		private Vector3 destination;
		private bool path;
		private bool stopped;

		public bool hasPath { get { return path; } }
		public Vector3 desiredVelocity { get { return path && !stopped ? Flat(destination - transform.position).normalized * speed : Vector3.zero; } }

		public float remainingDistance
		{
			get { return path ? Flat(destination - transform.position).magnitude : 0f; }
		}

		private static Vector3 Flat(Vector3 v)
		{
			return new Vector3(v.x, 0f, v.z);
		}

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			path = true;
			stopped = false;
			// Without a navigation mesh this always returns true, and the agent walks straight at
			// the target. Unity returns false when it cannot request a path.
			return true;
		}

		public void ResetPath()
		{
			path = false;
			velocity = Vector3.zero;
		}

		public void Stop()
		{
			stopped = true;
			velocity = Vector3.zero;
		}

		internal override void Tick(float deltaTime)
		{
			if (!path || stopped || deltaTime <= 0f) return;
			Vector3 toGo = Flat(destination - transform.position);
			float step = speed * deltaTime;
			if (toGo.magnitude <= Mathf.Max(stoppingDistance, step))
			{
				velocity = Vector3.zero;
				if (updatePosition) transform.position = new Vector3(destination.x, transform.position.y, destination.z) - (stoppingDistance > 0f ? toGo.normalized * stoppingDistance : Vector3.zero);
				path = false;
				return;
			}
			velocity = toGo.normalized * speed;
			if (updatePosition) transform.position = transform.position + velocity * deltaTime;
			if (updateRotation) transform.rotation = Quaternion.LookRotation(toGo);
		}
	}
}
