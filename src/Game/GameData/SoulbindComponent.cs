/*
 * Holds the prerequisites for binding and the classes that may bind; both start as empty non-null
 * containers, so they can be read before anything is set.
 */
using System.Collections.Generic;
using Onyx;

namespace Game.GameData
{
	public class SoulbindComponent : GameDataComponent
	{
		public static SoulbindComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SoulbindComponent();
				}
				return s_empty;
			}
		}

		public PrerequisiteData BindConditions { get; private set; } = new PrerequisiteData();
		public List<CharacterClassGameData> BindableClasses { get; private set; } = new List<CharacterClassGameData>();

		private static SoulbindComponent s_empty = null;
	}
}
