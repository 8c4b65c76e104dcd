using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A subclass chosen within a character class.
	/// </summary>
	public class CharacterSubClassGameData : GameDataObject, IDisplayName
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
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterSubClassComponent CharacterSubClassComponent { get; private set; }

		public int DisplayName { get { return CharacterSubClassComponent.DisplayName; } }
		public string GetDisplayName() { return CharacterSubClassComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CharacterSubClassComponent.GetDisplayName(gender); }
		public CharacterClassGameData ParentClass { get { return CharacterSubClassComponent.ParentClass; } }
		public Guid ParentClassID { get { return CharacterSubClassComponent.ParentClassID; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CharacterSubClassComponent = GetComponent(typeof(CharacterSubClassComponent)) as CharacterSubClassComponent;
			if (CharacterSubClassComponent == null) CharacterSubClassComponent = Game.GameData.CharacterSubClassComponent.Empty;
		}

		private static CharacterSubClassGameData s_empty = null;
	}
}
