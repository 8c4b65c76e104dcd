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

		public static bool isEditor
		{
			get { return false; }
		}

		public static string dataPath
		{
			get { return AppContext.BaseDirectory; }
		}

		public static string persistentDataPath
		{
			get { return System.IO.Path.Combine(AppContext.BaseDirectory, "persistent"); }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static string version
		{
			get { return "1.0"; }
		}

		public static void Quit()
		{
		}

		internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}
}
