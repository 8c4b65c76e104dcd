/*
 * Stores the primary and secondary equippable props; an unset prop reads as
 * EquippableGameData.Empty, so the ID properties have an object to ask instead of meeting null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class PropsComponent : GameDataComponent
	{
		public static PropsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PropsComponent();
				}
				return s_empty;
			}
		}

		public EquippableGameData PrimaryProp
		{
			// PrimaryPropID therefore reports EquippableGameData.Empty's ID when no primary prop
			// is set; the secondary prop works the same way.
			get { return m_primaryProp ?? EquippableGameData.Empty; }
			private set { m_primaryProp = value; }
		}
		public Guid PrimaryPropID { get { return PrimaryProp.ID; } }
		public EquippableGameData SecondaryProp
		{
			get { return m_secondaryProp ?? EquippableGameData.Empty; }
			private set { m_secondaryProp = value; }
		}
		public Guid SecondaryPropID { get { return SecondaryProp.ID; } }

		private EquippableGameData m_primaryProp;
		private EquippableGameData m_secondaryProp;

		private static PropsComponent s_empty = null;
	}
}
