namespace Game
{
	/// <summary>
	/// The string tables; each is read from data/Strings/&lt;name in lower case&gt;.json.
	/// </summary>
	public enum StringTableType
	{
		Gui,
		Characters,
		Items,
		AreaNotifications,
	}
}
