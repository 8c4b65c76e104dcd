/*
 * Holds an ambient animation's settings: its controller name, rig restriction, prop set and
 * weapon-hiding mode, plus several flags. Strings default to empty, Props to a fresh reference and
 * HideWeapons to None, so Empty reports no controller and no props.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AmbientAnimationComponent : GameDataComponent
	{
		public static AmbientAnimationComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AmbientAnimationComponent();
				}
				return s_empty;
			}
		}

		public string Controller { get; private set; } = string.Empty;
		public bool KithAnimation { get; private set; }
		public CreatureRigGameData ValidCreatureRig
		{
			// An unset rig reads as CreatureRigGameData.Empty, never as null.
			get { return m_validCreatureRig ?? CreatureRigGameData.Empty; }
			private set { m_validCreatureRig = value; }
		}
		/// <summary>
		/// With no rig set, this returns the ID of CreatureRigGameData.Empty.
		/// </summary>
		public Guid ValidCreatureRigID { get { return ValidCreatureRig.ID; } }
		public bool DisableStealthDetection { get; private set; }
		public PropsGameDataReference Props { get; private set; } = new PropsGameDataReference();
		public WeaponHideType HideWeapons { get; private set; } = WeaponHideType.None;
		public bool ClearProps { get; private set; }
		public bool ShowPropsOnInstant { get; private set; }

		private CreatureRigGameData m_validCreatureRig;

		private static AmbientAnimationComponent s_empty = null;
	}
}
