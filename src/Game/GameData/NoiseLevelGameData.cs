/*
 * Exposes a noise level record's radius through the NoiseLevelComponent that AssignComponentLinks
 * attaches, with a lazily built shared Empty record.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// How far a noise carries.
	/// </summary>
	public class NoiseLevelGameData : GameDataObject
	{
		public const string DataTypeID = "861f8993-a305-56fc-a6ec-292a0d79e789";

		public NoiseLevelGameData() {}

		public static NoiseLevelGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new NoiseLevelGameData();
					// InitEmptyGameDataObject runs only once, when the shared instance is first
					// built.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public NoiseLevelComponent NoiseLevelComponent { get; private set; }

		public float Radius { get { return NoiseLevelComponent.Radius; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			NoiseLevelComponent = GetComponent(typeof(NoiseLevelComponent)) as NoiseLevelComponent;
			// A record without the component uses the shared empty one, so after linking Radius
			// reads 0 and never throws.
			if (NoiseLevelComponent == null) NoiseLevelComponent = Game.GameData.NoiseLevelComponent.Empty;
		}

		private static NoiseLevelGameData s_empty = null;
	}
}
