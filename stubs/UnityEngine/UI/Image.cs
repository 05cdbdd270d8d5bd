// Plain stand-in for the engine's UI images: they hold their sprite or texture and fill; nothing is drawn.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;

		float _fillAmount = 1;

		public float fillAmount
		{
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp01(value); }
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}
}
