/*
 * Progression table data that adds its component's classes, decision trees and flags to what
 * BaseProgressionTableGameData provides, forwarding each to the component. Empty is its own lazily
 * built instance, separate from any Empty of the base type.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The progression table of one character: its classes, its own unlocks and its AI decision trees.
	/// </summary>
	public class CharacterProgressionTableGameData : BaseProgressionTableGameData
	{
		public const string DataTypeID = "02999773-a8a9-5e46-8d8d-316f8f569693";

		public CharacterProgressionTableGameData() {}

		public static CharacterProgressionTableGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterProgressionTableGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CharacterProgressionTableComponent CharacterProgressionTableComponent { get; private set; }

		public CharacterClassGameData DefaultClass { get { return CharacterProgressionTableComponent.DefaultClass; } }
		public Guid DefaultClassID { get { return CharacterProgressionTableComponent.DefaultClassID; } }
		public CharacterClassGameData MultiClass { get { return CharacterProgressionTableComponent.MultiClass; } }
		public Guid MultiClassID { get { return CharacterProgressionTableComponent.MultiClassID; } }
		public AIDecisionTreeCollectionItem[] DefaultDecisionTrees { get { return CharacterProgressionTableComponent.DefaultDecisionTrees; } }
		public AIDecisionTreeSelectionType DecisionTreeSelectionType { get { return CharacterProgressionTableComponent.DecisionTreeSelectionType; } }
		public bool IgnoreResources { get { return CharacterProgressionTableComponent.IgnoreResources; } }

		/// <summary>
		/// Runs the base linking first, then looks up the table component by type. Without one, the
		/// shared Empty component is used: DefaultClass and MultiClass return
		/// CharacterClassGameData.Empty, DefaultDecisionTrees is an empty array, and both flags are
		/// false.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CharacterProgressionTableComponent = GetComponent(typeof(CharacterProgressionTableComponent)) as CharacterProgressionTableComponent;
			if (CharacterProgressionTableComponent == null) CharacterProgressionTableComponent = Game.GameData.CharacterProgressionTableComponent.Empty;
		}

		private static CharacterProgressionTableGameData s_empty = null;
	}
}
