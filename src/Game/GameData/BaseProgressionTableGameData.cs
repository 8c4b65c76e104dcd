using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A table of the abilities and talents a character unlocks as it levels.
	/// </summary>
	public class BaseProgressionTableGameData : GameDataObject
	{
		public const string DataTypeID = "54cb56be-aeaf-5db9-948f-bf2153772465";

		public BaseProgressionTableGameData() {}

		public static BaseProgressionTableGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BaseProgressionTableGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BaseProgressionTableComponent BaseProgressionTableComponent { get; private set; }

		public UnlockableAbility[] AbilityUnlocks { get { return BaseProgressionTableComponent.AbilityUnlocks; } }

		public const ProgressionCategoryFlag AllCategoryFlags = (ProgressionCategoryFlag)~0;

		/// <summary>
		/// Picks the unlocks a character is granted without choosing them.
		/// </summary>
		public const ProgressionUnlockStyle DefaultAutoGrantFilterFlags = ProgressionUnlockStyle.AutoGrant;

		/// <summary>
		/// Adds to abilities every unlock of this table in one of categories, of the given unlock
		/// style, whose level requirement owner meets.
		/// </summary>
		public void GetAbilities(List<UnlockableAbility> abilities, IHasCharacterClasses owner, ProgressionCategoryFlag categories, ProgressionUnlockStyle unlockStyle)
		{
			int level = IHasCharacterClassesUtility.GetCharacterLevel(owner);
			UnlockableAbility[] unlocks = AbilityUnlocks;
			for (int i = 0; i < unlocks.Length; i++)
			{
				UnlockableAbility unlock = unlocks[i];
				if (DataObject.IsNullOrEmpty(unlock.AddAbility) || !unlock.Categories.HasAny(categories) || unlock.UnlockStyle != unlockStyle)
				{
					continue;
				}
				if (unlock.Prerequisites != null && level < unlock.Prerequisites.MinimumCharacterLevel)
				{
					continue;
				}
				abilities.Add(unlock);
			}
		}

		public bool HasAbility(ProgressionUnlockableGameData ability)
		{
			if (DataObject.IsNullOrEmpty(ability))
			{
				return false;
			}
			UnlockableAbility[] unlocks = AbilityUnlocks;
			for (int i = 0; i < unlocks.Length; i++)
			{
				if (unlocks[i].AddAbility == ability)
				{
					return true;
				}
			}
			return false;
		}

		public bool HasAbility(IGameDataInstance ability)
		{
			return ability != null && HasAbility(ability.GetGameData() as ProgressionUnlockableGameData);
		}

		/// <summary>
		/// Gives the unlock's ability or talent to the character, unless it already has it.
		/// </summary>
		public static void AddAbilityToCharacter(UnlockableAbility unlock, CharacterStats stats, AbilitySource source)
		{
			GenericTalentGameData talent = unlock.AddAbility as GenericTalentGameData;
			if (talent != null)
			{
				if (!stats.HasTalent(talent))
				{
					stats.AddTalent(talent);
				}
				return;
			}

			GenericAbilityGameData ability = unlock.AddAbility as GenericAbilityGameData;
			if (ability != null && !stats.HasAbility(ability))
			{
				stats.AddAbility(ability, source);
			}
		}

		/// <summary>
		/// Whether the character has the ability or talent.
		/// </summary>
		public static bool CharacterHasAbility(ProgressionUnlockableGameData ability, CharacterStats stats)
		{
			if (DataObject.IsNullOrEmpty(ability) || stats == null)
			{
				return false;
			}
			GenericTalentGameData talent = ability as GenericTalentGameData;
			if (talent != null)
			{
				return stats.HasTalent(talent);
			}
			GenericAbilityGameData genericAbility = ability as GenericAbilityGameData;
			return genericAbility != null && stats.HasAbility(genericAbility);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			BaseProgressionTableComponent = GetComponent(typeof(BaseProgressionTableComponent)) as BaseProgressionTableComponent;
			if (BaseProgressionTableComponent == null) BaseProgressionTableComponent = Game.GameData.BaseProgressionTableComponent.Empty;
		}

		private static BaseProgressionTableGameData s_empty = null;
	}
}
