using System;

namespace Game
{
	/// <summary>
	/// A chanter's chant: the phrases it strings together while the chanter is in combat. A chant
	/// belongs to no progression table.
	/// </summary>
	[Serializable]
	public class Chant : GenericAbility
	{
	}
}
