/*
 * Holds a talent's data: the ability records it affects and the status effects it grants. Both
 * default to empty lists, so a talent with no data affects nothing.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GenericTalentComponent : GameDataComponent
	{
		public static GenericTalentComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GenericTalentComponent();
				}
				return s_empty;
			}
		}

		public List<GenericAbilityGameData> AffectedAbilities { get; private set; } = new List<GenericAbilityGameData>();
		public List<StatusEffectGameData> StatusEffects { get; private set; } = new List<StatusEffectGameData>();


		private static GenericTalentComponent s_empty = null;
	}
}
