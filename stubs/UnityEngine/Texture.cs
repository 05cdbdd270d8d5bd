// Plain stand-in for the engine's textures: blank images that hold only their size.
namespace UnityEngine
{
	public enum TextureFormat
	{
		RGBA32 = 4,
		RGBAHalf = 17
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture()
		{
		}

		public RenderTexture(int width, int height, int depth)
		{
			this.width = width;
			this.height = height;
		}
	}

	// Every texture format is taken as supported.
	public static class SystemInfo
	{
		public static bool SupportsTextureFormat(TextureFormat format)
		{
			return true;
		}
	}
}
