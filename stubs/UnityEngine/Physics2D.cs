// Plain stand-in for the engine's 2D physics queries. Nothing is simulated and nothing moves by physics,
// but the queries answer from the shapes of the live scene's colliders (a PolygonCollider2D by its points
// through its transform): Raycast, RaycastAll and BoxCast find the colliders in the layer mask that the ray
// (or the box swept along its direction) crosses within its distance, nearest first, and OverlapCircleAll
// and OverlapBoxAll the colliders in the area. Inactive, disabled and destroyed colliders are skipped.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static int velocityIterations = 8;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
		}

		// A ray that starts inside a shape hits it at its origin.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			var hits = new List<RaycastHit2D>();
			foreach (var c in Colliders(layerMask))
			{
				var shape = c.Shape();
				var hit = Inside(shape, origin) ? new RaycastHit2D { point = origin, normal = -dir } : Cast(shape, origin, dir, distance);
				hit.collider = c;
				if (hit.distance <= distance) hits.Add(hit);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// The box meets a shape first where one of its corners runs into an edge, or one of its edges into a corner.
		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
		{
			Vector2 dir = direction.normalized;
			var box = Box(origin, size, angle);
			RaycastHit2D nearest = new RaycastHit2D { distance = float.MaxValue };
			foreach (var c in Colliders(layerMask))
			{
				var shape = c.Shape();
				var hit = Overlaps(shape, box) ? new RaycastHit2D { point = origin, normal = -dir } : new RaycastHit2D { distance = float.MaxValue };
				foreach (var corner in box)
				{
					var h = Cast(shape, corner, dir, distance);
					if (h.distance < hit.distance) hit = h;
				}
				foreach (var point in shape)
				{
					var h = Cast(box, point, -dir, distance);
					if (h.distance < hit.distance) hit = new RaycastHit2D { point = point, normal = -h.normal, distance = h.distance };
				}
				hit.collider = c;
				if (hit.distance <= distance && hit.distance < nearest.distance) nearest = hit;
			}
			return nearest.collider != null ? nearest : new RaycastHit2D();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return Colliders(layerMask).Where(c =>
			{
				var shape = c.Shape();
				return Inside(shape, point) || shape.Select((a, i) => DistanceToSegment(point, a, shape[(i + 1) % shape.Length])).Any(d => d <= radius);
			}).ToArray();
		}

		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
		{
			var box = Box(point, size, angle);
			return Colliders(layerMask).Where(c => Overlaps(c.Shape(), box)).ToArray();
		}

		// A collider with no shape is in the list but is never crossed nor overlapped.
		static IEnumerable<Collider2D> Colliders(int layerMask)
		{
			return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0);
		}

		static Vector2[] Box(Vector2 center, Vector2 size, float angle)
		{
			var rotation = Quaternion.Euler(0, 0, angle);
			return new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(1, 1), new Vector2(-1, 1) }
				.Select(c => center + (Vector2)(rotation * new Vector3(c.x * size.x / 2, c.y * size.y / 2, 0))).ToArray();
		}

		static float Cross(Vector2 a, Vector2 b) { return a.x * b.y - a.y * b.x; }

		// The nearest edge of the shape that the ray crosses within maxDistance, with the edge's normal turned against the ray.
		static RaycastHit2D Cast(Vector2[] shape, Vector2 origin, Vector2 dir, float maxDistance)
		{
			var hit = new RaycastHit2D { distance = float.MaxValue };
			for (int i = 0; i < shape.Length; i++)
			{
				Vector2 a = shape[i], edge = shape[(i + 1) % shape.Length] - a;
				float denominator = Cross(dir, edge);
				if (Mathf.Abs(denominator) < 1e-9f) continue;
				float t = Cross(a - origin, edge) / denominator, s = Cross(a - origin, dir) / denominator;
				if (t < -1e-5f || t > maxDistance || s < 0 || s > 1 || t >= hit.distance) continue;
				var normal = new Vector2(-edge.y, edge.x).normalized;
				hit = new RaycastHit2D { point = origin + dir * Mathf.Max(t, 0), normal = Vector2.Dot(normal, dir) > 0 ? -normal : normal, distance = Mathf.Max(t, 0) };
			}
			return hit;
		}

		static bool Inside(Vector2[] shape, Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = shape.Length - 1; i < shape.Length; j = i++)
				if ((shape[i].y > p.y) != (shape[j].y > p.y) && p.x < shape[j].x + (p.y - shape[j].y) * (shape[i].x - shape[j].x) / (shape[i].y - shape[j].y))
					inside = !inside;
			return inside;
		}

		static bool Overlaps(Vector2[] a, Vector2[] b)
		{
			if (a.Any(p => Inside(b, p)) || b.Any(p => Inside(a, p))) return true;
			for (int i = 0; i < a.Length; i++)
			{
				var ray = a[(i + 1) % a.Length] - a[i];
				if (Cast(b, a[i], ray.normalized, ray.magnitude).distance <= ray.magnitude) return true;
			}
			return false;
		}

		static float DistanceToSegment(Vector2 p, Vector2 a, Vector2 b)
		{
			var ab = b - a;
			float t = ab.sqrMagnitude > 0 ? Mathf.Clamp01(Vector2.Dot(p - a, ab) / ab.sqrMagnitude) : 0;
			return Vector2.Distance(p, a + ab * t);
		}
	}

	// A query's result; a default one hit nothing and is false.
	public struct RaycastHit2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;
		internal float distance;

		public Transform transform { get { return collider != null ? collider.transform : null; } }

		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct ContactFilter2D
	{
		public bool useLayerMask;
		public LayerMask layerMask;

		public void SetLayerMask(LayerMask mask)
		{
			layerMask = mask;
			useLayerMask = true;
		}
	}
}
