/*
 * Random summon data that layers an AttackSummonRandomComponent on top of AttackSummonGameData.
 * Its AssignComponentLinks calls the base version first, so the summon list component and this
 * component are both bound in one pass, and MaxSummons and SummonFileList both work after a single
 * call.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackSummonRandomGameData : AttackSummonGameData
	{
		public new const string DataTypeID = "6cd698af-c413-4297-a793-847fffd5da5d";
		public new const string BundleName = "attacks";

		public AttackSummonRandomGameData() {}

		public new static AttackSummonRandomGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackSummonRandomGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackSummonRandomComponent AttackSummonRandomComponent { get; private set; }

		public int MaxSummons { get { return AttackSummonRandomComponent.MaxSummons; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackSummonRandomComponent = GetComponent(typeof(AttackSummonRandomComponent)) as AttackSummonRandomComponent;
			// Without a component, MaxSummons reads the empty component's default of 1, not 0.
			if (AttackSummonRandomComponent == null) AttackSummonRandomComponent = Game.GameData.AttackSummonRandomComponent.Empty;
		}

		private static AttackSummonRandomGameData s_empty = null;
	}
}
