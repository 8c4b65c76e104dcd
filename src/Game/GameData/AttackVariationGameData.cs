/*
 * Attack variation data that derives straight from GameDataObject. It binds an
 * AttackVariationComponent in AssignComponentLinks and forwards the index, pre-hit duration and
 * looping flag. Unlike the attack types, its identifier constants are declared without new, and
 * linking must run before any forwarding member is read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackVariationGameData : GameDataObject
	{
		public const string DataTypeID = "41bbd3c4-6b01-4e3a-bcb1-9432078f447f";
		public const string BundleName = "attacks";

		public AttackVariationGameData() {}

		public static AttackVariationGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackVariationGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackVariationComponent AttackVariationComponent { get; private set; }

		public int Index { get { return AttackVariationComponent.Index; } }
		public float PreHitDuration { get { return AttackVariationComponent.PreHitDuration; } }
		public bool SupportsLooping { get { return AttackVariationComponent.SupportsLooping; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackVariationComponent = GetComponent(typeof(AttackVariationComponent)) as AttackVariationComponent;
			if (AttackVariationComponent == null) AttackVariationComponent = Game.GameData.AttackVariationComponent.Empty;
		}

		/// <summary>
		/// Seconds from the start of the attack animation to its hit frame.
		/// </summary>
		public float GetPreHitDuration(GameObject owner)
		{
			// owner is not used, so every owner gets the same stored value.
			return PreHitDuration;
		}

		/// <summary>
		/// Like GetPreHitDuration, this ignores owner and returns the stored flag, which is false
		/// when no component was linked.
		/// </summary>
		public bool GetSupportsLooping(GameObject owner)
		{
			return SupportsLooping;
		}

		private static AttackVariationGameData s_empty = null;
	}
}
