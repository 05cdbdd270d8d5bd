// Plain stand-in for the engine's canvas parts: a canvas, a canvas group and a canvas renderer hold their state; nothing is drawn.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}

	public class CanvasRenderer : Component
	{
		float alpha = 1;

		public void SetAlpha(float alpha) { this.alpha = alpha; }
		public float GetAlpha() { return alpha; }
	}
}
