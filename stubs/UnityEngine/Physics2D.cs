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
		/// <summary>
		/// Stored but never applied by Simulate, so bodies never spin, unlike Unity, which turns a
		/// body by this rate on each step.
		/// </summary>
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1f;

		[NonSerialized] internal bool _sleeping;

		/// <summary>
		/// A body of mass 1: an impulse adds to the velocity, a force over one fixed step.
		/// </summary>
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			_sleeping = false;
			velocity += mode == ForceMode2D.Impulse ? force : force * Time.fixedDeltaTime;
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
		/// <summary>
		/// Only the other object is filled in, while Unity's Collision2D also carries the
		/// colliders, rigidbodies, contact points and relative velocity.
		/// </summary>
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Collider2D collider { get; internal set; }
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

		private static readonly bool[,] _ignoredLayers = new bool[32, 32];

		/// <summary>
		/// The layer collision matrix of the project settings: colliders on the two layers never
		/// touch or trigger.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			_ignoredLayers[layer1, layer2] = _ignoredLayers[layer2, layer1] = ignore;
		}

		private static bool Ignored(Shape a, Shape b) { return _ignoredLayers[a.col.gameObject.layer, b.col.gameObject.layer]; }

		private static HashSet<Pair> _contacts = new HashSet<Pair>();
		private static HashSet<Pair> _triggers = new HashSet<Pair>();

		internal static void Reset()
		{
			_contacts.Clear();
			_triggers.Clear();
			gravity = new Vector2(0, -9.81f);
			Array.Clear(_ignoredLayers, 0, _ignoredLayers.Length);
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
		/// A collider's place this step, worked out once.
		/// </summary>
		private struct Pair : IEquatable<Pair>
		{
			public readonly Collider2D Key;
			public readonly Collider2D Value;

			public Pair(Collider2D key, Collider2D value) { Key = key; Value = value; }

			public bool Equals(Pair other) { return ReferenceEquals(Key, other.Key) && ReferenceEquals(Value, other.Value); }
			public override int GetHashCode()
			{
				return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Key) * 397 ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Value);
			}
		}

		private class Shape
		{
			public Collider2D col;
			public Rigidbody2D body;
			public bool circle;
			public Vector2 center;
			public float radius;
			public Vector2 half;

			public Shape(Collider2D collider)
			{
				col = collider;
				body = collider.attachedRigidbody;
				Refresh();
			}

			public void Refresh()
			{
				center = col.center;
				circle = col is CircleCollider2D;
				if (circle) radius = ((CircleCollider2D)col).worldRadius;
				else half = ((BoxCollider2D)col).halfSize;
			}
		}

		/// <summary>
		/// One fixed step: move the dynamic bodies, bounce them, then send contacts and triggers.
		/// </summary>
		internal static void Simulate(float dt)
		{
			List<Shape> shapes = Colliders().ConvertAll(c => new Shape(c));
			List<Shape> solids = new List<Shape>();
			Dictionary<Rigidbody2D, List<Shape>> bodies = new Dictionary<Rigidbody2D, List<Shape>>();
			foreach (Shape shape in shapes)
			{
				if (shape.body != null && shape.body.dynamic && !shape.body._destroyed)
				{
					if (!bodies.ContainsKey(shape.body)) bodies[shape.body] = new List<Shape>();
					bodies[shape.body].Add(shape);
				}
				else if (!shape.col.isTrigger) solids.Add(shape);
			}

			HashSet<Pair> touching = new HashSet<Pair>();
			foreach (KeyValuePair<Rigidbody2D, List<Shape>> pair in bodies)
			{
				Rigidbody2D body = pair.Key;
				if (!body._sleeping)
				{
					body.velocity += gravity * body.gravityScale * dt;
					Vector2 move = body.velocity * dt;
					int steps = Math.Max(1, (int)Math.Ceiling(move.magnitude / maxMove));
					for (int s = 0; s < steps; ++s)
					{
						body.transform.position = (Vector2)body.transform.position + body.velocity * (dt / steps);
						foreach (Shape mine in pair.Value)
						{
							// Only a dynamic body's circle colliders are moved against solids and
							// get contacts. A box collider on a dynamic body therefore passes
							// through everything, whereas Unity collides boxes too.
							if (!mine.circle || mine.col.isTrigger) continue;
							mine.center = mine.col.center;
							foreach (Shape other in solids)
							{
								Vector2 normal;
								float depth;
								if (Ignored(mine, other) || !CircleAgainst(mine.center, mine.radius, other, out normal, out depth)) continue;
								body.transform.position = (Vector2)body.transform.position + normal * depth;
								mine.center += normal * depth;
								float vn = Vector2.Dot(body.velocity, normal);
								if (vn < 0) body.velocity -= normal * (2 * vn);
								touching.Add(new Pair(mine.col, other.col));
							}
						}
					}
				}
				foreach (Shape mine in pair.Value)
				{
					mine.Refresh();
					if (!mine.circle || mine.col.isTrigger) continue;
					// A contact lasts while the ball stays within the skin of the other collider.
					foreach (Shape other in solids)
					{
						Vector2 normal;
						float depth;
						if (!Ignored(mine, other) && CircleAgainst(mine.center, mine.radius + contactSkin, other, out normal, out depth))
							touching.Add(new Pair(mine.col, other.col));
					}
				}
			}
			Report(_contacts, touching, "OnCollisionEnter2D", "OnCollisionExit2D", true);

			HashSet<Pair> overlapping = new HashSet<Pair>();
			for (int i = 0; i < shapes.Count; ++i)
			{
				for (int j = i + 1; j < shapes.Count; ++j)
				{
					Shape a = shapes[i], b = shapes[j];
					if (!a.col.isTrigger && !b.col.isTrigger) continue;
					if (a.body == null && b.body == null) continue;
					if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
					if (Ignored(a, b)) continue;
					if (Overlap(a, b)) overlapping.Add(new Pair(a.col, b.col));
				}
			}
			Report(_triggers, overlapping, "OnTriggerEnter2D", "OnTriggerExit2D", false);
		}

		/// <summary>
		/// Only enter and exit messages are sent, while Unity also sends OnCollisionStay2D and
		/// OnTriggerStay2D on each step that a pair stays in touch.
		/// </summary>
		private static void Report(HashSet<Pair> previous, HashSet<Pair> now, string enter, string exit, bool collision)
		{
			foreach (Pair pair in now)
				if (!previous.Contains(pair)) Send(pair, enter, collision);
			foreach (Pair pair in previous)
				if (!now.Contains(pair)) Send(pair, exit, collision);
			previous.Clear();
			foreach (Pair pair in now) previous.Add(pair);
		}

		private static void Send(Pair pair, string message, bool collision)
		{
			Collider2D a = pair.Key, b = pair.Value;
			if (a._destroyed || b._destroyed) return;
			object toA = collision ? (object)new Collision2D { gameObject = b.gameObject } : b;
			object toB = collision ? (object)new Collision2D { gameObject = a.gameObject } : a;
			Engine.SendToScripts(a.gameObject, message, toA);
			Engine.SendToScripts(b.gameObject, message, toB);
		}

		private static bool CircleAgainst(Vector2 c, float r, Shape other, out Vector2 normal, out float depth)
		{
			normal = Vector2.zero;
			depth = 0;
			Vector2 closest;
			float otherRadius = 0;
			if (!other.circle)
			{
				Vector2 bc = other.center, h = other.half;
				if (Mathf.Abs(c.x - bc.x) >= h.x + r || Mathf.Abs(c.y - bc.y) >= h.y + r) return false;
				closest = new Vector2(Mathf.Clamp(c.x, bc.x - h.x, bc.x + h.x), Mathf.Clamp(c.y, bc.y - h.y, bc.y + h.y));
				if (closest.x == c.x && closest.y == c.y)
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
				closest = other.center;
				otherRadius = other.radius;
			}
			float dxc = c.x - closest.x, dyc = c.y - closest.y;
			float sum = r + otherRadius;
			float sq = dxc * dxc + dyc * dyc;
			if (sq >= sum * sum) return false;
			float dist = Mathf.Sqrt(sq);
			normal = dist > 1e-5f ? new Vector2(dxc / dist, dyc / dist) : Vector2.up;
			depth = sum - dist;
			return true;
		}

		private static bool Overlap(Shape a, Shape b)
		{
			Vector2 normal;
			float depth;
			if (a.circle) return CircleAgainst(a.center, a.radius, b, out normal, out depth);
			if (b.circle) return CircleAgainst(b.center, b.radius, a, out normal, out depth);
			Vector2 d = a.center - b.center, s = a.half + b.half;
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
				if (!Ray(origin, dir, col, out t) || t > distance) continue;
				hits.Add(new RaycastHit2D { point = origin + dir * t, distance = t, collider = col });
			}
			hits.Sort((x, y) => x.distance.CompareTo(y.distance));
			return hits.ToArray();
		}

		private static bool Ray(Vector2 o, Vector2 d, Collider2D col, out float t)
		{
			t = 0;
			BoxCollider2D box = col as BoxCollider2D;
			if (box != null)
			{
				// The slab test: the ray is inside the box between its entry and exit on both axes.
				float[] origin = { o.x, o.y }, dir = { d.x, d.y }, center = { box.center.x, box.center.y }, half = { box.halfSize.x, box.halfSize.y };
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				for (int axis = 0; axis < 2; ++axis)
				{
					float lo = center[axis] - half[axis], hi = center[axis] + half[axis];
					if (Mathf.Abs(dir[axis]) < 1e-8f)
					{
						if (origin[axis] < lo || origin[axis] > hi) return false;
						continue;
					}
					float t1 = (lo - origin[axis]) / dir[axis], t2 = (hi - origin[axis]) / dir[axis];
					tmin = Mathf.Max(tmin, Mathf.Min(t1, t2));
					tmax = Mathf.Min(tmax, Mathf.Max(t1, t2));
					if (tmin > tmax) return false;
				}
				if (tmax < 0) return false;
				t = Mathf.Max(0, tmin);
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
			return true;
		}
	}
}
