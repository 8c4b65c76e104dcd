/*
 * Holds the name of the replacement material. It defaults to an empty string, which is also what
 * the shared Empty instance reports.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class MaterialReplacementComponent : GameDataComponent
	{
		public static MaterialReplacementComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new MaterialReplacementComponent();
				}
				return s_empty;
			}
		}

		public string MaterialName { get; private set; } = string.Empty;


		private static MaterialReplacementComponent s_empty = null;
	}
}
