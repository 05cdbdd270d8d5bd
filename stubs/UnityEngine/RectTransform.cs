// Plain stand-in for the engine's UI transform: it holds its anchored position and size; no layout is computed.
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta;

		// The rect around the pivot at the centre, from the size.
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}
}
