/*
 * Makes a creature rig a game data record whose name comes from its attached CreatureRigComponent.
 * AssignComponentLinks finds that component or substitutes the shared empty one. It must run
 * before DisplayName, GetDisplayName or GetName are used, because they read the component without
 * a null check. GetName simply forwards to GetDisplayName for the given gender.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The animation rig a creature is built on.
	/// </summary>
	public class CreatureRigGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "45567b11-4aba-5299-afdb-7833c52fe3b0";

		public CreatureRigGameData() {}

		public static CreatureRigGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new CreatureRigGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public CreatureRigComponent CreatureRigComponent { get; private set; }

		public int DisplayName { get { return CreatureRigComponent.DisplayName; } }
		public string GetDisplayName() { return CreatureRigComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return CreatureRigComponent.GetDisplayName(gender); }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			CreatureRigComponent = GetComponent(typeof(CreatureRigComponent)) as CreatureRigComponent;
			if (CreatureRigComponent == null) CreatureRigComponent = Game.GameData.CreatureRigComponent.Empty;
		}

		private static CreatureRigGameData s_empty = null;
	}
}
