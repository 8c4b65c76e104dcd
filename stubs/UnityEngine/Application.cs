// Stand-in for the engine's UnityEngine.Application: play state, paths and the log event.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		public static bool isPlaying
		{
			get { return EngineLoop.IsPlaying; }
		}

		public static string version
		{
			get { return "1.0"; }
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}
}
