/*
 * Game data record for a skill. It forwards name, description, active flag and icon to a
 * SkillComponent linked by AssignComponentLinks, with SkillComponent.Empty as the fallback. As an
 * inspectable it opens the large window with the description as flavor text. Its stat and type
 * blocks are empty, and it returns the string effects it is given unchanged.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A skill characters train.
	/// </summary>
	public class SkillGameData : GameDataObject, IDisplayName, IIcon, IInspectable
	{
		public const string DataTypeID = "1aa00771-c8f3-5624-98ed-6f6f65afea79";

		public SkillGameData() {}

		public static SkillGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new SkillGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SkillComponent SkillComponent { get; private set; }

		public int DisplayName { get { return SkillComponent.DisplayName; } }
		public string GetDisplayName() { return SkillComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return SkillComponent.GetDisplayName(gender); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public int Description { get { return SkillComponent.Description; } }

		public string GetFlavorText()
		{
			// Description shares the display name's string table and is always read in neuter
			// form; -1 gives an empty string.
			return Description < 0 ? string.Empty : StringTableManager.GetText(SkillComponent.DisplayNameStringTable, Description, Gender.Neuter);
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

		public bool ActiveSkill { get { return SkillComponent.ActiveSkill; } }

		public SpriteKey GetSpriteIcon()
		{
			return SkillComponent.GetSpriteIcon();
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			SkillComponent = GetComponent(typeof(SkillComponent)) as SkillComponent;
			if (SkillComponent == null) SkillComponent = Game.GameData.SkillComponent.Empty;
		}

		private static SkillGameData s_empty = null;
	}
}
