/*
 * Adds the DefendedBy override on top of GenericAbilityGameData. Its AssignComponentLinks calls
 * the base first, so the general ability component is linked too. It then finds its own component
 * or falls back to the shared Empty one, whose DefendedBy is DefenseType.None.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An ability whose primary weapon attacks are checked against another defense.
	/// </summary>
	public class GenericAbilityWithPrimaryAttackOverridesGameData : GenericAbilityGameData
	{
		public new const string DataTypeID = "20e9cf59-4235-4997-a1f1-34d5a6904d9c";
		public new const string BundleName = "abilities";

		public GenericAbilityWithPrimaryAttackOverridesGameData() {}

		public new static GenericAbilityWithPrimaryAttackOverridesGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericAbilityWithPrimaryAttackOverridesGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public GenericAbilityWithPrimaryAttackOverridesComponent GenericAbilityWithPrimaryAttackOverridesComponent { get; private set; }

		public DefenseType DefendedBy { get { return GenericAbilityWithPrimaryAttackOverridesComponent.DefendedBy; } }

		public override void AssignComponentLinks()
		{
			// Must run first so the inherited ability properties have a component before this
			// type's own link is set.
			base.AssignComponentLinks();
			GenericAbilityWithPrimaryAttackOverridesComponent = GetComponent(typeof(GenericAbilityWithPrimaryAttackOverridesComponent)) as GenericAbilityWithPrimaryAttackOverridesComponent;
			if (GenericAbilityWithPrimaryAttackOverridesComponent == null) GenericAbilityWithPrimaryAttackOverridesComponent = Game.GameData.GenericAbilityWithPrimaryAttackOverridesComponent.Empty;
		}

		private static GenericAbilityWithPrimaryAttackOverridesGameData s_empty = null;
	}
}
