using System;

namespace Game
{
	/// <summary>
	/// A string of the GUI table.
	/// </summary>
	[Serializable]
	public class GUIDatabaseString : DatabaseString
	{
		public GUIDatabaseString(int stringID)
			: base(StringTableType.Gui, stringID)
		{
		}
	}
}
