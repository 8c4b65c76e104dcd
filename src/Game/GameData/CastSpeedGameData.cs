/*
 * Game data object that exposes the Duration of its CastSpeedComponent. AssignComponentLinks must
 * run before Duration is read. It fetches the component by type, and when none is attached it
 * substitutes CastSpeedComponent.Empty, so Duration then reads 0.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CastSpeedGameData : GameDataObject
	{
		public const string DataTypeID = "62278071-b192-4d51-943c-6b1f3a4ee88c";
		public const string BundleName = "attacks";

		public CastSpeedGameData() {}

		public static CastSpeedGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CastSpeedGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CastSpeedComponent CastSpeedComponent { get; private set; }

		public float Duration { get { return CastSpeedComponent.Duration; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CastSpeedComponent = GetComponent(typeof(CastSpeedComponent)) as CastSpeedComponent;
			if (CastSpeedComponent == null) CastSpeedComponent = Game.GameData.CastSpeedComponent.Empty;
		}

		private static CastSpeedGameData s_empty = null;
	}
}
