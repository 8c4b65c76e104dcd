/*
 * Summon attack data that links an AttackSummonComponent and exposes its summon list.
 * AssignComponentLinks must run first; it calls the base linking, then binds the component that
 * was found or the shared empty one.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackSummonGameData : AttackBaseGameData
	{
		public new const string DataTypeID = "97d3566b-2b67-4bbe-9bf2-575c9b0091f5";
		public new const string BundleName = "attacks";

		public AttackSummonGameData() {}

		public new static AttackSummonGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackSummonGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackSummonComponent AttackSummonComponent { get; private set; }

		/// <summary>
		/// Returns the component's array itself, so a caller that changes its elements changes the
		/// stored data.
		/// </summary>
		public SummonPath[] SummonFileList { get { return AttackSummonComponent.SummonFileList; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackSummonComponent = GetComponent(typeof(AttackSummonComponent)) as AttackSummonComponent;
			if (AttackSummonComponent == null) AttackSummonComponent = Game.GameData.AttackSummonComponent.Empty;
		}

		private static AttackSummonGameData s_empty = null;
	}
}
