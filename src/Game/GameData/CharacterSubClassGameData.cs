/*
 * Wraps a CharacterSubClassComponent as a game data record and forwards name, class, description
 * and ban-list queries to it. It also answers the inspect window and icon interfaces.
 * AssignComponentLinks must run before any forwarding member, since they all read the component
 * directly. The static helpers decide whether two subclasses may be combined by checking each
 * one's ban list against the other.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A subclass chosen within a character class.
	/// </summary>
	public class CharacterSubClassGameData : GameDataObject, IDisplayName, IIcon, IInspectable
	{
		public const string DataTypeID = "ffa77dde-2cfc-52d9-94ae-ed67b9a05db6";

		public CharacterSubClassGameData() {}

		public static CharacterSubClassGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterSubClassGameData();
					// Built once on first access and then shared, so every caller sees the same
					// empty record.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterSubClassComponent CharacterSubClassComponent { get; private set; }

		public int DisplayName { get { return CharacterSubClassComponent.DisplayName; } }
		public string GetDisplayName() { return CharacterSubClassComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CharacterSubClassComponent.GetDisplayName(gender); }
		public CharacterClassGameData ForClass { get { return CharacterSubClassComponent.ForClass; } }
		public Guid ForClassID { get { return CharacterSubClassComponent.ForClassID; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public int Description { get { return CharacterSubClassComponent.Description; } }

		public string GetFlavorText()
		{
			// Reads the description from the display name's string table, always in the neuter
			// form; a negative ID gives an empty string.
			return Description < 0 ? string.Empty : StringTableManager.GetText(CharacterSubClassComponent.DisplayNameStringTable, Description, Gender.Neuter);
		}

		public string GetStatBlock(GameObject owner)
		{
			return string.Empty;
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Large;
		}

		public List<CharacterSubClassGameData> BannedSubclasses { get { return CharacterSubClassComponent.BannedSubclasses; } }

		public SpriteKey GetSpriteIcon()
		{
			// Subclasses have no icon of their own and show their class's icon.
			return ForClass.GetSpriteIcon();
		}

		/// <summary>
		/// The subclasses a character with this one may not take for its other class.
		/// </summary>
		public static List<CharacterSubClassGameData> GetBannedSubclasses(CharacterSubClassGameData subclass)
		{
			// Null or empty input returns one shared static empty list; adding to it would change
			// the result for every later caller.
			return DataObject.IsNullOrEmpty(subclass) ? s_noSubclasses : subclass.BannedSubclasses;
		}

		/// <summary>
		/// Two subclasses go together unless either bans the other.
		/// </summary>
		public static bool SubclassesAreCompatible(CharacterSubClassGameData first, CharacterSubClassGameData second)
		{
			// Checks both directions, so a ban listed on only one side still blocks the pair; two
			// null or empty subclasses are compatible.
			return !GetBannedSubclasses(first).Contains(second) && !GetBannedSubclasses(second).Contains(first);
		}

		private static readonly List<CharacterSubClassGameData> s_noSubclasses = new List<CharacterSubClassGameData>();

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CharacterSubClassComponent = GetComponent(typeof(CharacterSubClassComponent)) as CharacterSubClassComponent;
			if (CharacterSubClassComponent == null) CharacterSubClassComponent = Game.GameData.CharacterSubClassComponent.Empty;
		}

		private static CharacterSubClassGameData s_empty = null;
	}
}
