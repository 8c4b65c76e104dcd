/*
 * Component holding a character's stat block: display name and gender; links to race, subrace,
 * culture, progression table, speaker, creature type, bestiary entry, background, personality and
 * audio data; keywords, six base attributes, skills, immunities, perception and stealth settings,
 * starting combat multipliers and level adjustment bounds. Every linked object is read through a
 * getter that substitutes that type's Empty object for a null field. Each matching ID property
 * reads the ID of whatever that getter returns.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterStatsComponent : GameDataComponent
	{
		/// <summary>
		/// Lazily creates one shared instance in which every property keeps its declared default:
		/// attributes read 10 and linked objects read as Empty.
		/// </summary>
		public static CharacterStatsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterStatsComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Names default to the Characters table, not Gui as in the other components; a negative
		/// DisplayName gives string.Empty.
		/// </summary>
		public StringTableType DisplayNameStringTable { get; private set; } = StringTableType.Characters;
		public int DisplayName { get; private set; } = -1;

		public string GetDisplayName()
		{
			return GetDisplayName(Gender.Neuter);
		}

		public string GetDisplayName(Gender gender)
		{
			return DisplayName < 0 ? string.Empty : StringTableManager.GetText(DisplayNameStringTable, DisplayName, gender);
		}

		/// <summary>
		/// Defaults to Male when not set.
		/// </summary>
		public Gender Gender { get; private set; } = Gender.Male;

		public RaceGameData Race
		{
			get { return m_race ?? RaceGameData.Empty; }
			private set { m_race = value; }
		}
		public Guid RaceID { get { return Race.ID; } }

		public SubraceGameData Subrace
		{
			get { return m_subrace ?? SubraceGameData.Empty; }
			private set { m_subrace = value; }
		}
		public Guid SubraceID { get { return Subrace.ID; } }

		public CultureGameData Culture
		{
			get { return m_culture ?? CultureGameData.Empty; }
			private set { m_culture = value; }
		}
		public Guid CultureID { get { return Culture.ID; } }

		public CharacterProgressionTableGameData CharacterProgressionTable
		{
			get { return m_characterProgressionTable ?? CharacterProgressionTableGameData.Empty; }
			private set { m_characterProgressionTable = value; }
		}
		public Guid CharacterProgressionTableID { get { return CharacterProgressionTable.ID; } }

		public int BaseClassLevel { get; private set; } = 1;

		public SpeakerGameData Speaker
		{
			get { return m_speaker ?? SpeakerGameData.Empty; }
			private set { m_speaker = value; }
		}
		public Guid SpeakerID { get { return Speaker.ID; } }

		public ArmorMaterial NakedArmorMaterial { get; private set; }

		public CreatureTypeGameData CreatureTypeGD
		{
			get { return m_creatureTypeGD ?? CreatureTypeGameData.Empty; }
			private set { m_creatureTypeGD = value; }
		}
		public Guid CreatureTypeGDID { get { return CreatureTypeGD.ID; } }

		public BestiaryEntryGameData BestiaryEntry
		{
			get { return m_bestiaryEntry ?? BestiaryEntryGameData.Empty; }
			private set { m_bestiaryEntry = value; }
		}
		public Guid BestiaryEntryID { get { return BestiaryEntry.ID; } }

		public BackgroundGameData Background
		{
			get { return m_background ?? BackgroundGameData.Empty; }
			private set { m_background = value; }
		}
		public Guid BackgroundID { get { return Background.ID; } }

		/// <summary>
		/// Callers can alter this list and the SkillsList array in place despite the private
		/// setters; on the shared Empty instance such changes reach every user.
		/// </summary>
		public List<KeywordGameData> Keywords { get; private set; } = new List<KeywordGameData>();
		/// <summary>
		/// All six base attributes default to 10.
		/// </summary>
		public int BaseMight { get; private set; } = 10;
		public int BaseConstitution { get; private set; } = 10;
		public int BaseDexterity { get; private set; } = 10;
		public int BasePerception { get; private set; } = 10;
		public int BaseIntellect { get; private set; } = 10;
		public int BaseResolve { get; private set; } = 10;
		public SkillValue[] SkillsList { get; private set; } = new SkillValue[0];
		public bool ImmuneToEngagement { get; private set; }
		public bool ImmuneToAttacks { get; private set; }
		public PerceptionAdjustment PerceptionType { get; private set; }

		public StealthDetectionGameData StealthDetection
		{
			get { return m_stealthDetection ?? StealthDetectionGameData.Empty; }
			private set { m_stealthDetection = value; }
		}
		public Guid StealthDetectionID { get { return StealthDetection.ID; } }

		public ChangeStrengthGameData StealingAdjustment
		{
			get { return m_stealingAdjustment ?? ChangeStrengthGameData.Empty; }
			private set { m_stealingAdjustment = value; }
		}
		public Guid StealingAdjustmentID { get { return StealingAdjustment.ID; } }

		/// <summary>
		/// The defaults are neutral: one engageable enemy, and multipliers of 1 that leave a value
		/// unchanged, so 2.5 times 1f stays 2.5.
		/// </summary>
		public int StartingMaxEngageableEnemyCount { get; private set; } = 1;
		public float StartingAttackSpeedMultiplier { get; private set; } = 1f;
		public float StartingRateOfFireMultiplier { get; private set; } = 1f;
		public float StartingReloadTimeMultiplier { get; private set; } = 1f;

		public PersonalityGameData Personality
		{
			get { return m_personality ?? PersonalityGameData.Empty; }
			private set { m_personality = value; }
		}
		public Guid PersonalityID { get { return Personality.ID; } }

		public AnimationAudioEventListGameData AnimationAudioEventList
		{
			get { return m_animationAudioEventList ?? AnimationAudioEventListGameData.Empty; }
			private set { m_animationAudioEventList = value; }
		}
		public Guid AnimationAudioEventListID { get { return AnimationAudioEventList.ID; } }

		/// <summary>
		/// Both adjustments default to 0, as does IsNamedCharacter to false.
		/// </summary>
		public int MinLevelAdjustment { get; private set; }
		public int MaxLevelAdjustment { get; private set; }
		public bool IsNamedCharacter { get; private set; }

		/// <summary>
		/// Backing fields for the linked objects. They are null when unset and the public getters
		/// turn null into Empty, so read them only through those getters.
		/// </summary>
		private RaceGameData m_race;
		private SubraceGameData m_subrace;
		private CultureGameData m_culture;
		private CharacterProgressionTableGameData m_characterProgressionTable;
		private SpeakerGameData m_speaker;
		private CreatureTypeGameData m_creatureTypeGD;
		private BestiaryEntryGameData m_bestiaryEntry;
		private BackgroundGameData m_background;
		private StealthDetectionGameData m_stealthDetection;
		private ChangeStrengthGameData m_stealingAdjustment;
		private PersonalityGameData m_personality;
		private AnimationAudioEventListGameData m_animationAudioEventList;

		private static CharacterStatsComponent s_empty = null;
	}
}
