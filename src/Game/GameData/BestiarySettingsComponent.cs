/*
 * Holds global bestiary settings: a level scaling threshold modifier, zero by default, and default
 * reveal point overrides, an empty array by default; Empty is one shared instance created on first
 * read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BestiarySettingsComponent : GameDataComponent
	{
		public static BestiarySettingsComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BestiarySettingsComponent();
				}
				return s_empty;
			}
		}

		public int LevelScalingThresholdModifier { get; private set; }
		public BestiaryRevealPointOverride[] DefaultReveal { get; private set; } = new BestiaryRevealPointOverride[0];

		private static BestiarySettingsComponent s_empty = null;
	}
}
