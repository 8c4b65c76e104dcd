using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ClassProgressionTableComponent : GameDataComponent
	{
		public static ClassProgressionTableComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ClassProgressionTableComponent();
				}
				return s_empty;
			}
		}

		public CharacterClassGameData CharacterClass
		{
			get { return m_characterClass ?? CharacterClassGameData.Empty; }
			private set { m_characterClass = value; }
		}
		public Guid CharacterClassID { get { return CharacterClass.ID; } }

		/// <summary>
		/// The points to spend on abilities the class gives, each at its character level.
		/// </summary>
		public ProgressionPointUnlock[] AbilityPointUnlocks { get; private set; } = new ProgressionPointUnlock[0];

		/// <summary>
		/// The gui string naming each category, in the order of the category flags' bits.
		/// </summary>
		public int[] CategoryNames { get; private set; } = new int[0];

		/// <summary>
		/// The name of the category (of its lowest flag); the flag's own name when no string is set.
		/// </summary>
		public string GetCategoryName(ProgressionCategoryFlag category)
		{
			int bits = (int)category;
			for (int bit = 0; bit < 32; bit++)
			{
				if ((bits & (1 << bit)) == 0)
				{
					continue;
				}
				if (bit < CategoryNames.Length && CategoryNames[bit] >= 0)
				{
					return GuiStringTable.GetText(CategoryNames[bit]);
				}
				break;
			}
			return category.ToString();
		}

		private CharacterClassGameData m_characterClass;

		private static ClassProgressionTableComponent s_empty = null;
	}
}
