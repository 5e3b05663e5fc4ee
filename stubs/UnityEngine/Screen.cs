// Stand-in for UnityEngine.Screen, Resolution and ScreenOrientation: a 960x640 landscape phone screen.
namespace UnityEngine
{
	public enum ScreenOrientation
	{
		Unknown,
		Portrait,
		PortraitUpsideDown,
		LandscapeLeft,
		LandscapeRight,
		AutoRotation
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 here; Unity reports the actual screen width.
		/// </summary>
		public static int width
		{
			get { return 960; }
		}

		public static int height
		{
			get { return 640; }
		}

		public static float dpi
		{
			get { return 326f; }
		}

		public static Resolution currentResolution
		{
			get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
		}

		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	}
}
