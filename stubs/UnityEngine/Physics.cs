// Stand-in for Unity 4's 2D physics (UnityEngine): bodies move by their velocity, gravity, forces
// and drag each fixed step; rays are cast against the colliders' shapes for real. There is no
// collision detection or response and no joint simulation: the host reports contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1;
		public float drag;
		public float gravityScale = 1;
		public bool isKinematic;
		internal Vector2 force;

		public void AddForce(Vector2 f) { force += f; }

		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
				velocity *= 1f / (1f + dt * drag);
			}
			force = Vector2.zero;
			transform.position += (Vector3)(velocity * dt);
			// The 2D body's angle is the transform's Z angle, so a sprite mirrored about Y still turns
			// its Z angle by angularVelocity.
			if (angularVelocity != 0)
			{
				Vector3 e = transform.rotation.eulerAngles;
				transform.rotation = Quaternion.Euler(e.x, e.y, e.z + angularVelocity * dt);
			}
		}
	}

	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public PhysicsMaterial2D sharedMaterial;

		/// <summary>The shape's corners in world space.</summary>
		internal virtual Vector2[] WorldPolygon() { return null; }

		public Bounds bounds
		{
			get
			{
				Vector2[] pts = WorldPolygon();
				if (pts == null || pts.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Vector2 min = pts[0], max = pts[0];
				foreach (Vector2 p in pts)
				{
					min = new Vector2(Math.Min(min.x, p.x), Math.Min(min.y, p.y));
					max = new Vector2(Math.Max(max.x, p.x), Math.Max(max.y, p.y));
				}
				return new Bounds((min + max) / 2f, max - min);
			}
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public Vector2 center;

		internal override Vector2[] WorldPolygon()
		{
			Vector2 h = size / 2f;
			return new Vector2[] {
				transform.TransformPoint(center + new Vector2(-h.x, -h.y)), transform.TransformPoint(center + new Vector2(h.x, -h.y)),
				transform.TransformPoint(center + new Vector2(h.x, h.y)), transform.TransformPoint(center + new Vector2(-h.x, h.y)) };
		}
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		internal override Vector2[] WorldPolygon()
		{
			Vector2[] w = new Vector2[points.Length];
			for (int i = 0; i < w.Length; i++) w[i] = transform.TransformPoint(points[i]);
			return w;
		}
	}

	public struct Bounds
	{
		public Vector3 center, size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents { get { return size / 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	public class SpringJoint2D : AnchoredJoint2D { }

	public class HingeJoint2D : AnchoredJoint2D { }

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts;
		public Vector2 relativeVelocity;
		internal GameObject other;
		public GameObject gameObject { get { return other; } }
		public Transform transform { get { return gameObject.transform; } }
	}

	public struct RaycastHit2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector2 gravity = new Vector2(0, -9.81f);
		static HashSet<int> ignored = new HashSet<int>();

		static int Pair(int a, int b) { return Math.Min(a, b) * 32 + Math.Max(a, b); }

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		/// <summary>
		/// Only records or drops the layer pair, and GetIgnoreLayerCollision alone reads the set.
		/// Contacts the host reports between such layers still arrive, whereas in Unity colliders
		/// on an ignored pair never collide.
		/// </summary>
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) ignored.Add(Pair(layer1, layer2));
			else ignored.Remove(Pair(layer1, layer2));
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(Pair(layer1, layer2)); }
		internal static void Reset() { ignored.Clear(); gravity = new Vector2(0, -9.81f); }

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, DefaultRaycastLayers); }

		/// <summary>The nearest enabled collider on a layer in the mask that the ray meets within
		/// distance; one holding the origin is met at once.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			Vector2 d = direction.normalized;
			foreach (Collider2D c in Object.FindObjectsOfType(typeof(Collider2D)))
			{
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector2[] poly = c.WorldPolygon();
				if (poly == null) continue;
				float t;
				Vector2 normal;
				if (Inside(poly, origin)) { t = 0; normal = -d; }
				else if (!Cast(poly, origin, d, out t, out normal)) continue;
				if (t <= distance && t < bestT)
				{
					bestT = t;
					best.collider = c;
					best.point = origin + d * t;
					best.normal = normal;
				}
			}
			return best;
		}

		static bool Inside(Vector2[] poly, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = poly.Length - 1; i < poly.Length; j = i++)
				if ((poly[i].y > p.y) != (poly[j].y > p.y) &&
					p.x < (poly[j].x - poly[i].x) * (p.y - poly[i].y) / (poly[j].y - poly[i].y) + poly[i].x)
					inside = !inside;
			return inside;
		}

		static bool Cast(Vector2[] poly, Vector2 o, Vector2 d, out float best, out Vector2 normal)
		{
			best = float.PositiveInfinity;
			normal = Vector2.zero;
			for (int i = 0; i < poly.Length; i++)
			{
				Vector2 a = poly[i], e = poly[(i + 1) % poly.Length] - a;
				float den = d.x * e.y - d.y * e.x;
				if (Math.Abs(den) < 1e-9f) continue;
				Vector2 ao = a - o;
				float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * d.y - ao.y * d.x) / den;
				if (t >= 0 && u >= 0 && u <= 1 && t < best)
				{
					best = t;
					normal = new Vector2(e.y, -e.x).normalized;
					if (Vector2.Dot(normal, d) > 0) normal = -normal;
				}
			}
			return !float.IsInfinity(best);
		}
	}
}
