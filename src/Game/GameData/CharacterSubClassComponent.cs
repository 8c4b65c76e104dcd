using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterSubClassComponent : GameDataComponent
	{
		public static CharacterSubClassComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterSubClassComponent();
				}
				return s_empty;
			}
		}

		public StringTableType DisplayNameStringTable { get; private set; } = StringTableType.Gui;
		public int DisplayName { get; private set; } = -1;

		public string GetDisplayName()
		{
			return GetDisplayName(Gender.Neuter);
		}

		public string GetDisplayName(Gender gender)
		{
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		public CharacterClassGameData ParentClass
		{
			get { return m_parentClass ?? CharacterClassGameData.Empty; }
			private set { m_parentClass = value; }
		}
		public Guid ParentClassID { get { return ParentClass.ID; } }

		private CharacterClassGameData m_parentClass;

		private static CharacterSubClassComponent s_empty = null;
	}
}
