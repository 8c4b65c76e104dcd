/*
 * Holds a beam attack's data: its duration and tick interval, which targets it hits, whether it
 * skips the main target, four effect names, and caster and target offsets. Numbers default to 0
 * and the effect names to empty strings.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackBeamComponent : GameDataComponent
	{
		public static AttackBeamComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackBeamComponent();
				}
				return s_empty;
			}
		}

		public float BeamDuration { get; private set; }
		public float BeamInterval { get; private set; }
		public TargetType BeamTargets { get; private set; }
		public bool BeamExcludesMainTarget { get; private set; }
		/// <summary>
		/// Empty strings are the defaults for all four effect names, so Empty names no effect.
		/// </summary>
		public string LoopingBeamVisualEffect { get; private set; } = string.Empty;
		public string CasterSustainedVisualEffect { get; private set; } = string.Empty;
		public string TargetSustainedVisualEffect { get; private set; } = string.Empty;
		public string BeamEmitterVisualEffect { get; private set; } = string.Empty;
		public float CasterOffset { get; private set; }
		public float TargetOffset { get; private set; }


		private static AttackBeamComponent s_empty = null;
	}
}
