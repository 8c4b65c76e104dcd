/*
 * Holds the state name a TransitionOVSEffectGameData exposes; it starts as an empty string, and
 * the shared empty instance keeps that value.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class TransitionOVSEffectComponent : GameDataComponent
	{
		public static TransitionOVSEffectComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TransitionOVSEffectComponent();
				}
				return s_empty;
			}
		}

		public string StateName { get; private set; } = string.Empty;


		private static TransitionOVSEffectComponent s_empty = null;
	}
}
