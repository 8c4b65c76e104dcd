/*
 * Holds the experience total for each character level and the experience for bestiary entries;
 * ExperienceByLevel starts as an empty array, not null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ExperienceTableComponent : GameDataComponent
	{
		public static ExperienceTableComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ExperienceTableComponent();
				}
				return s_empty;
			}
		}

		public int[] ExperienceByLevel { get; private set; } = new int[0];
		public int BestiaryExperience { get; private set; }

		private static ExperienceTableComponent s_empty = null;
	}
}
