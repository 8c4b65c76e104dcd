/*
 * Adds a target state name to a status effect by linking a TransitionOVSEffectComponent after the
 * base links run. Its constants and Empty hide StatusEffectGameData's, so naming this type or the
 * base decides which Empty is returned.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A status effect that moves the target's object visual state to the named state.
	/// </summary>
	public class TransitionOVSEffectGameData : StatusEffectGameData
	{
		public new const string DataTypeID = "4b57414e-3b44-439b-a58f-84b2aa943c10";
		public new const string BundleName = "statuseffects";

		public TransitionOVSEffectGameData() {}

		public new static TransitionOVSEffectGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new TransitionOVSEffectGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public TransitionOVSEffectComponent TransitionOVSEffectComponent { get; private set; }

		/// <summary>
		/// Reads an empty string when no component is attached, since the empty component's default
		/// is used.
		/// </summary>
		public string StateName { get { return TransitionOVSEffectComponent.StateName; } }

		/// <summary>
		/// Must run before StateName is read, because the component property starts null.
		/// </summary>
		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			TransitionOVSEffectComponent = GetComponent(typeof(TransitionOVSEffectComponent)) as TransitionOVSEffectComponent;
			if (TransitionOVSEffectComponent == null) TransitionOVSEffectComponent = Game.GameData.TransitionOVSEffectComponent.Empty;
		}

		private static TransitionOVSEffectGameData s_empty = null;
	}
}
