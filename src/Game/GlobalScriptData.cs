/*
 * Exposes a list of script calls by forwarding to its GlobalScriptComponent, which is linked in
 * AssignComponentLinks with the shared empty component as fallback. ScriptCalls returns that list
 * itself, so callers see, and make, changes on the component's own data.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	/// <summary>
	/// Scripts run together by ID, from animation events.
	/// </summary>
	public class GlobalScriptData : GameDataObject
	{
		public const string DataTypeID = "c95ba103-44e6-56d0-8f1d-8e288e313ab8";

		public GlobalScriptData() {}

		/// <summary>
		/// Built and initialized once on first access, then shared.
		/// </summary>
		public static GlobalScriptData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlobalScriptData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public GlobalScriptComponent GlobalScriptComponent { get; private set; }

		public List<ScriptCall> ScriptCalls { get { return GlobalScriptComponent.ScriptCalls; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			GlobalScriptComponent = GetComponent(typeof(GlobalScriptComponent)) as GlobalScriptComponent;
			if (GlobalScriptComponent == null) GlobalScriptComponent = Game.GlobalScriptComponent.Empty;
		}

		private static GlobalScriptData s_empty = null;
	}
}
