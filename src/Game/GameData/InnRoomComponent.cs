/*
 * Holds an inn room's name string ID, its cost, the status effect used as its rest bonus, and the
 * prerequisite for showing it.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class InnRoomComponent : GameDataComponent
	{
		public static InnRoomComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new InnRoomComponent();
				}
				return s_empty;
			}
		}

		public int DisplayName { get; private set; } = -1;
		public int Cost { get; private set; }
		public StatusEffectGameData RestBonus
		{
			// A null backing field reads as StatusEffectGameData.Empty, so RestBonusID returns
			// that record's ID rather than throwing.
			get { return m_restBonus ?? StatusEffectGameData.Empty; }
			private set { m_restBonus = value; }
		}
		public Guid RestBonusID { get { return RestBonus.ID; } }
		/// <summary>
		/// Starts as a new PrerequisiteData, so it is never null.
		/// </summary>
		public PrerequisiteData VisibilityConditional { get; private set; } = new PrerequisiteData();

		private StatusEffectGameData m_restBonus;

		private static InnRoomComponent s_empty = null;
	}
}
