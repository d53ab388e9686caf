// Stand-in for the Unity engine's Time: simulated time, fixed frames of 1/60 s so that runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameLength = 1f / 60f;
		static float scale = 1f;
		internal static bool inFixed;
		static float levelLoadTime;
		static float unscaledTimeValue, timeValue, dt;

		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : dt; } }
		public static float unscaledDeltaTime { get { return FrameLength; } }
		public static float smoothDeltaTime { get { return dt; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static float time { get { return timeValue; } }
		/// <summary>
		/// Equals time here; Unity's fixedTime marks the latest fixed step.
		/// </summary>
		public static float fixedTime { get { return timeValue; } }
		public static float unscaledTime { get { return unscaledTimeValue; } }
		public static float realtimeSinceStartup { get { return unscaledTimeValue; } }
		public static float timeSinceLevelLoad { get { return timeValue - levelLoadTime; } }
		public static int frameCount { get; private set; }
		public static int renderedFrameCount { get { return frameCount; } }
		/// <summary>
		/// Ignored here; in Unity a nonzero value fixes each frame's time step.
		/// </summary>
		public static int captureFramerate { get; set; }

		internal static void BeginFrame()
		{
			frameCount++;
			dt = FrameLength * scale;
			timeValue += dt;
			unscaledTimeValue += FrameLength;
		}
		internal static void LevelLoaded() { levelLoadTime = timeValue; }
		internal static void Reset() { scale = 1f; timeValue = unscaledTimeValue = dt = levelLoadTime = 0f; frameCount = 0; fixedDeltaTime = 0.02f; }
	}
}
