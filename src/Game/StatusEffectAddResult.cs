namespace Game
{
	/// <summary>
	/// The outcome of trying to add a status effect: what happened, the instance that was tried
	/// and, depending on the outcome, the existing effect it merged or stacked into or the text
	/// that explains why it was not applied.
	/// </summary>
	public class StatusEffectAddResult
	{
		/// <summary>
		/// Nothing could be tried, for example because the effect data was empty.
		/// </summary>
		public static readonly StatusEffectAddResult Invalid = new StatusEffectAddResult(StatusEffectAddResultType.Invalid, (StatusEffectInstance)null);

		public readonly StatusEffectAddResultType ResultType;
		public readonly StatusEffectInstance StatusEffect;
		/// <summary>
		/// The existing effect that absorbed this one, for Merged and Stacked.
		/// </summary>
		public readonly StatusEffectInstance OtherEffect;
		/// <summary>
		/// What cancelled the effect out, or why its requirements failed.
		/// </summary>
		public readonly string OtherString;
		private readonly Game.GameData.StatusEffectGameData m_statusEffectData;

		public StatusEffectAddResult(StatusEffectAddResultType resultType, StatusEffectInstance statusEffect)
		{
			ResultType = resultType;
			StatusEffect = statusEffect;
		}

		public StatusEffectAddResult(StatusEffectAddResultType resultType, StatusEffectInstance statusEffect, StatusEffectInstance otherEffect)
			: this(resultType, statusEffect)
		{
			OtherEffect = otherEffect;
		}

		public StatusEffectAddResult(StatusEffectAddResultType resultType, StatusEffectInstance statusEffect, string otherString)
			: this(resultType, statusEffect)
		{
			OtherString = otherString;
		}

		public StatusEffectAddResult(StatusEffectAddResultType resultType, Game.GameData.StatusEffectGameData statusEffectData, string otherString)
		{
			ResultType = resultType;
			m_statusEffectData = statusEffectData;
			OtherString = otherString;
		}

		/// <summary>
		/// The data of the effect that was tried, whether or not an instance was made for it.
		/// </summary>
		public Game.GameData.StatusEffectGameData StatusEffectData
		{
			get { return StatusEffect != null ? StatusEffect.GameData : m_statusEffectData; }
		}

		/// <summary>
		/// True only when the instance went in as an effect of its own. Merged and stacked
		/// instances live on inside the existing effect instead.
		/// </summary>
		public bool WasEffectAdded
		{
			get { return ResultType == StatusEffectAddResultType.Success; }
		}
	}
}
