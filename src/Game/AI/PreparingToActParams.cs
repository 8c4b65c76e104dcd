using UnityEngine;

namespace Game.AI
{
	/// <summary>
	/// Params of a character getting ready to act in combat: the action it means to take, who it is
	/// fighting and why, and the timers that make it re-think, call for help, give up a search or
	/// stop retreating.
	/// </summary>
	public class PreparingToActParams : ActionParams
	{
		/// <summary>
		/// Seconds between re-thinks of an action that may never come within reach.
		/// </summary>
		public const float ActionReevaluationInterval = 1.0f;

		/// <summary>
		/// Seconds between calls to nearby allies.
		/// </summary>
		public const float ShoutToAlliesInterval = 3.0f;

		/// <summary>
		/// Seconds of searching for a target out of sight before giving up.
		/// </summary>
		public const float SearchTetherDuration = 5.0f;

		/// <summary>
		/// Longest time a retreat lasts.
		/// </summary>
		public const float RetreatDuration = 3.0f;

		/// <summary>
		/// An action the owner was ordered to take, used before any action of its own choosing.
		/// </summary>
		public Action ForcedAction;

		/// <summary>
		/// The enemy the owner was set on, if it was set on one.
		/// </summary>
		public Faction ForcedHostileTarget;

		/// <summary>
		/// The character that called for help, which the owner comes to.
		/// </summary>
		public GameObject RequestHelpOrigin;

		public bool IsAttackingParty;

		public bool IsSearchTetherActive;

		private readonly TimerParams m_reevaluationTimer = new TimerParams();

		private readonly TimerParams m_shoutTimer = new TimerParams();

		private readonly TimerParams m_searchTetherTimer = new TimerParams();

		private readonly TimerParams m_retreatTimer = new TimerParams();

		public PreparingToActParams()
		{
			ResetTimers();
		}

		/// <summary>
		/// A retreat, the one move that counts its retreat time, re-thinks once it has lasted its
		/// longest time; other moves every ActionReevaluationInterval.
		/// </summary>
		public bool IsTimeToReevaluateAction
		{
			get { return m_retreatTimer.Timer > 0.0f ? m_retreatTimer.IsTime() : m_reevaluationTimer.IsTime(); }
		}

		public bool IsTimeToShoutToAllies
		{
			get { return m_shoutTimer.IsTime(); }
		}

		public bool IsTimeToGiveUpOnSearch
		{
			get { return m_searchTetherTimer.IsTime(); }
		}

		public override bool InCombat
		{
			get { return true; }
		}

		public override void Reset()
		{
			base.Reset();
			ForcedAction = null;
			ForcedHostileTarget = null;
			RequestHelpOrigin = null;
			IsAttackingParty = false;
			IsSearchTetherActive = false;
			ResetTimers();
		}

		/// <summary>
		/// Without an action of its own, the owner heads for the forced target, then for the
		/// character that called for help.
		/// </summary>
		public override Vector3 GetPosition()
		{
			if (CurrentAction != null)
			{
				return CurrentAction.GetTargetPosition();
			}

			GameObject target = GetTargetObject();
			return target != null ? target.transform.position : Vector3.zero;
		}

		public override GameObject GetTargetObject()
		{
			if (CurrentAction != null)
			{
				return CurrentAction.GetTarget();
			}
			if (ForcedHostileTarget != null)
			{
				return ForcedHostileTarget.gameObject;
			}
			return RequestHelpOrigin;
		}

		/// <summary>
		/// An expired timer starts over, so the next move runs a whole interval before its re-think.
		/// </summary>
		public void UpdateActionReevaluationTimer()
		{
			if (m_reevaluationTimer.IsTime())
			{
				m_reevaluationTimer.ResetTimer();
			}
			m_reevaluationTimer.UpdateTimer();
		}

		public void UpdateShoutToAlliesTimer()
		{
			m_shoutTimer.UpdateTimer();
		}

		public void ResetShoutToAlliesTimer()
		{
			m_shoutTimer.ResetTimer();
		}

		public void UpdateSearchTetherTimer()
		{
			m_searchTetherTimer.UpdateTimer();
		}

		public void UpdateRetreatTimer()
		{
			m_retreatTimer.UpdateTimer();
		}

		public override string GetDebugText()
		{
			string text = base.GetDebugText();
			if (ForcedHostileTarget != null)
			{
				text += "\nForced Target - " + ForcedHostileTarget.name;
			}
			if (RequestHelpOrigin != null)
			{
				text += "\nHelping - " + RequestHelpOrigin.name;
			}
			return text;
		}

		private void ResetTimers()
		{
			m_reevaluationTimer.Reset();
			m_reevaluationTimer.Duration = ActionReevaluationInterval;
			m_shoutTimer.Reset();
			m_shoutTimer.Duration = ShoutToAlliesInterval;
			m_searchTetherTimer.Reset();
			m_searchTetherTimer.Duration = SearchTetherDuration;
			m_retreatTimer.Reset();
			m_retreatTimer.Duration = RetreatDuration;
		}
	}
}
