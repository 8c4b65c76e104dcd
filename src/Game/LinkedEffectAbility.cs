using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// An ability whose effects on several characters are linked: each knows the others through
	/// LinkedEffects (for example to share the best defense among them).
	/// </summary>
	[Serializable]
	public class LinkedEffectAbility : GenericAbility
	{
		[NonSerialized]
		private readonly List<StatusEffectInstance> m_linkedEffects = new List<StatusEffectInstance>();

		public List<StatusEffectInstance> LinkedEffects
		{
			get { return m_linkedEffects; }
		}

		public override void HandleOnMyEffectApplied(StatusEffectInstance effect)
		{
			base.HandleOnMyEffectApplied(effect);
			if (!m_linkedEffects.Contains(effect))
			{
				m_linkedEffects.Add(effect);
			}
		}

		public override void HandleOnMyEffectRemoved(StatusEffectInstance effect)
		{
			m_linkedEffects.Remove(effect);
			base.HandleOnMyEffectRemoved(effect);
		}
	}
}
