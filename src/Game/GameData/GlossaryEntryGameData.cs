/*
 * Wraps a glossary entry record around its GlossaryEntryComponent. AssignComponentLinks binds the
 * component by type, or the component's shared Empty when the record has none, and every property
 * and text getter then forwards to it. Before that call the component is null, and the forwarders
 * would throw. LinkedEntries holds other GlossaryEntryGameData records, so entries can point at
 * one another.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A glossary term: the text it matches, its body, and the entries it redirects or links to.
	/// </summary>
	public class GlossaryEntryGameData : GameDataObject
	{
		public const string DataTypeID = "e5b78025-a651-5847-8ab7-53e36c8e489e";

		public GlossaryEntryGameData() {}

		/// <summary>
		/// Built once on first access; InitEmptyGameDataObject runs only when it is created.
		/// </summary>
		public static GlossaryEntryGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlossaryEntryGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public GlossaryEntryComponent GlossaryEntryComponent { get; private set; }

		public int Term { get { return GlossaryEntryComponent.Term; } }
		public string GetTerm() { return GlossaryEntryComponent.GetTerm(); }
		public string GetTerm(Gender gender) { return GlossaryEntryComponent.GetTerm(gender); }
		public int Body { get { return GlossaryEntryComponent.Body; } }
		public string GetBody() { return GlossaryEntryComponent.GetBody(); }
		public string GetBody(Gender gender) { return GlossaryEntryComponent.GetBody(gender); }
		/// <summary>
		/// Never null, because the component maps a missing category to
		/// GlossaryCategoryGameData.Empty.
		/// </summary>
		public GlossaryCategoryGameData Category { get { return GlossaryEntryComponent.Category; } }
		public Guid CategoryID { get { return GlossaryEntryComponent.CategoryID; } }
		public bool CaseSensitive { get { return GlossaryEntryComponent.CaseSensitive; } }
		public bool IsRedirect { get { return GlossaryEntryComponent.IsRedirect; } }
		public bool AutomaticallyAddLinks { get { return GlossaryEntryComponent.AutomaticallyAddLinks; } }
		public bool IsVisible { get { return GlossaryEntryComponent.IsVisible; } }
		/// <summary>
		/// Returns the component's list itself, so changes a caller makes reach the record.
		/// </summary>
		public List<GlossaryEntryGameData> LinkedEntries { get { return GlossaryEntryComponent.LinkedEntries; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			GlossaryEntryComponent = GetComponent(typeof(GlossaryEntryComponent)) as GlossaryEntryComponent;
			if (GlossaryEntryComponent == null) GlossaryEntryComponent = Game.GameData.GlossaryEntryComponent.Empty;
		}

		private static GlossaryEntryGameData s_empty = null;
	}
}
