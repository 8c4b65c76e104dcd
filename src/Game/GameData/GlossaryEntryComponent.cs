/*
 * Holds a glossary entry's term and body string IDs, its category, its matching and display flags,
 * and the entries it links to. Both texts are read from the Gui string table, and a negative ID
 * gives an empty string.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class GlossaryEntryComponent : GameDataComponent
	{
		public static GlossaryEntryComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlossaryEntryComponent();
				}
				return s_empty;
			}
		}

		public int Term { get; private set; } = -1;

		public string GetTerm()
		{
			return GetTerm(Gender.Neuter);
		}

		public string GetTerm(Gender gender)
		{
			return Term < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Gui, Term, gender);
		}

		public int Body { get; private set; } = -1;

		public string GetBody()
		{
			return GetBody(Gender.Neuter);
		}

		public string GetBody(Gender gender)
		{
			return Body < 0 ? string.Empty : StringTableManager.GetText(StringTableType.Gui, Body, gender);
		}

		public GlossaryCategoryGameData Category
		{
			// A null backing field reads as GlossaryCategoryGameData.Empty, so Category never
			// returns null and CategoryID never throws.
			get { return m_category ?? GlossaryCategoryGameData.Empty; }
			private set { m_category = value; }
		}
		public Guid CategoryID { get { return Category.ID; } }

		public bool CaseSensitive { get; private set; }
		public bool IsRedirect { get; private set; }
		/// <summary>
		/// These two default to true, unlike CaseSensitive and IsRedirect, which default to false.
		/// </summary>
		public bool AutomaticallyAddLinks { get; private set; } = true;
		public bool IsVisible { get; private set; } = true;
		/// <summary>
		/// Starts as an empty list, not null, and the getter hands out the list itself rather than
		/// a copy.
		/// </summary>
		public List<GlossaryEntryGameData> LinkedEntries { get; private set; } = new List<GlossaryEntryGameData>();

		private GlossaryCategoryGameData m_category;

		private static GlossaryEntryComponent s_empty = null;
	}
}
