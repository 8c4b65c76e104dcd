/*
 * A game data type with no component of its own. It supplies only its type constants and a shared
 * Empty placeholder, which InitEmptyGameDataObject prepares once on first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// The sound events a character plays for its animations.
	/// </summary>
	public class AnimationAudioEventListGameData : GameDataObject
	{
		public const string DataTypeID = "80c32440-44e1-4b40-8c45-7a57998c2264";
		public const string BundleName = "audio";

		public AnimationAudioEventListGameData() {}

		public static AnimationAudioEventListGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AnimationAudioEventListGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		private static AnimationAudioEventListGameData s_empty = null;
	}
}
