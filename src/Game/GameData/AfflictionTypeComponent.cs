/*
 * Holds an affliction type's data: its list of afflictions, the type it hard-counters, a name
 * string ID, an icon name and the advanced-mode flag. Unset references fall back to Empty objects
 * and lists start out empty, so none of these read as null by default.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AfflictionTypeComponent : GameDataComponent
	{
		public static AfflictionTypeComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AfflictionTypeComponent();
				}
				return s_empty;
			}
		}

		public List<AfflictionGameData> Afflictions { get; private set; } = new List<AfflictionGameData>();
		public AfflictionTypeGameData HardCountersType
		{
			get { return m_hardCountersType ?? AfflictionTypeGameData.Empty; }
			private set { m_hardCountersType = value; }
		}
		/// <summary>
		/// With no counter set, this is the ID of AfflictionTypeGameData.Empty rather than a
		/// missing value.
		/// </summary>
		public Guid HardCountersTypeID { get { return HardCountersType.ID; } }
		public int DisplayName { get; private set; } = -1;
		public string Icon { get; private set; } = string.Empty;

		/// <summary>
		/// Whether the interface's advanced mode tells more of the type.
		/// </summary>
		public bool HasAdvancedMode { get; private set; }

		public string GetDisplayName()
		{
			// A DisplayName of -1 means no string and yields an empty text.
			return DisplayName < 0 ? string.Empty : GuiStringTable.GetText(DisplayName);
		}

		private AfflictionTypeGameData m_hardCountersType;

		private static AfflictionTypeComponent s_empty = null;
	}
}
