/*
 * Wraps a challenge record around its GodChallengeComponent. AssignComponentLinks binds the
 * component, or the component's shared Empty when the record lacks one, and all properties forward
 * to it from then on. GetEffectsList and GetName build text from those forwarded values, so they
 * rely on the component already being linked. GetName simply returns the display name for the
 * given gender.
 */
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

		/// <summary>
		/// Built once on first access and shared by all callers.
		/// </summary>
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
		public GodChallengeType Type { get { return GodChallengeComponent.Type; } }
		public bool PathOfTheDamned { get { return GodChallengeComponent.PathOfTheDamned; } }
		public bool LevelScalingOnlyUp { get { return GodChallengeComponent.LevelScalingOnlyUp; } }
		public bool ExpertMode { get { return GodChallengeComponent.ExpertMode; } }
		public bool TrialOfIron { get { return GodChallengeComponent.TrialOfIron; } }
		public string StarsSprite { get { return GodChallengeComponent.StarsSprite; } }
		public string SelectedConstellationSprite { get { return GodChallengeComponent.SelectedConstellationSprite; } }
		public string FilledConstellationSprite { get { return GodChallengeComponent.FilledConstellationSprite; } }

		/// <summary>
		/// What the challenge does, one effect a line: its description, then the ability it gives
		/// the party.
		/// </summary>
		public string GetEffectsList()
		{
			var lines = new List<string>();
			// Reads with Gender.Neuter; a negative description ID gives an empty string, which the
			// check below then skips.
			string description = GetDescription();
			if (!string.IsNullOrEmpty(description))
			{
				lines.Add(description);
			}
			// AddAbilityToParty is never null, because the component maps null to
			// GenericAbilityGameData.Empty, so the test goes through DataObject.IsNullOrEmpty
			// rather than a plain null check.
			if (!DataObject.IsNullOrEmpty(AddAbilityToParty))
			{
				lines.Add(AddAbilityToParty.GetName(Gender.Neuter));
			}
			// Joins with newlines: a description "A" and an ability named "B" give "A\nB". With
			// neither, the array is empty and the result is an empty string.
			return string.Join("\n", lines.ToArray());
		}

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			GodChallengeComponent = GetComponent(typeof(GodChallengeComponent)) as GodChallengeComponent;
			// Falls back to the shared empty component so the forwarding members never meet null.
			if (GodChallengeComponent == null) GodChallengeComponent = Game.GameData.GodChallengeComponent.Empty;
		}

		private static GodChallengeGameData s_empty = null;
	}
}
