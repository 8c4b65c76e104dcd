// Stand-in for the engine's UnityEngine.Time: set by EngineLoop.Step each frame.
namespace UnityEngine
{
	public static class Time
	{
		private static float s_timeScale = 1f;

		public static float deltaTime { get; private set; }

		public static float unscaledDeltaTime { get; private set; }

		public static float time { get; private set; }

		public static float unscaledTime { get; private set; }

		/// <summary>
		/// Advances only by the dt passed to Advance, unlike Unity, where it reads the real clock
		/// on each call.
		/// </summary>
		public static float realtimeSinceStartup { get; private set; }

		public static float timeSinceLevelLoad { get; private set; }

		public static int frameCount { get; private set; }

		public static float maximumDeltaTime { get; set; } = 0.3333333f;

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = Mathf.Min(dt, maximumDeltaTime) * s_timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
			frameCount++;
		}

		internal static void Reset()
		{
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			time = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			timeSinceLevelLoad = 0f;
			frameCount = 0;
			s_timeScale = 1f;
		}
	}
}
