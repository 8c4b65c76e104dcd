/*
 * A status effect that also carries an AfflictionComponent, from which it forwards the display
 * name ID. The new modifiers hide the base class's constants and Empty. Which Empty a caller gets
 * therefore depends on the type it names.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A named status effect of an affliction type, such as one grade of a wound or of fatigue.
	/// </summary>
	public class AfflictionGameData : StatusEffectGameData
	{
		public new const string DataTypeID = "fc9f8e25-ef3c-41fc-927c-3c79406fef0a";
		public new const string BundleName = "statuseffects";

		public AfflictionGameData() {}

		/// <summary>
		/// Reading Empty through this type yields a placeholder separate from
		/// StatusEffectGameData's.
		/// </summary>
		public new static AfflictionGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AfflictionGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public AfflictionComponent AfflictionComponent { get; private set; }

		public int DisplayName { get { return AfflictionComponent.DisplayName; } }

		public override void AssignComponentLinks()
		{
			// The inherited linking runs first, so the status effect's own component links are set
			// as well.
			base.AssignComponentLinks();
			AfflictionComponent = GetComponent(typeof(AfflictionComponent)) as AfflictionComponent;
			// A missing component falls back to the shared empty one, whose DisplayName is -1.
			if (AfflictionComponent == null) AfflictionComponent = Game.GameData.AfflictionComponent.Empty;
		}

		private static AfflictionGameData s_empty = null;
	}
}
