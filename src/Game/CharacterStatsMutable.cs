/*
 * Layers player-chosen values over the stats read from game data, as during character creation.
 * Each setter stores a choice in a private field. Each overridden getter returns that choice when
 * it has been set and otherwise defers to the base class, so fields left unset stay transparent.
 * Attributes use one nullable slot per attribute type. Skills keep extra ranks that are added to
 * the base level rather than replacing it.
 */
using System.Collections.Generic;
using Game.GameData;
using Onyx;

namespace Game
{
	/// <summary>
	/// Character stats whose core choices (name, gender, race, culture, attributes, skills) are
	/// set by the player, as at character creation, instead of read from the game data. What is
	/// not set comes from the game data as usual.
	/// </summary>
	public class CharacterStatsMutable : CharacterStats
	{
		private string m_name;
		private Gender? m_gender;
		private RaceGameData m_race;
		private SubraceGameData m_subrace;
		private CultureGameData m_culture;
		private BackgroundGameData m_background;
		private PersonalityGameData m_personality;
		private SpeakerGameData m_speaker;
		/// <summary>
		/// One slot per attribute, indexed by the enum value. Null means the base value is used, so
		/// a stored 0 still overrides it.
		/// </summary>
		private readonly int?[] m_attributes = new int?[(int)AttributeType.Count];
		/// <summary>
		/// Extra ranks per skill, summed across AddToSkill calls and added to whatever the base
		/// class reports.
		/// </summary>
		private readonly Dictionary<SkillGameData, int> m_addedSkills = new Dictionary<SkillGameData, int>();

		public void SetName(string name)
		{
			m_name = name;
		}

		public void SetGender(Gender gender)
		{
			m_gender = gender;
		}

		public void SetCharacterRace(RaceGameData race)
		{
			m_race = race;
		}

		public void SetCharacterSubrace(SubraceGameData subrace)
		{
			m_subrace = subrace;
		}

		public void SetCulture(CultureGameData culture)
		{
			m_culture = culture;
		}

		public void SetBackground(BackgroundGameData background)
		{
			m_background = background;
		}

		public void SetPersonality(PersonalityGameData personality)
		{
			m_personality = personality;
		}

		public void SetSpeaker(SpeakerGameData speaker)
		{
			m_speaker = speaker;
		}

		public void SetAttributeValue(AttributeType attribute, int value)
		{
			m_attributes[(int)attribute] = value;
		}

		/// <summary>
		/// Adds ranks to the skill on top of its base level.
		/// </summary>
		public void AddToSkill(SkillGameData skill, int ranks)
		{
			if (DataObject.IsNullOrEmpty(skill))
			{
				return;
			}
			int current;
			m_addedSkills.TryGetValue(skill, out current);
			// Ranks accumulate: adding 2 and then 1 stores 3, and a negative amount lowers the
			// stored extra.
			m_addedSkills[skill] = current + ranks;
		}

		public void ResetAllSkills()
		{
			m_addedSkills.Clear();
		}

		public override string GetName(Gender gender)
		{
			// A null or empty name counts as unset and falls back to the base name.
			return string.IsNullOrEmpty(m_name) ? base.GetName(gender) : m_name;
		}

		public override Gender Gender
		{
			// Once SetGender has been called the stored gender always wins, because no setter
			// clears it back to null.
			get { return m_gender ?? base.Gender; }
		}

		public override RaceGameData RaceData
		{
			// Passing null to the setter clears the choice and restores the base race; the other
			// reference choices behave the same way.
			get { return m_race ?? base.RaceData; }
		}

		public override SubraceGameData SubraceData
		{
			get { return m_subrace ?? base.SubraceData; }
		}

		public override CultureGameData Culture
		{
			get { return m_culture ?? base.Culture; }
		}

		public override BackgroundGameData Background
		{
			get { return m_background ?? base.Background; }
		}

		public override PersonalityGameData PersonalityData
		{
			get { return m_personality ?? base.PersonalityData; }
		}

		public override SpeakerGameData Speaker
		{
			get { return m_speaker ?? base.Speaker; }
		}

		public override int BaseMight
		{
			// A set attribute replaces the base value outright: SetAttributeValue(Might, 14) makes
			// BaseMight 14, whatever the game data holds.
			get { return m_attributes[(int)AttributeType.Might] ?? base.BaseMight; }
		}

		public override int BaseConstitution
		{
			get { return m_attributes[(int)AttributeType.Constitution] ?? base.BaseConstitution; }
		}

		public override int BaseDexterity
		{
			get { return m_attributes[(int)AttributeType.Dexterity] ?? base.BaseDexterity; }
		}

		public override int BasePerception
		{
			get { return m_attributes[(int)AttributeType.Perception] ?? base.BasePerception; }
		}

		public override int BaseIntellect
		{
			get { return m_attributes[(int)AttributeType.Intellect] ?? base.BaseIntellect; }
		}

		public override int BaseResolve
		{
			get { return m_attributes[(int)AttributeType.Resolve] ?? base.BaseResolve; }
		}

		public override int GetBaseSkillLevel(SkillGameData skill, StatBreakdown breakdown = null)
		{
			int added;
			// A skill with no added ranks reads 0 here and reports its plain base level. The
			// breakdown is passed to the base class unchanged.
			m_addedSkills.TryGetValue(skill, out added);
			return base.GetBaseSkillLevel(skill, breakdown) + added;
		}
	}
}
