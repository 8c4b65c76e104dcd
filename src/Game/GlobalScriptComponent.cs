/*
 * Holds the script call list that GlobalScriptData exposes; it starts empty, and every object
 * without the component shares the empty instance's list.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game
{
	public class GlobalScriptComponent : GameDataComponent
	{
		public static GlobalScriptComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new GlobalScriptComponent();
				}
				return s_empty;
			}
		}

		public List<ScriptCall> ScriptCalls { get; private set; } = new List<ScriptCall>();

		private static GlobalScriptComponent s_empty = null;
	}
}
