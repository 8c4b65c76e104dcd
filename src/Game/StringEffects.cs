using System.Collections.Generic;
using Game.GameData;

namespace Game
{
	/// <summary>
	/// The effects of a stat block, grouped by the target text they apply to, in the order the
	/// targets were first added. It also remembers which status effects and attacks have been
	/// listed, so a recursive listing names each once.
	/// </summary>
	public class StringEffects
	{
		public readonly OrderedDictionary<string, List<StringEffect>> Effects = new OrderedDictionary<string, List<StringEffect>>();

		private readonly HashSet<StatusEffectGameData> m_includedStatusEffects = new HashSet<StatusEffectGameData>();
		private readonly HashSet<AttackBaseGameData> m_includedAttacks = new HashSet<AttackBaseGameData>();

		public void Add(string target, StringEffect effect)
		{
			List<StringEffect> effects;
			if (!Effects.TryGetValue(target ?? string.Empty, out effects))
			{
				effects = new List<StringEffect>();
				Effects.Add(target ?? string.Empty, effects);
			}
			effects.Add(effect);
		}

		public void Remove(string target, StringEffect effect)
		{
			List<StringEffect> effects;
			if (Effects.TryGetValue(target ?? string.Empty, out effects))
			{
				effects.Remove(effect);
			}
		}

		/// <summary>
		/// Drops the target and all its effects.
		/// </summary>
		public void Clear(string target)
		{
			Effects.Remove(target ?? string.Empty);
		}

		public bool IsStatusEffectIncluded(StatusEffectGameData statusEffect)
		{
			return statusEffect != null && m_includedStatusEffects.Contains(statusEffect);
		}

		public void MarkStatusEffectIncluded(StatusEffectGameData statusEffect)
		{
			if (statusEffect != null)
			{
				m_includedStatusEffects.Add(statusEffect);
			}
		}

		public bool IsAttackIncluded(AttackBaseGameData attack)
		{
			return attack != null && m_includedAttacks.Contains(attack);
		}

		public void MarkAttackIncluded(AttackBaseGameData attack)
		{
			if (attack != null)
			{
				m_includedAttacks.Add(attack);
			}
		}
	}
}
