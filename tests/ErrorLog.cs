using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// Collects the errors and exceptions the game logs while it is open.
	/// </summary>
	public sealed class ErrorLog : IDisposable
	{
		public readonly List<string> Errors = new List<string>();

		public ErrorLog()
		{
			Application.logMessageReceived += OnLog;
		}

		private void OnLog(string condition, string stackTrace, LogType type)
		{
			if (type == LogType.Error || type == LogType.Exception || type == LogType.Assert)
			{
				Errors.Add(condition);
			}
		}

		public void Dispose()
		{
			Application.logMessageReceived -= OnLog;
		}
	}
}
