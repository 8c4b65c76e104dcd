/*
 * Wraps the experience table component as a game data record and exposes a global Instance.
 * Instance caches the first loaded table and fetches it again whenever ResourceManager.LoadVersion
 * differs from the version it last saw; the initial -1 forces a lookup on first use. The
 * properties forward to the component, so AssignComponentLinks must have linked it, or the shared
 * empty component, beforehand.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Experience needed for each character level, and experience for bestiary entries.
	/// </summary>
	public class ExperienceTableGameData : GameDataObject
	{
		public const string DataTypeID = "894d9533-8832-536b-9dd6-d8a0c4e1de33";

		public ExperienceTableGameData() {}

		public static ExperienceTableGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ExperienceTableGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ExperienceTableComponent ExperienceTableComponent { get; private set; }

		public int[] ExperienceByLevel { get { return ExperienceTableComponent.ExperienceByLevel; } }
		public int BestiaryExperience { get { return ExperienceTableComponent.BestiaryExperience; } }

		/// <summary>
		/// The first loaded ExperienceTableGameData, looked up again after each load; Empty while none is loaded.
		/// </summary>
		public static ExperienceTableGameData Instance
		{
			get
			{
				if (s_instanceVersion != ResourceManager.LoadVersion)
				{
					s_instance = ResourceManager.GetFirstGameDataObject<ExperienceTableGameData>();
					// Because the version is recorded after the lookup, a failed lookup is not
					// retried until the load version changes; in the meantime Instance returns
					// Empty.
					s_instanceVersion = ResourceManager.LoadVersion;
				}
				return s_instance ?? Empty;
			}
		}

		private static ExperienceTableGameData s_instance;
		private static int s_instanceVersion = -1;

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ExperienceTableComponent = GetComponent(typeof(ExperienceTableComponent)) as ExperienceTableComponent;
			if (ExperienceTableComponent == null) ExperienceTableComponent = Game.GameData.ExperienceTableComponent.Empty;
		}

		private static ExperienceTableGameData s_empty = null;
	}
}
