using System;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// One entry of a progression table: the ability or talent it gives, in which categories, how
	/// it is unlocked and what it requires.
	/// </summary>
	[Serializable]
	public class UnlockableAbility
	{
		public ProgressionUnlockableGameData AddAbility;
		public ProgressionCategoryFlag Categories;
		public ProgressionUnlockStyle UnlockStyle;
		public UnlockPrerequisites Prerequisites;

		/// <summary>
		/// Whether the unlock gives an ability of the class.
		/// </summary>
		public bool IsClassAbility(CharacterClassGameData characterClass)
		{
			GenericAbilityGameData ability = AddAbility as GenericAbilityGameData;
			return ability != null && !DataObject.IsNullOrEmpty(characterClass) && ability.AbilityClass == characterClass;
		}
	}
}
