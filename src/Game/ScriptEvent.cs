using System;
using System.Collections.Generic;
using Onyx;

namespace Game
{
	/// <summary>
	/// The designer's scripts of an object, run when the object meets one of the script events.
	/// </summary>
	public class ScriptEvent : OnyxBehavior
	{
		public enum ScriptEvents
		{
			OnAnimEvent1,
			OnAnimEvent2,
			OnAnimEvent3,
			OnAttacked,
			OnAttackedByParty,
			OnDeath,
			OnEmerge,
			OnEmergeLurk,
			OnEncounterEnd,
			OnEncounterStartCombat,
			OnFriendlyDeath,
			OnFriendlyGibbed,
			OnFriendlyKnockout,
			OnFriendlySpellCast,
			OnHealthPercent25,
			OnHealthPercent50,
			OnHealthPercent75,
			OnHostileDeath,
			OnHostileGibbed,
			OnHostileSpellCast,
			OnScriptStatusEffectApplied,
			OnScriptedMoveComplete,
			OnTimerFinished,
			OnUnconscious,
		}

		/// <summary>
		/// The scripts run for one event.
		/// </summary>
		[Serializable]
		public class ScriptEventData
		{
			public ScriptEvents Event;
			public List<ScriptCall> Scripts = new List<ScriptCall>();
		}

		public List<ScriptEventData> Events = new List<ScriptEventData>();

		/// <summary>
		/// Runs the scripts of the event, in order; a failing script does not stop the others.
		/// </summary>
		public void ExecuteScript(ScriptEvents evnt)
		{
			for (int i = 0; i < Events.Count; i++)
			{
				ScriptEventData data = Events[i];
				if (data == null || data.Event != evnt)
				{
					continue;
				}
				for (int j = 0; j < data.Scripts.Count; j++)
				{
					ScriptManager.ExecuteScript(data.Scripts[j], ExceptionMode.Catch, gameObject);
				}
			}
		}
	}
}
