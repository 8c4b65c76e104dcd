/*
 * Gives a team its display name by forwarding to the TeamComponent found when AssignComponentLinks
 * runs; a team without one uses the shared empty component, so its name is empty. The forwarding
 * members need that linking first, because the component property starts null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A team characters belong to; how teams stand towards each other is kept at run time.
	/// </summary>
	public class TeamGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "a8162dc0-0343-5a15-8dd8-8a8955ba8b5a";

		public TeamGameData() {}

		/// <summary>
		/// Made and initialized once on first access, then shared.
		/// </summary>
		public static TeamGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TeamGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TeamComponent TeamComponent { get; private set; }

		public int DisplayName { get { return TeamComponent.DisplayName; } }
		public string GetDisplayName() { return TeamComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return TeamComponent.GetDisplayName(gender); }

		/// <summary>
		/// Returns the same text as GetDisplayName(gender).
		/// </summary>
		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			TeamComponent = GetComponent(typeof(TeamComponent)) as TeamComponent;
			if (TeamComponent == null) TeamComponent = Game.GameData.TeamComponent.Empty;
		}

		private static TeamGameData s_empty = null;
	}
}
