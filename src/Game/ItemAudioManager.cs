using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// Loads the sounds of the items that exist and frees them when the items go. It keeps the items
	/// whose sounds are loaded; the audio engine loads nothing.
	/// </summary>
	public sealed class ItemAudioManager
	{
		private static readonly ItemAudioManager s_instance = new ItemAudioManager();

		private readonly HashSet<Item> m_loadedItems = new HashSet<Item>();

		public static ItemAudioManager Instance
		{
			get { return s_instance; }
		}

		public void LoadData(Item item)
		{
			if (item != null)
			{
				m_loadedItems.Add(item);
			}
		}

		public void UnloadData(Item item)
		{
			m_loadedItems.Remove(item);
		}
	}
}
