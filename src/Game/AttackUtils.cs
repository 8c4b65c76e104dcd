using Game.GameData;
using UnityEngine;

namespace Game
{
	public static class AttackUtils
	{
		/// <summary>
		/// Whether the target type lets the caster's attack affect target; hostility is judged by
		/// the two factions, and a side without a faction is not hostile.
		/// </summary>
		public static bool IsValidTargetType(GameObject target, GameObject caster, TargetType validType)
		{
			bool isSelf = target == caster;
			switch (validType)
			{
				case TargetType.All:
					return true;
				case TargetType.Self:
					return isSelf;
				case TargetType.NotSelf:
				case TargetType.AllyNotSelfOrHostile:
					return !isSelf;
				case TargetType.Hostile:
					return !isSelf && IsHostile(caster, target);
				case TargetType.AllyNotSelf:
					return !isSelf && !IsHostile(caster, target);
				default:
					return false;
			}
		}

		/// <summary>
		/// Spell shaping trades area for power: every quarter of the area given up is one power
		/// level, so a shape adjust of 0.5 gives +2 and one of 1.25 gives -1.
		/// </summary>
		public static int GetPowerLevelBonusFromSpellShaping(float shapeAdjust)
		{
			return Mathf.RoundToInt((1f - shapeAdjust) * 4f);
		}

		private static bool IsHostile(GameObject caster, GameObject target)
		{
			Faction casterFaction = ComponentUtils.GetComponent<Faction>(caster);
			Faction targetFaction = ComponentUtils.GetComponent<Faction>(target);
			return casterFaction != null && targetFaction != null && casterFaction.IsHostile(targetFaction);
		}
	}
}
