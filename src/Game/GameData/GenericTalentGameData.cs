/*
 * Links a talent record to its GenericTalentComponent and applies it to live abilities. Apply and
 * Remove both go through Affects, so they act only on a non-null ability with owner stats whose
 * data is in AffectedAbilities. Apply adds each status effect to the owner's StatusEffectManager
 * with the ability as origin. Remove clears effects that match both that data and that origin.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A talent: it adds status effects to the abilities it affects.
	/// </summary>
	public class GenericTalentGameData : ProgressionUnlockableGameData
	{
		public new const string DataTypeID = "2ccd0943-418d-4933-8467-950f5b1bc233";
		public const string BundleName = "abilities";

		public GenericTalentGameData() {}

		public new static GenericTalentGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericTalentGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public GenericTalentComponent GenericTalentComponent { get; private set; }

		public List<GenericAbilityGameData> AffectedAbilities { get { return GenericTalentComponent.AffectedAbilities; } }
		public List<StatusEffectGameData> StatusEffects { get { return GenericTalentComponent.StatusEffects; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			GenericTalentComponent = GetComponent(typeof(GenericTalentComponent)) as GenericTalentComponent;
			if (GenericTalentComponent == null) GenericTalentComponent = Game.GameData.GenericTalentComponent.Empty;
		}

		/// <summary>
		/// A talent puts its status effects on the owner of each ability it affects, with the
		/// ability as their origin.
		/// </summary>
		public void Apply(GenericAbility ability)
		{
			if (!Affects(ability))
			{
				return;
			}
			for (int i = 0; i < StatusEffects.Count; i++)
			{
				// The ability is passed as the effect's origin, which is what Remove later matches
				// on.
				ability.OwnerStats.StatusEffectManager.AddNewEffect(StatusEffects[i], ability);
			}
		}

		public void Remove(GenericAbility ability)
		{
			if (!Affects(ability))
			{
				return;
			}
			for (int i = 0; i < StatusEffects.Count; i++)
			{
				// Copied into a local so the lambda captures this effect rather than the loop
				// index.
				StatusEffectGameData effect = StatusEffects[i];
				ability.OwnerStats.StatusEffectManager.ClearStatusEffects(instance => instance.GameData == effect && instance.Origin == ability);
			}
		}

		private bool Affects(GenericAbility ability)
		{
			// Example: a null ability, or one whose data is not in AffectedAbilities, makes Apply
			// and Remove return without changes.
			return ability != null && ability.OwnerStats != null && AffectedAbilities.Contains(ability.GenericAbilityData);
		}

		private static GenericTalentGameData s_empty = null;
	}
}
