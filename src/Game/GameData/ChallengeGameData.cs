/*
 * Game data object whose name and description come from its ChallengeComponent, and every member
 * forwards to it. AssignComponentLinks resolves the component, falling back to the shared
 * ChallengeComponent.Empty, whose -1 IDs make the text methods return string.Empty. Until that
 * call runs the component property is null, and every forwarder throws NullReferenceException.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// An achievement the player can complete.
	/// </summary>
	public class ChallengeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "81ddc8b5-a79f-5f15-b6cd-785c46ded5dd";

		public ChallengeGameData() {}

		public static ChallengeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ChallengeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ChallengeComponent ChallengeComponent { get; private set; }

		public int DisplayName { get { return ChallengeComponent.DisplayName; } }
		public string GetDisplayName() { return ChallengeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return ChallengeComponent.GetDisplayName(gender); }
		public int Description { get { return ChallengeComponent.Description; } }
		public string GetDescription() { return ChallengeComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return ChallengeComponent.GetDescription(gender); }

		/// <summary>
		/// Same text as GetDisplayName for that gender: for example, ID 5 is looked up in
		/// DisplayNameStringTable, while -1 gives string.Empty.
		/// </summary>
		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ChallengeComponent = GetComponent(typeof(ChallengeComponent)) as ChallengeComponent;
			if (ChallengeComponent == null) ChallengeComponent = Game.GameData.ChallengeComponent.Empty;
		}

		private static ChallengeGameData s_empty = null;
	}
}
