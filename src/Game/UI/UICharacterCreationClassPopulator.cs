using System.Collections.Generic;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// A button per playable class, cloned from the template each time the list is shown. Each
	/// button is given its class again, which works out its title against the classes picked so
	/// far (the hybrid title of a second class slot).
	/// </summary>
	public class UICharacterCreationClassPopulator : UIPopulator
	{
		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			List<CharacterClassGameData> classes = CharacterCreationSettingsGameData.Instance.PlayableClasses;
			for (int i = 0; i < classes.Count; i++)
			{
				UICharacterCreationClassSetter setter = ActivateClone<UICharacterCreationClassSetter>(i);
				setter.GetComponentInChildren<DatabaseStringLabel>().SetString(StringTableType.Characters, classes[i].DisplayName, Gender.Neuter);
				setter.SelectedObject = classes[i];
			}
			Populate(classes.Count);
			RootPopulatedObject.SetActive(false);
		}
	}
}
