/*
 * An attack data type that adds only a TeleportAttackComponent link to AttackBaseGameData. Its
 * constants and Empty hide the base class's, so which ones a caller gets depends on the type it
 * names.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class TeleportAttackGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "078942a7-8b87-4de6-9076-f1a7c2f1e52c";
		public new const string BundleName = "attacks";

		public TeleportAttackGameData() {}

		public new static TeleportAttackGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TeleportAttackGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TeleportAttackComponent TeleportAttackComponent { get; private set; }


		public override void AssignComponentLinks()
		{
			// Base links come first, so the inherited component properties are set before this
			// type's own lookup.
			base.AssignComponentLinks();
			TeleportAttackComponent = GetComponent(typeof(TeleportAttackComponent)) as TeleportAttackComponent;
			if (TeleportAttackComponent == null) TeleportAttackComponent = Game.GameData.TeleportAttackComponent.Empty;
		}

		private static TeleportAttackGameData s_empty = null;
	}
}
