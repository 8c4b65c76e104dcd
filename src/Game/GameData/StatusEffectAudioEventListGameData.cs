using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The sound events a status effect plays when applied, ticking and removed.
	/// </summary>
	public class StatusEffectAudioEventListGameData : GameDataObject
	{
		public const string DataTypeID = "f7b9195b-5a87-4e5e-8ffa-9778ebe7a2bb";
		public const string BundleName = "audio";

		public StatusEffectAudioEventListGameData() {}

		public static StatusEffectAudioEventListGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StatusEffectAudioEventListGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static StatusEffectAudioEventListGameData s_empty = null;
	}
}
