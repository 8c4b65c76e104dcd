using Game.GameData;

namespace Game
{
	public static class IStatusEffectDisplayCommonUtility
	{
		/// <summary>
		/// The total an interval effect is expected to apply over its whole duration. An on-tick
		/// effect applies its value at the start, at every interval and a share of it for the part
		/// interval at the end, so over D seconds with interval I it applies value * (1 + D / I).
		/// An over-time effect spreads its value across the duration, so it applies the value
		/// once in total.
		/// </summary>
		public static float GetExpectedOverTimeValue(this IStatusEffectDisplayCommon statusEffect, IStatusEffectTarget target, IStatusEffectOriginLite origin, bool empowered, StatBreakdown breakdown = null)
		{
			IStatusEffectOrigin fullOrigin = origin as IStatusEffectOrigin;
			float value = (float)statusEffect.CalculateValue(fullOrigin, target, empowered, 1f, breakdown);
			if (statusEffect.GameData.ApplicationType == StatusEffectApplyType.ApplyOverTime)
			{
				return value;
			}

			float interval = statusEffect.GameData.IntervalRate.Interval;
			if (interval <= 0f)
			{
				return value;
			}

			float duration = statusEffect.GetTotalDuration(fullOrigin, target);
			if (float.IsInfinity(duration) || duration < 0f)
			{
				return value;
			}
			return value * (1f + duration / interval);
		}
	}
}
