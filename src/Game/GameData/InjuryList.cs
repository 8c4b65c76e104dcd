using System;
using System.Collections.Generic;

namespace Game.GameData
{
	/// <summary>
	/// The injuries one damage type can inflict, tried in order.
	/// </summary>
	[Serializable]
	public class InjuryList
	{
		public List<AfflictionGameData> Injuries { get; private set; } = new List<AfflictionGameData>();
	}
}
