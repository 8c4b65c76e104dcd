using Onyx;
using UnityEngine;

namespace Game.UI
{
	/// <summary>
	/// The list of exported characters that can be recruited, one entry per character; recruits
	/// come in at their own level, or at ImportLevel when UseCustomLevel is set.
	/// </summary>
	public class UIExportedCharactersPopulator : UIPopulator
	{
		public bool UseCustomLevel;

		public OnyxInt ImportLevel = 1;

		public void Load(System.Collections.Generic.IList<CharacterExportMetadata> characters)
		{
			Populate(0);
			for (int i = 0; i < characters.Count; i++)
			{
				ISelectAnObjectMutable<CharacterExportMetadata> element = ActivateClone<ISelectAnObjectMutable<CharacterExportMetadata>>(i);
				if (element != null)
				{
					element.SelectedObject = characters[i];
				}
			}
			Populate(characters.Count);
		}
	}
}
