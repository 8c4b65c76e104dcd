/*
 * Wraps a glossary category record around its GlossaryCategoryComponent: AssignComponentLinks
 * binds the component, falling back to a shared empty one, and every name and category member
 * forwards to it. GetName takes a gender and returns the display name, so both reach the same
 * string.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A category of glossary entries.
	/// </summary>
	public class GlossaryCategoryGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "43d4b9ca-1507-577c-83a4-1949089a205e";

		public GlossaryCategoryGameData() {}

		/// <summary>
		/// Built on first access and shared by all callers; InitEmptyGameDataObject runs only when
		/// it is created.
		/// </summary>
		public static GlossaryCategoryGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlossaryCategoryGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public GlossaryCategoryComponent GlossaryCategoryComponent { get; private set; }

		public int DisplayName { get { return GlossaryCategoryComponent.DisplayName; } }
		public string GetDisplayName() { return GlossaryCategoryComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return GlossaryCategoryComponent.GetDisplayName(gender); }
		public GlossaryMetaCategory MetaCategory { get { return GlossaryCategoryComponent.MetaCategory; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			GlossaryCategoryComponent = GetComponent(typeof(GlossaryCategoryComponent)) as GlossaryCategoryComponent;
			// Using the component's Empty keeps the forwarding members from meeting null when the
			// record has no such component.
			if (GlossaryCategoryComponent == null) GlossaryCategoryComponent = Game.GameData.GlossaryCategoryComponent.Empty;
		}

		private static GlossaryCategoryGameData s_empty = null;
	}
}
