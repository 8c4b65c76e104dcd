/*
 * Extends GenericAbilityGameData with an AccruedResourceTraitComponent whose cap, starting amount
 * and restore count it forwards. AssignComponentLinks must run before those getters are read,
 * because the component property is null until then. Afterwards the property holds the attached
 * component or the shared empty one, whose values are all 0.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A trait whose resource builds up in combat: its cap, its starting amount and how much empowering restores.
	/// </summary>
	public class AccruedResourceTraitGameData : GenericAbilityGameData
	{
		public const string DataTypeID = "434b0fd4-5f62-585b-bdc9-2fc2149a2d5f";

		public AccruedResourceTraitGameData() {}

		public static AccruedResourceTraitGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					// The placeholder is built once and shared; InitEmptyGameDataObject prepares
					// it before the first caller receives it.
					s_empty = new AccruedResourceTraitGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AccruedResourceTraitComponent AccruedResourceTraitComponent { get; private set; }

		public int MaxResource { get { return AccruedResourceTraitComponent.MaxResource; } }
		public int StartingResource { get { return AccruedResourceTraitComponent.StartingResource; } }
		public int SelfEmpowerRestoreCount { get { return AccruedResourceTraitComponent.SelfEmpowerRestoreCount; } }

		public override void AssignComponentLinks()
		{
			// The inherited linking runs first, and then this class's own component is looked up.
			base.AssignComponentLinks();
			AccruedResourceTraitComponent = GetComponent(typeof(AccruedResourceTraitComponent)) as AccruedResourceTraitComponent;
			// A missing component falls back to the shared empty one, so the forwarding getters
			// read zeros instead of throwing.
			if (AccruedResourceTraitComponent == null) AccruedResourceTraitComponent = Game.GameData.AccruedResourceTraitComponent.Empty;
		}

		private static AccruedResourceTraitGameData s_empty = null;
	}
}
