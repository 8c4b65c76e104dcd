using System;

namespace Game
{
	/// <summary>
	/// A tip shown on the loading screen: its text from the string table, and an optional picture.
	/// </summary>
	[Serializable]
	public class LoadingTip
	{
		public int StringID;
		public string ImagePath = string.Empty;
	}
}
