/*
 * Attribute data that binds an AttributeComponent in AssignComponentLinks and exposes its name,
 * type and flavor text; linking must run before any of these are read. Names come from the
 * component's table in the requested gender, while flavor text always uses the neuter form.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// One of the six attributes.
	/// </summary>
	public class AttributeGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "9af19866-fe0d-5e98-a6ff-94a3c4e2d9d9";

		public AttributeGameData() {}

		public static AttributeGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttributeGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttributeComponent AttributeComponent { get; private set; }

		public int DisplayName { get { return AttributeComponent.DisplayName; } }
		public string GetDisplayName() { return AttributeComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return AttributeComponent.GetDisplayName(gender); }
		public AttributeType AttributeType { get { return AttributeComponent.AttributeType; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public string GetFlavorText()
		{
			// The description is looked up in the same table as the display name,
			// DisplayNameStringTable; a negative Description, such as the default -1, gives an
			// empty string.
			return AttributeComponent.Description < 0 ? string.Empty : StringTableManager.GetText(AttributeComponent.DisplayNameStringTable, AttributeComponent.Description, Gender.Neuter);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttributeComponent = GetComponent(typeof(AttributeComponent)) as AttributeComponent;
			// Without a component, names and flavor text are empty strings and AttributeType is
			// the enum's first value, Might.
			if (AttributeComponent == null) AttributeComponent = Game.GameData.AttributeComponent.Empty;
		}

		private static AttributeGameData s_empty = null;
	}
}
