/*
 * Bundles the settings for rendering a list of status effects (display mode, origin and an inner
 * per-effect formatter) and formats durations according to the mode.
 */
namespace Game
{
	public struct StatusEffectListFormatProvider
	{
		public readonly bool AdvancedMode;
		public readonly StatusEffectFormatMode FormatMode;
		public readonly StatusEffectFormatProvider EffectFormatProvider;
		public IStatusEffectOriginLite Origin;

		/// <summary>
		/// Origin is cast with 'as', so an origin that is not a full IStatusEffectOrigin gives the
		/// inner formatter a null Origin; advanced mode is on.
		/// </summary>
		public StatusEffectListFormatProvider(StatusEffectFormatMode formatMode, IStatusEffectOriginLite origin) : this(formatMode, origin, new StatusEffectFormatProvider(origin as IStatusEffectOrigin))
		{

		}

		public StatusEffectListFormatProvider(StatusEffectFormatMode formatMode, IStatusEffectOriginLite origin, StatusEffectFormatProvider effectProvider)
		{
			AdvancedMode = true;
			FormatMode = formatMode;
			Origin = origin;
			EffectFormatProvider = effectProvider;
		}

		public StatusEffectListFormatProvider(StatusEffectFormatMode formatMode, IStatusEffectOriginLite origin, bool advancedMode, StatusEffectFormatProvider effectProvider)
		{
			AdvancedMode = advancedMode;
			FormatMode = formatMode;
			Origin = origin;
			EffectFormatProvider = effectProvider;
		}

		public string FormatDuration(float applied, float adjusted)
		{
			string result = GuiStringTable.Seconds(adjusted);
			// Only the inspect window shows the base beside the adjusted value; for example,
			// applied 10 and adjusted 15 shows 15 with 10 as its base.
			if (adjusted != applied && FormatMode == StatusEffectFormatMode.InspectWindow)
			{
				result = StatBlockUtils.FormatBase(result, GuiStringTable.Seconds(applied), StatBlockUtils.GetAdjustedValueLinkProtocol(applied, adjusted));
			}

			return result;
		}

		public string FormatDuration(StatBreakdown breakdown)
		{
			if (FormatMode == StatusEffectFormatMode.InspectWindow)
			{
				return TextUtils.FormatBase(breakdown);
			}

			return GuiStringTable.Seconds(breakdown.Total);
		}
	}
}
