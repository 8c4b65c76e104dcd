/*
 * Adds the deity to the subclass data, forwarding Deity and DeityID to the PriestSubClassComponent
 * that AssignComponentLinks attaches.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A priest subclass: the deity the priest follows.
	/// </summary>
	public class PriestSubClassGameData : CharacterSubClassGameData
	{
		public const string DataTypeID = "04acced7-be81-50b5-9121-12ce9af2c5c8";

		public PriestSubClassGameData() {}

		/// <summary>
		/// Built and initialised on the first read, then returned to every later caller.
		/// </summary>
		public static PriestSubClassGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PriestSubClassGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PriestSubClassComponent PriestSubClassComponent { get; private set; }

		public DeityGameData Deity { get { return PriestSubClassComponent.Deity; } }
		public Guid DeityID { get { return PriestSubClassComponent.DeityID; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			PriestSubClassComponent = GetComponent(typeof(PriestSubClassComponent)) as PriestSubClassComponent;
			// Without a component, the shared empty one stands in, so Deity resolves to the empty
			// deity rather than throwing.
			if (PriestSubClassComponent == null) PriestSubClassComponent = Game.GameData.PriestSubClassComponent.Empty;
		}

		private static PriestSubClassGameData s_empty = null;
	}
}
