using System;
using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// A set of gear to put on a character, such as a class's starting equipment.
	/// </summary>
	[Serializable]
	public class EquipmentSetData
	{
		public List<EquippableGameDataReference> Items = new List<EquippableGameDataReference>();
	}
}
