/*
 * Ranged attack data that binds an AttackRangedComponent during AssignComponentLinks and forwards
 * its projectile and flag settings. The forwarding properties read through the component
 * reference, so they throw until linking has run. After that they always see either the component
 * that was found or the shared empty one.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackRangedGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "1f464e63-6f1a-4c61-9690-1bb097a59c73";
		public new const string BundleName = "attacks";

		public AttackRangedGameData() {}

		public new static AttackRangedGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackRangedGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackRangedComponent AttackRangedComponent { get; private set; }

		public string ProjectilePrefab { get { return AttackRangedComponent.ProjectilePrefab; } }
		public bool IsMultiHit { get { return AttackRangedComponent.IsMultiHit; } }
		public bool IgnoreMagicDefense { get { return AttackRangedComponent.IgnoreMagicDefense; } }
		public bool LaunchAttackOnCollision { get { return AttackRangedComponent.LaunchAttackOnCollision; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackRangedComponent = GetComponent(typeof(AttackRangedComponent)) as AttackRangedComponent;
			// Falling back here means a missing component reads as no prefab and all flags false.
			if (AttackRangedComponent == null) AttackRangedComponent = Game.GameData.AttackRangedComponent.Empty;
		}

		private static AttackRangedGameData s_empty = null;
	}
}
