// Stand-in for UnityEngine.Time: simulated time that EngineLoop.Frame advances (no wall clock).
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;

		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		/// <summary>
		/// Advance never reads this, and deltaTime stays the frame's scaled step even inside
		/// FixedUpdate, unlike Unity, which returns fixedDeltaTime there.
		/// </summary>
		public static float fixedDeltaTime = 0.02f;

		public static float timeScale
		{
			get { return scale; }
			set { scale = value; }
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			realtimeSinceStartup += dt;
			deltaTime = dt * scale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}

		internal static void Clear()
		{
			scale = 1f;
			time = 0f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			timeSinceLevelLoad = 0f;
			fixedDeltaTime = 0.02f;
		}
	}
}
