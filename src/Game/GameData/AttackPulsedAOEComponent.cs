/*
 * Holds the timing and visual settings of a pulsed area attack: its duration, pulse interval, a
 * scale flag, two effect names and where the lingering effect attaches. The defaults are a zero
 * duration, an interval of 1, empty effect names and attachment at the ground position. Empty is a
 * shared instance built on first read.
 */
using System;
using System.Collections.Generic;
using Onyx;
using UnityEngine;

namespace Game.GameData
{
	public class AttackPulsedAOEComponent : GameDataComponent
	{
		public static AttackPulsedAOEComponent Empty
		{
			get
			{
				if (s_empty == null)
				{
					s_empty = new AttackPulsedAOEComponent();
				}
				return s_empty;
			}
		}

		public float Duration { get; private set; }
		public float PulseIntervalRate { get; private set; } = 1f;
		public bool Scale { get; private set; }
		public string PulsedVisualEffect { get; private set; } = string.Empty;
		public string LingerVisualEffect { get; private set; } = string.Empty;
		public EffectAttachType LingerEffectAttachPoint { get; private set; } = EffectAttachType.Ground;
		public EffectAttachMode LingerEffectAttachMode { get; private set; } = EffectAttachMode.Position;


		private static AttackPulsedAOEComponent s_empty = null;
	}
}
