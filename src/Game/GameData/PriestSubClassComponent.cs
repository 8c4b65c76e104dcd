/*
 * Links a priest subclass to its deity. An unset deity reads as DeityGameData.Empty, so Deity and
 * DeityID never see null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class PriestSubClassComponent : GameDataComponent
	{
		public static PriestSubClassComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PriestSubClassComponent();
				}
				return s_empty;
			}
		}

		public DeityGameData Deity
		{
			get { return m_deity ?? DeityGameData.Empty; }
			private set { m_deity = value; }
		}
		/// <summary>
		/// An unset deity gives the empty deity record's ID.
		/// </summary>
		public Guid DeityID { get { return Deity.ID; } }

		private DeityGameData m_deity;

		private static PriestSubClassComponent s_empty = null;
	}
}
