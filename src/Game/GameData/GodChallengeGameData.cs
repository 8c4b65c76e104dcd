using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A challenge the player can turn on for a harder game, with the ability it gives the party and its experience multiplier.
	/// </summary>
	public class GodChallengeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "15ac995f-54f0-5d87-985c-40c3f153f9ad";

		public GodChallengeGameData() {}

		public static GodChallengeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GodChallengeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public GodChallengeComponent GodChallengeComponent { get; private set; }

		public int DisplayName { get { return GodChallengeComponent.DisplayName; } }
		public string GetDisplayName() { return GodChallengeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return GodChallengeComponent.GetDisplayName(gender); }
		public int Description { get { return GodChallengeComponent.Description; } }
		public string GetDescription() { return GodChallengeComponent.GetDescription(); }
		public string GetDescription(Gender gender) { return GodChallengeComponent.GetDescription(gender); }
		public GenericAbilityGameData AddAbilityToParty { get { return GodChallengeComponent.AddAbilityToParty; } }
		public Guid AddAbilityToPartyID { get { return GodChallengeComponent.AddAbilityToPartyID; } }
		public float ExperienceMultiplier { get { return GodChallengeComponent.ExperienceMultiplier; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			GodChallengeComponent = GetComponent(typeof(GodChallengeComponent)) as GodChallengeComponent;
			if (GodChallengeComponent == null) GodChallengeComponent = Game.GameData.GodChallengeComponent.Empty;
		}

		private static GodChallengeGameData s_empty = null;
	}
}
