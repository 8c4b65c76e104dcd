/*
 * Holds one integer form variation value, 0 by default, along with a lazily created shared empty
 * instance.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class FormVariationComponent : GameDataComponent
	{
		public static FormVariationComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new FormVariationComponent();
				}
				return s_empty;
			}
		}

		public int Value { get; private set; }


		private static FormVariationComponent s_empty = null;
	}
}
