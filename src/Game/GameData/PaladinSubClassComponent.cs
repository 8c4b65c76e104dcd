/*
 * Links a paladin subclass to its order and never returns null: an unset order reads as
 * PaladinOrderGameData.Empty.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class PaladinSubClassComponent : GameDataComponent
	{
		public static PaladinSubClassComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PaladinSubClassComponent();
				}
				return s_empty;
			}
		}

		public PaladinOrderGameData PaladinOrder
		{
			get { return m_paladinOrder ?? PaladinOrderGameData.Empty; }
			private set { m_paladinOrder = value; }
		}
		/// <summary>
		/// The ID comes from whichever order the getter returns, so an unset order gives the empty
		/// record's ID.
		/// </summary>
		public Guid PaladinOrderID { get { return PaladinOrder.ID; } }

		private PaladinOrderGameData m_paladinOrder;

		private static PaladinSubClassComponent s_empty = null;
	}
}
