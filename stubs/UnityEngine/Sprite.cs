// Plain stand-in for the engine's sprite: a blank placeholder with a name, a rect and its texture.
namespace UnityEngine
{
	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.pivot = pivot;
			if (texture != null) sprite.name = texture.name;
			return sprite;
		}
	}
}
