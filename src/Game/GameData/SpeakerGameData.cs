/*
 * Game data record for a speaker. It forwards its name and chatter file Guid to a SpeakerComponent
 * linked by AssignComponentLinks. When the record has no such component, the shared
 * SpeakerComponent.Empty stands in and gives an empty name. ChatterFile is returned as a bare
 * Guid, with no lookup.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Who speaks a character's lines, and the chatter they use.
	/// </summary>
	public class SpeakerGameData : GameDataObject, IDisplayName
	{
		public const string DataTypeID = "029f450f-63ec-5a02-8547-36e80a35b4c8";

		public SpeakerGameData() {}

		public static SpeakerGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					// Shared placeholder built once on first read.
					s_empty = new SpeakerGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public SpeakerComponent SpeakerComponent { get; private set; }

		public int DisplayName { get { return SpeakerComponent.DisplayName; } }
		public string GetDisplayName() { return SpeakerComponent.GetDisplayName(); }
		public string GetDisplayName(Gender gender) { return SpeakerComponent.GetDisplayName(gender); }
		public Guid ChatterFile { get { return SpeakerComponent.ChatterFile; } }

		public string GetName(Gender gender)
		{
			return GetDisplayName(gender);
		}

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			SpeakerComponent = GetComponent(typeof(SpeakerComponent)) as SpeakerComponent;
			if (SpeakerComponent == null) SpeakerComponent = Game.GameData.SpeakerComponent.Empty;
		}

		private static SpeakerGameData s_empty = null;
	}
}
