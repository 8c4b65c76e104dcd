using System;
using System.Collections.Generic;

namespace Game.GameData
{
	/// <summary>
	/// Conditions a caster and target must meet, read left to right: each condition joins the
	/// result so far with its operator.
	/// </summary>
	[Serializable]
	public class PrerequisiteData
	{
		public List<ConditionalScript> Conditions { get; private set; } = new List<ConditionalScript>();
	}
}
