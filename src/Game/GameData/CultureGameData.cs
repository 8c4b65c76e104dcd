using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A culture a character comes from, with its attribute bonuses.
	/// </summary>
	public class CultureGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "99f89053-9f2f-5ec0-a28e-821648f2868e";

		public CultureGameData() {}

		public static CultureGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CultureGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CultureComponent CultureComponent { get; private set; }

		public int DisplayName { get { return CultureComponent.DisplayName; } }
		public string GetDisplayName() { return CultureComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CultureComponent.GetDisplayName(gender); }
		public SpriteKey GetSpriteIcon() { return CultureComponent.GetSpriteIcon(); }
		public int Might { get { return CultureComponent.Might; } }
		public int Constitution { get { return CultureComponent.Constitution; } }
		public int Dexterity { get { return CultureComponent.Dexterity; } }
		public int Perception { get { return CultureComponent.Perception; } }
		public int Intellect { get { return CultureComponent.Intellect; } }
		public int Resolve { get { return CultureComponent.Resolve; } }
		public int GetAttributeBonus(AttributeType attribute) { return CultureComponent.GetAttributeBonus(attribute); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CultureComponent = GetComponent(typeof(CultureComponent)) as CultureComponent;
			if (CultureComponent == null) CultureComponent = Game.GameData.CultureComponent.Empty;
		}

		private static CultureGameData s_empty = null;
	}
}
