using System;

namespace Game
{
	/// <summary>
	/// A character rested; a full restore also heals injuries and fatigue.
	/// </summary>
	public class RestEventArgs : EventArgs
	{
		public RestEventArgs(bool isFullRestore)
		{
			IsFullRestore = isFullRestore;
		}

		public bool IsFullRestore { get; private set; }
	}
}
