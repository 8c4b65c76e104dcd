using System;

namespace Game
{
	/// <summary>
	/// An ability whose effects reach the allies around its owner while it is active.
	/// </summary>
	[Serializable]
	public class AuraAbility : GenericAbility
	{
	}
}
