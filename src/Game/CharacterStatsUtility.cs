using Game.GameData;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// The rules that turn attributes, levels and experience into stats, and character names for
	/// messages. Attributes are 10 for an average character: each point above or below moves the
	/// stat it drives.
	/// </summary>
	public static class CharacterStatsUtility
	{
		public const int AverageAttribute = 10;
		public const float DamageHealPerMight = 0.03f;
		public const float HealthPerConstitution = 0.05f;
		public const float AttackSpeedPerDexterity = 0.03f;
		public const int AccuracyPerPerception = 1;
		public const float AreaPerIntellect = 0.06f;
		public const float DurationPerIntellect = 0.05f;
		public const int DeflectionPerResolve = 1;
		public const float HostileEffectDurationPerResolve = 0.03f;
		public const int DefensePerAttribute = 2;
		public const int AccuracyPerLevel = 3;
		public const int DefensePerLevel = 3;
		public const float SurvivalDurationPerSkill = 0.05f;

		/// <summary>
		/// Experience per level past the experience table, and for every level when there is no table.
		/// </summary>
		public const int DefaultExperiencePerLevel = 1000;

		public static float GetStatDamageHealMultiplier(int might)
		{
			return 1f + (might - AverageAttribute) * DamageHealPerMight;
		}

		public static float GetStatHealthMultiplier(int constitution)
		{
			return Mathf.Max(0f, 1f + (constitution - AverageAttribute) * HealthPerConstitution);
		}

		public static float GetStatAttackSpeedMultiplier(int dexterity)
		{
			return Mathf.Max(0.1f, 1f + (dexterity - AverageAttribute) * AttackSpeedPerDexterity);
		}

		public static int GetStatBonusAccuracy(int perception)
		{
			return (perception - AverageAttribute) * AccuracyPerPerception;
		}

		public static float GetStatEffectAreaMultiplier(int intellect)
		{
			return Mathf.Max(0.1f, 1f + (intellect - AverageAttribute) * AreaPerIntellect);
		}

		public static float GetStatEffectDurationMultiplier(int intellect)
		{
			return Mathf.Max(0.1f, 1f + (intellect - AverageAttribute) * DurationPerIntellect);
		}

		public static int GetStatBonusDeflection(int resolve)
		{
			return (resolve - AverageAttribute) * DeflectionPerResolve;
		}

		/// <summary>
		/// Resolve above average shortens hostile effects on the character, below average lengthens them.
		/// </summary>
		public static float GetStatIncomingHostileEffectDurationMultiplier(int resolve)
		{
			return Mathf.Max(0.1f, 1f - (resolve - AverageAttribute) * HostileEffectDurationPerResolve);
		}

		/// <summary>
		/// The bonus one attribute adds to Fortitude, Reflex or Will.
		/// </summary>
		public static int GetStatDefenseTypeBonus(int attribute)
		{
			return (attribute - AverageAttribute) * DefensePerAttribute;
		}

		public static float GetStatSurvivalDurationMultiplier(int survivalSkill)
		{
			return 1f + survivalSkill * SurvivalDurationPerSkill;
		}

		public static int GetAccuracyBonusFromLevel(int level)
		{
			return Mathf.Max(0, level - 1) * AccuracyPerLevel;
		}

		public static int GetDefenseBonusFromLevel(int level)
		{
			return Mathf.Max(0, level - 1) * DefensePerLevel;
		}

		public static int GetAttributeAdjustmentFromRace(RaceGameData race, AttributeType attribute)
		{
			return DataObject.IsNullOrEmpty(race) ? 0 : race.GetAttributeBonus(attribute);
		}

		/// <summary>
		/// Enemies' health follows the difficulty; the party's does not.
		/// </summary>
		public static float GetDifficultyHealthMult(bool isPartyMember)
		{
			if (isPartyMember || !GameState.Instance)
			{
				return 1f;
			}
			return GlobalGameSettingsGameData.Instance.EnemyDifficultyAdjustments[(int)GameState.Instance.Difficulty].HealthMultiplier;
		}

		/// <summary>
		/// The total experience a character has on reaching level. Levels past the experience table
		/// keep adding its last step, so the totals always grow.
		/// </summary>
		public static int ExperienceNeededForLevel(int level)
		{
			if (level <= 1)
			{
				return 0;
			}
			int[] table = ExperienceTable.GameData.ExperienceByLevel;
			if (table.Length == 0)
			{
				return (level - 1) * DefaultExperiencePerLevel;
			}
			if (level <= table.Length)
			{
				return table[level - 1];
			}
			int lastStep = table.Length > 1 ? table[table.Length - 1] - table[table.Length - 2] : table[0];
			lastStep = Mathf.Max(1, lastStep);
			return table[table.Length - 1] + (level - table.Length) * lastStep;
		}

		/// <summary>
		/// The total experience needed to leave level.
		/// </summary>
		public static int ExperienceNeededForNextLevel(int level)
		{
			return ExperienceNeededForLevel(level + 1);
		}

		public static Gender GetGender(GameObject character)
		{
			CharacterStats stats = character ? character.GetComponent<CharacterStats>() : null;
			return stats ? stats.Gender : Gender.Neuter;
		}

		public static string Name(GameObject character)
		{
			if (!character)
			{
				return string.Empty;
			}
			CharacterStats stats = character.GetComponent<CharacterStats>();
			if (stats)
			{
				return stats.GetName(stats.Gender);
			}
			IDisplayName displayName = character.GetComponent<IDisplayName>();
			return displayName != null ? displayName.GetName(Gender.Neuter) : character.name;
		}

		public static string Name(MonoBehaviour character)
		{
			return character ? Name(character.gameObject) : string.Empty;
		}

		/// <summary>
		/// The name for a message, in the hostile colour when the character is hostile to the player.
		/// </summary>
		public static string NameColored(GameObject character)
		{
			string name = Name(character);
			Faction faction = character ? character.GetComponent<Faction>() : null;
			if (faction && faction.GetRelationshipToPlayer() == Relationship.Hostile)
			{
				return UIGlobalColor.Instance.GetColorOpenTag(PresetColor.HostileInlineTextEffect) + name + "</color>";
			}
			return name;
		}

		public static string NameColored(MonoBehaviour character)
		{
			return character ? NameColored(character.gameObject) : string.Empty;
		}

		/// <summary>
		/// True for an attack of the off hand: the secondary weapon's, or the secondary unarmed attack.
		/// </summary>
		public static bool IsOffhandAttack(GameObject owner, AttackBase attack)
		{
			if (!owner || attack == null)
			{
				return false;
			}
			Equipment equipment = owner.GetComponent<Equipment>();
			if (equipment)
			{
				return attack == equipment.SecondaryAttack;
			}
			CharacterStats stats = owner.GetComponent<CharacterStats>();
			return stats && attack == stats.SecondaryUnarmedAttack;
		}
	}
}
