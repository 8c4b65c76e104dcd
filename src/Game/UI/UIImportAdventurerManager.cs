using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The window that shows an exported character before it is recruited into the game, or only
	/// previews it.
	/// </summary>
	public class UIImportAdventurerManager : UISingletonHudWindow<UIImportAdventurerManager>
	{
		public GameObject Character { get; private set; }

		public CharacterExportMetadata Metadata { get; private set; }

		public bool IsPreview { get; private set; }

		public void ShowWindow(GameObject character, CharacterExportMetadata metadata)
		{
			Open(character, metadata, false);
		}

		public void ShowWindowPreview(GameObject character, CharacterExportMetadata metadata)
		{
			Open(character, metadata, true);
		}

		private void Open(GameObject character, CharacterExportMetadata metadata, bool preview)
		{
			Character = character;
			Metadata = metadata;
			IsPreview = preview;
			ShowWindow();
		}
	}
}
