using Game.GameData;

namespace Game
{
	/// <summary>
	/// A character's auto-attack setting, which an override (such as being charmed) can replace
	/// for a while.
	/// </summary>
	public class AutoAttackSettings
	{
		private AutoAttackType m_autoAttackType = AutoAttackType.Defensive;

		private bool m_isOverridden;

		private AutoAttackType m_overrideType;

		public AutoAttackType AutoAttackType
		{
			get { return m_isOverridden ? m_overrideType : m_autoAttackType; }
		}

		public void OverrideSettings(AutoAttackType overrideType)
		{
			m_overrideType = overrideType;
			m_isOverridden = true;
		}

		public void ClearOverrideSettings()
		{
			m_isOverridden = false;
		}
	}
}
