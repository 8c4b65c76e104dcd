using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The spells a spell-steal effect gave to its caster, kept on the effect instance so that
	/// clearing it takes exactly those away again.
	/// </summary>
	public class SpellStealData
	{
		public readonly List<GenericAbility> Abilities = new List<GenericAbility>();
	}
}
