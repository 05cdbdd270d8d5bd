// Plain stand-in for the engine's 2D colliders: they hold their shape and flags, and Physics2D's queries
// find them by their shape; nothing collides unless the host delivers it.
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		// The outline in world space that Physics2D's queries test; none for a collider with no shape.
		internal virtual Vector2[] Shape() { return new Vector2[0]; }
	}

	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = new Vector2[0];

		// The world-space box around the points.
		public override Bounds bounds
		{
			get
			{
				if (points.Length == 0) return new Bounds(transform.position, Vector3.zero);
				Bounds b = new Bounds(transform.TransformPoint(points[0]), Vector3.zero);
				foreach (Vector2 pt in points) b.Encapsulate(transform.TransformPoint(pt));
				return b;
			}
		}

		internal override Vector2[] Shape() { return points.Select(p => (Vector2)transform.TransformPoint(p)).ToArray(); }
	}
}
