using System;
using Onyx;

namespace Game.GameData
{
	/// <summary>
	/// A starting value of one skill.
	/// </summary>
	[Serializable]
	public class SkillValue
	{
		public SkillGameData Skill
		{
			get { return m_skill ?? SkillGameData.Empty; }
			private set { m_skill = value; }
		}

		public int Value { get; private set; }

		private SkillGameData m_skill;
	}
}
