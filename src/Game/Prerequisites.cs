using Game.GameData;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Evaluates the prerequisites of attacks and abilities.
	/// </summary>
	public static class Prerequisites
	{
		/// <summary>
		/// True when the prerequisites hold for the caster acting on target; no prerequisites always
		/// hold. The conditions are asked about owner, in most cases the target itself.
		/// </summary>
		public static bool PassesPrerequisites(GameObject caster, GameObject target, GameObject owner, PrerequisiteData prerequisites)
		{
			if (prerequisites == null || prerequisites.Conditions.Count == 0)
			{
				return true;
			}

			bool result = true;
			for (int i = 0; i < prerequisites.Conditions.Count; i++)
			{
				ConditionalScript condition = prerequisites.Conditions[i];
				bool passes = ScriptManager.EvaluateConditional(condition, caster, owner);
				if (condition.Not)
				{
					passes = !passes;
				}
				if (i == 0)
				{
					result = passes;
				}
				else if (condition.Op == OEIFormats.FlowCharts.LogicalOperator.Or)
				{
					result = result || passes;
				}
				else
				{
					result = result && passes;
				}
			}
			return result;
		}
	}
}
