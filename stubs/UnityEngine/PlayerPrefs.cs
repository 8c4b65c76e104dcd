// Stand-in for the engine's UnityEngine.PlayerPrefs: kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();

		public static void SetInt(string key, int value)
		{
			s_values[key] = value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_values.TryGetValue(key, out object value) && value is int i ? i : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			s_values[key] = value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return s_values.TryGetValue(key, out object value) && value is float f ? f : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			s_values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return s_values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
		}

		public static void DeleteKey(string key)
		{
			s_values.Remove(key);
		}

		public static void DeleteAll()
		{
			s_values.Clear();
		}

		/// <summary>
		/// Writes nothing here, unlike Unity, where Save flushes the stored preferences to disk.
		/// </summary>
		public static void Save()
		{
		}
	}
}
