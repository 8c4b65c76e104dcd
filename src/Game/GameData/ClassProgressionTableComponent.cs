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

		private CharacterClassGameData m_characterClass;

		private static ClassProgressionTableComponent s_empty = null;
	}
}
