/*
 * Holds the raw fields of an ability record, which GenericAbilityGameData reads through its
 * forwarding properties. Text fields are string table IDs, with -1 meaning no text. The class and
 * modal group references resolve to their Empty objects when unset, so their ID getters never
 * dereference null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GenericAbilityComponent : GameDataComponent
	{
		public static GenericAbilityComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericAbilityComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// GenericAbilityGameData.GetName returns an empty string for any negative ID.
		/// </summary>
		public int DisplayName { get; private set; } = -1;
		public int Description { get; private set; } = -1;
		public string Icon { get; private set; } = string.Empty;
		public List<KeywordGameData> Keywords { get; private set; } = new List<KeywordGameData>();
		public CharacterClassGameData AbilityClass
		{
			// An unset class reads as CharacterClassGameData.Empty, so AbilityClassID gives that
			// object's ID instead of throwing.
			get { return m_abilityClass ?? CharacterClassGameData.Empty; }
			private set { m_abilityClass = value; }
		}
		public Guid AbilityClassID { get { return AbilityClass.ID; } }
		public int AbilityLevel { get; private set; }
		public bool IsPassive { get; private set; }

		/// <summary>
		/// Whether spell shaping can change the ability's area and reach.
		/// </summary>
		public bool CanShapeAdjust { get; private set; }
		public bool IsModal { get; private set; }
		public bool IsSpell { get; private set; }
		public bool IsCombatOnly { get; private set; }
		public bool HideFromUI { get; private set; }
		public ModalGroupGameData ModalGroup
		{
			// Uses the same fallback as AbilityClass, here to ModalGroupGameData.Empty.
			get { return m_modalGroup ?? ModalGroupGameData.Empty; }
			private set { m_modalGroup = value; }
		}
		public Guid ModalGroupID { get { return ModalGroup.ID; } }
		/// <summary>
		/// Starts as a non-null instance. LevelScaling.IsNullOrEmpty checks it before bounce
		/// adjustments use it.
		/// </summary>
		public PowerLevelScaling PowerLevelScaling { get; private set; } = new PowerLevelScaling();
		public EffectStackingOverride StackingRuleOverride { get; private set; } = EffectStackingOverride.Default;
		public int UsesPerRest { get; private set; }
		public int UsesPerEncounter { get; private set; }
		/// <summary>
		/// -1 makes GetSelfTarget fall back to StatBlockUtils.TARGET_SELF.
		/// </summary>
		public int SelfTargetString { get; private set; } = -1;

		/// <summary>
		/// The attack the ability makes, or null when it makes none.
		/// </summary>
		public AttackBaseGameData Attack { get; private set; }

		/// <summary>
		/// These backing fields may hold null; only the properties above apply the Empty fallback.
		/// </summary>
		private CharacterClassGameData m_abilityClass;
		private ModalGroupGameData m_modalGroup;

		private static GenericAbilityComponent s_empty = null;
	}
}
