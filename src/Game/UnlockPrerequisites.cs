using System;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// What an unlock of a progression table requires: a character level, a class power level, an
	/// ability it improves on and a subclass, and conditions for it to be shown at all.
	/// </summary>
	[Serializable]
	public class UnlockPrerequisites
	{
		public int MinimumCharacterLevel;
		public PrerequisiteData VisibilityConditional = new PrerequisiteData();
		public PowerLevelRequirement PowerLevelRequirement = new PowerLevelRequirement();

		/// <summary>
		/// The ability this unlock improves on; the ability tree draws it below that one.
		/// </summary>
		public ProgressionUnlockableGameData RequiresAbility;

		/// <summary>
		/// Only a character of this subclass may take the unlock; none for every subclass.
		/// </summary>
		public CharacterSubClassGameData RequiresSubclass;

		/// <summary>
		/// Taking this improvement rules out the other improvements of the same ability.
		/// </summary>
		public bool IsMutuallyExclusiveUpgrade;
	}
}
