/*
 * Wraps an AttackFilterDisplayStyleComponent and forwards its string ID and text lookups.
 * AssignComponentLinks must run before these are used, since the component property starts out
 * null. With no component attached, the shared empty one returns -1 and empty text.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// How an attack filter is written into a status effect's description: FormatString wraps the description and the filter's text as {0} and {1}.
	/// </summary>
	public class AttackFilterDisplayStyleGameData : GameDataObject
	{
		public const string DataTypeID = "56c8b37a-3dcf-52bf-9b9a-42aeb40f6a35";

		public AttackFilterDisplayStyleGameData() {}

		public static AttackFilterDisplayStyleGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackFilterDisplayStyleGameData();
					// Built once and shared; InitEmptyGameDataObject prepares it on first read.
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AttackFilterDisplayStyleComponent AttackFilterDisplayStyleComponent { get; private set; }

		public int FormatString { get { return AttackFilterDisplayStyleComponent.FormatString; } }
		/// <summary>
		/// Both overloads pass straight through, so the -1 and Neuter rules of the component hold
		/// here too.
		/// </summary>
		public string GetFormatString() { return AttackFilterDisplayStyleComponent.GetFormatString(); }
		public string GetFormatString(Gender gender) { return AttackFilterDisplayStyleComponent.GetFormatString(gender); }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			AttackFilterDisplayStyleComponent = GetComponent(typeof(AttackFilterDisplayStyleComponent)) as AttackFilterDisplayStyleComponent;
			// The fallback keeps the forwarders from dereferencing null when the component is
			// missing.
			if (AttackFilterDisplayStyleComponent == null) AttackFilterDisplayStyleComponent = Game.GameData.AttackFilterDisplayStyleComponent.Empty;
		}

		private static AttackFilterDisplayStyleGameData s_empty = null;
	}
}
