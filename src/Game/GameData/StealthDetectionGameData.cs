/*
 * Exposes a character's stealth detection values by forwarding each one to its
 * StealthDetectionComponent. AssignComponentLinks must run before the forwarding properties are
 * read, because until then the component property is null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// How far and wide a character sees and hears.
	/// </summary>
	public class StealthDetectionGameData : GameDataObject
	{
		public const string DataTypeID = "9beb1963-1bd5-567c-b4e4-a447cddcd9bc";

		public StealthDetectionGameData() {}

		/// <summary>
		/// Built once on first access and then shared; InitEmptyGameDataObject runs only at that
		/// creation.
		/// </summary>
		public static StealthDetectionGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new StealthDetectionGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public StealthDetectionComponent StealthDetectionComponent { get; private set; }

		public float HearingRadius { get { return StealthDetectionComponent.HearingRadius; } }
		public float VisionDistance { get { return StealthDetectionComponent.VisionDistance; } }
		public float VisionAngle { get { return StealthDetectionComponent.VisionAngle; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			StealthDetectionComponent = GetComponent(typeof(StealthDetectionComponent)) as StealthDetectionComponent;
			// Falls back to the shared empty component, so after linking the three readings are
			// zero instead of failing on a null reference.
			if (StealthDetectionComponent == null) StealthDetectionComponent = Game.GameData.StealthDetectionComponent.Empty;
		}

		private static StealthDetectionGameData s_empty = null;
	}
}
