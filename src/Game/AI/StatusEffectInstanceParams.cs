using System.Collections.Generic;

namespace Game.AI
{
	/// <summary>
	/// Params for a behavior driven by status effects, such as a launch: the states read the
	/// effects' values.
	/// </summary>
	public class StatusEffectInstanceParams : Onyx.AIParams
	{
		public readonly List<StatusEffectInstance> StatusEffects = new List<StatusEffectInstance>();

		public override void Reset()
		{
			base.Reset();
			StatusEffects.Clear();
		}
	}
}
