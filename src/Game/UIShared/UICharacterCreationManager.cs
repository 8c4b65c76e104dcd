using System.Collections.Generic;
using Game.GameData;

namespace Game.UI
{
	/// <summary>
	/// The character creation and level-up window.
	/// </summary>
	public class UICharacterCreationManager : UISingletonHudWindow<UICharacterCreationManager>
	{
		public enum CharacterCreationType
		{
			NewCharacter,
			LevelUp
		}

		/// <summary>
		/// The abilities picked for one class while creating or levelling a character.
		/// </summary>
		public class AbilitySelectionState
		{
			public CharacterClassGameData CharacterClass;
			public List<UnlockableAbility> SelectedAbilities = new List<UnlockableAbility>();
		}

		private readonly Dictionary<RaceGameData, SubraceGameData> m_lastPickedSubraces = new Dictionary<RaceGameData, SubraceGameData>();

		public SubraceGameData GetLastPickedSubraceForRace(RaceGameData race)
		{
			SubraceGameData subrace;
			return race != null && m_lastPickedSubraces.TryGetValue(race, out subrace) ? subrace : null;
		}
	}
}
