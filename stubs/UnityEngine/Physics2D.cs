// Plain stand-in for the engine's 2D physics queries: no physics world is simulated, so every query finds nothing.
namespace UnityEngine
{
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public static int velocityIterations = 8;

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return new RaycastHit2D();
		}

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return new RaycastHit2D[0];
		}

		public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
		{
			return new RaycastHit2D();
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return new Collider2D[0];
		}

		public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask)
		{
			return new Collider2D[0];
		}
	}

	// A query's result; a default one hit nothing and is false.
	public struct RaycastHit2D
	{
		public Vector2 point;
		public Vector2 normal;
		public Collider2D collider;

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
