using Onyx;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// The writes of the character's race, subrace and body type, each followed by its signal to
	/// the stage.
	/// </summary>
	public static class UICharacterCreationEnumSetter
	{
		/// <summary>
		/// A race other than Godlike also gives the body type; Godlike keeps the body type picked
		/// for it.
		/// </summary>
		public static void SetRace(UICharacterCreationController owner, RaceGameData race)
		{
			CharacterCreationCharacter character = owner.SelectedObject;
			character.Race = race;
			if (race.Type != Race.Godlike)
			{
				character.RacialBodyType = race.Type;
			}
			else if (character.RacialBodyType == Race.Godlike || character.RacialBodyType == Race.None)
			{
				character.RacialBodyType = Race.Human;
			}
			owner.SignalValueChanged(UICharacterCreationElement.ValueType.Race);
		}

		/// <summary>
		/// No subrace picks the race's first creation subrace. The pick is remembered for the race
		/// and the subrace's default appearance is taken.
		/// </summary>
		public static void SetSubRace(UICharacterCreationController owner, SubraceGameData subrace)
		{
			CharacterCreationCharacter character = owner.SelectedObject;
			if (DataObject.IsNullOrEmpty(subrace) && character.Race.CharacterCreationSubraces.Count > 0)
			{
				subrace = character.Race.CharacterCreationSubraces[0];
			}
			if (DataObject.IsNullOrEmpty(subrace))
			{
				return;
			}
			character.Subrace = subrace;
			UICharacterCreationManager.Instance.SetLastPickedSubraceForRace(character.Race, subrace);
			character.SetDefaultAppearance(subrace, (Gender)character.Gender);
			owner.SignalValueChanged(UICharacterCreationElement.ValueType.Subrace);
		}

		public static void SetBodyType(UICharacterCreationController owner, Race bodyType)
		{
			owner.SelectedObject.RacialBodyType = bodyType;
			owner.SignalValueChanged(UICharacterCreationElement.ValueType.BodyType);
		}
	}
}
