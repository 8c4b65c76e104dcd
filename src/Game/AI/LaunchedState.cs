/*
 * A falling state that reports the knockdown reaction. Before the base OnEnter runs, it raises the
 * launch velocity to the largest value produced by the status effects in its params.
 */
using Game.GameData;
using UnityEngine;

namespace Game.AI
{
	public class LaunchedState : FallingState
	{
		StatusEffectInstanceParams m_statusEffectParams;

		public LaunchedState()
			: base()
		{
		}

		public override void Reset()
		{
			base.Reset();
		}

		public override Game.GameData.ReactionType GetReactionType()
		{
			return Game.GameData.ReactionType.Knockdown;
		}

		public override void OnEnter()
		{
			m_statusEffectParams = m_params as StatusEffectInstanceParams;

			// Max keeps the largest value: with a current velocity below both, effects that
			// evaluate to 3 and 5 give 5.
			for (int i = 0; i < m_statusEffectParams.StatusEffects.Count; ++i)
			{
				m_launchVelocity = Mathf.Max(m_launchVelocity, (float)m_statusEffectParams.StatusEffects[i].CalculateValue(null));
			}

			base.OnEnter();
		}
	}
}
