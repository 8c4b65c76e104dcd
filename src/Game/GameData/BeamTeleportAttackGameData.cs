/*
 * Beam teleport attack data that extends TeleportAttackGameData with a BeamTeleportAttackComponent
 * and forwards its four hit flags. AssignComponentLinks calls the base linking first, so the
 * teleport data's own components are bound before this one.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BeamTeleportAttackGameData : TeleportAttackGameData
	{
		/// <summary>
		/// This is declared with new, so code reaching the constant through TeleportAttackGameData
		/// gets that class's value, not this one.
		/// </summary>
		public new const string DataTypeID = "4bf636a3-9ee8-44f6-b1ae-5fc664419bef";
		public new const string BundleName = "attacks";

		public BeamTeleportAttackGameData() {}

		public new static BeamTeleportAttackGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BeamTeleportAttackGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BeamTeleportAttackComponent BeamTeleportAttackComponent { get; private set; }

		public bool HitWithPrimaryAttack { get { return BeamTeleportAttackComponent.HitWithPrimaryAttack; } }
		public bool HitWithSecondaryAttack { get { return BeamTeleportAttackComponent.HitWithSecondaryAttack; } }
		public bool HitTargetWithPrimaryAttack { get { return BeamTeleportAttackComponent.HitTargetWithPrimaryAttack; } }
		public bool HitTargetWithSecondaryAttack { get { return BeamTeleportAttackComponent.HitTargetWithSecondaryAttack; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			BeamTeleportAttackComponent = GetComponent(typeof(BeamTeleportAttackComponent)) as BeamTeleportAttackComponent;
			// Without a component, all four flags read false, the empty component's defaults,
			// rather than throwing.
			if (BeamTeleportAttackComponent == null) BeamTeleportAttackComponent = Game.GameData.BeamTeleportAttackComponent.Empty;
		}

		private static BeamTeleportAttackGameData s_empty = null;
	}
}
