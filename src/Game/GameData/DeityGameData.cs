/*
 * Makes a deity a game data record named through its attached DeityComponent. AssignComponentLinks
 * finds that component or uses the shared empty one. It must run before the name members, which
 * read the component without checking for null. GetName and GetDisplayName return the same text
 * for a given gender.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A deity a priest can follow.
	/// </summary>
	public class DeityGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "e980c723-5227-5d67-ad62-684984250382";

		public DeityGameData() {}

		public static DeityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new DeityGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public DeityComponent DeityComponent { get; private set; }

		public int DisplayName { get { return DeityComponent.DisplayName; } }
		public string GetDisplayName() { return DeityComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return DeityComponent.GetDisplayName(gender); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			DeityComponent = GetComponent(typeof(DeityComponent)) as DeityComponent;
			if (DeityComponent == null) DeityComponent = Game.GameData.DeityComponent.Empty;
		}

		private static DeityGameData s_empty = null;
	}
}
