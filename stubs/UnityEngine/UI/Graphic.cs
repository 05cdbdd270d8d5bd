// Plain stand-in for the engine's UI graphic base: it holds its colour and its canvas renderer's alpha; nothing is drawn.
namespace UnityEngine.UI
{
	public abstract class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		CanvasRenderer _canvasRenderer;

		public CanvasRenderer canvasRenderer
		{
			get
			{
				if (_canvasRenderer == null) _canvasRenderer = GetComponent<CanvasRenderer>();
				if (_canvasRenderer == null) _canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
				return _canvasRenderer;
			}
		}

		// There are no tweens: the target alpha is set at once.
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			canvasRenderer.SetAlpha(alpha);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
