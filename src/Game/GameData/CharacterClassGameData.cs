using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A character class: its names, base stats and skill bonuses.
	/// </summary>
	public class CharacterClassGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "023b3441-be0d-5e57-afcf-c14168bb4bd4";

		public CharacterClassGameData() {}

		public static CharacterClassGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterClassGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterClassComponent CharacterClassComponent { get; private set; }

		public int DisplayName { get { return CharacterClassComponent.DisplayName; } }
		public string GetDisplayName() { return CharacterClassComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CharacterClassComponent.GetDisplayName(gender); }
		public int PowerPoolName { get { return CharacterClassComponent.PowerPoolName; } }
		public string GetPowerPoolName() { return CharacterClassComponent.GetPowerPoolName(); }
		public string GetPowerPoolName(Gender gender) { return CharacterClassComponent.GetPowerPoolName(gender); }
		public int ClassTitle { get { return CharacterClassComponent.ClassTitle; } }
		public string GetClassTitle() { return CharacterClassComponent.GetClassTitle(); }
		public string GetClassTitle(Gender gender) { return CharacterClassComponent.GetClassTitle(gender); }
		public BaseStatsGameData BaseStats { get { return CharacterClassComponent.BaseStats; } }
		public Guid BaseStatsID { get { return CharacterClassComponent.BaseStatsID; } }
		public SkillValue[] SkillBonuses { get { return CharacterClassComponent.SkillBonuses; } }
		public SkillValue[] MulticlassedSkillBonuses { get { return CharacterClassComponent.MulticlassedSkillBonuses; } }
		public float ResourceConversionRate { get { return CharacterClassComponent.ResourceConversionRate; } }
		public bool ImprovedUnarmedAttack { get { return CharacterClassComponent.ImprovedUnarmedAttack; } }

		public int GetSkillBonus(SkillGameData skill) { return CharacterClassComponent.GetSkillBonus(skill); }
		public int GetMulticlassedSkillBonus(SkillGameData skill) { return CharacterClassComponent.GetMulticlassedSkillBonus(skill); }

		/// <summary>
		/// Picks the classes whose unarmed attacks are improved.
		/// </summary>
		public static readonly Func<CharacterClassGameData, bool> ImprovedUnarmedAttackLambda = characterClass => characterClass.ImprovedUnarmedAttack;

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CharacterClassComponent = GetComponent(typeof(CharacterClassComponent)) as CharacterClassComponent;
			if (CharacterClassComponent == null) CharacterClassComponent = Game.GameData.CharacterClassComponent.Empty;
		}

		private static CharacterClassGameData s_empty = null;
	}
}
