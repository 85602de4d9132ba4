// Stand-in for the Unity engine's physics, plain: bodies integrate gravity, forces, drag and a
// turn about z; colliders are world-space boxes (a MeshCollider is the unit box through its
// transform, its mesh ignored); triggers get enter, stay and exit; a moving
// body that overlaps a solid collider is pushed out along the axis of least overlap (x or y:
// the game plays in the xy plane), loses its velocity into it, and both get OnCollisionEnter on
// first contact; a body resting on a moving body is carried with it. No friction model and no
// rotation from collisions.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
	}

	public enum CollisionDetectionMode
	{
		Discrete,
		Continuous,
	}

	public class Collision
	{
		public GameObject gameObject;
		public Vector3 relativeVelocity;
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		/// <summary>
		/// Never read here, so every body is handled the same way, whereas Unity's Continuous mode
		/// sweeps fast bodies so they do not pass through colliders.
		/// </summary>
		public CollisionDetectionMode collisionDetectionMode;
		internal Vector3 _force;
		internal float _torque;
		internal Vector3 _lastPosition;
		internal bool _hasLast;

		/// <summary>
		/// Read-only here, unlike Unity, where setting Rigidbody.position moves the body.
		/// </summary>
		public Vector3 position
		{
			get { return transform.position; }
		}

		public void AddForce(Vector3 force)
		{
			_force += force;
		}

		/// <summary>
		/// Only the z part of the torque, in the xy plane, is kept; Unity applies the full
		/// three-axis torque from the offset.
		/// </summary>
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			_force += force;
			Vector3 r = position - transform.position;
			_torque += r.x * force.y - r.y * force.x;
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (dist > explosionRadius)
				return;
			float falloff = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
			_force += (dist > 1e-4f ? d / dist : Vector3.up) * explosionForce * falloff;
		}

		/// <summary>
		/// Uses the one collider that BodyCollider picks, or the body's own position when there is
		/// none, whereas Unity takes the bounds of all colliders attached to the body.
		/// </summary>
		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Collider c = Physics.BodyCollider(this);
			if (c == null)
				return transform.position;
			Bounds b = c.bounds;
			return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
		}

		internal float Inertia()
		{
			Collider c = Physics.BodyCollider(this);
			Vector3 s = c != null ? c.bounds.size : Vector3.one;
			return Mathf.Max(0.01f, mass * (s.x * s.x + s.y * s.y) / 12f);
		}

		bool Frozen(RigidbodyConstraints c)
		{
			return (constraints & c) != 0;
		}

		internal void Integrate(float dt)
		{
			if (isKinematic)
			{
				_force = Vector3.zero;
				_torque = 0;
				return;
			}
			if (useGravity)
				velocity += Physics.gravity * dt;
			velocity += _force / mass * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			if (Frozen(RigidbodyConstraints.FreezePositionX)) velocity.x = 0;
			if (Frozen(RigidbodyConstraints.FreezePositionY)) velocity.y = 0;
			if (Frozen(RigidbodyConstraints.FreezePositionZ)) velocity.z = 0;
			// Only the z part of angularVelocity turns the body; x and y only decay under
			// angularDrag, and FreezeRotationX and FreezeRotationY are never checked, unlike
			// Unity, which rotates about all three axes.
			angularVelocity.z += _torque / Inertia() * dt;
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			if (Frozen(RigidbodyConstraints.FreezeRotationZ))
				angularVelocity.z = 0;
			_force = Vector3.zero;
			_torque = 0;
			transform.position = transform.position + velocity * dt;
			if (angularVelocity.z != 0)
				transform.rotation = Quaternion.Euler(0, 0, angularVelocity.z * Mathf.Rad2Deg * dt) * transform.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Mesh sharedMesh;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null)
						return rb;
				}
				return null;
			}
		}

		protected virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		protected virtual Vector3 LocalSize { get { return Vector3.one; } }

		// The box through the transform, as an axis-aligned box in world space.
		public Bounds bounds
		{
			get
			{
				Vector3 c = LocalCenter;
				Vector3 h = LocalSize * 0.5f;
				Bounds b = new Bounds(transform.TransformPoint(c - h), Vector3.zero);
				for (int i = 1; i < 8; i++)
				{
					Vector3 corner = new Vector3((i & 1) != 0 ? h.x : -h.x, (i & 2) != 0 ? h.y : -h.y, (i & 4) != 0 ? h.z : -h.z);
					b.Encapsulate(transform.TransformPoint(c + corner));
				}
				return b;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		protected override Vector3 LocalCenter { get { return center; } }
		protected override Vector3 LocalSize { get { return size; } }
	}

	public class MeshCollider : Collider
	{
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static HashSet<long> _contacts = new HashSet<long>();
		static HashSet<long> _triggers = new HashSet<long>();
		static Dictionary<long, Collider[]> _triggerPairs = new Dictionary<long, Collider[]>();

		internal static Collider BodyCollider(Rigidbody rb)
		{
			Collider own = rb.gameObject.GetComponent<Collider>();
			if (own != null && !own.isTrigger)
				return own;
			foreach (Collider c in rb.gameObject.GetComponentsInChildren<Collider>())
			{
				if (!c.isTrigger)
					return c;
			}
			return own;
		}

		static long Key(Collider a, Collider b)
		{
			long ha = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a);
			long hb = System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
			return ha < hb ? (ha << 32) | (uint)hb : (hb << 32) | (uint)ha;
		}

		static List<Collider> ActiveColliders()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go._active)
					continue;
				foreach (Component c in go._components)
				{
					if (c is Collider && ((Collider)c).enabled)
						all.Add((Collider)c);
				}
			}
			return all;
		}

		static List<Rigidbody> Bodies()
		{
			List<Rigidbody> all = new List<Rigidbody>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (!go._active)
					continue;
				Rigidbody rb = go.GetComponent<Rigidbody>();
				if (rb != null)
					all.Add(rb);
			}
			return all;
		}

		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = Bodies();
			foreach (Rigidbody rb in bodies)
			{
				if (!rb._hasLast)
				{
					rb._lastPosition = rb.transform.position;
					rb._hasLast = true;
				}
				rb.Integrate(dt);
			}

			List<Collider> colliders = ActiveColliders();
			Dictionary<Collider, Rigidbody> owner = new Dictionary<Collider, Rigidbody>();
			foreach (Collider c in colliders)
				owner[c] = c.attachedRigidbody;

			HashSet<long> contacts = new HashSet<long>();
			HashSet<long> triggers = new HashSet<long>();
			List<Collider[]> entered = new List<Collider[]>();
			List<Collider[]> stayed = new List<Collider[]>();

			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					Rigidbody ra = owner[a];
					Rigidbody rb = owner[b];
					if (ra == null && rb == null)
						continue;
					if (ra == rb)
						continue;
					if (!a.bounds.Intersects(b.bounds))
						continue;
					long key = Key(a, b);
					if (a.isTrigger || b.isTrigger)
					{
						triggers.Add(key);
						_triggerPairs[key] = new Collider[] { a, b };
						if (_triggers.Contains(key))
							stayed.Add(new Collider[] { a, b });
						else
							entered.Add(new Collider[] { a, b });
						continue;
					}
					bool aMoves = ra != null && !ra.isKinematic;
					bool bMoves = rb != null && !rb.isKinematic;
					if (!aMoves && !bMoves)
						continue;
					Vector3 relative = (ra != null ? ra.velocity : Vector3.zero) - (rb != null ? rb.velocity : Vector3.zero);
					Resolve(a, ra, aMoves, b, rb, bMoves, dt);
					contacts.Add(key);
					// Only OnCollisionEnter is sent, once per new pair; unlike Unity, there is no
					// OnCollisionStay or OnCollisionExit.
					if (!_contacts.Contains(key))
					{
						SendCollision(a, ra, b, rb, relative);
						SendCollision(b, rb, a, ra, relative);
					}
				}
			}

			foreach (Rigidbody body in bodies)
				body._lastPosition = body.transform.position;

			foreach (long key in _triggers)
			{
				if (!triggers.Contains(key) && _triggerPairs.ContainsKey(key))
				{
					Collider[] pair = _triggerPairs[key];
					SendTrigger("OnTriggerExit", pair[0], pair[1]);
				}
			}
			foreach (Collider[] pair in entered)
				SendTrigger("OnTriggerEnter", pair[0], pair[1]);
			foreach (Collider[] pair in stayed)
				SendTrigger("OnTriggerStay", pair[0], pair[1]);

			_contacts = contacts;
			_triggers = triggers;
		}

		static void Resolve(Collider a, Rigidbody ra, bool aMoves, Collider b, Rigidbody rb, bool bMoves, float dt)
		{
			Bounds ba = a.bounds;
			Bounds bb = b.bounds;
			float overlapX = Mathf.Min(ba.max.x - bb.min.x, bb.max.x - ba.min.x);
			float overlapY = Mathf.Min(ba.max.y - bb.min.y, bb.max.y - ba.min.y);
			// Normal from b towards a.
			Vector3 normal;
			float depth;
			if (overlapY <= overlapX)
			{
				normal = ba.center.y >= bb.center.y ? Vector3.up : Vector3.down;
				depth = overlapY;
			}
			else
			{
				normal = ba.center.x >= bb.center.x ? Vector3.right : -Vector3.right;
				depth = overlapX;
			}

			float shareA = 1;
			if (aMoves && bMoves)
				shareA = rb.mass / (ra.mass + rb.mass);
			else if (!aMoves)
				shareA = 0;
			if (aMoves)
				ra.transform.position = ra.transform.position + normal * depth * shareA;
			if (bMoves)
				rb.transform.position = rb.transform.position - normal * depth * (1 - shareA);

			Vector3 va = ra != null ? (aMoves ? ra.velocity : (ra.transform.position - ra._lastPosition) / dt) : Vector3.zero;
			Vector3 vb = rb != null ? (bMoves ? rb.velocity : (rb.transform.position - rb._lastPosition) / dt) : Vector3.zero;
			float approach = Vector3.Dot(va - vb, normal);
			if (approach < 0)
			{
				// The velocity into the contact is lost: both move together along the normal.
				float common;
				if (aMoves && bMoves)
					common = (Vector3.Dot(va, normal) * ra.mass + Vector3.Dot(vb, normal) * rb.mass) / (ra.mass + rb.mass);
				else
					common = aMoves ? Vector3.Dot(vb, normal) : Vector3.Dot(va, normal);
				if (aMoves)
					ra.velocity += normal * (common - Vector3.Dot(va, normal));
				if (bMoves)
					rb.velocity += normal * (common - Vector3.Dot(vb, normal));
			}

			// A body resting on a moving body is carried with it.
			if (normal == Vector3.up && aMoves && rb != null)
				Carry(ra, rb, vb, dt);
			else if (normal == Vector3.down && bMoves && ra != null)
				Carry(rb, ra, va, dt);
		}

		static void Carry(Rigidbody top, Rigidbody below, Vector3 belowVelocity, float dt)
		{
			if (below.isKinematic)
				top.transform.position = top.transform.position + new Vector3(belowVelocity.x * dt, 0, 0);
			else
				top.velocity = new Vector3(belowVelocity.x, top.velocity.y, top.velocity.z);
		}

		static void SendCollision(Collider self, Rigidbody selfBody, Collider other, Rigidbody otherBody, Vector3 relative)
		{
			Collision c = new Collision();
			c.gameObject = otherBody != null ? otherBody.gameObject : other.gameObject;
			c.relativeVelocity = relative;
			self.gameObject.SendMessage("OnCollisionEnter", c, SendMessageOptions.DontRequireReceiver);
			if (selfBody != null && selfBody.gameObject != self.gameObject)
				selfBody.gameObject.SendMessage("OnCollisionEnter", c, SendMessageOptions.DontRequireReceiver);
		}

		static void SendTrigger(string message, Collider a, Collider b)
		{
			if (a == null || b == null)
				return;
			a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
			b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
		}
	}
}
