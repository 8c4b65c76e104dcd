/*
 * Wraps a ProgressionUnlockableComponent in a game data object. AssignComponentLinks finds the
 * component among the object's components and, when it is absent, substitutes the shared
 * ProgressionUnlockableComponent.Empty. After linking, the property is never null.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// Something a progression table can unlock: an ability or a talent.
	/// </summary>
	public class ProgressionUnlockableGameData : GameDataObject
	{
		public const string DataTypeID = "8404b47a-93ce-58da-8f84-d81c9bb51275";

		public ProgressionUnlockableGameData() {}

		public static ProgressionUnlockableGameData Empty
		{
			get
			{
				// Shared placeholder, built once on first read and prepared with
				// InitEmptyGameDataObject before it is returned.
				if (s_empty == null)
				{
					s_empty = new ProgressionUnlockableGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public ProgressionUnlockableComponent ProgressionUnlockableComponent { get; private set; }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			ProgressionUnlockableComponent = GetComponent(typeof(ProgressionUnlockableComponent)) as ProgressionUnlockableComponent;
			if (ProgressionUnlockableComponent == null) ProgressionUnlockableComponent = Game.GameData.ProgressionUnlockableComponent.Empty;
		}

		private static ProgressionUnlockableGameData s_empty = null;
	}
}
