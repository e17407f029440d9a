// Stand-in for UnityEngine's Time (Unity engine not available here).
namespace UnityEngine
{
	// Every frame (PlayerLoop.RunFrame) advances time by a fixed step of 1/30 s, so runs repeat exactly;
	// realtimeSinceStartup and unscaledTime follow the same frames, not the wall clock.
	public static class Time
	{
		internal const float Step = 1f / 30f;
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return Step * s_TimeScale; } }
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }
		public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float fixedDeltaTime { get; set; } = Step;

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance()
		{
			s_FrameCount++;
			s_Time += (double)Step * s_TimeScale;
			s_UnscaledTime += Step;
		}

		internal static void Reset()
		{
			s_Time = 0;
			s_UnscaledTime = 0;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = Step;
		}
	}
}
