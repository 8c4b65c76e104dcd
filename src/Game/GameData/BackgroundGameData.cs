/*
 * Background data that binds a BackgroundComponent in AssignComponentLinks and serves it to
 * several UI interfaces. These cover names and icon, a stat block listing skill bonuses, a
 * plain-text tooltip and a large inspect window. None of the methods use their owner argument, so
 * the results are the same for any character. Linking must run before any member is read, because
 * every forwarding member reads through the component reference.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A background a character had, with its skill bonuses.
	/// </summary>
	public class BackgroundGameData : GameDataObject, IDisplayName, IIcon, IInspectable, IAbilityTooltipContent
	{
		public const string DataTypeID = "0c53b18d-6ea5-5a0f-b942-f113360cc880";

		public BackgroundGameData() {}

		public static BackgroundGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BackgroundGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public BackgroundComponent BackgroundComponent { get; private set; }

		public int DisplayName { get { return BackgroundComponent.DisplayName; } }
		public string GetDisplayName() { return BackgroundComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return BackgroundComponent.GetDisplayName(gender); }
		public SpriteKey GetSpriteIcon() { return BackgroundComponent.GetSpriteIcon(); }
		public SkillValue[] SkillBonuses { get { return BackgroundComponent.SkillBonuses; } }
		/// <summary>
		/// This delegates to the component, so duplicate entries for one skill are summed.
		/// </summary>
		public int GetSkillBonus(SkillGameData skill) { return BackgroundComponent.GetSkillBonus(skill); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public int Description { get { return BackgroundComponent.Description; } }

		public string GetFlavorText()
		{
			// Reads the description from the display name's table in neuter form; the default of
			// -1 yields an empty string.
			return Description < 0 ? string.Empty : StringTableManager.GetText(BackgroundComponent.DisplayNameStringTable, Description, Gender.Neuter);
		}

		public string GetStatBlock(GameObject owner)
		{
			return CharacterOptionText.SkillBonuses(SkillBonuses);
		}

		public string GetTypeBlock()
		{
			return string.Empty;
		}

		/// <summary>
		/// Passes the caller's effects back untouched and adds none.
		/// </summary>
		public StringEffects GetStatBlockEffects(StringEffects stringEffects, GameObject owner)
		{
			return stringEffects;
		}

		public InspectWindowType GetInspectWindowType()
		{
			return InspectWindowType.Large;
		}

		public string GetTooltipContent(GameObject owner, bool advancedMode)
		{
			// advancedMode is ignored, so both modes show the same flavor text.
			return GetFlavorText();
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			BackgroundComponent = GetComponent(typeof(BackgroundComponent)) as BackgroundComponent;
			if (BackgroundComponent == null) BackgroundComponent = Game.GameData.BackgroundComponent.Empty;
		}

		private static BackgroundGameData s_empty = null;
	}
}
