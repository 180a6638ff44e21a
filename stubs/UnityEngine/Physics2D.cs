// Stand-in for Unity's 2D physics: Rigidbody2D, CircleCollider2D and BoxCollider2D (axis
// aligned), contacts and triggers sent to the scripts, RaycastAll and LayerMask. Plain: a dynamic
// body moves by its velocity and gravity, bounces elastically off colliders without a dynamic
// body, and passes through other dynamic bodies.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode2D { Force = 0, Impulse = 1 }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1f;
		public float mass = 1f;

		[NonSerialized] internal bool _sleeping;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			_sleeping = false;
			if (mode == ForceMode2D.Impulse) velocity += force / mass;
			else velocity += force / mass * Time.fixedDeltaTime;
		}

		public void Sleep() { _sleeping = true; }
		public void WakeUp() { _sleeping = false; }

		internal bool dynamic { get { return !isKinematic; } }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public bool isTrigger;

		/// <summary>
		/// The nearest Rigidbody2D on this object or above it.
		/// </summary>
		public Rigidbody2D attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody2D body = t.gameObject.GetComponent<Rigidbody2D>();
					if (body != null) return body;
				}
				return null;
			}
		}

		internal Vector2 center { get { return transform.TransformPoint(offset); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float worldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal Vector2 halfSize
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return new Vector2(Mathf.Abs(size.x * s.x) / 2f, Mathf.Abs(size.y * s.y) / 2f);
			}
		}
	}

	public class Collision2D
	{
		public GameObject gameObject { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
	}

	public struct RaycastHit2D
	{
		public Vector2 point { get; internal set; }
		public Vector2 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider2D collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(Engine.layerNames, layerName);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);

		/// <summary>
		/// Longest move of a body in one sub-step, so nothing tunnels through a thin collider.
		/// </summary>
		private const float maxMove = 4f;
		private const float contactSkin = 0.5f;

		private static HashSet<KeyValuePair<Collider2D, Collider2D>> _contacts = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		private static HashSet<KeyValuePair<Collider2D, Collider2D>> _triggers = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		internal static void Reset()
		{
			_contacts.Clear();
			_triggers.Clear();
			gravity = new Vector2(0, -9.81f);
		}

		private static List<Collider2D> Colliders()
		{
			List<Collider2D> list = new List<Collider2D>();
			foreach (GameObject go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go._components)
				{
					Collider2D col = c as Collider2D;
					if (col != null && col.enabled && !col._destroyed) list.Add(col);
				}
			}
			return list;
		}

		/// <summary>
		/// One fixed step: move the dynamic bodies, bounce them, then send contacts and triggers.
		/// </summary>
		internal static void Simulate(float dt)
		{
			List<Collider2D> colliders = Colliders();
			List<Collider2D> solids = new List<Collider2D>();
			Dictionary<Rigidbody2D, List<Collider2D>> bodies = new Dictionary<Rigidbody2D, List<Collider2D>>();
			foreach (Collider2D col in colliders)
			{
				Rigidbody2D body = col.attachedRigidbody;
				if (body != null && body.dynamic && !body._destroyed)
				{
					if (!bodies.ContainsKey(body)) bodies[body] = new List<Collider2D>();
					if (!col.isTrigger) bodies[body].Add(col);
				}
				else if (!col.isTrigger) solids.Add(col);
			}

			HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			foreach (KeyValuePair<Rigidbody2D, List<Collider2D>> pair in bodies)
			{
				Rigidbody2D body = pair.Key;
				if (body._sleeping) continue;
				body.velocity += gravity * body.gravityScale * dt;
				Vector2 move = body.velocity * dt;
				int steps = Math.Max(1, (int)Math.Ceiling(move.magnitude / maxMove));
				for (int s = 0; s < steps; ++s)
				{
					body.transform.position = (Vector2)body.transform.position + body.velocity * (dt / steps);
					foreach (Collider2D mine in pair.Value)
					{
						CircleCollider2D circle = mine as CircleCollider2D;
						if (circle == null) continue;
						foreach (Collider2D other in solids)
						{
							Vector2 normal;
							float depth;
							if (!CircleAgainst(circle.center, circle.worldRadius, other, out normal, out depth)) continue;
							body.transform.position = (Vector2)body.transform.position + normal * depth;
							float vn = Vector2.Dot(body.velocity, normal);
							if (vn < 0) body.velocity -= normal * (2 * vn);
							touching.Add(new KeyValuePair<Collider2D, Collider2D>(mine, other));
						}
					}
				}
				// A contact lasts while the ball stays within the skin of the other collider.
				foreach (Collider2D mine in pair.Value)
				{
					CircleCollider2D circle = mine as CircleCollider2D;
					if (circle == null) continue;
					foreach (Collider2D other in solids)
					{
						Vector2 normal;
						float depth;
						if (CircleAgainst(circle.center, circle.worldRadius + contactSkin, other, out normal, out depth))
							touching.Add(new KeyValuePair<Collider2D, Collider2D>(mine, other));
					}
				}
			}
			Report(_contacts, touching, "OnCollisionEnter2D", "OnCollisionExit2D", true);

			HashSet<KeyValuePair<Collider2D, Collider2D>> overlapping = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; ++i)
			{
				for (int j = i + 1; j < colliders.Count; ++j)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					if (ra == null && rb == null) continue;
					if (ra != null && ra == rb) continue;
					if (Overlap(a, b)) overlapping.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
				}
			}
			Report(_triggers, overlapping, "OnTriggerEnter2D", "OnTriggerExit2D", false);
		}

		private static void Report(HashSet<KeyValuePair<Collider2D, Collider2D>> previous, HashSet<KeyValuePair<Collider2D, Collider2D>> now, string enter, string exit, bool collision)
		{
			foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
				if (!previous.Contains(pair) && !previous.Contains(new KeyValuePair<Collider2D, Collider2D>(pair.Value, pair.Key))) Send(pair, enter, collision);
			foreach (KeyValuePair<Collider2D, Collider2D> pair in previous)
				if (!now.Contains(pair)) Send(pair, exit, collision);
			previous.Clear();
			foreach (KeyValuePair<Collider2D, Collider2D> pair in now) previous.Add(pair);
		}

		private static void Send(KeyValuePair<Collider2D, Collider2D> pair, string message, bool collision)
		{
			Collider2D a = pair.Key, b = pair.Value;
			if (a._destroyed || b._destroyed) return;
			object toA = collision ? (object)new Collision2D { gameObject = b.gameObject, collider = b, otherCollider = a } : b;
			object toB = collision ? (object)new Collision2D { gameObject = a.gameObject, collider = a, otherCollider = b } : a;
			Engine.SendToScripts(a.gameObject, message, toA);
			Engine.SendToScripts(b.gameObject, message, toB);
		}

		private static bool CircleAgainst(Vector2 c, float r, Collider2D other, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero;
			depth = 0;
			BoxCollider2D box = other as BoxCollider2D;
			Vector2 closest;
			float otherRadius = 0;
			if (box != null)
			{
				Vector2 bc = box.center, h = box.halfSize;
				closest = new Vector2(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y));
				if (closest == c)
				{
					// The centre is inside the box: push out through the nearest side.
					float dx = h.x - Mathf.Abs(c.x - bc.x), dy = h.y - Mathf.Abs(c.y - bc.y);
					if (dx < dy) { normal = new Vector2(c.x >= bc.x ? 1 : -1, 0); depth = dx + r; }
					else { normal = new Vector2(0, c.y >= bc.y ? 1 : -1); depth = dy + r; }
					return true;
				}
			}
			else
			{
				CircleCollider2D circle = (CircleCollider2D)other;
				closest = circle.center;
				otherRadius = circle.worldRadius;
			}
			Vector2 d = c - closest;
			float dist = d.magnitude;
			if (dist >= r + otherRadius) return false;
			normal = dist > 1e-5f ? d / dist : Vector2.up;
			depth = r + otherRadius - dist;
			return true;
		}

		private static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 normal;
			float depth;
			if (a is CircleCollider2D) return CircleAgainst(a.center, ((CircleCollider2D)a).worldRadius, b, out normal, out depth);
			if (b is CircleCollider2D) return CircleAgainst(b.center, ((CircleCollider2D)b).worldRadius, a, out normal, out depth);
			BoxCollider2D ba = (BoxCollider2D)a, bb = (BoxCollider2D)b;
			Vector2 d = ba.center - bb.center, s = ba.halfSize + bb.halfSize;
			return Mathf.Abs(d.x) < s.x && Mathf.Abs(d.y) < s.y;
		}

		/// <summary>
		/// Every enabled collider on a layer in the mask that the segment meets, nearest first. A
		/// ray that starts inside a collider hits it at distance 0.
		/// </summary>
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			List<RaycastHit2D> hits = new List<RaycastHit2D>();
			foreach (Collider2D col in Colliders())
			{
				if ((layerMask & (1 << col.gameObject.layer)) == 0) continue;
				float t;
				Vector2 normal;
				if (!Ray(origin, dir, col, out t, out normal) || t > distance) continue;
				hits.Add(new RaycastHit2D { point = origin + dir * t, normal = normal, distance = t, collider = col });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		private static bool Ray(Vector2 o, Vector2 d, Collider2D col, out float t, out Vector2 normal)
		{
			t = 0;
			normal = -d;
			BoxCollider2D box = col as BoxCollider2D;
			if (box != null)
			{
				Vector2 c = box.center, h = box.halfSize;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				Vector2 n = Vector2.zero;
				for (int axis = 0; axis < 2; ++axis)
				{
					float oa = axis == 0 ? o.x : o.y, da = axis == 0 ? d.x : d.y;
					float lo = (axis == 0 ? c.x : c.y) - (axis == 0 ? h.x : h.y), hi = (axis == 0 ? c.x : c.y) + (axis == 0 ? h.x : h.y);
					if (Mathf.Abs(da) < 1e-8f)
					{
						if (oa < lo || oa > hi) return false;
						continue;
					}
					float t1 = (lo - oa) / da, t2 = (hi - oa) / da;
					float sign = -1;
					if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1; }
					if (t1 > tmin) { tmin = t1; n = axis == 0 ? new Vector2(sign, 0) : new Vector2(0, sign); }
					if (t2 < tmax) tmax = t2;
					if (tmin > tmax) return false;
				}
				if (tmax < 0) return false;
				t = Mathf.Max(0, tmin);
				if (tmin > 0) normal = n;
				return true;
			}
			CircleCollider2D circle = (CircleCollider2D)col;
			Vector2 m = o - circle.center;
			float r = circle.worldRadius;
			float b = Vector2.Dot(m, d), cc = Vector2.Dot(m, m) - r * r;
			if (cc <= 0) return true;
			if (b > 0) return false;
			float disc = b * b - cc;
			if (disc < 0) return false;
			t = -b - Mathf.Sqrt(disc);
			normal = (o + d * t - circle.center).normalized;
			return true;
		}
	}
}
