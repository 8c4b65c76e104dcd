using System;

namespace Game
{
	/// <summary>
	/// A string of the area notifications table.
	/// </summary>
	[Serializable]
	public class AreaNotificationsDatabaseString : DatabaseString
	{
		public AreaNotificationsDatabaseString()
			: base(StringTableType.AreaNotifications)
		{
		}
	}
}
