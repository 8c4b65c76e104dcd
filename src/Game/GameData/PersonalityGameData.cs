/*
 * Exposes a personality record's name, Value and character-creation flag by forwarding to the
 * PersonalityComponent attached in AssignComponentLinks. Until that method runs, the component is
 * null and every forwarding member throws.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A personality; Value selects the idle animations.
	/// </summary>
	public class PersonalityGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "f0ac7b2d-7388-57c9-922b-08441b31f6b9";

		public PersonalityGameData() {}

		public static PersonalityGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PersonalityGameData();
					// Initialised as an empty record once, on the first read of Empty.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PersonalityComponent PersonalityComponent { get; private set; }

		public int DisplayName { get { return PersonalityComponent.DisplayName; } }
		public string GetDisplayName() { return PersonalityComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return PersonalityComponent.GetDisplayName(gender); }
		public int Value { get { return PersonalityComponent.Value; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public bool AvailableInCharacterCreation { get { return PersonalityComponent.AvailableInCharacterCreation; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			PersonalityComponent = GetComponent(typeof(PersonalityComponent)) as PersonalityComponent;
			// With no component, the shared empty one stands in: name index -1, an empty name,
			// Value 0, and not offered in character creation.
			if (PersonalityComponent == null) PersonalityComponent = Game.GameData.PersonalityComponent.Empty;
		}

		private static PersonalityGameData s_empty = null;
	}
}
