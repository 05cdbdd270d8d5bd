// Plain stand-in for the engine's 2D collision report: the host or a test fills it in and delivers it.
namespace UnityEngine
{
	public class Collision2D
	{
		public Collider2D collider;
		public ContactPoint2D[] contacts = new ContactPoint2D[0];

		public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		public Vector2 normal;
	}
}
