/*
 * Holds a sheathe flag, false by default, and a bone mapping list that starts as an empty array,
 * never null; Empty is a shared instance built on first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class BoneMapperComponent : GameDataComponent
	{
		public static BoneMapperComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new BoneMapperComponent();
				}
				return s_empty;
			}
		}

		public bool CanSheathe { get; private set; }
		public BoneMapping[] Bones { get; private set; } = new BoneMapping[0];

		private static BoneMapperComponent s_empty = null;
	}
}
