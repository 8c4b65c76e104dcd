/*
 * Maps each TargetType to whether self, allies and hostiles may be targeted; None allows nothing
 * and All allows everything.
 */
using Game.GameData;

namespace Game
{
	/// <summary>
	/// What each attack target type lets an attack affect.
	/// </summary>
	public static class TargetTypeUtils
	{
		public static bool ValidTargetSelf(TargetType targetType)
		{
			return targetType == TargetType.All || targetType == TargetType.Self;
		}

		public static bool ValidTargetAny(TargetType targetType)
		{
			return targetType == TargetType.All;
		}

		public static bool ValidTargetAlly(TargetType targetType)
		{
			// NotSelf and AllyNotSelfOrHostile pass both this check and ValidTargetHostile, while
			// Self passes neither.
			return targetType == TargetType.All || targetType == TargetType.NotSelf || targetType == TargetType.AllyNotSelf
				|| targetType == TargetType.AllyNotSelfOrHostile;
		}

		public static bool ValidTargetHostile(TargetType targetType)
		{
			return targetType == TargetType.All || targetType == TargetType.NotSelf || targetType == TargetType.Hostile
				|| targetType == TargetType.AllyNotSelfOrHostile;
		}

		public static bool ValidTargetFriendly(TargetType targetType)
		{
			// True for every type except None and Hostile.
			return ValidTargetSelf(targetType) || ValidTargetAlly(targetType);
		}

		/// <summary>
		/// Names the targets the type allows, for tooltips.
		/// </summary>
		public static string GetValidTargetString(TargetType targetType)
		{
			// Returns the enum member name, so AllyNotSelf gives "AllyNotSelf".
			return targetType.ToString();
		}
	}
}
