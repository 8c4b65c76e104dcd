using System;

namespace Game
{
	/// <summary>
	/// A language the game's text is available in: its name and the folder of its string tables.
	/// </summary>
	[Serializable]
	public class Language
	{
		public string Name = string.Empty;
		public string Folder = string.Empty;

		public Language(string name, string folder)
		{
			Name = name;
			Folder = folder;
		}

		public override string ToString()
		{
			return Name;
		}
	}
}
