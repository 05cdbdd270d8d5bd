// Plain stand-in for the engine's camera: an orthographic view whose screen and viewport conversions are real maths; it renders nothing.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// The enabled camera whose object is tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera cam in FindObjectsOfType<Camera>())
					if (cam.isActiveAndEnabled && cam.CompareTag("MainCamera")) return cam;
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
		}

		// Viewport (0..1) to world: the view spans 2*orthographicSize high and aspect times that wide around the camera (unrotated).
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 c = transform.position;
			return new Vector3(
				c.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
				c.y + (position.y - 0.5f) * 2 * orthographicSize,
				c.z + position.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}
	}
}
