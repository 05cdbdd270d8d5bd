// Plain stand-in for the engine's 2D joints: they hold their settings and connect nothing.
namespace UnityEngine
{
	[RequireComponent(typeof(Rigidbody2D))]
	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
	}

	public class AnchoredJoint2D : Joint2D
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	public struct JointMotor2D
	{
		public float motorSpeed;
		public float maxMotorTorque;
	}

	public class HingeJoint2D : AnchoredJoint2D
	{
		public JointMotor2D motor;
		public bool useMotor;
	}

	public class FixedJoint2D : AnchoredJoint2D
	{
	}

	public class DistanceJoint2D : AnchoredJoint2D
	{
	}
}
