/*
 * Game data record for a recovery time, whose BundleName is the constant "attacks". Duration
 * forwards to the RecoveryTimeComponent that AssignComponentLinks finds. If there is none, it
 * falls back to the shared Empty component, whose Duration is zero. Duration can be read only
 * after linking.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class RecoveryTimeGameData : GameDataObject
	{
		public const string DataTypeID = "c7ce2eae-ec79-4a46-90ec-b9c06d22d848";
		public const string BundleName = "attacks";

		public RecoveryTimeGameData() {}

		public static RecoveryTimeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new RecoveryTimeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public RecoveryTimeComponent RecoveryTimeComponent { get; private set; }

		public float Duration { get { return RecoveryTimeComponent.Duration; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			RecoveryTimeComponent = GetComponent(typeof(RecoveryTimeComponent)) as RecoveryTimeComponent;
			if (RecoveryTimeComponent == null) RecoveryTimeComponent = Game.GameData.RecoveryTimeComponent.Empty;
		}

		private static RecoveryTimeGameData s_empty = null;
	}
}
