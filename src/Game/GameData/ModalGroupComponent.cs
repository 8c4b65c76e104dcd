/*
 * Holds a modal group's MustBeActive flag, which is false by default and in the shared Empty
 * instance.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class ModalGroupComponent : GameDataComponent
	{
		public static ModalGroupComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new ModalGroupComponent();
				}
				return s_empty;
			}
		}

		public bool MustBeActive { get; private set; }


		private static ModalGroupComponent s_empty = null;
	}
}
