/*
 * Holds the event delegate types, the CoreData snapshot and the enums of CharacterStats. CoreData
 * gathers a character's level, class levels, identity data, role flags, skill values and six base
 * attributes. Copy builds a separate instance whose collections are its own but whose game data
 * references point at the same objects, and Clone exposes that through ICloneable.
 * RemoveKnownSkill prunes KnownUnlockables by the ID of the ability that a skill adds.
 */
using System;
using System.Collections.Generic;
using Game.GameData;
using Newtonsoft.Json.Linq;
using Onyx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Game
{
	/// <summary>
	/// In charge of Character Stats. Behavior for stats of the character.
	/// </summary>
	public partial class CharacterStats : OnyxBehavior,
	                                      IPersistentData,
	                                      IPersistentDataJson,
	                                      IDisplayName,
	                                      IGender,
	                                      IAbilityTooltipContent,
	                                      IStatusEffectTarget,
	                                      IAttacker,
	                                      IHasCharacterClasses,
	                                      IGameDataSelectionListener,
	                                      IGameDataOwner,
	                                      IIcon,
	                                      IUniqueID
	{
		#region Events

		/// <summary>
		/// The damage is passed by ref so a handler can alter the caller's DamageInfo in place.
		/// </summary>
		public delegate void DamageModifier(ref DamageInfo damage, GameObject enemy);

		/// <summary>
		/// Handlers adjust the defense value through the ref parameter; with several handlers
		/// attached, each one sees the value left by the one before.
		/// </summary>
		public delegate void DefenseEvent(DefenseType defenseType, AttackBase attack, GameObject enemy, bool isSecondary, ref int defense);

		public delegate void FatigueLevelChanged(FatigueLevel newlevel);

		#endregion Events

		public class CoreData : IHasCharacterClasses, ICloneable
		{
			public int CharacterLevel;
			public Dictionary<CharacterClassGameData, CharacterClassLevelData> AllClassLevelData = new Dictionary<CharacterClassGameData, CharacterClassLevelData>();
			public List<GameDataObject> KnownUnlockables = new List<GameDataObject>();
			public GenderGameData Gender;
			public RaceGameData Race;
			public SubraceGameData Subrace;
			public CultureGameData Culture;
			public BackgroundGameData Background;
			public SpeakerGameData Speaker;
			public bool IsPlayerCharacter;
			public bool IsHiredAdventurer;
			public bool IsPartyMember;
			public Dictionary<SkillGameData, int> SkillValues = new Dictionary<SkillGameData, int>();
			public int[] BaseAttributes = new int[6];
			public CharacterStatsGameData CharacterStatsData;

			public object Clone()
			{
				return Copy();
			}

			public CoreData Copy()
			{
				var copy = new CoreData();
				copy.CharacterLevel = this.CharacterLevel;
				copy.Gender         = this.Gender;
				copy.Race           = this.Race;
				copy.Subrace        = this.Subrace;
				AllClassLevelData.DeepCopyTo(copy.AllClassLevelData);
				copy.Culture            = Culture;
				copy.Background         = Background;
				copy.Speaker            = Speaker;
				// A new list, so adding or removing unlockables on the copy leaves the original
				// list untouched, while the listed objects themselves stay shared.
				copy.KnownUnlockables   = new List<GameDataObject>(KnownUnlockables);
				copy.IsPlayerCharacter  = this.IsPlayerCharacter;
				copy.IsHiredAdventurer  = this.IsHiredAdventurer;
				copy.IsPartyMember      = this.IsPartyMember;
				this.SkillValues.CopyTo(copy.SkillValues);
				// Copied element by element into the copy's own array, so the two instances never
				// share attribute storage.
				for (var i = 0; i < BaseAttributes.Length; ++i)
				{
					copy.BaseAttributes[i] = this.BaseAttributes[i];
				}

				copy.CharacterStatsData = this.CharacterStatsData;
				return copy;
			}

			public void RemoveKnownSkill(UnlockableAbility skill)
			{
				// A null skill, or one whose added ability is null or empty, leaves the list
				// unchanged.
				if (skill == null)
				{
					return;
				}

				GameDataObject skillAbility = skill.AddAbility;
				if (!DataObject.IsNullOrEmpty(skillAbility))
				{
					// Walks backward so RemoveAt never shifts an entry that has not been checked
					// yet; every entry with a matching ID is removed, not only the first.
					for (var i = KnownUnlockables.Count - 1; i >= 0; i--)
					{
						if (KnownUnlockables[i].ID == skillAbility.ID)
						{
							KnownUnlockables.RemoveAt(i);
						}
					}
				}
			}

			/// <inheritdoc />
			public Dictionary<CharacterClassGameData, CharacterClassLevelData> GetAllClassLevelData()
			{
				// Returns the live dictionary rather than a copy, so changes made by callers
				// affect this instance.
				return AllClassLevelData;
			}
		}
		#region Enums

		public enum EffectType
		{
			Beneficial,
			Hostile,
			All
		}

		/// <summary>
		/// Each member is a separate bit, so they can be combined; for example Skills | Team gives
		/// 4 | 8 = 12.
		/// </summary>
		[Flags]
		public enum DebugFlags
		{
			Properties = 1 << 0,
			Attributes = 1 << 1,
			Skills = 1 << 2,
			Team = 1 << 3,
			Abilities = 1 << 4,
			StatusEffects = 1 << 5,
			Sticky = 1 << 6,
			Resources = 1 << 7,
			Keywords = 1 << 8
		}

		#endregion Enums
	}
}
