using System;
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Runs the designers' script calls and evaluates their conditionals, by function name.
	/// Conditionals are asked about an owner (the object the condition is about) for a caster.
	/// </summary>
	public static class ScriptManager
	{
		public delegate void ScriptFunction(GameObject owner, List<string> parameters);

		public delegate bool ConditionalFunction(GameObject caster, GameObject owner, List<string> parameters);

		private static readonly Dictionary<string, ScriptFunction> s_scripts = new Dictionary<string, ScriptFunction>(StringComparer.OrdinalIgnoreCase)
		{
			{ "SetGlobalValue", (owner, parameters) => GlobalVariables.Instance.SetVariable(parameters[0], int.Parse(parameters[1])) },
			{ "IncrementGlobalValue", (owner, parameters) => GlobalVariables.Instance.SetVariable(parameters[0], GlobalVariables.Instance.GetVariable(parameters[0]) + int.Parse(parameters[1])) },
			{ "StartTimer", StartTimer },
		};

		private static readonly Dictionary<string, ConditionalFunction> s_conditionals = new Dictionary<string, ConditionalFunction>(StringComparer.OrdinalIgnoreCase)
		{
			{ "IsInCombat", (caster, owner, parameters) => GameState.InCombat },
			{ "IsPartyMember", (caster, owner, parameters) => PartyManager.Instance != null && PartyManager.Instance.IsActivePartyMember(owner) },
			{ "IsHostile", IsHostile },
			{ "IsDead", (caster, owner, parameters) => HealthOf(owner) != null && HealthOf(owner).IsDead },
			{ "IsUnconscious", (caster, owner, parameters) => HealthOf(owner) != null && HealthOf(owner).IsUnconscious },
		};

		/// <summary>
		/// Runs one script call on its owner. An unknown function is reported and skipped; an
		/// exception from the script is logged when mode is Catch and thrown on otherwise.
		/// </summary>
		public static void ExecuteScript(ScriptCall call, ExceptionMode mode, GameObject owner = null)
		{
			if (call == null || string.IsNullOrEmpty(call.Function))
			{
				return;
			}
			ScriptFunction function;
			if (!s_scripts.TryGetValue(call.Function, out function))
			{
				Debug.LogWarning("Script function '" + call.Function + "' is not known; the call is skipped.");
				return;
			}
			try
			{
				function(owner, call.Parameters);
			}
			catch (Exception e)
			{
				if (mode != ExceptionMode.Catch)
				{
					throw;
				}
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// Evaluates one conditional about owner for caster; Not is left to the caller. An unknown
		/// conditional is false.
		/// </summary>
		public static bool EvaluateConditional(ConditionalScript condition, GameObject caster, GameObject owner)
		{
			if (condition == null || string.IsNullOrEmpty(condition.Function))
			{
				return true;
			}
			ConditionalFunction function;
			if (!s_conditionals.TryGetValue(condition.Function, out function))
			{
				Debug.LogWarning("Conditional '" + condition.Function + "' is not known; it counts as false.");
				return false;
			}
			return function(caster, owner, condition.Parameters);
		}

		/// <summary>
		/// Evaluates a flow chart's conditions with no caster or owner, each call as the conditional
		/// of its name, left to right; an empty expression holds.
		/// </summary>
		public static bool EvaluateExpression(OEIFormats.FlowCharts.ConditionalExpression expression)
		{
			PrerequisiteData conditions = new PrerequisiteData();
			if (expression != null)
			{
				foreach (OEIFormats.FlowCharts.ConditionalCall call in expression.Components)
				{
					conditions.Conditions.Add(new ConditionalScript
					{
						Function = call.Data.FullName,
						Not = call.Not,
						Parameters = new List<string>(call.Data.Parameters),
						Op = call.Operator
					});
				}
			}
			return EvaluateExpression(conditions);
		}

		/// <summary>
		/// Evaluates a list of conditions about owner (none by default) with no caster, left to
		/// right as Prerequisites does; an empty list holds.
		/// </summary>
		public static bool EvaluateExpression(PrerequisiteData expression, GameObject owner = null)
		{
			return Prerequisites.PassesPrerequisites(null, null, owner, expression);
		}

		/// <summary>
		/// Starts the timer of the object named by the first parameter, or of the owner when none
		/// is named.
		/// </summary>
		private static void StartTimer(GameObject owner, List<string> parameters)
		{
			GameObject target = parameters.Count > 0 ? GameObject.Find(parameters[0]) : owner;
			Timer timer = target != null ? target.GetComponent<Timer>() : null;
			if (timer == null)
			{
				throw new ArgumentException("No timer on '" + (parameters.Count > 0 ? parameters[0] : GameUtilities.GetDebugName(owner)) + "'.");
			}
			timer.StartTimer();
		}

		private static Health HealthOf(GameObject owner)
		{
			return owner != null ? owner.GetComponent<Health>() : null;
		}

		private static bool IsHostile(GameObject caster, GameObject owner, List<string> parameters)
		{
			Faction casterFaction = caster != null ? caster.GetComponent<Faction>() : null;
			Faction ownerFaction = owner != null ? owner.GetComponent<Faction>() : null;
			return casterFaction != null && casterFaction.IsHostile(ownerFaction);
		}
	}
}
