/*
 * Melee attack data that links an AttackMeleeComponent and exposes its unarmed flag.
 * AssignComponentLinks must run before IsUnarmed is read, because until then the component
 * property is null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackMeleeGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "3a5027b5-a8e7-40b6-8366-de4c97c9ba14";
		public new const string BundleName = "attacks";

		public AttackMeleeGameData() {}

		public new static AttackMeleeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackMeleeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackMeleeComponent AttackMeleeComponent { get; private set; }

		public bool IsUnarmed { get { return AttackMeleeComponent.IsUnarmed; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackMeleeComponent = GetComponent(typeof(AttackMeleeComponent)) as AttackMeleeComponent;
			// A missing or differently typed component makes the as cast yield null. Falling back
			// to the shared empty component keeps IsUnarmed false instead of throwing.
			if (AttackMeleeComponent == null) AttackMeleeComponent = Game.GameData.AttackMeleeComponent.Empty;
		}

		private static AttackMeleeGameData s_empty = null;
	}
}
