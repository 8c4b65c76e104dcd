/*
 * Component naming a default class and a multiclass for a progression table, along with AI
 * decision trees, how they are selected, and whether resources are ignored. Class links fall back
 * to CharacterClassGameData.Empty, and the tree array starts empty.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class CharacterProgressionTableComponent : GameDataComponent
	{
		public static CharacterProgressionTableComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CharacterProgressionTableComponent();
				}
				return s_empty;
			}
		}

		/// <summary>
		/// Both class getters fall back to Empty, so DefaultClassID and MultiClassID need no null
		/// check.
		/// </summary>
		public CharacterClassGameData DefaultClass
		{
			get { return m_defaultClass ?? CharacterClassGameData.Empty; }
			private set { m_defaultClass = value; }
		}
		public Guid DefaultClassID { get { return DefaultClass.ID; } }

		public CharacterClassGameData MultiClass
		{
			get { return m_multiClass ?? CharacterClassGameData.Empty; }
			private set { m_multiClass = value; }
		}
		public Guid MultiClassID { get { return MultiClass.ID; } }

		public AIDecisionTreeCollectionItem[] DefaultDecisionTrees { get; private set; } = new AIDecisionTreeCollectionItem[0];
		public AIDecisionTreeSelectionType DecisionTreeSelectionType { get; private set; }
		public bool IgnoreResources { get; private set; }

		private CharacterClassGameData m_defaultClass;
		private CharacterClassGameData m_multiClass;

		private static CharacterProgressionTableComponent s_empty = null;
	}
}
