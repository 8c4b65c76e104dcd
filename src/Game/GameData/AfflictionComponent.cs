/*
 * Holds an affliction's type, name string ID and icon name. It turns the ID into text through
 * GuiStringTable and the icon name into a sprite key in the spell and ability icon atlas. The
 * GetName overloads are aliases of GetDisplayName.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;
using Game.UI;

namespace Game.GameData
{
	public class AfflictionComponent : GameDataComponent, IDisplayName
	{
		public static AfflictionComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AfflictionComponent();
				}
				return s_empty;
			}
		}

		public AfflictionTypeGameData AfflictionType
		{
			// An unset type reads as AfflictionTypeGameData.Empty, never as null.
			get { return m_afflictionType ?? AfflictionTypeGameData.Empty; }
			private set { m_afflictionType = value; }
		}
		public int DisplayName { get; private set; } = -1;
		public string Icon { get; private set; } = string.Empty;

		public string GetDisplayName()
		{
			return GetDisplayName(Gender.Neuter);
		}

		public string GetDisplayName(Gender gender)
		{
			// A DisplayName of -1, the default, means no string, so an empty string is returned
			// without a table lookup.
			return DisplayName < 0 ? string.Empty : GuiStringTable.GetText(DisplayName, gender);
		}

		public string GetName()
		{
			return GetDisplayName();
		}

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public SpriteKey GetSpriteIcon()
		{
			// The Icon name is looked up in the SpellAbilityIcons dynamic atlas; the default empty
			// name is passed through unchanged.
			return UIAtlasManager.Instance.GetKeyForDynamicSprite(DynamicAtlasType.SpellAbilityIcons, Icon);
		}

		private AfflictionTypeGameData m_afflictionType;

		private static AfflictionComponent s_empty = null;
	}
}
