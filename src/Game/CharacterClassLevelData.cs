using System;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// A character's standing in one of its classes: the level it has in it and its subclass.
	/// </summary>
	[Serializable]
	public class CharacterClassLevelData : ICloneable
	{
		public CharacterClassGameData CharacterClass;
		public CharacterSubClassGameData CharacterSubClass;
		public int ClassLevel;

		public CharacterClassLevelData(CharacterClassGameData characterClass)
		{
			CharacterClass = characterClass;
		}

		public int GetClassLevel()
		{
			return ClassLevel;
		}

		/// <summary>
		/// Whether the character has levels in the class.
		/// </summary>
		public bool HasClass()
		{
			return ClassLevel > 0;
		}

		/// <summary>
		/// Takes the levels and the subclass away, keeping the class.
		/// </summary>
		public void Clear()
		{
			ClassLevel = 0;
			CharacterSubClass = null;
		}

		public object Clone()
		{
			CharacterClassLevelData copy = new CharacterClassLevelData(CharacterClass);
			copy.CharacterSubClass = CharacterSubClass;
			copy.ClassLevel = ClassLevel;
			return copy;
		}
	}
}
