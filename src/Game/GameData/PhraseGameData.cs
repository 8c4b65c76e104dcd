/*
 * Exposes a phrase record's timing, status effects and learning level through the PhraseComponent
 * that AssignComponentLinks attaches, on top of its unlockable progression data.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	/// <summary>
	/// A phrase a chanter can chant: its effects last the phrase's duration plus its linger time.
	/// </summary>
	public class PhraseGameData : ProgressionUnlockableGameData
	{
		public new const string DataTypeID = "d3ca8ea1-de7e-4203-b964-07e23dba48e1";
		public const string BundleName = "abilities";

		public PhraseGameData() {}

		/// <summary>
		/// The new keyword hides the base type's Empty, so PhraseGameData.Empty returns a
		/// PhraseGameData built and initialised once.
		/// </summary>
		public new static PhraseGameData Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new PhraseGameData();
					s_empty.InitEmptyGameDataObject();
				}
				return s_empty;
			}
		}

		public PhraseComponent PhraseComponent { get; private set; }

		public float Duration { get { return PhraseComponent.Duration; } }
		public float Linger { get { return PhraseComponent.Linger; } }
		public List<StatusEffectGameData> StatusEffects { get { return PhraseComponent.StatusEffects; } }
		public int Level { get { return PhraseComponent.Level; } }

		public override void AssignComponentLinks()
		{
			base.AssignComponentLinks();
			PhraseComponent = GetComponent(typeof(PhraseComponent)) as PhraseComponent;
			// With no component, the shared empty one gives a duration and linger of 0, an empty
			// effect list and level 1.
			if (PhraseComponent == null) PhraseComponent = Game.GameData.PhraseComponent.Empty;
		}

		private static PhraseGameData s_empty = null;
	}
}
