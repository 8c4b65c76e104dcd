namespace Game
{
	/// <summary>
	/// The events on which the game pauses by itself, as the player chose them.
	/// </summary>
	public class AutoPauseOptions
	{
		public enum PauseEvent
		{
			CharacterAttacked,
			CharacterDamaged,
			CharacterDown,
			ExtraordinaryDefence,
			LowHealth,
			MeleeEngaged,
			PartyMemberAboutToCastLongAbility,
			PartyMemberAttacked,
			PartyMemberCastFinished,
			TargetDestroyed,
			WeaponIneffective,
			Count,
		}

		private readonly bool[] m_events = new bool[(int)PauseEvent.Count];

		public bool IsEventSet(PauseEvent pauseEvent)
		{
			return m_events[(int)pauseEvent];
		}

		public void SetEvent(PauseEvent pauseEvent, bool value)
		{
			m_events[(int)pauseEvent] = value;
		}
	}
}
