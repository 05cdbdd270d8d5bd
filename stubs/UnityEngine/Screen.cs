// Plain stand-in for the engine's screen: its size is state (1920x1080 unless set), and setting a resolution keeps the values.
namespace UnityEngine
{
	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Screen
	{
		public static int width = 1920;
		public static int height = 1080;
		public static bool fullScreen = true;

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height }; }
		}

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}
}
