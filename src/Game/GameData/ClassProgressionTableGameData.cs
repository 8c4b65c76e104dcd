/*
 * Exposes one class's progression table as a game data record and passes its class link, ability
 * point unlocks and category names through to the attached ClassProgressionTableComponent.
 * AssignComponentLinks sets that link and must run before the forwarding members are read. A
 * record without the component uses the shared empty component instead, so lookups return its
 * defaults rather than throwing.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The progression table of one character class.
	/// </summary>
	public class ClassProgressionTableGameData : BaseProgressionTableGameData
	{
		public const string DataTypeID = "f1078301-1d7e-5aa4-b8ee-f5de5a1b1248";

		public ClassProgressionTableGameData() {}

		public static ClassProgressionTableGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ClassProgressionTableGameData();
					// Built once on first access and then shared by every caller.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ClassProgressionTableComponent ClassProgressionTableComponent { get; private set; }

		public CharacterClassGameData CharacterClass { get { return ClassProgressionTableComponent.CharacterClass; } }
		public Guid CharacterClassID { get { return ClassProgressionTableComponent.CharacterClassID; } }
		public ProgressionPointUnlock[] AbilityPointUnlocks { get { return ClassProgressionTableComponent.AbilityPointUnlocks; } }
		public string GetCategoryName(ProgressionCategoryFlag category) { return ClassProgressionTableComponent.GetCategoryName(category); }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ClassProgressionTableComponent = GetComponent(typeof(ClassProgressionTableComponent)) as ClassProgressionTableComponent;
			if (ClassProgressionTableComponent == null) ClassProgressionTableComponent = Game.GameData.ClassProgressionTableComponent.Empty;
		}

		private static ClassProgressionTableGameData s_empty = null;
	}
}
