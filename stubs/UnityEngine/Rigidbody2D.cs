// Plain stand-in for the engine's 2D rigid body: it holds its state; forces change velocity plainly and nothing is simulated.
namespace UnityEngine
{
	public enum RigidbodyConstraints2D
	{
		None = 0,
		FreezePositionX = 1,
		FreezePositionY = 2,
		FreezePosition = 3,
		FreezeRotation = 4,
		FreezeAll = 7
	}

	public enum ForceMode2D
	{
		Force = 0,
		Impulse = 1
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1;
		public RigidbodyConstraints2D constraints;
		public Vector2 centerOfMass;

		public Vector2 position
		{
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		// Degrees, read from the transform as -180..180.
		public float rotation
		{
			get { float z = transform.eulerAngles.z; return z > 180 ? z - 360 : z; }
			set { transform.rotation = Quaternion.Euler(0, 0, value); }
		}

		// A force acts for one fixed step; an impulse changes velocity at once.
		public float mass = 1f;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += (mode == ForceMode2D.Force ? force * Time.fixedDeltaTime : force) / mass;
		}

		public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
		{
			AddForce((Vector2)(transform.rotation * (Vector3)relativeForce), mode);
		}

		public void MovePosition(Vector2 target)
		{
			position = target;
		}
	}
}
