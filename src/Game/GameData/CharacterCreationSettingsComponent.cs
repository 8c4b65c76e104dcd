using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterCreationSettingsComponent : GameDataComponent
	{
		public static CharacterCreationSettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterCreationSettingsComponent();
				}
				return s_empty;
			}
		}

		public CharacterCreationAppearanceStructure[] DefaultAppearances { get; private set; } = new CharacterCreationAppearanceStructure[0];
		public List<CharacterCreationPortrait> Portraits { get; private set; } = new List<CharacterCreationPortrait>();

		/// <summary>
		/// The classes offered in character creation, in the order they are shown.
		/// </summary>
		public List<CharacterClassGameData> PlayableClasses { get; private set; } = new List<CharacterClassGameData>();
		public int MulticlassAttributeGoldStarThreshold { get; private set; } = 3;
		public int MulticlassAttributeSilverStarThreshold { get; private set; } = 2;

		/// <summary>
		/// The default appearance set for this subrace and gender; null when there is none.
		/// </summary>
		public CharacterCreationAppearanceStructure GetMatchingDefaultAppearance(SubraceGameData subrace, Gender gender)
		{
			for (int i = 0; i < DefaultAppearances.Length; i++)
			{
				CharacterCreationAppearanceStructure appearance = DefaultAppearances[i];
				if (appearance != null && appearance.Subrace == subrace && appearance.Gender == gender)
				{
					return appearance;
				}
			}
			return null;
		}

		private static CharacterCreationSettingsComponent s_empty = null;
	}
}
